 /*
  * Locates one burst, a run of samples at or above a trigger level, in a sampled trace whose
  * trigger math converts samples with magSqTodBm and dBmToMagSq. It reports the burst's start
  * index, its width in samples, the trigger level in dB and a status. Settings and results share
  * one keyed store, m_Variables, which the properties and every search method read and write.
  * operate picks operateEdge, operateLevel or operateHybrid from TrigMode. Each of these checks
  * Offset, then calls a findOnBurst method in a loop, resuming after each rejected candidate until
  * one is accepted, the search fails or, in the edge and hybrid modes, the attempts run out. The
  * PRACH, TD-SCDMA and TDD LTE entry points use their own thresholds but report through the same
  * store.
  */
 using System;
using System.Collections.Generic;
using System.ComponentModel;
using Agilent.SA.Utils;
using Agilent.Common.MemoryManager;
using static Agilent.SA.MAC.BurstSearchMop.NameStrings;

namespace Agilent.SA.MAC
{
    public class BurstSearchMop
    {
        #region variables and controling enums
        /// <summary>
        /// Slope helper shared by the searches. Its operate(signal, n) leaves r_slope, whose sign
        /// confirms a rising (&gt; 0) or falling (&lt; 0) edge at sample n. setSpec configures it,
        /// and operateEdge, operateHybrid and operatePRACHEdge call setSpec before searching.
        /// </summary>
        private SlopeMop m_SlopeMop;
        /// <summary>
        /// Every setting and result lives here under a NameStrings key. Reads cast Value back to
        /// the type the default was added with: int for s_Offset, double for s_MinOn, the enum for
        /// s_TrigType. Anything that writes a key must therefore store that same type.
        /// </summary>
        private Variables m_Variables = new Variables();

        /// <summary>
        /// Keys for m_Variables; the using static directive lets the code name them bare. Keys
        /// starting with s_ hold settings, and keys starting with r_ hold the results of the last
        /// search.
        /// </summary>
        public class NameStrings
        {
            public const string s_Offset = "offset";
            public const string s_MinOn = "minOn";
            public const string s_MaxOn = "maxOn";
            public const string s_Level = "level";
            public const string s_AbsLevel = "absLevel";
            public const string s_BurstPercent = "burstPercent";
            public const string s_SlotSkip = "slotSkip";
            public const string s_Attempts = "attempts";
            public const string s_TrigHoldOff = "trigHoldOff";
            public const string s_TrigDelta = "trigDelta";
            public const string s_EdgeTime = "edgeTime";
            public const string s_NoiseFloor = "noiseFloor";
            public const string s_AlwaysCalcSlope = "alwaysCalcSlope";
            public const string s_TrigType = "trigType";
            public const string s_TrigMode = "trigMode";
            public const string s_DetectEdge = "detectEdge";
            public const string r_start = "r_start";
            public const string r_width = "r_width";
            public const string r_level = "r_level";
            public const string r_error = "r_error";
        }
        /// <summary>
        /// Chooses how computeTrigger derives its threshold. RelativeToMax has no case there, so it
        /// takes the default branch, which yields 1e-18 and BadParm.
        /// </summary>
        public enum TrigTypeEnum { DBDownMax, DbPercent, MEANminMax, Absolute, RelativeToMax };
        /// <summary>
        /// operate dispatches on this. The modes are level-only, slope-confirmed on both edges, or
        /// hybrid: level alone for the rising edge, and level plus a negative slope for the falling
        /// edge.
        /// </summary>
        public enum TrigModeEnum { TRIGlevel, TRIGedge, TRIGhybrid };
        /// <summary>
        /// The find methods test only for DetectRising, which accepts a burst without a falling
        /// edge. DetectBoth and DetectFalling both go through the full falling-edge checks.
        /// </summary>
        public enum DetectEdgeEnum { DetectBoth, DetectRising, DetectFalling };
        /// <summary>
        /// Status left in r_error. Each operate worker sets it to NoBurst on entry and to
        /// BurstFound only on success.
        /// </summary>
        public enum ErrorTypeEnum { BurstFound, NoBurst, BadTiming, BadParm, MaxAttempts };
        /// <summary>
        /// Result of one find call. TRYAGAIN makes the loops in the operate methods resume just
        /// past the rejected candidate, FINISHED accepts it, and FAILED stops the search.
        /// </summary>
        public enum BurstResultEnum { FINISHED, TRYAGAIN, FAILED };
        #endregion

        /// <summary>
        /// Creates the slope helper and seeds every key, so each property and search can index
        /// m_Variables without a missing-key case.
        /// </summary>
        public BurstSearchMop()
        {
            m_SlopeMop = new SlopeMop();
            ConstructVariables();
        }

        /// <summary>
        /// Seeds defaults. Times are in seconds and are converted to sample counts on each call;
        /// levels are in dB. The type of each value here fixes the cast used to read it back.
        /// </summary>
        void ConstructVariables()
        {
            m_Variables.Add(s_Offset, 0);
            // Default burst length bounds: at least 1 µs, at most 1 ms.
            m_Variables.Add(s_MinOn, 1e-6);
            m_Variables.Add(s_MaxOn, 1e-3);
            // Relative level for DBDownMax: -10 dB puts the trigger at 10^(-10/10) = 0.1 times the
            // peak sample.
            m_Variables.Add(s_Level, -10.0);
            // Used only by the Absolute trigger type, which converts it with dBmToMagSq.
            m_Variables.Add(s_AbsLevel, -20.0);
            // Fraction of the valley-to-peak span in dB used by DbPercent; 0.5 puts the trigger
            // halfway.
            m_Variables.Add(s_BurstPercent, 0.5);
            // Number of qualifying bursts to pass over before one is accepted. It is stored as an
            // int, so the bool SlotSkip setter stores 1 or 0 under this key.
            m_Variables.Add(s_SlotSkip, 0);
            // Retry budget. The edge, hybrid and PRACH loops run at most Attempts × (SlotSkip + 1)
            // find calls.
            m_Variables.Add(s_Attempts, 10);
            // Time skipped after the rising edge before the falling edge is looked for.
            m_Variables.Add(s_TrigHoldOff, 5e-6);
            m_Variables.Add(s_TrigDelta, 1.0);   // 1dB is a small slope to detect
            m_Variables.Add(s_EdgeTime, 1.0e-6); // fast rise time in seconds
            // Lower clamp for the DbPercent valley; it is also passed to the slope helper by
            // setSpec.
            m_Variables.Add(s_NoiseFloor, -174.0);
            m_Variables.Add(s_AlwaysCalcSlope, false);
            m_Variables.Add(s_TrigType, TrigTypeEnum.DBDownMax);
            m_Variables.Add(s_TrigMode, TrigModeEnum.TRIGedge);
            m_Variables.Add(s_DetectEdge, DetectEdgeEnum.DetectBoth);
            // r_start and r_width are a sample index and a sample count; r_level is the trigger in
            // dB.
            m_Variables.Add(r_start, 0);
            m_Variables.Add(r_width, 0);
            m_Variables.Add(r_level, 0.0);
            m_Variables.Add(r_error, ErrorTypeEnum.NoBurst);
        }

        #region BurstSearchMop properties
        /// <summary>
        /// This attribute groups the settings for a property grid. Most are write-only and are read
        /// back only through m_Variables.
        /// </summary>
        [CategoryAttribute("BuestSearchMop Parameters")]
        public int Offset
        {
            // Index of the sample where the search starts. operatePRACHEdge rewrites it to resume
            // after the last candidate.
            get { return (int)m_Variables[s_Offset].Value; }
            set { m_Variables[s_Offset].Value = value; }
        }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double MinOn
        { set { m_Variables[s_MinOn].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double MaxOn
        { set { m_Variables[s_MaxOn].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double Level
        { set { m_Variables[s_Level].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double AbsLevel
        { set { m_Variables[s_AbsLevel].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double BurstPercent
        { set { m_Variables[s_BurstPercent].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public bool SlotSkip
        { set { m_Variables[s_SlotSkip].Value = value ? 1 : 0; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public int Attempts
        { set { m_Variables[s_Attempts].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double TrigHoldOff
        { set { m_Variables[s_TrigHoldOff].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double TrigDelta
        { set { m_Variables[s_TrigDelta].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double EdgeTime
        { set { m_Variables[s_EdgeTime].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public double NoiseFloor
        { set { m_Variables[s_NoiseFloor].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters (Set this parameter true only if your signal's falling edge is very steep and it instantly goes below the noise floor.)")]
        public bool AlwaysCalcSlope
        { set { m_Variables[s_AlwaysCalcSlope].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public TrigTypeEnum TrigType
        { set { m_Variables[s_TrigType].Value = value; } }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public TrigModeEnum TrigMode
        {
            // operate reads this to choose the search.
            get { return (TrigModeEnum)m_Variables[s_TrigMode].Value; }
            set { m_Variables[s_TrigMode].Value = value; }
        }
        [CategoryAttribute("BuestSearchMop Parameters")]
        public DetectEdgeEnum DetectEdge
        {
            set{ m_Variables[s_DetectEdge].Value = value;}
        }

        //Results
        [CategoryAttribute("BuestSearchMop Results")]
        public int R_start
        {
            // Index of the rising edge, the first sample at or above the trigger in the last
            // search.
            get { return (int)m_Variables[r_start].Value; }
            set { m_Variables[r_start].Value = value; }
        }
        [CategoryAttribute("BuestSearchMop Results")]
        public int R_width
        {
            // Samples from the start through the falling crossing, inclusive. operateTDSCDMA sets
            // it to -1 on failure.
            get { return (int)m_Variables[r_width].Value; }
            set { m_Variables[r_width].Value = value; }
        }
        [CategoryAttribute("BuestSearchMop Results")]
        public double R_level
        {
            // The last trigger computed by computeTrigger, in dB.
            get { return (double)m_Variables[r_level].Value; }
            set { m_Variables[r_level].Value = value; }
        }
        [CategoryAttribute("BuestSearchMop Results")]
        public ErrorTypeEnum R_error
        {
            get { return (ErrorTypeEnum)m_Variables[r_error].Value; }
            set { m_Variables[r_error].Value = value; }
        }
        #endregion

        /// <summary>
        /// computeTrigger(IList<float> arg_signal)
        /// This function takes in a list of single precision values and computes a trigger value.
        /// </summary>
       public double computeTrigger(IList<float> arg_signal)
        {
            // Builds the threshold each find method compares samples against. One pass gathers the
            // peak, valley and mean, and TrigType then picks the formula. The result is returned
            // in linear units, and its dBm value is stored in r_level. An empty list asserts and
            // returns 0.0 without touching r_level.
            if (arg_signal.Count == 0)
            {
                 AssertUtil.DebugAssert("computeTrigger", false, "arg_signal array must have at least one element.", "");
                return 0.0;
            }

            int N = arg_signal.Count;
            // Placeholders; every branch below assigns trigValue before it is used.
            double dindex0 = -9.99e-7;
             double dindex1 = -9.99e-7;
             double dn = -9.99e-7;
             double trigValue = -9.99e-7;

        
            // Second argument to each magSqTodBm call below; every call here passes this same
            // -200.
            dn = -200.0;
            double peak_v = 0.0;
            double valley_v = 0.0;
            double mean_v = 0;
            // The first sample seeds the peak and valley, later samples widen them, and all
            // samples are summed for the mean. Example: [1, 4, 2, 4] gives peak 4, valley 1 and
            // mean 2.75.
            for (int io_index = 0; io_index < N; io_index++)
            {
                if (io_index == 0)
                {
                    peak_v = arg_signal[io_index];
                    valley_v = arg_signal[io_index];
                }
                else
                {
                    if (peak_v < arg_signal[io_index]) peak_v = arg_signal[io_index];
                 	if (valley_v > arg_signal[io_index]) valley_v = arg_signal[io_index];
                }
                mean_v +=  arg_signal[io_index];
            }
            // N is at least 1 after the empty check, so the division is defined.
            mean_v /= N;
            switch ((TrigTypeEnum)m_Variables[s_TrigType].Value)
            {
                // Works in dBm. The valley is raised to NoiseFloor if it lies below it, and the
                // trigger sits BurstPercent of the span above the valley. Example: peak -10,
                // valley -80 and BurstPercent 0.5 give a span of 70 and a trigger at -80 + 35 =
                // -45 dBm, which is then converted back to linear.
                case TrigTypeEnum.DbPercent:
                    peak_v = m_SlopeMop.magSqTodBm(peak_v, dn);
                    valley_v = m_SlopeMop.magSqTodBm(valley_v, dn);
                    valley_v = valley_v > (double)m_Variables[s_NoiseFloor].Value ? valley_v : (double)m_Variables[s_NoiseFloor].Value;
                    dindex0 = System.Math.Abs(peak_v - valley_v) * (double)m_Variables[s_BurstPercent].Value;
                    trigValue = m_SlopeMop.dBmToMagSq((valley_v + dindex0));
                    break;
                // Average of the midrange and the mean. For [1, 4, 2, 4]: midrange 2.5, mean 2.75,
                // trigger 2.625.
                case TrigTypeEnum.MEANminMax:
                     dindex1 = 0.5 * (peak_v + valley_v); 
                    trigValue = (dindex1 + mean_v) * 0.5;
                    break;
                // Scales the peak linearly by Level in dB; the default -10 gives 0.1 × peak.
                case TrigTypeEnum.DBDownMax:
                    trigValue = peak_v * (double)System.Math.Pow(10.0, (double)m_Variables[s_Level].Value / 10.0);
                    break;
                // Fixed threshold from AbsLevel, independent of the signal.
                case TrigTypeEnum.Absolute:
                    trigValue = m_SlopeMop.dBmToMagSq((double)m_Variables[s_AbsLevel].Value);
                    break;
                // Reached by RelativeToMax. The tiny trigger is still returned, and later steps of
                // a search may overwrite the BadParm status.
                default:
                    trigValue = 1.0e-18;
                    m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                    break;
                    
            }
            // Stored for every non-empty call, including the default branch.
            m_Variables[r_level].Value = m_SlopeMop.magSqTodBm(trigValue, dn);
            return trigValue;
        }

       ////////////
       public BurstResultEnum findOnBurstEdge(IList<float> signalV, double signalVLengthInTime,
               int offset, out int startN, out int onN, ref int slotSkip)
       {
           // Searches for one burst from offset. The rising edge is the first sample at or above
           // the trigger where the slope helper reports a positive slope. The falling edge is the
           // first sample at or below the trigger with a negative slope, sought from TrigHoldOff
           // after the start to the end of the data. The width must then lie within MinOn..MaxOn,
           // and slotSkip qualifying bursts are passed over; slotSkip is ref, so the count carries
           // across the caller's retries.
           int n = 0; 
           bool inActive = false;
           int burstFirstBeginI = -999;
           int burstFirstTrigI = -999;
           int burstFirstEndI = -999;
           int minOnN = -999;
           int maxOnN = -999;
           int trigHoldOffN = -999;
           double target_trg = -9.99e-7;
           double target_trg_off = -9.99e-7;

           int burstLengthN = 0;



           startN = offset;
           onN = 0;

           // Despite its name this holds the last valid index; every bound below compares against
           // it.
           burstFirstBeginI = signalV.Count - 1;
           // The callers in this class reject negative offsets before calling, so only the upper
           // bound is checked here.
           if (offset > burstFirstBeginI)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return BurstResultEnum.FAILED;
           }

           // Recomputed over the whole signal on each call, so every retry on the same signal uses
           // the same threshold and rewrites r_level.
           target_trg = computeTrigger(signalV);
           n = offset;
           inActive = true;
           while (n <= burstFirstBeginI && inActive)
           {
               double dn;
               dn = signalV[n];
               // startN follows every sample at or above the trigger, but the scan stops only
               // where the slope is positive. A level crossing with a flat or falling slope is
               // passed over.
               if (dn >= target_trg)
               {
                   startN = n; //SearchStart<-index
                   m_SlopeMop.operate(signalV, n);
                   if (m_SlopeMop.r_slope > 0)
                   {
                       inActive = false;
                   }
               }
               n++;
           }

           if (inActive) return BurstResultEnum.FAILED; //If not yet ACTIVE, the trigger was not high enough.



           burstLengthN = signalV.Count;
           // Converts seconds to samples through the sample spacing, and the casts truncate.
           // Example: 10 ms over 10000 samples is 1 µs per sample, so the defaults give minOnN 1,
           // maxOnN 1000 and trigHoldOffN 5.
           minOnN = (int)((double)m_Variables[s_MinOn].Value / (signalVLengthInTime / burstLengthN));
           maxOnN = (int)((double)m_Variables[s_MaxOn].Value / (signalVLengthInTime / burstLengthN));
           trigHoldOffN = (int)((double)m_Variables[s_TrigHoldOff].Value / (signalVLengthInTime / burstLengthN));

           // A burst starting here could not last MinOn before the data ends.
           if ((startN + minOnN) > burstFirstBeginI)
           {
               onN = 0;
               return BurstResultEnum.FAILED;
           }
           // Skips past the rising edge so its samples are not taken as the fall. If this index
           // lands past the last one, the scan does not run and the candidate is treated as having
           // no fall.
           burstFirstTrigI = startN + trigHoldOffN;
           // Edge mode scans to the end of the data; MaxOn is enforced only afterwards, by the
           // timing check.
           burstFirstEndI = burstFirstBeginI;

           n = burstFirstTrigI;
           inActive = true;
           while (n <= burstFirstEndI && inActive)
           {
               double dn;
               dn = signalV[n];
               if (dn <= target_trg)
               {
                   m_SlopeMop.operate(signalV, n);

                   if (m_SlopeMop.r_slope < 0)
                   {
                       inActive = false;
                       // Width counts both startN and n: a start at 100 and a fall at 349 give
                       // 250.
                       onN = n + 1 - startN;
                   }
               }
               n++;
           }
           // Rising-only detection. A burst with no fall is accepted with width 0, and only a
           // found fall shorter than MinOn fails; the BadTiming check and slot skipping do not
           // apply.
           if ((DetectEdgeEnum)m_Variables[s_DetectEdge].Value == DetectEdgeEnum.DetectRising)
           {
              
               if (inActive) onN = 0;
               else if (onN < minOnN)
               {
                   onN = 0;
                   return BurstResultEnum.FAILED;
               }
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
               return BurstResultEnum.FINISHED;
           }
            if (inActive)
               return BurstResultEnum.FAILED; // We didn't find a negative slope, transistion didn't take place for a long enough time (was on)
            else if (onN < minOnN || onN > maxOnN)
           {
               // A fall was found but the width lies outside MinOn..MaxOn; the caller resumes
               // after this candidate.
               m_Variables[r_error].Value = ErrorTypeEnum.BadTiming;
               return BurstResultEnum.TRYAGAIN;
           }
           else if (slotSkip > 0)
           {
               // Passes over a valid burst; the caller's loop then searches again after it.
               slotSkip--;
               return BurstResultEnum.TRYAGAIN;
           }
           else
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound; // We did find a burst search 
               return BurstResultEnum.FINISHED;
           }
       }

       //////////
       public BurstResultEnum findOnBurstLevel(IList<float> signalV, double signalVLengthInTime,
            int offset, out int startN, out int onN, ref int slotSkip)
       {
           // Level-only counterpart of findOnBurstEdge, with no slope checks. The rising edge is
           // the first sample at or above the trigger, and the fall is the first sample at or
           // below it, sought from TrigHoldOff after the start. The fall is sought only up to
           // MaxOn past the start, which caps the width at maxOnN + 1. If no fall appears in that
           // window and data remains, TRYAGAIN hands back onN = trigHoldOffN, so the caller
           // resumes just past the holdoff.
           int n = 0; 
           bool inActive = false;
           int burstFirstBeginI = -999;
           int burstFirstTrigI = -999;
           int burstFirstEndI = -999;
           int minOnN = -999;
           int maxOnN = -999;
           int trigHoldOffN = -999;
           double target_trg = -9.99e-7;
           int burstLengthN = 0;

           startN = offset;
           onN = 0;

           burstFirstBeginI = signalV.Count - 1;
           if (offset > burstFirstBeginI)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return BurstResultEnum.FAILED;
           }

           target_trg = computeTrigger(signalV);
           n = offset;
           inActive = true;

           while (n <= burstFirstBeginI && inActive)
           {
               double dn;
               dn = signalV[n];
               if (dn >= target_trg)
               {
                   startN = n; 
                   inActive = false;
               }
               n++;
           }

           if (inActive) return BurstResultEnum.FAILED; //If not yet ACTIVE, the trigger was not high enough.

           burstLengthN = signalV.Count;
           minOnN = (int)((double)m_Variables[s_MinOn].Value / (signalVLengthInTime / burstLengthN));
           maxOnN = (int)((double)m_Variables[s_MaxOn].Value / (signalVLengthInTime / burstLengthN));
           trigHoldOffN = (int)((double)m_Variables[s_TrigHoldOff].Value / (signalVLengthInTime / burstLengthN));

           if ((startN + minOnN) > burstFirstBeginI)
           {
               onN = 0;
               return BurstResultEnum.FAILED;
           }
           burstFirstTrigI = startN + trigHoldOffN;
           // End of the fall window, clamped to the last index below.
           burstFirstEndI = startN + maxOnN;
           
           if (burstFirstEndI > burstFirstBeginI)  
               burstFirstEndI = burstFirstBeginI;


           n = burstFirstTrigI;
           inActive = true;
           while (n <= burstFirstEndI && inActive)
           {
               double dn;
               dn = signalV[n];
               if (dn <= target_trg)
               {
                   inActive = false;
                   onN = n + 1 - startN;
               }
               n++;
           }
           if ((DetectEdgeEnum)m_Variables[s_DetectEdge].Value == DetectEdgeEnum.DetectRising)
           {
               // Same rising-only acceptance as in findOnBurstEdge.
               if (inActive) onN = 0;
               else if (onN < minOnN)
               {
                   onN = 0;
                   return BurstResultEnum.FAILED;
               }
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
               return BurstResultEnum.FINISHED;
           }
           if (inActive)     // ACTIVE means search for a negative slope was not done
           {
               // No fall within MaxOn. If the window ended before the last index, the search
               // retries from startN + trigHoldOffN + 1; otherwise the data is used up.
               if (n < burstFirstBeginI) //data signalV have more points
               {
                   onN = trigHoldOffN;
                   return BurstResultEnum.TRYAGAIN;
               }
               else
                   return BurstResultEnum.FAILED; 
           }
           // Only the lower bound is checked, because the window already limits the width.
           if (onN < minOnN)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadTiming;
               return BurstResultEnum.TRYAGAIN;
           }
           else if (slotSkip > 0)
           {
               slotSkip--;
               return BurstResultEnum.TRYAGAIN;
           }
           else
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound; // We did find a burst search 
               return BurstResultEnum.FINISHED;
           }
       }

       //Read Level and slope 20110609[1]     
       private BurstResultEnum findOnBurstHybrid(IList<float> signalV, double signalVLengthInTime,
            int offset, out int startN, out int onN, ref int slotSkip)
       {
           // Finds the rising edge by level alone, as findOnBurstLevel does. The falling edge
           // needs a sample at or below the trigger plus a negative slope, as in findOnBurstEdge.
           // The fall window and the TRYAGAIN-on-no-fall handling follow findOnBurstLevel. This
           // method is private and is reached only through operateHybrid.
           int n = 0; 
           bool inActive = false;
           int burstFirstBeginI = -999;
           int burstFirstTrigI = -999;
           int burstFirstEndI = -999;
           int minOnN = -999;
           int maxOnN = -999;
           int trigHoldOffN = -999;
           double target_trg = -9.99e-7;
           int burstLengthN = 0;

           startN = offset;
           onN = 0;

           burstFirstBeginI = signalV.Count - 1;
           if (offset > burstFirstBeginI)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return BurstResultEnum.FAILED;
           }

           target_trg = computeTrigger(signalV);
           n = offset;
           inActive = true;

           while (n <= burstFirstBeginI && inActive)
           {
               double dn;
               dn = signalV[n];
               if (dn >= target_trg)
               {
                   startN = n; 
                   inActive = false;
               }
               n++;
           }

           if (inActive) return BurstResultEnum.FAILED; //If not yet ACTIVE, the trigger was not high enough.

           burstLengthN = signalV.Count;
           minOnN = (int)((double)m_Variables[s_MinOn].Value / (signalVLengthInTime / burstLengthN));
           maxOnN = (int)((double)m_Variables[s_MaxOn].Value / (signalVLengthInTime / burstLengthN));
           trigHoldOffN = (int)((double)m_Variables[s_TrigHoldOff].Value / (signalVLengthInTime / burstLengthN));

           if ((startN + minOnN) > burstFirstBeginI)
           {
               onN = 0;
               return BurstResultEnum.FAILED;
           }
           burstFirstTrigI = startN + trigHoldOffN;
           burstFirstEndI = startN + maxOnN;
           
           if (burstFirstEndI > burstFirstBeginI)  
               burstFirstEndI = burstFirstBeginI;


           n = burstFirstTrigI;
           inActive = true;
           while (n <= burstFirstEndI && inActive)
           {
               double dn;
               dn = signalV[n];
               if (dn <= target_trg)
               {
                   // The slope confirms the fall; a dip below the trigger without a falling slope
                   // is passed over while the window lasts.
                   m_SlopeMop.operate(signalV, n);

                   if (m_SlopeMop.r_slope < 0)
                   {
                       inActive = false;
                       onN = n + 1 - startN;
                   }
               }
               n++;
           }
           if ((DetectEdgeEnum)m_Variables[s_DetectEdge].Value == DetectEdgeEnum.DetectRising)
           {
               if (inActive) onN = 0;
               else if (onN < minOnN)
               {
                   onN = 0;
                   return BurstResultEnum.FAILED;
               }
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
               return BurstResultEnum.FINISHED;
           }
           if (inActive)     // ACTIVE means search for a negative slope was not done
           {
               if (n < burstFirstBeginI) //data signalV have more points
               {
                   // In operateHybrid this makes the next search start at startN + trigHoldOffN +
                   // 1.
                   onN = trigHoldOffN;
                   return BurstResultEnum.TRYAGAIN;
               }
               else
                   return BurstResultEnum.FAILED; // We didn't find a negative slope, transistion didn't take place for a long enough time (was on)
           }
           if (onN < minOnN)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadTiming;
               return BurstResultEnum.TRYAGAIN;
           }
           else if (slotSkip > 0)
           {
               slotSkip--;
               return BurstResultEnum.TRYAGAIN;
           }
           else
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound; // We did find a burst search 
               return BurstResultEnum.FINISHED;
           }
       }

       ///////////////
       public void operateEdge(IList<float> sourceSignal, double sourceLengthInTime)
       {
           // Runs the slope-confirmed search. It configures the slope helper and validates Offset,
           // then calls findOnBurstEdge until the result is no longer TRYAGAIN or the budget runs
           // out, and finally stores the last start and width.
           int io_start = 0, io_width = 0;
           BurstResultEnum df;
           double deltaT = 0;
           // Sample spacing handed to setSpec.
           deltaT = sourceLengthInTime / sourceSignal.Count;

           // Reset so that a BurstFound from an earlier run cannot remain.
           m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
           io_start = (int)m_Variables[r_start].Value;
           io_width = (int)m_Variables[r_width].Value;
           int offset = (int)m_Variables[s_Offset].Value;
           m_SlopeMop.setSpec((double)m_Variables[s_NoiseFloor].Value, (double)m_Variables[s_EdgeTime].Value,
                                 (double)m_Variables[s_TrigDelta].Value, deltaT, (bool)m_Variables[s_AlwaysCalcSlope].Value);

           int N = 0;
           N = sourceSignal.Count;
           io_start = 0;
           io_width = N;

           // On both early returns, r_start and r_width keep the previous run's values.
           if (offset < 0)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return;
           }
           if (offset >= N)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           int arg_offset = offset;
           int slotSkip = (int)m_Variables[s_SlotSkip].Value;
           // The budget grows with the skip count, so skipping still leaves Attempts tries:
           // Attempts 10 with slotSkip 1 allows 20 calls.
           int loops = (int)m_Variables[s_Attempts].Value * (slotSkip + 1);
           df = BurstResultEnum.TRYAGAIN;
           while (df == BurstResultEnum.TRYAGAIN && loops > 0)
           {
               df = findOnBurstEdge(sourceSignal, sourceLengthInTime, arg_offset, out io_start, out io_width, ref slotSkip);
               // Resumes one sample past the candidate. startN is at least arg_offset and onN is
               // at least 0 on TRYAGAIN, so the offset moves forward on each pass.
               arg_offset = io_start + io_width + 1;
               loops--;
           }
           // Written whatever the outcome, so after a failure they describe the last candidate
           // tried.
           m_Variables[r_start].Value = io_start;
           m_Variables[r_width].Value = io_width;

           if (df != BurstResultEnum.FINISHED)
           {
               // Set when the loop used its whole budget, including when the last call itself
               // returned FAILED. Otherwise r_error keeps what the search set.
               if (loops == 0)
                   m_Variables[r_error].Value = ErrorTypeEnum.MaxAttempts;
               io_start = 0;
               io_width = 1;
           }
       }

       /// <summary>
       /// Level-only search; it needs no setSpec because findOnBurstLevel uses no slope. The loop
       /// has no attempt cap. With a non-negative TrigHoldOff, each TRYAGAIN moves arg_offset
       /// beyond the offset just used. The loop therefore ends once the offset passes the last
       /// index and the search returns FAILED.
       /// </summary>
       public void operateLevel(IList<float> sourceSignal, double sourceLengthInTime)
       {
           int io_start = 0, io_width = 0;
           BurstResultEnum df;
           double deltaT = 0;
           deltaT = sourceLengthInTime / sourceSignal.Count;

           m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
           io_start = (int)m_Variables[r_start].Value;
           io_width = (int)m_Variables[r_width].Value;
           int offset = (int)m_Variables[s_Offset].Value;

           int N = 0;
           N = sourceSignal.Count;
           io_start = 0;
           io_width = N;

           if (offset < 0)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return;
           }
           if (offset >= N)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           int arg_offset = offset;
           int slotSkip = (int)m_Variables[s_SlotSkip].Value;

           df = BurstResultEnum.TRYAGAIN;
           while (df == BurstResultEnum.TRYAGAIN) 
           {
               df = findOnBurstLevel(sourceSignal, sourceLengthInTime, arg_offset, out io_start, out io_width, ref slotSkip);
               arg_offset = io_start + io_width + 1;

           }

           // Accepts the burst only if the burst plus a 5% margin ends before the data does.
           // Example: width 200 gives ioffset 211, so a start at 500 passes with N 800 (711 < 800)
           // and fails with N 700. Unlike the edge path, r_start and r_width are written only on
           // acceptance.
           int ioffset = (int)(io_width * 1.05) + 1;
           if ((df == BurstResultEnum.FINISHED) && (ioffset + io_start) < N)  
           {
               m_Variables[r_start].Value = io_start;
               m_Variables[r_width].Value = io_width;
           }
           else
           {
               // A found burst that lies too near the end is reported as NoBurst; a FAILED search
               // keeps whatever r_error it left.
               if (df == BurstResultEnum.FINISHED)
                   m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               io_start = 0;
               io_width = 1;
           }
       }

       //20110609[1]
       //Hybrid Level & Slope
       public void operateHybrid(IList<float> sourceSignal, double sourceLengthInTime)
       {
           // Same control flow and result handling as operateEdge, with findOnBurstHybrid as the
           // search. A TRYAGAIN from a fall window with no fall also uses up the budget.
           int io_start = 0, io_width = 0;
           BurstResultEnum df;
           double deltaT = 0;
           deltaT = sourceLengthInTime / sourceSignal.Count;

           m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
           io_start = (int)m_Variables[r_start].Value;
           io_width = (int)m_Variables[r_width].Value;
           int offset = (int)m_Variables[s_Offset].Value;
           m_SlopeMop.setSpec((double)m_Variables[s_NoiseFloor].Value, (double)m_Variables[s_EdgeTime].Value,         //20110609[1]
                                 (double)m_Variables[s_TrigDelta].Value, deltaT, (bool)m_Variables[s_AlwaysCalcSlope].Value);        //20110609[1]

           int N = 0;
           N = sourceSignal.Count;
           io_start = 0;
           io_width = N;

           if (offset < 0)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return;
           }
           if (offset >= N)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           int arg_offset = offset;
           int slotSkip = (int)m_Variables[s_SlotSkip].Value;
           int loops = (int)m_Variables[s_Attempts].Value * (slotSkip + 1);
           df = BurstResultEnum.TRYAGAIN;
           while (df == BurstResultEnum.TRYAGAIN && loops > 0)
           {
               df = findOnBurstHybrid(sourceSignal, sourceLengthInTime, arg_offset, out io_start, out io_width, ref slotSkip);
                                                                                          
               arg_offset = io_start + io_width + 1;
               loops--;
           }
           m_Variables[r_start].Value = io_start;
           m_Variables[r_width].Value = io_width;

           if (df != BurstResultEnum.FINISHED)
           {
               if (loops == 0)
                   m_Variables[r_error].Value = ErrorTypeEnum.MaxAttempts;
               io_start = 0;
               io_width = 1;
           }
       }

       /// <summary>
       /// Entry point for the generic modes. A TrigMode outside the three cases does nothing and
       /// leaves every result from the previous run.
       /// </summary>
       public void operate(IList<float> sourceSignal, double sourceLengthInTime)
       {
           switch ((TrigModeEnum)m_Variables[s_TrigMode].Value)
           {
               case TrigModeEnum.TRIGedge:
                   operateEdge(sourceSignal, sourceLengthInTime);
                   break;
               case TrigModeEnum.TRIGlevel:
                   operateLevel(sourceSignal, sourceLengthInTime);
                   break;
               case TrigModeEnum.TRIGhybrid:
                   operateHybrid(sourceSignal, sourceLengthInTime);
                   break;
               default:
                   break;
           }
       }

        // PRACH locate, 
    public void operatePRACH(ArraySegmentEx<float> sourceSignal, double sourceLengthInTime)
        {
            // Forwards to the edge variant; the ArraySegmentEx is passed on to findOnBurstEdge as
            // an IList<float>.
            operatePRACHEdge(sourceSignal, sourceLengthInTime);
        }

        public void operatePRACHEdge(ArraySegmentEx<float> sourceSignal, double sourceLengthInTime)
        {
            // Edge search set up for PRACH. The slope helper gets a noise floor 50 dB below
            // NoiseFloor and the four-argument setSpec, which takes no AlwaysCalcSlope. Otherwise
            // it follows operateEdge, but it also writes the resume offset back to Offset so the
            // next call continues after the last candidate.
            int io_start = 0, io_width = 0;
            BurstResultEnum df;
            double deltaT = 0;
            deltaT = sourceLengthInTime / sourceSignal.Length;

            m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
            io_start = (int)m_Variables[r_start].Value;
            io_width = (int)m_Variables[r_width].Value;
            int offset = (int)m_Variables[s_Offset].Value;
            m_SlopeMop.setSpec((double)m_Variables[s_NoiseFloor].Value-50,       // PRACH burst in window has low level, 10 dB off noise floor usually. 
                                  (double)m_Variables[s_EdgeTime].Value,
                                  (double)m_Variables[s_TrigDelta].Value, deltaT);

            int N = 0;
            N = sourceSignal.Length;
            io_start = 0;
            io_width = N;

            if (offset < 0)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                return ;
            }
            if (offset >= N)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                return ;
            }

            int arg_offset = offset;
            m_Variables[s_Offset].Value = offset;
            int slotSkip = (int)m_Variables[s_SlotSkip].Value;
            int loops = (int)m_Variables[s_Attempts].Value * (slotSkip + 1);
            df = BurstResultEnum.TRYAGAIN;
            while (df == BurstResultEnum.TRYAGAIN && loops > 0)
            {
                df = findOnBurstEdge(sourceSignal, sourceLengthInTime, arg_offset, out io_start, out io_width, ref slotSkip);
                arg_offset = io_start + io_width + 1;
                loops--;
            }
            m_Variables[r_start].Value = io_start;
            m_Variables[r_width].Value = io_width;
            // Example: a start of 1000 and a width of 300 leave Offset at 1301. This happens
            // whatever the outcome, though not on the early returns above.
            m_Variables[s_Offset].Value = arg_offset;
            if (df != BurstResultEnum.FINISHED)
            {
                if (loops == 0)
                    m_Variables[r_error].Value = ErrorTypeEnum.MaxAttempts;
                io_start = 0;
                io_width = 1;
            }
        }

       public void operateTDSCDMA(ArraySegmentEx<float> sourceSignal,
                                    double sourceLengthInTime)
        {
            // Finds a burst with thresholds taken from the data rather than from computeTrigger,
            // and uses neither a find method nor the slope helper. A coarse trigger finds the
            // first crossing from Offset. The mean over the next minOnN samples then sets a finer
            // trigger at a tenth of that mean, which refines the start. The end is the last sample
            // at or above the finer trigger, sought backward from maxOnN past the start down to
            // minOnN past it.
            int signalLength = sourceSignal.Length;
            m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
            BurstResultEnum burstResults;
            
            int n = (int)m_Variables[s_Offset].Value;
            // A negative Offset or an empty trace is a parameter error.
            if (n < 0 || signalLength <= 0)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                return;
            }

            // Same seconds-to-samples conversion as in the find methods.
            int minOnN = (int)((double)(m_Variables[s_MinOn].Value) / (sourceLengthInTime / signalLength));
            int maxOnN = (int)((double)(m_Variables[s_MaxOn].Value) / (sourceLengthInTime / signalLength));

            // Rejects traces shorter than 5 ms, as well as offsets or MinOn spans that do not fit
            // in the trace.
            if (n >= signalLength || minOnN >= signalLength || sourceLengthInTime < 5e-3) //array out of boundary
            {
                m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                return;
            }

            int i;
            bool isActive = false;
            int sampleStart = 0;
            double minValue = sourceSignal[0];
            double maxValue = sourceSignal[0];
            int iEnd = 1;
            for (i = 1; i < signalLength; i++)
            {
                if (sourceSignal[i] > maxValue) maxValue = sourceSignal[i];
                if (sourceSignal[i] < minValue) minValue = sourceSignal[i];
            }
            
            // This is sqrt(peak × 1e-8), written through logarithms; a peak of 1 gives 1e-4. A
            // peak at or below zero gives 0 or NaN, and the comparison below then falls back to
            // 1e-8.
            double arg_trigger = System.Math.Pow(10.0, 0.5 * System.Math.Log10(maxValue * 1e-8));

            arg_trigger = (arg_trigger > 1e-8) ? arg_trigger : 1e-8;

            for (i = n, isActive = true; i < signalLength && isActive; i++)
            {
                float v = sourceSignal[i];
                if (v >= arg_trigger)
                {
                    sampleStart = i;
                    isActive = false;
                }
            }

            // The averaging and end windows reach maxOnN past the start, so they must fit in the
            // trace.
            if (sampleStart + maxOnN >= signalLength)//array out of boundary
            {
                m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                return;
            }

            double avgValue;  // signal power is 7.5dB boost
            avgValue = 0.0;
            // Divides by minOnN, so MinOn must span at least one sample.
            for (i = sampleStart; i < (sampleStart + minOnN); i++)   // negative slope is coming 
            {
                avgValue += sourceSignal[i];
            }
            avgValue /= minOnN;

            // With no coarse crossing, the start becomes -1, which marks a failure at the end.
            if (isActive) //never met the above while condition
            {
                burstResults = BurstResultEnum.FAILED;
                sampleStart = -1;
            }
            else
            {
                // Starting at the coarse start, finds the first sample within minOnN samples at or
                // above a tenth of the mean, which is 10 dB below it.
                arg_trigger = avgValue * 0.1;
                for (i = sampleStart, isActive = true; i < (sampleStart + minOnN) && isActive; i++)
                {
                    float v = sourceSignal[i];
                    if (v >= arg_trigger)
                    {
                        sampleStart = i;
                        isActive = false;
                    }
                }
            }
            // Written before the end search, so r_start is set even when the width later fails.
            m_Variables[r_start].Value = sampleStart;
            
            if (sampleStart + maxOnN >= signalLength)//array out of boundary
            {
                m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                return;
            }

            // The backward scan runs from the latest allowed end down to MinOn past the start, so
            // its first hit is the last high sample. Example: a start of 100, minOnN 50 and maxOnN
            // 700 scan 799 down to 150, and a hit at 674 gives a width of 575.
            int sampleEnd = sampleStart + maxOnN - 1;
            int clip_start = sampleStart + minOnN;
            if (clip_start > signalLength) clip_start = signalLength;
            if (sampleEnd > signalLength) sampleEnd = signalLength;
            arg_trigger = avgValue * 0.1;

            for (i = sampleEnd, isActive = true; i >= (clip_start) && isActive; i--)
            {
                float v = sourceSignal[i];
                if (v >= arg_trigger)
                {
                    isActive = false;
                    iEnd = i + 1 - sampleStart;
                }
            }

            // r_width -1 marks the failure, and r_error stays NoBurst.
            if (isActive || sampleStart < 0)	// Negative slope was not found
            {
                burstResults= BurstResultEnum.FAILED;
                m_Variables[r_width].Value = -1;
            }
            else
            {
            burstResults= BurstResultEnum.FINISHED;
            m_Variables[r_width].Value = iEnd;
            }

            if (burstResults == BurstResultEnum.FINISHED)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
            }
            else
                return;
        }


       /// <summary>
       /// Same steps as operateTDSCDMA, except that the trace has no 5 ms minimum length.
       /// </summary>
       public void operateLseqTDSCDMA(ArraySegmentEx<float> sourceSignal,
                                    double sourceLengthInTime)
       {
           int signalLength = sourceSignal.Length;
           m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
           BurstResultEnum burstResults;

           int n = (int)m_Variables[s_Offset].Value;
           if (n < 0 || signalLength <= 0)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
               return;
           }

           int minOnN = (int)((double)(m_Variables[s_MinOn].Value) / (sourceLengthInTime / signalLength));
           int maxOnN = (int)((double)(m_Variables[s_MaxOn].Value) / (sourceLengthInTime / signalLength));

           // Only the offset and the MinOn span are checked; there is no minimum duration.
           if (n >= signalLength || minOnN >= signalLength)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           int i;
           bool isActive = false;
           int sampleStart = 0;
           double minValue = sourceSignal[0];
           double maxValue = sourceSignal[0];
           int iEnd = 1;
           for (i = 1; i < signalLength; i++)
           {
               if (sourceSignal[i] > maxValue) maxValue = sourceSignal[i];
               if (sourceSignal[i] < minValue) minValue = sourceSignal[i];
           }

           // Same coarse trigger, sqrt(peak × 1e-8), with a floor of 1e-8.
           double arg_trigger = System.Math.Pow(10.0, 0.5 * System.Math.Log10(maxValue * 1e-8));

           arg_trigger = (arg_trigger > 1e-8) ? arg_trigger : 1e-8;

           for (i = n, isActive = true; i < signalLength && isActive; i++)
           {
               float v = sourceSignal[i];
               if (v >= arg_trigger)
               {
                   sampleStart = i;
                   isActive = false;
               }
           }

           if (sampleStart + maxOnN >= signalLength)//array out of boundary
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           double avgValue;  // signal power is 7.5dB boost
           avgValue = 0.0;
           for (i = sampleStart; i < (sampleStart + minOnN); i++)   // negative slope is coming 
           {
               avgValue += sourceSignal[i];
           }
           avgValue /= minOnN;

           if (isActive) //never met the above while condition
           {
               burstResults = BurstResultEnum.FAILED;
               sampleStart = -1;
           }
           else
           {
               // Finer trigger at a tenth of the mean, which refines the start within minOnN
               // samples.
               arg_trigger = avgValue * 0.1;
               for (i = sampleStart, isActive = true; i < (sampleStart + minOnN) && isActive; i++)
               {
                   float v = sourceSignal[i];
                   if (v >= arg_trigger)
                   {
                       sampleStart = i;
                       isActive = false;
                   }
               }
           }
           m_Variables[r_start].Value = sampleStart;

           if (sampleStart + maxOnN >= signalLength)//array out of boundary
           {
               m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
               return;
           }

           int sampleEnd = sampleStart + maxOnN - 1;
           int clip_start = sampleStart + minOnN;
           if (clip_start > signalLength) clip_start = signalLength;
           if (sampleEnd > signalLength) sampleEnd = signalLength;
           arg_trigger = avgValue * 0.1;

           // Backward scan for the last sample at or above the finer trigger, no closer than MinOn
           // to the start.
           for (i = sampleEnd, isActive = true; i >= (clip_start) && isActive; i--)
           {
               float v = sourceSignal[i];
               if (v >= arg_trigger)
               {
                   isActive = false;
                   iEnd = i + 1 - sampleStart;
               }
           }

           // A missing end or a start of -1 sets r_width to -1 and leaves r_error at NoBurst.
           if (isActive || sampleStart < 0)	// Negative slope was not found
           {
               burstResults = BurstResultEnum.FAILED;
               m_Variables[r_width].Value = -1;
           }
           else
           {
               burstResults = BurstResultEnum.FINISHED;
               m_Variables[r_width].Value = iEnd;
           }

           if (burstResults == BurstResultEnum.FINISHED)
           {
               m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
           }
           else
               return;
       }

        /// <summary>
        /// Finds a ramp within [startN, stopN] against a trigger the caller supplies, with
        /// everything measured in samples rather than time. For a ramp-up it scans forward for the
        /// first sample at or above the trigger; for a ramp-down it scans backward from stopN. The
        /// mean over windowLengthN samples on the burst side then sets a trigger at a tenth of it.
        /// A second scan in the same direction finds the edge stored in r_start. r_width is not
        /// written.
        /// </summary>
        public void operateTDDLTE(ArraySegmentEx<float> sourceSignal,
                                    int windowLengthN, int startN, int stopN, double trigger,
                                      bool isRampUp)
        {
            int signalLength = sourceSignal.Length;
            m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
            BurstResultEnum burstResults;

            if (startN < 0 || stopN < 0 || windowLengthN < 0 || signalLength <= 0)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                return;
            }

            // Keeps the forward window, from any start before stopN, inside the trace.
            if (stopN + windowLengthN >= signalLength)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                return;
            }

            int i;
            bool isActive = false;
            int sampleStart = 0, tempEnd = 0;
            double tempVal;

            if (isRampUp)
            {
                for (i = startN, isActive = true; i < stopN && isActive; i++)
                {
                    float v = sourceSignal[i];
                    if (v >= trigger)
                    {
                        sampleStart = i;
                        isActive = false;
                    }
                }
                if (sampleStart + windowLengthN >= signalLength)//array out of boundary
                {
                    m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                    return;
                }

                // Mean over windowLengthN samples from the crossing; windowLengthN must be
                // positive for this mean.
                tempVal = 0.0;
                for (i = sampleStart; i < (sampleStart + windowLengthN); i++)   // negative slope is coming 
                {
                    tempVal += sourceSignal[i];
                }
                tempVal /= windowLengthN;

                // With no crossing, sampleStart stays 0 and the mean covers the first window, but
                // the result is FAILED regardless.
                if (isActive) //never met the above while condition
                {
                    burstResults = BurstResultEnum.FAILED;
                    tempEnd = -1;
                }
                else
                {
                    // Example: a mean of 2.0 gives a trigger of 0.2. The rescan starts at the
                    // first crossing, so tempEnd is that crossing whenever it already meets the
                    // lower trigger.
                    trigger = tempVal * 0.1;  // trigger = level - 10dB
                    for (i = sampleStart, isActive = true; i < stopN && isActive; i++)
                    {
                        float v = sourceSignal[i];
                        if (v >= trigger)
                        {
                            tempEnd = i;
                            isActive = false;
                        }
                    }
                }

                if (isActive || tempEnd > stopN)//fail
                {
                    burstResults = BurstResultEnum.FAILED;
                }
                else
                {
                    m_Variables[r_start].Value = tempEnd;
                    burstResults = BurstResultEnum.FINISHED;
                }
            }
            else
            {
                // Scans from stopN down to startN + 1, so the hit is the last sample at or above
                // the trigger.
                for (i = stopN, isActive = true; i > startN && isActive; i--)
                {
                    float v = sourceSignal[i];
                    if (v >= trigger)
                    {
                        sampleStart = i;
                        isActive = false;
                    }
                }
                // The backward window needs windowLengthN samples before the hit, so a hit at or
                // below windowLengthN gives NoBurst. This also catches a scan with no hit, which
                // leaves sampleStart at 0.
                if (sampleStart <= windowLengthN)//array out of boundary
                {
                    m_Variables[r_error].Value = ErrorTypeEnum.NoBurst;
                    return;
                }

                tempVal = 0.0;
                // Mean over windowLengthN samples ending at the hit.
                for (i = sampleStart; i > (sampleStart - windowLengthN); i--)
                {
                    tempVal += sourceSignal[i];
                }
                tempVal /= windowLengthN;

                if (isActive) //never met the above while condition
                {
                    burstResults = BurstResultEnum.FAILED;
                    tempEnd = -1;
                }
                else
                {
                    trigger = tempVal * 0.1;
                    // Scans backward from the hit for the first sample at or above a tenth of the
                    // mean.
                    for (i = sampleStart, isActive = true; i > startN && isActive; i--)
                    {
                        float v = sourceSignal[i];
                        if (v >= trigger)
                        {
                            tempEnd = i;
                            isActive = false;
                        }
                    }
                }

                if (isActive || tempEnd > stopN)//fail
                {
                    burstResults = BurstResultEnum.FAILED;
                }
                else
                {
                    m_Variables[r_start].Value = tempEnd;
                    burstResults = BurstResultEnum.FINISHED;
                }
            }

            // Any other outcome keeps the NoBurst set on entry.
            if (burstResults == BurstResultEnum.FINISHED)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
                return;
            }
        }

        /// <summary>
        /// Variant of findOnBurstEdge for a float array that confirms the fall by averaging instead
        /// of by slope. The rising edge is found as in findOnBurstEdge and is written to r_start at
        /// once. The fall is sought from MinOn past the start up to MaxOn past it. A sample at or
        /// below the trigger counts only if the mean of up to avgPoints samples from it lies
        /// strictly below the trigger. startN, onN and slotSkip are value parameters, so results
        /// reach the caller only through r_start, r_width and r_error.
        /// </summary>
        public BurstResultEnum findOnBurstAvg(float[] signalV, double signalVLengthInTime,
            int offset, int startN, int onN, int slotSkip, int avgPoints)
        {
            int n;
            bool inActive = false;
            int burstFirstBeginI = -999;
            int burstFirstTrigI = -999;
            int burstFirstEndI = -999;
            int minOnN = -999;
            int maxOnN = -999;
            int trigHoldOffN = -999;
            double target_trg = -9.99e-7;
            double target_trg_off = -9.99e-7;
            int burstLengthN = 0;

            startN = offset;
            onN = 0;

            burstFirstBeginI = signalV.Length - 1;
            if (offset > burstFirstBeginI)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadParm;
                return BurstResultEnum.FAILED;
            }

            target_trg = computeTrigger(signalV);
            

            /////////////////////////  Find the trigger start

            n = offset;
            inActive = true;
            while (n <= burstFirstBeginI && inActive)
            {
                double dn;
                dn = signalV[n];
                if (dn >= target_trg)
                {
                    startN = n;
                    m_SlopeMop.operate(signalV, n);

                    if (m_SlopeMop.r_slope > 0)
                    {
                        inActive = false;
                    }
                }
                n++;
            }

            if (inActive) return BurstResultEnum.FAILED; //If not yet ACTIVE, the trigger was not high enough.
            // Written as soon as the rising edge is found, before the width checks.
            m_Variables[r_start].Value = startN;

            ////////////////////////////////////////////////

            burstLengthN = signalV.Length;
            minOnN = (int)((double)m_Variables[s_MinOn].Value / (signalVLengthInTime / burstLengthN));
            maxOnN = (int)((double)m_Variables[s_MaxOn].Value / (signalVLengthInTime / burstLengthN));
            trigHoldOffN = (int)((double)m_Variables[s_TrigHoldOff].Value / (signalVLengthInTime / burstLengthN));

            if ((startN + minOnN) > burstFirstBeginI)
            {
                onN = 0;
                return BurstResultEnum.FAILED;
            }

            // The fall search starts MinOn past the start, so any accepted fall gives a width of
            // at least minOnN + 1 samples.
            burstFirstTrigI = startN + minOnN;
            burstFirstEndI = startN + maxOnN;

            if (burstFirstEndI > burstFirstBeginI) burstFirstEndI = burstFirstBeginI;

            n = burstFirstTrigI;
            inActive = true;
            while (n <= burstFirstEndI && inActive)
            {
                double dn;
                dn = signalV[n];
                if (dn <= target_trg)
                {
                    double avgPower = 0;
                    // Reads up to avgPoints samples from n onward, stopping at the last sample.
                    // avgPoints must be positive, since it also bounds the divisor.
                    for (int m = 0; m < avgPoints && n + m <= burstFirstBeginI; m++) avgPower += signalV[n + m];
                    // The divisor equals the number of samples summed. Example: avgPoints 4 at n =
                    // last - 1 sums 2 samples and divides by 2. Samples 0.1, 0.3, 0.2, 0.2 with a
                    // trigger of 0.25 average 0.2 and confirm the fall.
                    avgPower /= System.Math.Min(avgPoints, burstFirstBeginI - n + 1);
                    if (avgPower < target_trg)
                    {
                        inActive = false;
                        onN = n + 1 - startN;
                    }
                }
                n++;
            }
            // Written before any outcome check, so it holds 0 when no fall was confirmed.
            m_Variables[r_width].Value = onN;

            // Same rising-only acceptance as in findOnBurstEdge, with the result already written
            // to r_width.
            if ((DetectEdgeEnum)m_Variables[s_DetectEdge].Value == DetectEdgeEnum.DetectRising)
            {
                if (inActive) onN = 0;
                else if (onN < minOnN)
                {
                    onN = 0;
                    return BurstResultEnum.FAILED;
                }
                m_Variables[r_error].Value = ErrorTypeEnum.BurstFound;
                return BurstResultEnum.FINISHED;
            }
            if (inActive)
            {
                
                return BurstResultEnum.FAILED; // We didn't find a negative slope, transistion didn't take place for a long enough time (was on)
            }
            if (onN < minOnN || onN > maxOnN)
            {
                m_Variables[r_error].Value = ErrorTypeEnum.BadTiming;
                return BurstResultEnum.TRYAGAIN;
            }
            if (slotSkip > 0)
            {
                // slotSkip is a copy here, so the decrement is not seen by the caller; a caller
                // that retries must lower the count itself.
                slotSkip--;
                return BurstResultEnum.TRYAGAIN;
            }
            m_Variables[r_error].Value = ErrorTypeEnum.BurstFound; // We did find a burst search 
            return BurstResultEnum.FINISHED;
        }
    }
}
