/*
 * Names results, each tagged with a single QueryName string from the Keysight SCPI UI library.
 * Values are implicit and run from 0 for Overall_PassFail to 25 for PCL, across 26 members.
 * Inserting a member anywhere but the end shifts every later value.
 */
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.MAC
{
    public enum ListSequencerPvtResults
    {
        [QueryName("Fail")]
        Overall_PassFail,
        [QueryName("SingleBurstPwr")]
        Single_Burst_Power,
        [QueryName("Pwr")]
        Average_Power,
        [QueryName("StartDataPoint")]
        Start_Data_Point,
        [QueryName("StopDataPoint")]
        Stop_Data_Point,
        [QueryName("T0")]
        T0,
        [QueryName("BurstWidth")]
        BurstWidth,
        [QueryName("MaxPoint")]
        Max_Point,
        [QueryName("MinPoint")]
        Min_Point,
        [QueryName("BurstSearchThresh")]
        Burst_Search_Thresh,
        [QueryName("FirstErrPoint")]
        First_Error_Point,
        [QueryName("DetectedTsc")]
        Detected_TSC,
        [QueryName("DetectedModScheme")]
        Detected_Mod_Scheme,
        [QueryName("EstimatedCarrierPwr")]
        Estimated_Carrier_Power,
        [QueryName("TimeOffsetPwr")]
        Time_Offsets_Power,
        [QueryName("TimeOffsetPwrAvg")]
        Time_Offsets_Power_Avg,
        [QueryName("TimeOffsetPwrRef")]
        Time_Offsets_Power_Ref,

        /// <summary>
        /// These four worst-margin members, at values 17 through 20, alternate a margin with its
        /// time, with the upper pair before the lower pair.
        /// </summary>
        [QueryName("WorstUpperMargin")]
        WorstUpperMargin,
        [QueryName("WorstUpperMarginTime")]
        WorstUpperMarginTime,
        [QueryName("WorstLowerMargin")]
        WorstLowerMargin,
        [QueryName("WorstLowerMarginTime")]
        WorstLowerMarginTime,

        /// <summary>
        /// The same four appear again at 21 through 24. Their query strings end in "Useful" while
        /// the member names end in "InUseful", so the two spellings are not interchangeable.
        /// </summary>
        [QueryName("WorstUpperMarginUseful")]
        WorstUpperMarginInUseful,
        [QueryName("WorstUpperMarginTimeUseful")]
        WorstUpperMarginTimeInUseful,
        [QueryName("WorstLowerMarginUseful")]
        WorstLowerMarginInUseful,
        [QueryName("WorstLowerMarginTimeUseful")]
        WorstLowerMarginTimeInUseful,
        [QueryName("PCL")]
        PCL,
    }
}
