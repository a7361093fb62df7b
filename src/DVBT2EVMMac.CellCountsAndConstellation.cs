/*
 * Derives per-configuration counts, flags and reference data for a DVBT2EVMMac measurement from
 * instance settings such as FFTSize, PilotPattern, TR, ExtCarrier, GuardInterval, S1_FromMeas and
 * L1PostMod. GetCdataCfc, GetNp2 and HasFCSymbol are lookups that return values and change no
 * state. GenIdealConstellation replaces m_idealConstln, and TruncateMeasRefV fills the Trunc*
 * buffers and TruncFECDataLenV from the full measured and reference vectors. None of these methods
 * call one another here, so each result reflects the settings at the moment the method runs. The
 * remaining members turn bit arrays into integers and copy capture results from a Hashtable into
 * m_Variables.
 */
using System;

using System.Collections.Generic;
using System.Collections;


using Agilent.SA.Types;
using Agilent.SA.Instrument;

 

using Agilent.SA.Physics2;

using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument.Shared;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public partial class DVBT2EVMMac : MacIQMeasBase
    {
        /// <summary>
        /// Key names whose string values equal their identifiers, so code can use the member
        /// instead of repeating a literal. The first six are const, so their values are fixed into
        /// every referencing assembly when it is built. The last four are static readonly fields
        /// read at run time, so changing one of them needs no rebuild of callers.
        /// </summary>
        public class NameStrings
        {
            public const string ADCAutoRangeMode = "ADCAutoRangeMode";
            public const string TotalNumSymbols = "TotalNumSymbols";

            public const string AutoTuneFlag = "AutoTuneFlag";
            public const string L1DecodeErrFlag = "L1DecodeErrFlag";
            public const string IqRawDataVr = "IqRawDataVr";
            public const string ErrorAndWarning = "ErrorAndWarning";
            public static readonly string AcquisitionPoints = "AcquisitionPoints";
            public static readonly string ActualIFBW = "ActualIFBW";
            public static readonly string TimeCorrections = "TimeCorrections";
            public static readonly string PreSelectorOffset = "PreSelectorOffset";


        }


        /// <summary>
        /// Returns, through two out parameters, the table count of data cells and the cellNum_FC
        /// count for the current FFTSize and PilotPattern. Within each FFT size, setting TR lowers
        /// both counts by that size's repeatPattern. For 8192, 16384 and 32768, ExtCarrier selects
        /// a larger pair of base values. Any FFTSize or PilotPattern that is not listed gives 0 for
        /// both, so an unsupported combination yields zeros rather than an exception.
        /// </summary>
        private void GetCdataCfc(out int cellNum_data, out int cellNum_FC)
        {
            // Assigned in each FFT-size branch before use. Its values are 10, 18, 36, 72, 144 and
            // 288 for sizes 1024, 2048, 4096, 8192, 16384 and 32768, doubling from 2048 upward.
            int repeatPattern;
            switch (FFTSize)
            {
                #region 2K

                // The 2048 branch ignores ExtCarrier and has entries only for patterns 0 to 4 and
                // 6.
                case 2048:
                    repeatPattern = 18;
                    switch (PilotPattern)
                    {
                        case 0:
                            if (TR == false)
                            {
                                cellNum_data = 1522;
                                cellNum_FC = 804;
                            }
                            else
                            {
                                // With TR set, 2048 pattern 0 gives 1522 - 18 = 1504 data cells
                                // and 804 - 18 = 786 for cellNum_FC.
                                cellNum_data = 1522 - repeatPattern;
                                cellNum_FC = 804 - repeatPattern;
                            }
                            break;
                        case 1:
                            if (TR == false)
                            {
                                cellNum_data = 1532;
                                cellNum_FC = 1309;
                            }
                            else
                            {
                                cellNum_data = 1532 - repeatPattern;
                                cellNum_FC = 1309 - repeatPattern;
                            }
                            break;

                        case 2:
                            if (TR == false)
                            {
                                cellNum_data = 1596;
                                cellNum_FC = 980;
                            }
                            else
                            {
                                cellNum_data = 1596 - repeatPattern;
                                cellNum_FC = 980 - repeatPattern;
                            }
                            break;

                        case 3:
                            if (TR == false)
                            {
                                cellNum_data = 1602;
                                cellNum_FC = 1415;
                            }
                            else
                            {
                                cellNum_data = 1602 - repeatPattern;
                                cellNum_FC = 1415 - repeatPattern;
                            }
                            break;

                        case 4:
                            if (TR == false)
                            {
                                cellNum_data = 1632;
                                cellNum_FC = 1088;
                            }
                            else
                            {
                                cellNum_data = 1632 - repeatPattern;
                                cellNum_FC = 1088 - repeatPattern;
                            }
                            break;

                        case 6:
                            if (TR == false)
                            {
                                cellNum_data = 1646;
                                cellNum_FC = 1396;
                            }
                            else
                            {
                                cellNum_data = 1646 - repeatPattern;
                                cellNum_FC = 1396 - repeatPattern;
                            }
                            break;

                        // Pattern 5, pattern 7 or any other value lands here and yields zero for
                        // both counts.
                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;

                #endregion

                #region 8K
                // 8192 is the smallest size where ExtCarrier matters. The extended values are
                // larger for every pattern; for example, pattern 0 moves from 6208/3218 to
                // 6296/3264.
                case 8192:
                    repeatPattern = 72;
                    switch (PilotPattern)
                    {
                        case 0:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6208;
                                    cellNum_FC = 3218;
                                }
                                else
                                {
                                    cellNum_data = 6208 - repeatPattern;
                                    cellNum_FC = 3218 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6296;
                                    cellNum_FC = 3264;
                                }
                                else
                                {
                                    // With TR and ExtCarrier at 8192 pattern 0, the counts are
                                    // 6296 - 72 = 6224 and 3264 - 72 = 3192.
                                    cellNum_data = 6296 - repeatPattern;
                                    cellNum_FC = 3264 - repeatPattern;
                                }
                            }
                            break;

                        case 1:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6214;
                                    cellNum_FC = 5238;
                                }
                                else
                                {
                                    cellNum_data = 6214 - repeatPattern;
                                    cellNum_FC = 5238 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6298;
                                    cellNum_FC = 5312;
                                }
                                else
                                {
                                    cellNum_data = 6298 - repeatPattern;
                                    cellNum_FC = 5312 - repeatPattern;
                                }
                            }
                            break;

                        case 2:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6494;
                                    cellNum_FC = 3922;
                                }
                                else
                                {
                                    cellNum_data = 6494 - repeatPattern;
                                    cellNum_FC = 3922 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6584;
                                    cellNum_FC = 3978;
                                }
                                else
                                {
                                    cellNum_data = 6584 - repeatPattern;
                                    cellNum_FC = 3978 - repeatPattern;
                                }
                            }
                            break;

                        case 3:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6498;
                                    cellNum_FC = 5662;
                                }
                                else
                                {
                                    cellNum_data = 6498 - repeatPattern;
                                    cellNum_FC = 5662 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6588;
                                    cellNum_FC = 5742;
                                }
                                else
                                {
                                    cellNum_data = 6588 - repeatPattern;
                                    cellNum_FC = 5742 - repeatPattern;
                                }
                            }
                            break;

                        case 4:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6634;
                                    cellNum_FC = 4354;
                                }
                                else
                                {
                                    cellNum_data = 6634 - repeatPattern;
                                    cellNum_FC = 4354 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6728;
                                    cellNum_FC = 4416;
                                }
                                else
                                {
                                    cellNum_data = 6728 - repeatPattern;
                                    cellNum_FC = 4416 - repeatPattern;
                                }
                            }
                            break;

                        case 6:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6698;
                                    cellNum_FC = 5585;
                                }
                                else
                                {
                                    cellNum_data = 6698 - repeatPattern;
                                    cellNum_FC = 5585 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6788;
                                    cellNum_FC = 5664;
                                }
                                else
                                {
                                    cellNum_data = 6788 - repeatPattern;
                                    cellNum_FC = 5664 - repeatPattern;
                                }
                            }
                            break;

                        // In pattern 7 the branches set only cellNum_data. cellNum_FC is forced to
                        // 0 afterwards, whatever TR and ExtCarrier are, which also meets the
                        // language's definite-assignment rule for the out parameter.
                        case 7:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6698;
                                }
                                else
                                {
                                    cellNum_data = 6698 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 6788;
                                }
                                else
                                {
                                    cellNum_data = 6788 - repeatPattern;
                                }
                            }
                            cellNum_FC = 0;
                            break;

                        // Pattern 5 is not listed at 8192, so it also returns zeros here.
                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;

                #endregion

                #region 4K
                // The 4096 branch ignores ExtCarrier and has entries for patterns 0 to 4 and 6.
                case 4096:
                    repeatPattern = 36;
                    switch (PilotPattern)
                    {
                        case 0:
                            if (TR == false)
                            {
                                cellNum_data = 3084;
                                cellNum_FC = 1609;
                            }
                            else
                            {
                                // With TR set at 4096 pattern 0, the counts are 3084 - 36 = 3048
                                // and 1609 - 36 = 1573.
                                cellNum_data = 3084 - repeatPattern;
                                cellNum_FC = 1609 - repeatPattern;
                            }
                            break;

                        case 1:
                            if (TR == false)
                            {
                                cellNum_data = 3092;
                                cellNum_FC = 2619;
                            }
                            else
                            {
                                cellNum_data = 3092 - repeatPattern;
                                cellNum_FC = 2619 - repeatPattern;
                            }
                            break;

                        case 2:
                            if (TR == false)
                            {
                                cellNum_data = 3228;
                                cellNum_FC = 1961;
                            }
                            else
                            {
                                cellNum_data = 3228 - repeatPattern;
                                cellNum_FC = 1961 - repeatPattern;
                            }
                            break;

                        case 3:
                            if (TR == false)
                            {
                                cellNum_data = 3234;
                                cellNum_FC = 2831;
                            }
                            else
                            {
                                cellNum_data = 3234 - repeatPattern;
                                cellNum_FC = 2831 - repeatPattern;
                            }
                            break;

                        case 4:
                            if (TR == false)
                            {
                                cellNum_data = 3298;
                                cellNum_FC = 2177;
                            }
                            else
                            {
                                cellNum_data = 3298 - repeatPattern;
                                cellNum_FC = 2177 - repeatPattern;
                            }
                            break;

                        case 6:
                            if (TR == false)
                            {
                                cellNum_data = 3328;
                                cellNum_FC = 2792;
                            }
                            else
                            {
                                cellNum_data = 3328 - repeatPattern;
                                cellNum_FC = 2792 - repeatPattern;
                            }
                            break;

                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;

                #endregion

                #region 1K
                // 1024 has the shortest table, with patterns 0 to 4 only; pattern 6 falls to the
                // default and gives zeros.
                case 1024:
                    repeatPattern = 10;
                    switch (PilotPattern)
                    {
                        case 0:
                            if (TR == false)
                            {
                                cellNum_data = 764;
                                cellNum_FC = 402;
                            }
                            else
                            {
                                // With TR set at 1024 pattern 0, the counts are 764 - 10 = 754 and
                                // 402 - 10 = 392.
                                cellNum_data = 764 - repeatPattern;
                                cellNum_FC = 402 - repeatPattern;
                            }
                            break;

                        case 1:
                            if (TR == false)
                            {
                                cellNum_data = 768;
                                cellNum_FC = 654;
                            }
                            else
                            {
                                cellNum_data = 768 - repeatPattern;
                                cellNum_FC = 654 - repeatPattern;
                            }
                            break;

                        case 2:
                            if (TR == false)
                            {
                                cellNum_data = 798;
                                cellNum_FC = 490;
                            }
                            else
                            {
                                cellNum_data = 798 - repeatPattern;
                                cellNum_FC = 490 - repeatPattern;
                            }
                            break;

                        case 3:
                            if (TR == false)
                            {
                                cellNum_data = 804;
                                cellNum_FC = 707;
                            }
                            else
                            {
                                cellNum_data = 804 - repeatPattern;
                                cellNum_FC = 707 - repeatPattern;
                            }
                            break;

                        case 4:
                            if (TR == false)
                            {
                                cellNum_data = 818;
                                cellNum_FC = 544;
                            }
                            else
                            {
                                cellNum_data = 818 - repeatPattern;
                                cellNum_FC = 544 - repeatPattern;
                            }
                            break;

                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;

                #endregion

                #region 16K
                // 16384 is the only size with entries for all eight patterns, 0 to 7.
                case 16384:
                    repeatPattern = 144;
                    switch (PilotPattern)
                    {
                        case 0:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 12418;
                                    cellNum_FC = 6437;
                                }
                                else
                                {
                                    // With TR set and no ExtCarrier at 16384 pattern 0, the counts
                                    // are 12418 - 144 = 12274 and 6437 - 144 = 6293.
                                    cellNum_data = 12418 - repeatPattern;
                                    cellNum_FC = 6437 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 12678;
                                    cellNum_FC = 6573;
                                }
                                else
                                {
                                    cellNum_data = 12678 - repeatPattern;
                                    cellNum_FC = 6573 - repeatPattern;
                                }
                            }
                            break;

                        case 1:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 12436;
                                    cellNum_FC = 10476;
                                }
                                else
                                {
                                    cellNum_data = 12436 - repeatPattern;
                                    cellNum_FC = 10476 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 12698;
                                    cellNum_FC = 10697;
                                }
                                else
                                {
                                    cellNum_data = 12698 - repeatPattern;
                                    cellNum_FC = 10697 - repeatPattern;
                                }
                            }
                            break;

                        case 2:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 12988;
                                    cellNum_FC = 7845;
                                }
                                else
                                {
                                    cellNum_data = 12988 - repeatPattern;
                                    cellNum_FC = 7845 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13262;
                                    cellNum_FC = 8011;
                                }
                                else
                                {
                                    cellNum_data = 13262 - repeatPattern;
                                    cellNum_FC = 8011 - repeatPattern;
                                }
                            }
                            break;

                        case 3:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13002;
                                    cellNum_FC = 11324;
                                }
                                else
                                {
                                    cellNum_data = 13002 - repeatPattern;
                                    cellNum_FC = 11324 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13276;
                                    cellNum_FC = 11563;
                                }
                                else
                                {
                                    cellNum_data = 13276 - repeatPattern;
                                    cellNum_FC = 11563 - repeatPattern;
                                }
                            }
                            break;

                        case 4:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13272;
                                    cellNum_FC = 8709;
                                }
                                else
                                {
                                    cellNum_data = 13272 - repeatPattern;
                                    cellNum_FC = 8709 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13552;
                                    cellNum_FC = 8893;
                                }
                                else
                                {
                                    cellNum_data = 13552 - repeatPattern;
                                    cellNum_FC = 8893 - repeatPattern;
                                }
                            }
                            break;

                        case 5:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13288;
                                    cellNum_FC = 11801;
                                }
                                else
                                {
                                    cellNum_data = 13288 - repeatPattern;
                                    cellNum_FC = 11801 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13568;
                                    cellNum_FC = 12051;
                                }
                                else
                                {
                                    cellNum_data = 13568 - repeatPattern;
                                    cellNum_FC = 12051 - repeatPattern;
                                }
                            }
                            break;

                        case 6:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13416;
                                    cellNum_FC = 11170;
                                }
                                else
                                {
                                    cellNum_data = 13416 - repeatPattern;
                                    cellNum_FC = 11170 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13698;
                                    cellNum_FC = 11406;
                                }
                                else
                                {
                                    cellNum_data = 13698 - repeatPattern;
                                    cellNum_FC = 11406 - repeatPattern;
                                }
                            }
                            break;

                        // As at 8192, pattern 7 computes only cellNum_data and then sets
                        // cellNum_FC to 0.
                        case 7:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13406;
                                }
                                else
                                {
                                    cellNum_data = 13406 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 13688;
                                }
                                else
                                {
                                    cellNum_data = 13688 - repeatPattern;
                                }
                            }
                            cellNum_FC = 0;
                            break;

                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;

                #endregion

                #region 32K
                // 32768 lists only patterns 1, 3, 5, 6 and 7. Pattern 0 shares the default branch
                // and returns zeros, as do the unlisted patterns 2 and 4.
                case 32768:
                    repeatPattern = 288;
                    switch (PilotPattern)
                    {
                        case 1:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 24886;
                                    cellNum_FC = 20952;
                                }
                                else
                                {
                                    // With TR set and no ExtCarrier at 32768 pattern 1, the counts
                                    // are 24886 - 288 = 24598 and 20952 - 288 = 20664.
                                    cellNum_data = 24886 - repeatPattern;
                                    cellNum_FC = 20952 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 25412;
                                    cellNum_FC = 21395;
                                }
                                else
                                {
                                    cellNum_data = 25412 - repeatPattern;
                                    cellNum_FC = 21395 - repeatPattern;
                                }
                            }
                            break;

                        case 3:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 26022;
                                    cellNum_FC = 22649;
                                }
                                else
                                {
                                    cellNum_data = 26022 - repeatPattern;
                                    cellNum_FC = 22649 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 26572;
                                    cellNum_FC = 23127;
                                }
                                else
                                {
                                    cellNum_data = 26572 - repeatPattern;
                                    cellNum_FC = 23127 - repeatPattern;
                                }
                            }
                            break;

                        case 5:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 26592;
                                    cellNum_FC = 23603;
                                }
                                else
                                {
                                    cellNum_data = 26592 - repeatPattern;
                                    cellNum_FC = 23603 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 27152;
                                    cellNum_FC = 24102;
                                }
                                else
                                {
                                    cellNum_data = 27152 - repeatPattern;
                                    cellNum_FC = 24102 - repeatPattern;
                                }
                            }
                            break;

                        // At this size, patterns 6 and 7 both compute only cellNum_data and leave
                        // cellNum_FC at 0.
                        case 6:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 26836;
                                }
                                else
                                {
                                    cellNum_data = 26836 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 27404;
                                }
                                else
                                {
                                    cellNum_data = 27404 - repeatPattern;
                                }
                            }
                            cellNum_FC = 0;
                            break;

                        case 7:
                            if (ExtCarrier == false)
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 26812;
                                }
                                else
                                {
                                    cellNum_data = 26812 - repeatPattern;
                                }
                            }
                            else
                            {
                                if (TR == false)
                                {
                                    cellNum_data = 27376;
                                }
                                else
                                {
                                    cellNum_data = 27376 - repeatPattern;
                                }
                            }
                            cellNum_FC = 0;
                            break;

                        case 0:
                        default:
                            cellNum_data = 0;
                            cellNum_FC = 0;
                            break;
                    }
                    break;
                #endregion

                // Any FFTSize other than the six sizes listed returns zero counts.
                default:
                    cellNum_data = 0;
                    cellNum_FC = 0;
                    break;
            }
        }
        /// <summary>
        /// Maps FFTSize to NP2, which halves as the size doubles, so FFTSize × NP2 stays 16384 from
        /// 1024 (×16) up to 16384 (×1). 32768 also maps to 1, giving 32768. Any other size returns
        /// 0, which a caller can use to detect an unsupported size.
        /// </summary>
        private int GetNp2()
        {
            int NP2;
            switch (FFTSize)
            {
                case 1024:
                    NP2 = 16;
                    break;
                case 2048:
                    NP2 = 8;
                    break;
                case 4096:
                    NP2 = 4;
                    break;
                case 8192:
                    NP2 = 2;
                    break;
                case 16384:
                case 32768:
                    NP2 = 1;
                    break;
                default:
                    NP2 = 0;
                    break;
            }
            return NP2;
        }
        /// <summary>
        /// Returns whether the current configuration has an FC symbol, using a nested lookup that
        /// reads state only. When S1_FromMeas is 0, the answer comes from GuardInterval, then
        /// FFTSize, then PilotPattern, and every unlisted combination returns false. For any other
        /// S1_FromMeas value only PilotPattern matters.
        /// </summary>
        private bool HasFCSymbol()
        {
            bool hasFC;
            if (S1_FromMeas == 0)
            {
                // GuardInterval codes 0 to 3, 5 and 6 have tables. Code 4 and any other value
                // reach the default and return false.
                switch (GuardInterval)
                {
                    // For code 0, size 1024 never has FC. Sizes 2048 to 8192 need pattern 6, 16384
                    // accepts 5 or 6, and 32768 accepts only 5.
                    case 0: //1 / 32
                        switch (FFTSize)
                        {
                            case 1024:
                                hasFC = false;
                                break;
                            case 2048:
                            case 4096:
                            case 8192:
                                if (PilotPattern == 6)                                 
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            case 16384:
                                if (PilotPattern == 5 || PilotPattern == 6)                                 
                                    hasFC = true; 
                                else
                                    hasFC = false;
                                break;
                            case 32768:
                                if (PilotPattern == 5)                                   
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    // Code 1 accepts patterns 3 or 4 for sizes up to 16384, and only 3 at 32768.
                    // For example, GuardInterval 1 with FFTSize 8192 and PilotPattern 4 returns
                    // true, while the same settings with FFTSize 32768 return false.
                    case 1:  // 1 / 16
                        switch (FFTSize)
                        {
                            case 1024:
                            case 2048:
                            case 4096:
                            case 8192:
                            case 16384:
                                if (PilotPattern == 3 || PilotPattern == 4)                              
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            case 32768:
                                if (PilotPattern == 3)
                                 
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    // Code 2 follows the shape of code 1, with patterns 1 and 2 in place of 3 and
                    // 4.
                    case 2:// 1 / 8
                        switch (FFTSize)
                        {
                            case 1024:
                            case 2048:
                            case 4096:
                            case 8192:
                            case 16384:
                                if (PilotPattern == 1 || PilotPattern == 2)
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            case 32768:
                                if (PilotPattern == 1)
                                   {
                                       hasFC = true;
                                   }
                                else
                                    hasFC = false;
                                break;
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    // Code 3 requires pattern 0 and never reports FC at 32768, because that size
                    // shares the default branch.
                    case 3:// 1 / 4
                        switch (FFTSize)
                        {
                            case 1024:
                            case 2048:
                            case 4096:
                            case 8192:
                            case 16384:
                                if (PilotPattern == 0)
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            case 32768:
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    // Code 5 rules out 1024 to 4096 entirely and otherwise uses the same pattern
                    // rule as code 2.
                    case 5://19/128
                        switch (FFTSize)
                        {
                            case 1024:
                            case 2048:
                            case 4096:
                                hasFC = false;
                                break;
                            case 8192:
                            case 16384:
                                if (PilotPattern == 1 || PilotPattern == 2)
                                   {
                                       hasFC = true;
                                   }
                                else
                                {
                                    hasFC = false;
                                }
                                break;
                            case 32768:
                                if (PilotPattern == 1)
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    // Code 6 has no inline label. It rules out 1024 to 4096 and otherwise uses the
                    // same pattern rule as code 1.
                    case 6:
                        switch (FFTSize)
                        {
                            case 1024:
                            case 2048:
                            case 4096:
                                hasFC = false;
                                break;
                            case 8192:
                            case 16384:
                                if (PilotPattern == 3 || PilotPattern == 4)                    
                                   {
                                       hasFC = true;
                                   }
                                else
                                {
                                    hasFC = false;
                                }
                                break;
                            case 32768:
                                if (PilotPattern == 3)
                                    hasFC = true;
                                else
                                    hasFC = false;
                                break;
                            default:
                                hasFC = false;
                                break;
                        }
                        break;
                    default:
                        hasFC = false;
                        break;
                }
            }
            else
            {
                // With a nonzero S1_FromMeas, guard interval and FFT size are ignored. Pattern 7
                // is the only value that gives false, so even out-of-range patterns return true.
                if (PilotPattern == 7)
                {
                    hasFC = false;
                }
                else
                {
                    hasFC = true;
                }
            }
            return hasFC;
        }
        /// <summary>
        /// Rebuilds m_idealConstln as a flat array of coordinate pairs: ten points on the first
        /// axis built from three scale factors and ±1, followed by the L1PostMod constellation.
        /// Each call replaces the array rather than reusing it. Its length depends only on
        /// L1PostMod: 24 floats for case 0, otherwise 20 + 8·R² with R = L1PostRIndex of 1, 2 or 4,
        /// which gives 28, 52 or 148.
        /// </summary>
        private void GenIdealConstellation()
        {
            //from the Dummy PowerAmplitude is 7 dB
            //from the spec. this result is related to PP, FFTSize, L1PostMod
            float scale1;//correction of cell (0, 0);cell (3000, nu)
            // Both conditions must hold for scaleSQRT37_5. A nonzero S1_FromMeas or any other
            // FFTSize selects scaleSQRT31_5.
            if (this.FFTSize == MAX_CARRIER_NUM && S1_FromMeas ==0)
            {
                scale1 = scaleSQRT37_5;
            }
            else
            {
                scale1 = scaleSQRT31_5;
            }

            float scale2; //correction of cell (12, 0);cell (3000+12, nu)
            // The thresholds split PilotPattern into three bands. Patterns 0 and 1 use scale4_3, 2
            // and 3 use scale7_4, and 4 upward, including out-of-range values, use scale7_3.
            if (this.PilotPattern < 2)
            {
                scale2 = scale4_3;
            }
            else if (this.PilotPattern < 4)
            {
                scale2 = scale7_4;
            }
            else
            {
                scale2 = scale7_3;
            }

            float scale3; //correction of rest of pilots of s band (sqrt(2),0), (sqrt2,(2n|4n))==(sqrt2, 3428).
            // Sizes below 4096 share scale4_3, 4096 alone gets scale4SQRT2_3, and every larger
            // value, including non-standard sizes above 4096, gets scale8_3.
            if (this.FFTSize < 4096)
            {
                scale3 = scale4_3;
            }
            else if (this.FFTSize == 4096)
            {
                scale3 = scale4SQRT2_3;
            }
            else
            {
                scale3 = scale8_3;
            }
            // L1PostRIndex counts how many entries of m_scaleL1Re are used per axis. The value 0
            // marks the two-point layout of L1PostMod 0.
            int L1PostRIndex;
            float L1PostreQAM;
            // Local table of per-axis magnitudes. Entries at or beyond L1PostRIndex stay 0 and are
            // never read, because the loop indexes only 0 to L1PostRIndex - 1.
            float[] m_scaleL1Re = new float[4];
            switch (this.L1PostMod)//QAM constellation for L1PostCell_i-1
            {
                //from standard
                case 0:
                    L1PostRIndex = 0;
                    L1PostreQAM = 1.0f;
                    m_scaleL1Re[0] = 1.0f;
                    break;
                case 1:
                    L1PostRIndex = 1;
                    L1PostreQAM = scaleQPSK;
                    m_scaleL1Re[0] = 1.0f;
                    break;
                case 2:
                    L1PostRIndex = 2;
                    L1PostreQAM = scale16QAM;
                    m_scaleL1Re[0] = 3.0f;
                    m_scaleL1Re[1] = 1.0f;
                    break;
                // Four magnitudes 7, 5, 3 and 1 make the loop run 16 steps, writing 64 points (128
                // floats) after the first 20.
                case 3:
                    L1PostRIndex = 4;
                    L1PostreQAM = scale64QAM;
                    m_scaleL1Re[0] = 7.0f;
                    m_scaleL1Re[1] = 5.0f;
                    m_scaleL1Re[2] = 3.0f;
                    m_scaleL1Re[3] = 1.0f;
                    break;
                // Values outside 0 to 3 fall back to the same settings as case 1, so the array is
                // still built, with 28 floats.
                default://QPSK by default
                    L1PostRIndex = 1;
                    L1PostreQAM = scaleQPSK;
                    m_scaleL1Re[0] = 1.0f;
                    break;
            }
            int idx = 0;
            // Case 0 needs 24 floats: 20 for the reference points plus one ±L1PostreQAM pair on
            // the first axis.
            if (L1PostRIndex == 0)
            {
                m_idealConstln = new float[12 + 12];
            }
            else
            {
                // Each of the R × R loop steps writes four points (eight floats), hence 8·R² after
                // the 20 reference floats. For 16-QAM that is 20 + 32 = 52.
                m_idealConstln = new float[20 + 4 * L1PostRIndex * L1PostRIndex * 2];
            }
            // The first ten points all lie on the first axis as ± pairs of scale1, scale2, scale3,
            // scale2 again and 1. Because scale2 appears twice, as points 2–3 and 6–7, each index
            // position is fixed by this exact sequence.
            m_idealConstln[idx++] = scale1;
            m_idealConstln[idx++] = 0;
            m_idealConstln[idx++] = -1.0f * scale1;
            m_idealConstln[idx++] = 0;

            m_idealConstln[idx++] = scale2;
            m_idealConstln[idx++] = 0;
            m_idealConstln[idx++] = -1.0f * scale2;
            m_idealConstln[idx++] = 0;

            m_idealConstln[idx++] = scale3;
            m_idealConstln[idx++] = 0;
            m_idealConstln[idx++] = -1.0f * scale3;
            m_idealConstln[idx++] = 0;

            m_idealConstln[idx++] = scale2;
            m_idealConstln[idx++] = 0;
            m_idealConstln[idx++] = -1.0f * scale2;
            m_idealConstln[idx++] = 0;

            m_idealConstln[idx++] = 1.0f;
            m_idealConstln[idx++] = 0;
            m_idealConstln[idx++] = -1.0f;
            m_idealConstln[idx++] = 0;

            // L1PostMod 0 adds just ±L1PostreQAM on the first axis. Since L1PostreQAM is 1.0 in
            // that case, this pair repeats the values of the last reference pair.
            if (L1PostRIndex == 0)
            {
                m_idealConstln[idx++] = L1PostreQAM;
                m_idealConstln[idx++] = 0;
                m_idealConstln[idx++] = -1.0f * L1PostreQAM;
                m_idealConstln[idx++] = 0;
            }
            else
            {
                // Each (k, l) step emits (−a_k, −a_l), (−a_k, a_{R−l−1}), (a_{R−k−1}, −a_l) and
                // (a_{R−k−1}, a_{R−l−1}), all scaled by L1PostreQAM, where a is m_scaleL1Re. For
                // 16-QAM with a = {3, 1}, step (0, 0) gives (−3, −3), (−3, 1), (1, −3) and (1, 1).
                // The four steps together cover all sixteen points of {±1, ±3}², each exactly
                // once. For QPSK, the single step gives the four corners (±1, ±1).
                for (int k = 0; k < L1PostRIndex; k++)
                {
                    for (int l = 0; l < L1PostRIndex; l++)
                    {
                        m_idealConstln[idx++] = -1.0f *
                                                m_scaleL1Re[k] *
                                                L1PostreQAM;
                        m_idealConstln[idx++] = -1.0f * m_scaleL1Re[l] *
                                                L1PostreQAM;
                        m_idealConstln[idx++] = -1.0f * m_scaleL1Re[k] *
                                                L1PostreQAM;
                        // The reversed index R − l − 1 picks the mirrored magnitude, so positive
                        // coordinates run in the opposite order to negative ones. For R = 4 and l
                        // = 0, the step pairs −7 with +1.
                        m_idealConstln[idx++] =  1.0f*m_scaleL1Re[L1PostRIndex - l - 1] * L1PostreQAM;
                        m_idealConstln[idx++] =  1.0f*m_scaleL1Re[L1PostRIndex - k - 1] * L1PostreQAM;
                        m_idealConstln[idx++] = -1.0f * m_scaleL1Re[l] *
                                                L1PostreQAM;
                        m_idealConstln[idx++] = 1.0f * m_scaleL1Re[L1PostRIndex - k - 1] * L1PostreQAM;
                        m_idealConstln[idx++] = 1.0f * m_scaleL1Re[L1PostRIndex - l - 1] * L1PostreQAM;
                    }
                }
            }
        }

        /// <summary>
        /// Packs selected regions of the measured and reference vectors into the Trunc* buffers. It
        /// first derives a unit length P2NUM, of which all offsets below are multiples, along with
        /// the FC and P2 region lengths. Next it copies FEC data per PLP into TruncMeasFECDataV and
        /// TruncRefFECDataV, recording lengths in TruncFECDataLenV. Then it copies up to three
        /// regions of MeasV, RefV and DataTypeV, and finally two pieces of MeasL1DataV.
        /// </summary>
        private void TruncateMeasRefV()
        {
            int P2NUM;
            // With ExtCarrier, a table covers 8192, 16384 and 32768. Any other size, including
            // those below 8192, falls back to the 8192 value 6913.
            if (this.ExtCarrier)
            {
                switch (this.FFTSize)
                {
                    case 8192:
                        P2NUM = 6913;
                        break;
                    case 16384:
                        P2NUM = 13921;
                        break;
                    case 32768:
                        P2NUM = 27841;
                        break;

                    default:
                        P2NUM = 6913;
                        break;
                }
            }
            else
            {
                // This evaluates as (FFTSize × 213) / MAX_PLPNum using integer division, with the
                // + 1 added after the division. The result is one more than the truncated
                // quotient.
                P2NUM = FFTSize * 213 / MAX_PLPNum+1;
            }
            // Same FFTSize mapping as GetNp2, except that unknown sizes yield 16 here rather than
            // 0. The offsets below are therefore always computed with a nonzero factor.
            int NP2; 
            switch (FFTSize)
            {
                case 1024:
                    NP2 = 16;
                    break;
                case 2048:
                    NP2 = 8;
                    break;
                case 4096:
                    NP2 = 4;
                    break;
                case 8192:
                    NP2 = 2;
                    break;
                case 16384:
                case 32768:
                    NP2 = 1;
                    break;
                default:
                    NP2 = 16;
                    break;
            }

            int FC_num;//FC
            int P2_num;//P2
            // The FC and P2 regions always total 4 × P2NUM pairs. With NP2 = 1 the split is one
            // unit for FC and three for P2; otherwise it is two and two. For example, with P2NUM =
            // 6913 and NP2 = 2, both regions are 13826 pairs long.
            if (NP2 == 1)
            {
                FC_num = P2NUM;
                P2_num = P2NUM * 3;
            }
            else
            {
                FC_num = P2NUM * 2;
                P2_num = P2NUM * 2;
            }

            // P2_start skips NP2 units and NumData_start skips NP2 + NumDataSymbols − 1 units,
            // both counted in float pairs. The MeasV offsets below double them because each pair
            // is two floats. With NP2 = 2 and NumDataSymbols = 10, NumData_start is 11 × P2NUM.
            int P2_start = P2NUM * NP2;
            int NumData_start = P2NUM * (NP2 + NumDataSymbols - 1);
            // Destination offset for the third region, which places it directly after the FC and
            // P2 regions in the truncated buffers.
            int NumData_capture = FC_num + P2_num;
            int NumFC_start;//FC eval
            // When FCPilotsEVM equals -999, the third region gets length 0 and nothing is copied
            // for it. Any other value copies one P2NUM unit.
            if (FCPilotsEVM == -999)
            {
                NumFC_start = 0;
            }
            else
            {
                NumFC_start = P2NUM;
            }


            // Sized to PLPNum before either branch, so entries for PLPs skipped in the loop below
            // keep whatever value they hold after Resize.
            TruncFECDataLenV.Resize(PLPNum);
            if (PLPNum == 1)
            {
                // The single-PLP path ignores modulation and block counts. It takes as much of
                // MeasFECDataV as fits, capped at MAX_L1Post_Len_IQ floats, and copies RefFECDataV
                // with the same length, taken from the measured vector's size.
                int totalLen = MeasFECDataV.Length > MAX_L1Post_Len_IQ ? MAX_L1Post_Len_IQ : MeasFECDataV.Length;
                MeasFECDataV.CopyTo(TruncMeasFECDataV, 0, 0, totalLen, true);
                RefFECDataV.CopyTo(TruncRefFECDataV, 0, 0, totalLen, true);

                // Stored in float pairs: integer division drops an odd trailing float, so 1001
                // floats give 500.
                TruncFECDataLenV[0] = (float)(totalLen / 2);
            }
            else
            {
                // Without exactly one modulation entry per PLP, the method stops here. The Trunc
                // buffers are left as they are, and the MeasV and L1 copies further down are
                // skipped.
                if (PLPModV == null || PLPModV.Length != PLPNum)
                    return;
                // srcStart walks the packed FEC input and dstStart walks the truncated output,
                // both counted in floats. They diverge once any PLP is capped.
                int srcStart = 0, dstStart = 0;
                int numPLPPoint;
                for (int iPLP = 0; iPLP < PLPNum; iPLP++)
                {
                    // The length check above covers only PLPModV, so PLPShortFECV and the
                    // block-count arrays also need at least PLPNum entries.
                    int mod = PLPModV[iPLP];
                    int numPoints;

                    // Points per FEC block are half of each listed constant; for example, 16-QAM
                    // with a long block gives 21600 / 2 = 10800. An unknown modulation code gives
                    // 0 points, so that PLP copies nothing and records length 0.
                    switch (mod)
                    {
                        case 0://BPSK
                            if (PLPShortFECV[iPLP])
                                numPoints = 16200 / 2;
                            else numPoints = 64800 / 2;
                            break;
                        case 1://4-QAM
                            if (PLPShortFECV[iPLP])
                                numPoints = 8100 / 2;
                            else numPoints = 32400 / 2;
                            break;
                        case 2://16-QAM
                            if (PLPShortFECV[iPLP])
                                numPoints = 5400 / 2;
                            else  numPoints = 21600 / 2;
                            break;
                        case 3://64-QAM
                            if (PLPShortFECV[iPLP])
                                numPoints = 4050 / 2;
                            else  numPoints = 16200 / 2;
                            break;
                        default:
                            numPoints = 0;
                            break;
                    }
                    int numBlocks;
                    // The block count comes from PLPNumBlocksV when m_Bebop.StaticFlag is set,
                    // otherwise from PLPNumBlocksV_FromBebop, whose value is truncated to int by
                    // the cast.
                    if (m_Bebop.StaticFlag)
                    {
                        numBlocks = PLPNumBlocksV[iPLP];
                    }
                    else
                    {
                        numBlocks = (int)PLPNumBlocksV_FromBebop[iPLP];
                    }

                    // Caps each PLP at MAX_ROT_LEN pairs. For example, 4-QAM with long blocks and
                    // 3 blocks gives 16200 × 3 = 48600 pairs, and all of them are kept only if
                    // MAX_ROT_LEN is at least that large.
                    numPLPPoint = numPoints * numBlocks > MAX_ROT_LEN ? MAX_ROT_LEN : numPoints * numBlocks;
                    // The copy happens only when the measured vector holds this PLP's whole capped
                    // range. If it does not, the length entry is not written and neither offset
                    // advances, so the next PLP is read from the same source position.
                    if (MeasFECDataV.Length != 0 && MeasFECDataV.Length >= srcStart + numPLPPoint * 2)
                    {
                        MeasFECDataV.CopyTo(TruncMeasFECDataV, srcStart, dstStart, numPLPPoint * 2, true);
                        RefFECDataV.CopyTo(TruncRefFECDataV, srcStart, dstStart, numPLPPoint * 2, true);

                        TruncFECDataLenV[iPLP] = numPLPPoint;

                        // The source offset advances by the uncapped size, so the next PLP starts
                        // at its full position and any capped remainder is skipped. The
                        // destination advances by the capped size, so PLPs sit back to back in the
                        // output.
                        srcStart = srcStart + numPoints * numBlocks * 2;
                        dstStart = dstStart + numPLPPoint * 2;
                    }
                }

            }



            // The guard checks that MeasV and RefV hold at least NumData_start + NumFC_start pairs
            // and that DataTypeV holds that many entries, which marks the end of the third region.
            // When the guard fails, none of the three regions is copied.
            if (MeasV.Length != 0 && MeasV.Length >= (NumData_start + NumFC_start) * 2 && RefV.Length >= (NumData_start + NumFC_start) * 2 && DataTypeV.Length >= NumData_start + NumFC_start)
            {
                // Region one: the first FC_num pairs go to the start of the truncated buffers.
                // DataTypeV has one entry per pair, so its offsets and lengths are not doubled.
                MeasV.CopyTo(TruncMeasV, 0, 0, FC_num * 2, true);
                RefV.CopyTo(TruncRefV, 0, 0, FC_num * 2, true);
                DataTypeV.CopyTo(TruncDataTypeV, 0, 0, FC_num, true);

                // Region two: P2_num pairs from P2_start are placed right after region one, at
                // FC_num.
                MeasV.CopyTo(TruncMeasV, P2_start * 2, FC_num * 2, P2_num * 2, true);
                RefV.CopyTo(TruncRefV, P2_start * 2, FC_num * 2, P2_num * 2, true);
                DataTypeV.CopyTo(TruncDataTypeV, P2_start, FC_num, P2_num, true);

                // Region three: NumFC_start pairs from the start of the data area follow at
                // NumData_capture. When NumFC_start is 0, this copies nothing.
                MeasV.CopyTo(TruncMeasV, NumData_start * 2, NumData_capture * 2, NumFC_start * 2, true);
                RefV.CopyTo(TruncRefV, NumData_start * 2, NumData_capture * 2, NumFC_start * 2, true);
                DataTypeV.CopyTo(TruncDataTypeV, NumData_start, NumData_capture, NumFC_start, true);

            }

            // 6052 − 2372 = 3680 is the source offset of the second piece. The block runs only
            // when MeasL1DataV is longer than that, so at least one float follows the offset and
            // well over 40 precede it.
            if (MeasL1DataV.Length > 6052 - 2372)
            {
                // The second piece is whatever remains after offset 3680, capped at 10240 floats;
                // for example, 5000 floats in total give 1320.
                int L1PostDataLen = MeasL1DataV.Length - (6052 - 2372) > 1024 * 10 ? 1024 * 10 : MeasL1DataV.Length - (6052 - 2372);
                // The first 40 floats land at the start of m_TruncMeasL1DataV, and the second
                // piece goes directly after them, at offset 40.
                MeasL1DataV.CopyTo<float>(m_TruncMeasL1DataV, 0, 0, 40, true);
                MeasL1DataV.CopyTo<float>(m_TruncMeasL1DataV, 6052 - 2372, 40, L1PostDataLen, true);
            }
        }

        /// <summary>
        /// Writes 1 for true and 0 for false into arrayI at the same index, producing the form
        /// GetValueFromBitArray reads. arrayI needs at least arrayB.Length elements or the loop
        /// throws IndexOutOfRangeException. Any extra elements of arrayI are left unchanged.
        /// </summary>
        public void ChangeBool2Int(bool[] arrayB, int[] arrayI)
        {
            for (int ii = 0; ii < arrayB.Length; ++ii)
            {
                arrayI[ii] = arrayB[ii] ? 1 : 0;
            }
        }
        /// <summary>
        /// Reads length entries starting at start as a big-endian binary number: array[start]
        /// weighs 2^(length − 1) and the last entry weighs 1. For example, entries 1, 0, 1 give 4 +
        /// 0 + 1 = 5, and length 0 returns 0. Entries are multiplied as they are, without a check
        /// that they are 0 or 1, and start + length must not exceed the array length.
        /// </summary>
        public int GetValueFromBitArray(int[] array, int start, int length)
        {
            int ret = 0;
            for (int ii = 0; ii < length; ii++)
            {
                // Math.Pow returns a double. The cast to int is exact for these powers of two
                // while length is at most 31, since the largest weight is then 2^30.
                ret += array[start + ii] * (int)Math.Pow(2, length - ii - 1);
            }
            return ret;
        }

        /// <summary>
        /// Copies four capture results from iqDataTable into m_Variables under the same key names.
        /// Each cast unboxes, so the stored objects must be exactly int for ActualAcquisitionPoints
        /// and double for the other three; any other boxed type throws InvalidCastException. A
        /// missing key returns null from the Hashtable, and unboxing null throws
        /// NullReferenceException. A failure part-way leaves the earlier assignments in place.
        /// </summary>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
        }
    }
}
