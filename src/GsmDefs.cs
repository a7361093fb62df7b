// Title:  GsmDefs.cs
// Description:  GSM and GPRS constants and local util functions
// File Name:  GsmDefs.cs

using System;
using System.Collections.Generic;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Holds GSM timing constants and static helpers. No method here writes shared state, so each
    /// result depends only on its arguments and the constant tables below.
    /// </summary>
    public class GsmDefs
	{

        /// <summary>
        /// Duration figures for one kind of burst, in seconds like the other time constants: the
        /// whole burst, the useful part and a tolerance.
        /// </summary>
        public struct BurstTime
        {
            public BurstTime(double time, double usefulTime, double tolerance)
            {
                this.Time = time;
                this.UsefulTime = usefulTime;
                this.Tolerance = tolerance;
            }

            /// <summary>
            /// Whole burst length. For the normal, enhanced and high symbol rate rows of BurstTimes
            /// this is SLOTTIME rounded to 0.0005769.
            /// </summary>
            public double Time;
            /// <summary>
            /// Base length that the midamble and tail-bit methods below scale by a fixed fraction
            /// per burst type.
            /// </summary>
            public double UsefulTime;
            public double Tolerance;
        }

        /// <summary>
        /// Burst format code handed to the demodulation engine for each slot ("burstMode"):
        /// which training sequence and modulation the slot carries, or no burst detection.
        /// </summary>
        public enum BurstMode
        {
            burstDetectModeDisable = 0,
            normalFormatGmsk = 1,
            accessFormatGmsk = 2,
            syncFormatGmsk = 3,
            normalFormatEdge = 4,
            normalNb8Psk = 5,
            normalNb16Qam = 6,
            normalNb32Qam = 7,
            highRateQpsk = 8,
            highRateNb16Qam = 9,
            highRateNb32Qam = 10,
            normalNbOscDownlink = 11
        }

        /// <summary>
        /// How the engine finds the slot to analyse ("slotSyncMode"): on the burst itself, on a
        /// slot index given by the user (1) or on a slot it picks itself (2).
        /// </summary>
        public enum SlotSyncMode
        {
            Burst = 0,
            ManualSlot = 1,
            AutoSlot = 2
        }

		// Useful constants
		public const double FRAMETIME  = .004615384615384616;
		/// <summary>
		/// Equals FRAMETIME / 8, so each of the NUMBURSTS = 8 timeslots gets an equal share of the
		/// frame.
		/// </summary>
		public const double SLOTTIME   = .000576923076923077;
		public const double SYMBOLRATE = 270833.3333333333; // on each I and Q
        public const double NOMINAL_SYMBOL_RATE = SYMBOLRATE;
        public const double CHANNEL_SYMBOLS_PER_SLOT = 156.25; // SLOTTIME * SYMBOLRATE
        public const int NUMBURSTS = 8;
        public const int NUMSEGMENTS = 9;   // number of Segments, this includes the Guard on TS0, Guard on TS3 (with SACCH) and the MS smoothing segments
        public const int NUMTSCsTCHCCH = 8; // the number of TSCs in TCH/CCH mode.
        public const int NUMTSCsRACH = 3;   // the number of TSCs in RACH mode.

        public const double TIMESLOT_MARGIN = .25;  // timeslot margin (25%) used for statistics calculations. Use .000144 seconds or 1/4 Slot for the margin in the calculations (50 symbols).
        public const double BEST_INPUT_DBM = -8;    // Normal mode level for guaranteed 0.5dB absolute and 0.1db relative accuracy  (for RF converters)

        /// <summary>
        /// Equals CHANNEL_SYMBOLS_PER_SLOT / SYMBOLRATE, i.e. 156.25 symbols. The two values below
        /// use the same rate for 156 symbols (156 / 270833.33 = 0.000576 s) and 157 symbols (≈
        /// 0.00057969 s).
        /// </summary>
        public const double SLOTTIME_FOR_156_25 =   0.0005769230769230769; // Digital signal processor slot time for GSM
        public const double SLOTTIME_FOR_156 =      0.000576;
        public const double SLOTTIME_FOR_157 =      0.0005796923076923078;

        public const int NUM_OF_DATA_BITS = 58;
        public const int MaxNumOfCarriers = 16;
        public const int MaxNumOfExceptions = 40;

        //Don't change the following items order.
        public static readonly BurstTime[] BurstTimes = 
            {
                new BurstTime(0.0005769, 0.0005428, 0.0001),       // normal burst
                new BurstTime(0.0005769, 0.0005428, 0.0001),       // enhanced burst
                new BurstTime(0.0003449, 0.0003212, 0.00005),       // access burst
                new BurstTime(0.0005769, 0.0005415, 0.0001)        // high symbol rate burst with normal offsets
            };

        /// <summary>
        /// Uses the enum's integer value as an index into BurstTimes, so the row positions must
        /// match GsmBurstType's values as the row comments label them: normal, enhanced, access,
        /// high symbol rate. Any other value, including None, falls back to the normal-burst row.
        /// Example: Access returns 0.0003212.
        /// </summary>
        public static double GetUsefulTimeFromBurstType(GsmBurstType burstType)
        {
            switch (burstType)
            {
                case GsmBurstType.Normal:
                    return BurstTimes[(int)GsmBurstType.Normal].UsefulTime;
                case GsmBurstType.Enhanced:
                    return BurstTimes[(int)GsmBurstType.Enhanced].UsefulTime;
                case GsmBurstType.Access:
                    return BurstTimes[(int)GsmBurstType.Access].UsefulTime;
                case GsmBurstType.HighSymbolRate:
                    return BurstTimes[(int)GsmBurstType.HighSymbolRate].UsefulTime;
                default:
                    return BurstTimes[(int)GsmBurstType.Normal].UsefulTime;
            }
        }

        /// <summary>
        /// Takes a fixed fraction of the useful time per burst type: 16/147 for normal and
        /// enhanced, 16/87 for access, 19/176 for high symbol rate. With the table values this
        /// gives about 59.08 µs (0.0005428 × 16 / 147), 59.07 µs (0.0003212 × 16 / 87) and 58.46 µs
        /// (0.0005415 × 19 / 176). Unlisted types use the normal fraction.
        /// </summary>
        public static double GetMidambleTimeFromBurstType(GsmBurstType burstType)
        {
            double usefulTime = GsmDefs.GetUsefulTimeFromBurstType(burstType);
            switch (burstType)
            {
                case GsmBurstType.Normal:
                case GsmBurstType.Enhanced:
                    return usefulTime * 16d / 147d;
                case GsmBurstType.Access:
                    return usefulTime * 16d / 87d;
                case GsmBurstType.HighSymbolRate:
                    return usefulTime * 19d / 176d;
                default:
                    return usefulTime * 16d / 147d;
            }
        }

        /// <summary>
        /// Tests GsmBurstMode as bit flags: a flag matches only when all of its bits are set in
        /// burstMode. The tests run in the order Normal, Access, Enhanced, HighSymbolRate, so a
        /// mode carrying several of these flags takes the first match. A mode with none of them
        /// returns the normal useful time. The midamble, tail-bit and burst-type methods below use
        /// the same test order, so they agree on the type of a mixed mode.
        /// </summary>
        public static double GetUsefulTimeFromBurstMode(GsmBurstMode burstMode)
        {
            if (((int)burstMode & (int)GsmBurstMode.NormalBurst) == (int)GsmBurstMode.NormalBurst)
            {
                return BurstTimes[(int)GsmBurstType.Normal].UsefulTime;
            }
            else if (((int)burstMode & (int)GsmBurstMode.AccessBurst) == (int)GsmBurstMode.AccessBurst)
            {
                return BurstTimes[(int)GsmBurstType.Access].UsefulTime;
            }
            else if (((int)burstMode & (int)GsmBurstMode.EnhancedBurst) == (int)GsmBurstMode.EnhancedBurst)
            {
                return BurstTimes[(int)GsmBurstType.Enhanced].UsefulTime;
            }
            else if (((int)burstMode & (int)GsmBurstMode.HighSymbolRateModeBurst) == (int)GsmBurstMode.HighSymbolRateModeBurst)
            {
                return BurstTimes[(int)GsmBurstType.HighSymbolRate].UsefulTime;
            }
            else
            {
                return BurstTimes[(int)GsmBurstType.Normal].UsefulTime;
            }

        }

        /// <summary>
        /// Same per-type fractions as GetMidambleTimeFromBurstType. Both this method and
        /// GetUsefulTimeFromBurstMode resolve the flags in the same order with the same normal
        /// default, so the fraction belongs to the same burst type as the useful time it scales.
        /// </summary>
        public static double GetMidambleTimeFromBurstMode(GsmBurstMode burstMode)
        {
            double usefulTime = GetUsefulTimeFromBurstMode(burstMode);
             
            if (((int)burstMode & (int)GsmBurstMode.NormalBurst) == (int)GsmBurstMode.NormalBurst)
            {
                return usefulTime * 16d / 147d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.AccessBurst) == (int)GsmBurstMode.AccessBurst)
            {
                return usefulTime * 16d / 87d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.EnhancedBurst) == (int)GsmBurstMode.EnhancedBurst)
            {
                return usefulTime * 16d / 147d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.HighSymbolRateModeBurst) == (int)GsmBurstMode.HighSymbolRateModeBurst)
            {
                return usefulTime * 19d / 176d;
            }
            else
            {
                return usefulTime * 16d / 147d;
            }

        }

        /// <summary>
        /// One tail-bit period as a fraction of the useful time. Normal and enhanced use 1/147
        /// (0.0005428 / 147 ≈ 3.69 µs), access uses 1/87 (≈ 3.69 µs), and high symbol rate uses
        /// 2/176 (0.0005415 × 2 / 176 ≈ 6.15 µs). Unmatched modes use the normal fraction.
        /// </summary>
        public static double GetTailbitsTimeFromBurstMode(GsmBurstMode burstMode)
        {
            double usefulTime = GetUsefulTimeFromBurstMode(burstMode);

            if (((int)burstMode & (int)GsmBurstMode.NormalBurst) == (int)GsmBurstMode.NormalBurst)
            {
                return usefulTime * 1d / 147d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.AccessBurst) == (int)GsmBurstMode.AccessBurst)
            {
                return usefulTime * 1d / 87d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.EnhancedBurst) == (int)GsmBurstMode.EnhancedBurst)
            {
                return usefulTime * 1d / 147d;
            }
            else if (((int)burstMode & (int)GsmBurstMode.HighSymbolRateModeBurst) == (int)GsmBurstMode.HighSymbolRateModeBurst)
            {
                return usefulTime * 2d / 176d;
            }
            else
            {
                return usefulTime * 1d / 147d;
            }
        }

        /// <summary>
        /// Convenience overload that runs the full version with nbBurstAuto, hsrBurstAuto and
        /// isEdge all true, so translateTscIndex fills in tscID for every TSC block it recognises.
        /// </summary>
        public static void CalcTscAndModFormat(int tscIndex, int codeWordLength, int tscSyncMode, 
            bool highSymbolRateModeFlag, int measurement, 
            out int tscID, out string modFormat, 
            out int demodBitCodeWordLen, out int modSchemeResult,
            out double resultSymbolRate)
        {
            bool nbBurstAuto = true;
            bool hsrBurstAuto = true;
            bool isEdge = true;

            CalcTscAndModFormat(tscIndex, codeWordLength, tscSyncMode,
                highSymbolRateModeFlag, measurement,
                nbBurstAuto, hsrBurstAuto, isEdge,
                out tscID, out modFormat, 
                out demodBitCodeWordLen, out modSchemeResult, out resultSymbolRate);
        }

        /// <summary>
        /// Overload for callers that do not need the symbol rate; the computed rate goes into a
        /// local and is dropped.
        /// </summary>
        public static void CalcTscAndModFormat(int tscIndex, int codeWordLength, int tscSyncMode, bool highSymbolRateModeFlag, 
			int measurement, bool nbBurstAuto, bool hsrBurstAuto, bool isEdge, out int tscID, out string modFormat, 
			out int demodBitCodeWordLen, out int modSchemeResult)
        {
            double resultSymbolRate;

            CalcTscAndModFormat(tscIndex, codeWordLength, tscSyncMode,
                highSymbolRateModeFlag, measurement,
                nbBurstAuto, hsrBurstAuto, isEdge,
                out tscID, out modFormat,
                out demodBitCodeWordLen, out modSchemeResult, out resultSymbolRate);
        }

        /// <summary>
        /// Resolves the TSC id, display name, code word length, modulation scheme code and symbol
        /// rate for one slot. When tscSyncMode lies in the sync-burst range, the modulation comes
        /// from codeWordLength alone and tscID becomes -999. Otherwise tscIndex is decoded by
        /// translateTscIndex.
        /// </summary>
        public static void CalcTscAndModFormat(int tscIndex, int codeWordLength, int tscSyncMode, bool highSymbolRateModeFlag, int measurement, bool nbBurstAuto, bool hsrBurstAuto, bool isEdge, out int tscID, out string modFormat, out int demodBitCodeWordLen, out int modSchemeResult, out double resultSymbolRate)
		{
			// Defaults that survive when no branch sets a value: tscID -1 (or -999 in a RACH
			// measurement), an empty format name, scheme -1, codeWordLength passed through and the
			// normal symbol rate.
			tscID = -1;
			if (measurement == (int)GsmMeasurement.Rach)
				tscID = -999;

			modFormat = "";
			demodBitCodeWordLen = codeWordLength;
			modSchemeResult = -1;
			resultSymbolRate = 270833.3333333334;

			// The range test relies on the integer order of GsmSyncType: every value from
			// SyncBurstMideal through SyncBurstMfree selects this branch.
			if (tscSyncMode >= (int)GsmSyncType.SyncBurstMideal && tscSyncMode <= (int)GsmSyncType.SyncBurstMfree)
			{
				tscID = -999;
				demodBitCodeWordLen = codeWordLength;
				// High symbol rate slots run at 325000 symbols per second. codeWordLength 2 picks
				// QPSK, 4 picks 16QAM, and any other value, including 3 or 5, picks 32QAM.
				if (highSymbolRateModeFlag)
				{
					resultSymbolRate = 325000;
					switch (codeWordLength)
					{
						case 2:
							// Sync QPSK
							modFormat = "HB QPSK";
							modSchemeResult = (int)GsmModScheme.QPSK;
							break;
						case 4:
							// Sync 16QAM
							modFormat = "HB 16QAM";
							modSchemeResult = (int)GsmModScheme.HbQAM16;
							break;
						default:
							// Sync 32QAM
							modFormat = "HB 32QAM";
							modSchemeResult = (int)GsmModScheme.HbQAM32;
							break;
					}
				}
				else
				{
					// At the normal rate codeWordLength follows the numbering that
					// translateTscIndex writes into demodBitCodeWordLen: 1 GMSK, 2 AQPSK, 3 8PSK,
					// 4 16QAM, and 5 or any other value 32QAM.
					switch (codeWordLength)
					{
						case 1:
							// Sync GMSK
							modFormat = "NB GMSK";
							modSchemeResult = (int)GsmModScheme.GMSK;
							break;
						case 2:
							// Sync AQPSK
							modFormat = "NB AQPSK";
							modSchemeResult = (int)GsmModScheme.AQPSK;
							break;
						case 3:
							// Sync NB 8PSK
							modFormat = "NB 8PSK";
							modSchemeResult = (int)GsmModScheme.PSK8;
							break;
						case 4:
							// Sync NB 16QAM
							modFormat = "NB 16QAM";
							modSchemeResult = (int)GsmModScheme.QAM16;
							break;
						case 5:
						default:
							// Sync NB 32QAM
							modFormat = "NB 32QAM";
							modSchemeResult = (int)GsmModScheme.QAM32;
							break;

					}
				}
			}
			else
			{
			    // translateTscIndex reassigns every output, repeating the same defaults and using
			    // codeWordLength as its default code word length.
			    translateTscIndex(tscIndex, measurement, nbBurstAuto, hsrBurstAuto, isEdge, 
                    codeWordLength, out tscID, out modFormat, out demodBitCodeWordLen, out modSchemeResult, out resultSymbolRate);
			}
		}

        /// <summary>
        /// Decodes a flat TSC index. Blocks of 8 (or 3 for sync and access) select the modulation,
        /// and the offset within the block gives the TSC number. An index outside 0 to 197 leaves
        /// every output at its default: tscID -1 or -999, an empty name, scheme -1, and code word
        /// length from defaultCodeWordLen. Only the high-rate blocks 38 to 61 change the symbol
        /// rate, to 325000.
        /// </summary>
        public static void translateTscIndex(Int32 tscIndex,
            Int32 measurement, bool nbBurstAuto, bool hsrBurstAuto,
            bool isEdge, int defaultCodeWordLen, out Int32 tscID, out string modFormat,
            out Int32 demodBitCodeWordLen, out Int32 modSchemeResult,
            out double resultSymbolRate)
        {
            tscID = -1;
            if (measurement == (int)GsmMeasurement.Rach)
            {
                tscID = -999;
            }
            modFormat = "";
            demodBitCodeWordLen = defaultCodeWordLen;
            modSchemeResult = -1;
            resultSymbolRate = 270833.3333333334;

            if (tscIndex >= 0 && tscIndex <= 7)
            {
                // NB 8PSK
                modFormat = "NB 8PSK";
                // In the conditional blocks tscID is taken from the index only when the matching
                // auto flag is set (nbBurstAuto for normal-rate blocks, hsrBurstAuto for high-rate
                // ones) or isEdge is set. Otherwise tscID keeps its default -1 or -999, while
                // format, scheme and code word length are still set.
                if (nbBurstAuto || isEdge)
                {
                    tscID = tscIndex;
                }
                demodBitCodeWordLen = 3;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalEdgeBurst);
            }
            else if (tscIndex >= 8 && tscIndex <= 15)
            {
                // NB GMSK
                modFormat = "NB GMSK";
                // This GMSK block sets tscID regardless of the auto flags; for example, index 11
                // gives TSC 3 with code word length 1.
                tscID = tscIndex - 8;
                demodBitCodeWordLen = 1;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalGmskBurst);
            }
            else if (tscIndex >= 16 && tscIndex <= 18)
            {
                //SCH GMSK
                modFormat = "SYNC GMSK";
                // Sync indexes 16 to 18 end up as engine ids 10 to 12. The scheme comes from
                // EnhancedBurst, which TranslateToModScheme maps to SyncGMSK.
                tscID = tscIndex - 16;
                // Convert to engine tscID for sync burst GMSK. Engine expects tscID
                tscID = tscID + 10;
                demodBitCodeWordLen = 1;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.EnhancedBurst);
            }
            else if (tscIndex >= 19 && tscIndex <= 21)
            {
                //RACH GMSK
                modFormat = "RACH GMSK";
                // Access indexes 19 to 21 end up as engine ids 20 to 22, with the AccessGMSK
                // scheme.
                tscID = tscIndex - 19;

                tscID = tscID + 20;
                demodBitCodeWordLen = 1;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.AccessBurst);
            }
            else if (tscIndex >= 22 && tscIndex <= 29)
            {
                // NB 16QAM
                modFormat = "NB 16QAM";
                if (nbBurstAuto || isEdge)
                {
                    tscID = tscIndex - 22;
                }
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalEdgeBurstBb16);
                demodBitCodeWordLen = 4;
            }
            else if (tscIndex >= 30 && tscIndex <= 37)
            {
                // NB 32QAM
                modFormat = "NB 32QAM";
                if (nbBurstAuto || isEdge)
                {
                    tscID = tscIndex - 30;
                }
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalEdgeBurstBb32);
                demodBitCodeWordLen = 5;
            }
            else if (tscIndex >= 38 && tscIndex <= 45)
            {
                // HB QPSK
                modFormat = "HB QPSK";
                if (hsrBurstAuto || isEdge)
                {
                    // High-rate blocks repeat the normal-rate pattern under hsrBurstAuto; for
                    // example, index 40 gives HB QPSK TSC 2 at 325000 symbols per second.
                    tscID = tscIndex - 38;
                }
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.HsrNormalOptimized8bitQpsk);
                resultSymbolRate = 325000;
                demodBitCodeWordLen = 2;
            }
            else if (tscIndex >= 46 && tscIndex <= 53)
            {
                // HB 16QAM
                modFormat = "HB 16QAM";
                if (hsrBurstAuto || isEdge)
                {
                    tscID = tscIndex - 46;
                }
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.HsrNormalOptimized8bitBb16);
                resultSymbolRate = 325000;
                demodBitCodeWordLen = 4;
            }
            else if (tscIndex >= 54 && tscIndex <= 61)
            {
                // HB 32QAM
                modFormat = "HB 32QAM";
                if (hsrBurstAuto || isEdge)
                {
                    tscID = tscIndex - 54;
                }
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.HsrNormalOptimized8bitBb32);
                resultSymbolRate = 325000;
                demodBitCodeWordLen = 5;
            }


            //***** additional TSCs *****
            else if (tscIndex >= 62 && tscIndex <= 69)
            {
                // NB GMSK
                modFormat = "NB GMSK";
                if (nbBurstAuto || isEdge)
                {
                    // These extra GMSK sequences are numbered from 200, so index 62 gives 200 and
                    // index 69 gives 207, distinct from ids 0 to 7 of the first GMSK block.
                    tscID = tscIndex - 62 + 200;
                }
                demodBitCodeWordLen = 1;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalGmskBurst);
            }
            else if (tscIndex >= 70 && tscIndex <= 197)
            {
                // NB AQPSK
                modFormat = "NB AQPSK";
                // The 128 indexes 70 to 197 each encode a pair of TSC numbers, read below as tscID
                // / 16 and the remainder.
                const int tscIndexVal = 16;
                if (nbBurstAuto || isEdge)
                {
                    // Each half of the pair is re-encoded: below 8 it becomes 100 + value, and 8
                    // or more becomes 200 + value − 8. The pair is then packed as first × 1000 +
                    // second. Example: index 128 gives 58, first 3 → 103, second 10 → 202, tscID
                    // 103202. First is at most 7 here (127 / 16), so it stays in the 100 range.
                    tscID = tscIndex - 70;
                    int first = tscID / tscIndexVal;
                    int second = tscID - tscIndexVal * first;
                    first = first >= 8 ? 200 + first - 8 : 100 + first;
                    second = second >= 8 ? 200 + second - 8 : 100 + second;
                    tscID = first * 1000 + second;
                }
                demodBitCodeWordLen = 2;
                modSchemeResult = GsmDefs.TranslateToModScheme(GsmBurstMode.NormalEdgeDownlinkAqpskBurst);
            }
        }

		/// <summary>
		/// Maps a burst mode to a GsmModScheme code by exact value, unlike the flag tests above, so
		/// a mode that combines flags or is not listed returns Unknown. SyncBurst and
		/// NormalGmskBurst share plain GMSK, while EnhancedBurst yields SyncGMSK.
		/// </summary>
		public static Int32 TranslateToModScheme(GsmBurstMode burstMode)
		{
			switch (burstMode)
			{
				case GsmBurstMode.SyncBurst:
				case GsmBurstMode.NormalGmskBurst:
					return (int)GsmModScheme.GMSK;
				case GsmBurstMode.NormalEdgeBurst:
					return (int)GsmModScheme.PSK8;
				case GsmBurstMode.NormalEdgeBurstBb16:
					return (int)GsmModScheme.QAM16;
				case GsmBurstMode.NormalEdgeBurstBb32:
					return (int)GsmModScheme.QAM32;
				case GsmBurstMode.NormalEdgeDownlinkAqpskBurst:
					return (int)GsmModScheme.AQPSK;
				case GsmBurstMode.HsrNormalOptimized8bitQpsk:
					return (int)GsmModScheme.HsrQPSK;
				case GsmBurstMode.HsrNormalOptimized8bitBb16:
					return (int)GsmModScheme.HsrQAM16;
				case GsmBurstMode.HsrNormalOptimized8bitBb32:
					return (int)GsmModScheme.HsrQAM32;
				case GsmBurstMode.EnhancedBurst:
					return (int)GsmModScheme.SyncGMSK;
				case GsmBurstMode.AccessBurst:
					return (int)GsmModScheme.AccessGMSK;
				default:
					return (int)GsmModScheme.Unknown;
			}
		}

        /// <summary>
        /// Lower edge in Hz of the band's transmit range. Bands not listed fall back to the P
        /// band's 935 MHz, which pairs with GetHighestFreqInTxBand's 960 MHz default.
        /// </summary>
        public static double GetLowestFreqInTxBand(GsmRadioBand radio)
        {
            switch (radio)
            {
                case GsmRadioBand.P:
                    return 935e6;
                case GsmRadioBand.E:
                    return 925e6;
                case GsmRadioBand.R:
                    return 921e6;
                case GsmRadioBand.P900A:
                    return 918e6;
                case GsmRadioBand.Ll:
                    return 460.4e6;
                case GsmRadioBand.L:
                    return 488.8e6;
                case GsmRadioBand.Ul:
                    return 728e6;
                case GsmRadioBand.Dcs:
                    return 1805e6;
                case GsmRadioBand.Pcs:
                    return 1930e6;
                case GsmRadioBand.L410:
                    return 851e6;
                case GsmRadioBand.Lo450:
                    return 869e6;

                default:
                    return 935e6;
            }
        }

        /// <summary>
        /// Upper edge in Hz. P, E, R and P900A share 960 MHz and differ only in their lower edge.
        /// </summary>
        public static double GetHighestFreqInTxBand(GsmRadioBand radio)
        {
            switch (radio)
            {
                case GsmRadioBand.P:
                    return 960e6;
                case GsmRadioBand.E:
                    return 960e6;
                case GsmRadioBand.R:
                    return 960e6;
                case GsmRadioBand.P900A:
                    return 960e6;
                case GsmRadioBand.Ll:
                    return 467.6e6;
                case GsmRadioBand.L:
                    return 496e6;
                case GsmRadioBand.Ul:
                    return 746e6;
                case GsmRadioBand.Dcs:
                    return 1880e6;
                case GsmRadioBand.Pcs:
                    return 1990e6;
                case GsmRadioBand.L410:
                    return 866e6;
                case GsmRadioBand.Lo450:
                    return 894e6;

                default:
                    return 960e6;

            }
        }

        /// <summary>
        /// Lists intermodulation frequencies of the given order. Each is a sum of carrier
        /// frequencies times integer coefficients whose absolute values add up to order and whose
        /// signed values add up to 1. Returns null for fewer than two carriers, order below 3, an
        /// even order or a null list. The result is ascending, kept within [minFreq, maxFreq], and
        /// holds each value once. carrFreqList needs at least numOfActiveCarr entries, since
        /// indexes up to numOfActiveCarr − 1 are read.
        /// </summary>
        public static List<double> GetInterModFreqList(int numOfActiveCarr, int order, List<double> carrFreqList, double maxFreq, double minFreq)
        {
            if (numOfActiveCarr < 2 || order < 3 || order % 2 == 0 || carrFreqList == null)
                return null;

            List<double> result = new List<double>();
            // Carrier indexes 0 to numOfActiveCarr − 1, from which the permutations in GetFreqList
            // choose which carrier gets which coefficient.
            int[] indicies = new int[numOfActiveCarr];
            for (int i = 0; i < numOfActiveCarr; i++)
            {
                indicies[i] = i;
            }

            // Handles products that use carrierCount carriers. Each carrier needs a coefficient of
            // at least 1, so more carriers than order cannot occur; GetCombiOfAbsCoEfficient
            // returns null there, and the check below skips that call. Example: order 3 with three
            // carriers gives [0, −1, 2] for two carriers and [−1, 1, 1] for three.
            for (int carrierCount = 2; carrierCount <= numOfActiveCarr; carrierCount++)
            {
                if (carrierCount <= order)
                {
                    List<int[]> combiOfAbsCoEfficient = GetCombiOfAbsCoEfficient(carrierCount, order);
                    List<int[]> combiOfCoEfficient = GetCombiOfCoEfficients(combiOfAbsCoEfficient, carrierCount, numOfActiveCarr);
                    GetFreqList(numOfActiveCarr, carrFreqList, maxFreq, minFreq, result, combiOfCoEfficient, indicies);
                }
            }
       
            return result;
        }

        /// <summary>
        /// For each zero-padded coefficient vector, counts its leading zeros, then, for each index
        /// list Permutations yields of the remaining length, sums coefficient × carrier frequency.
        /// Example with carriers 935.2 and 935.4 MHz and coefficients [−1, 2]: order (0, 1) gives
        /// 935.6 MHz, and order (1, 0) gives 935.0 MHz.
        /// </summary>
        private static void GetFreqList(int numOfActiveCarr, List<double> carrFreqList, 
            double maxFreq, double minFreq, 
            List<double> result, List<int[]> combiOfCoEfficient, int[] indicies)
        {
            for (int i = 0; i < combiOfCoEfficient.Count; i++)
            {
                int firstZeroIndex = 0;
                for (int j = 0; j < combiOfCoEfficient[i].Length; j++)
                {
                    if (combiOfCoEfficient[i][j] == 0)
                        firstZeroIndex++;
                    else
                        break;
                }
                Permutations<int> p = new Permutations<int>(indicies, numOfActiveCarr - firstZeroIndex);
                foreach (IList<int> a in p)
                {
                    double freq = 0;
                    for (int j = 0; j < a.Count; j++)
                    {
                        // Coefficients are read from firstZeroIndex onward, so the j-th non-zero
                        // coefficient lines up with the j-th chosen carrier.
                        freq += combiOfCoEfficient[i][firstZeroIndex + j] * carrFreqList[a[j]];
                    }
                    // Both range ends are inclusive; a repeat is detected by exact double equality
                    // with a value already in result.
                    if (freq >= minFreq && freq <= maxFreq && (!result.Contains(freq)))
                    {
                        result.Add(freq);
                    }
                }
            }
            // Sorting at the end of each call keeps result ascending, even though
            // GetInterModFreqList appends to it once per carrier count.
            result.Sort();
        }

        /// <summary>
        /// Turns ascending magnitude lists into signed coefficient vectors in three steps:
        /// run-length encode equal magnitudes, choose signs per run so the total is 1, then flatten
        /// and zero-pad to activeNum entries.
        /// </summary>
        internal static List<int[]> GetCombiOfCoEfficients(List<int[]> combiOfAbsCoEfficient, int num, int activeNum)
        {
            List<_absDataStruct[]> absDataStructList = GetAbsDataStructList(combiOfAbsCoEfficient);
            List<_dataStruct[][]> dataStructList = GetDataStructList(absDataStructList);
            return GetDataCombinationList(dataStructList, num, activeNum);
        }


        internal static List<int[]> GetDataCombinationList(List<_dataStruct[][]> dataList, int num, int activeNum)
        {
            List<int[]> dest = new List<int[]>();

            for (int i = 0; i < dataList.Count; i++)
            {
                for (int j = 0; j < dataList[i].Length; j++)
                {
                    List<int> elem = new List<int>();
                    // Leading zeros pad every vector to length activeNum, which lets GetFreqList
                    // find the used part by skipping them. Example: activeNum 3, num 2, patterns
                    // [−1] and [2] give [0, −1, 2].
                    int zeroNum = activeNum - num;
                    if (zeroNum > 0)
                    {
                        for (int n = 0; n < zeroNum; n++)
                        {
                            elem.Add(0);
                        }
                    }
                    for (int k = 0; k < dataList[i][j].Length; k++)
                    {
                        for (int m = 0; m < dataList[i][j][k].data.Length; m++)
                        {
                            elem.Add(dataList[i][j][k].data[m]);
                        }
                    }

                    // Vectors already in dest are not added again, so sign choices that flatten to
                    // the same values appear once.
                    if (!Contains(dest, elem))
                        dest.Add(elem.ToArray());
                }
            }

            return dest;
        }

        /// <summary>
        /// Compares element by element over the stored array's length; this relies on every vector
        /// having the same length, activeNum, as built in GetDataCombinationList.
        /// </summary>
        internal static bool Contains(List<int[]> list, List<int> elem)
        {
            bool result = false;
            for (int i = 0; i < list.Count; i++)
            {
                bool same = true;
                for (int j = 0; j < list[i].Length; j++)
                {
                    if (list[i][j] != elem[j])
                    {
                        same = false;
                        break;
                    }
                }
                if (same)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// One run of equal magnitudes in a magnitude list: the magnitude val and its repeat count
        /// num.
        /// </summary>
        internal struct _absDataStruct
        {
            public int val;
            public int num;
        }

        /// <summary>
        /// One sign choice for a run: the signed values in data and their total in sum.
        /// </summary>
        internal struct _dataStruct
        {
            public int sum;
            public int[] data;
        }

        /// <summary>
        /// For a run of num equal magnitudes, builds num + 1 patterns, the k-th with its first k
        /// entries negated. Entries in a run are equal, so only the count of negatives matters and
        /// no reordered copies arise. Example: run (1, 3) gives [1,1,1] sum 3, [−1,1,1] sum 1,
        /// [−1,−1,1] sum −1 and [−1,−1,−1] sum −3.
        /// </summary>
        internal static List<_dataStruct[][]> GetDataStructList(List<_absDataStruct[]> source)
        {
            List<_dataStruct[][]> result = new List<_dataStruct[][]>();
            for (int i = 0; i < source.Count; i++)
            {
                List<_dataStruct[]> first = new List<_dataStruct[]>();
                for (int j = 0; j < source[i].Length; j++)
                {
                    List<_dataStruct> second = new List<_dataStruct>();
                    int length = source[i][j].num + 1;
                    int val = source[i][j].val;
                    for (int k = 0; k < length; k++)
                    {
                        _dataStruct data = new _dataStruct();
                        int[] signedValues = new int[source[i][j].num];
                        int sum = 0;
                        for (int m = 0; m < source[i][j].num; m++)
                        {
                            if (m > k - 1)
                            {
                                signedValues[m] = val;
                            }
                            else
                            {
                                signedValues[m] = -1 * val;
                            }
                            sum += signedValues[m];
                        }
                        data.sum = sum;
                        data.data = signedValues;
                        second.Add(data);
                    }
                    first.Add(second.ToArray());
                }

                int startSum = 0;
                List<_dataStruct[]> dest = new List<_dataStruct[]>();
                // Starts the search at the first run with a running sum of 0 and a fresh picked
                // list.
                CheckSumAndSet(first, null, 0, startSum, dest);
                result.Add(dest.ToArray());
                
            }
            return result;
        }

        /// <summary>
        /// Depth-first search across runs. At each level one pattern of that run is added to the
        /// shared picked list, the search descends with the updated sum, and then the pattern is
        /// removed so the list is restored for the next choice. At the last run, only patterns that
        /// bring the total to exactly 1 are recorded. Example: runs (1,1) and (2,1) with patterns
        /// ±1 and ±2 record only [−1] with [2].
        /// </summary>
        internal static void CheckSumAndSet(List<_dataStruct[]> signPatternsPerRun, List<_dataStruct> source, int index, int sum, List<_dataStruct[]> dest)
        {
            List<_dataStruct> pickedPatterns = source;
            if (pickedPatterns == null)
                pickedPatterns = new List<_dataStruct>();

            if (index == signPatternsPerRun.Count - 1)
            {
                for (int i = 0; i < signPatternsPerRun[index].Length; i++)
                {
					if (sum + signPatternsPerRun[index][i].sum == 1)
					{

						_dataStruct data = new _dataStruct();
						data.sum = signPatternsPerRun[index][i].sum;
						data.data = signPatternsPerRun[index][i].data;

						pickedPatterns.Add(data);
                        // ToArray takes a copy, so the following Remove on the shared list leaves
                        // the recorded combination intact.
                        dest.Add(pickedPatterns.ToArray());
						pickedPatterns.Remove(data);
                        
					}
                }
                return;
            }

            for (int i = 0; i < signPatternsPerRun[index].Length; i++)
            {
                pickedPatterns.Add(signPatternsPerRun[index][i]);
                CheckSumAndSet(signPatternsPerRun, pickedPatterns, index + 1, (sum + signPatternsPerRun[index][i].sum), dest);
                pickedPatterns.Remove(signPatternsPerRun[index][i]);

                
            }
        }

        /// <summary>
        /// Run-length encodes each magnitude list into (val, num) pairs and returns null for a null
        /// or empty input. Examples: [1, 2] → (1,1),(2,1); [1, 1, 1] → (1,3); [1, 1, 2] →
        /// (1,2),(2,1).
        /// </summary>
        internal static List<_absDataStruct[]> GetAbsDataStructList(List<int[]> absCoefficientVectors)
        {
            if (absCoefficientVectors == null || absCoefficientVectors.Count == 0)
                return null;
            int val = -1;
            
            List<_absDataStruct[]> result = new List<_absDataStruct[]>();
            
            for (int i = 0; i < absCoefficientVectors.Count; i++)
            {
                List<_absDataStruct> runs = new List<_absDataStruct>();
                List<int> currentRun = new List<int>();
                for (int j = 0; j < absCoefficientVectors[i].Length; j++)
                {
                    if (j == 0)
                    {
                        val = absCoefficientVectors[i][j];
                        currentRun.Add(val);
                    }
                    else
                    {
                        // The last element always goes to the else branch, which closes the final
                        // run: it is counted into the open run when equal, or written as its own
                        // run of 1 when different.
                        if (j != absCoefficientVectors[i].Length - 1 && val == absCoefficientVectors[i][j])
                        {
                            currentRun.Add(val);
                        }
                        else
                        {
                            _absDataStruct item = new _absDataStruct();
                            if (j == absCoefficientVectors[i].Length - 1)
                            {
                                if (val != absCoefficientVectors[i][j])
                                {
                                    item.val = val;
                                    item.num = currentRun.Count;
                                    runs.Add(item);
                                    item = new _absDataStruct();
                                    item.val = absCoefficientVectors[i][j];
                                    item.num = 1;
                                    runs.Add(item);
                                    currentRun.Clear();
                                }
                                else
                                {
                                    item.val = val;
                                    item.num = currentRun.Count + 1;
                                    runs.Add(item);
                                    currentRun.Clear();
                                }

                            }
                            else
                            {
                                item.val = val;
                                item.num = currentRun.Count;
                                runs.Add(item);
                                currentRun.Clear();
                                val = absCoefficientVectors[i][j];
                                currentRun.Add(val);
                            }

                        }
                    }
                }
                result.Add(runs.ToArray());
            }

            return result;
        }

        /// <summary>
        /// Builds ascending lists of num positive integers that add up to order, the coefficient
        /// magnitudes. Returns null when num exceeds order or is below 2. Example: num 2 with order
        /// 5 gives [1, 4] and [2, 3]; num 2 with order 3 gives only [1, 2].
        /// </summary>
        internal static List<int[]> GetCombiOfAbsCoEfficient(int num, int order)
        {
            if (num > order || num < 2)
                return null;
            List<int[]> result = new List<int[]>();
            List<int> list = new List<int>();

            int val = 1;

            // Starting list: num − 1 ones and a last entry holding the remainder, e.g. [1, 1, 1]
            // for num 3 and order 3.
            for (int i = 0; i < num; i++)
            {
                if (i == num - 1)
                {
                    list.Add(order - (num - 1) * val);
                }
                else
                {
                    list.Add(val);
                }
            }

            for (int i = 0; i < num - 1; i++)
            {
                Check(list, order, num, i, result);
            }
            return result;
        }

        /// <summary>
        /// Recursive step that sets list[index] and moves right. A position starts at its left
        /// neighbour's value through InitList, keeping the list ascending. The last position takes
        /// what remains of order, and the list is kept only when that value is not below its
        /// neighbour. Example for order 3, num 2: list[0] = 1 leaves 2, kept; list[0] = 2 leaves 1,
        /// dropped.
        /// </summary>
        internal static void Check(List<int> list, int order, int num, int index, List<int[]> result)
        {
            int sum = 0;
            for (int i = 0; i < index; i++)
            {
                sum += list[i];
            }

            // Once the fixed prefix reaches order, no positive remainder is left for later
            // positions, so this branch ends.
            if (sum >= order)
                return;

            if (index == num - 1)
            {
                list[index] = order - sum;
                if (list[index] >= list[index - 1])
                {
                    result.Add(list.ToArray());
                }
            }
            else
            {
                InitList(list, index);
                for (int i = list[index]; i < order; i++)
                {
                    Check(list, order, num, index + 1, result);
                    list[index]++;
                    
                    // For index 0 and 1 this sum stays 0, so those loops run until list[index]
                    // reaches order; deeper levels also stop once the computed sum passes order.
                    sum = 0;
                    if (index > 1)
                    {
                        for (int j = 0; j < index; j++)
                        {
                            sum += list[j];
                        }
                        sum += list[index - 1];
                    }
                    if (sum > order)
                        break;

                }
            }
        }

        /// <summary>
        /// Position 0 keeps its current value; later positions start at the previous entry so
        /// generated lists never decrease.
        /// </summary>
        internal static void InitList(List<int> list, int index)
        {
            if (index > 0)
                list[index] = list[index - 1];
        }

        /// <summary>
        /// Converts the tangent form of the AQPSK alpha: alpha = sqrt(2 / (tan² + 1)). tan 1 gives
        /// 1, tan 0 gives sqrt 2 ≈ 1.414, and tan 0.5 gives sqrt 1.6 ≈ 1.265.
        /// </summary>
        public static double calcOldAqpskAlphaFromTanAlpha(double tanAqpskAlpha)
        {
            double oldAqpskAlpha = Math.Sqrt(2.0 / ((tanAqpskAlpha * tanAqpskAlpha) + 1.0));
            return oldAqpskAlpha;
        }

        /// <summary>
        /// Inverse of calcOldAqpskAlphaFromTanAlpha for alpha in (0, sqrt 2]: tan = sqrt(2 −
        /// alpha²) / alpha, so 1.265 maps back to about 0.5. Alpha above sqrt 2 gives NaN, and
        /// alpha 0 gives infinity.
        /// </summary>
        public static double calcTanAlphaFromOldAqpskAlpha(double oldAqpskAlpha)
        {
            double tanAqpskAlpha = Math.Sqrt(2.0 - (oldAqpskAlpha * oldAqpskAlpha)) / oldAqpskAlpha;
            return tanAqpskAlpha;
        }

        /// <summary>
        /// Applies the same flag tests in the same order as GetUsefulTimeFromBurstMode, so both
        /// agree on the type. A mode matching none of the four flags maps to Normal.
        /// </summary>
        public static GsmBurstType getBurstTypeFromBurstMode(GsmBurstMode burstMode)
		{
			GsmBurstType burstType = GsmBurstType.Normal;
            if (((int)burstMode & (int)GsmBurstMode.NormalBurst) == (int)GsmBurstMode.NormalBurst)
            {
                burstType = GsmBurstType.Normal;
            }
            else if (((int)burstMode & (int)GsmBurstMode.AccessBurst) == (int)GsmBurstMode.AccessBurst)
            {
                burstType = GsmBurstType.Access;
            }
            else if (((int)burstMode & (int)GsmBurstMode.EnhancedBurst) == (int)GsmBurstMode.EnhancedBurst)
            {
                burstType = GsmBurstType.Enhanced;
            }
            else if (((int)burstMode & (int)GsmBurstMode.HighSymbolRateModeBurst) == (int)GsmBurstMode.HighSymbolRateModeBurst)
            {
                burstType = GsmBurstType.HighSymbolRate;
            }
			return burstType;
		}

		/// <summary>
		/// Maps each burst type to its flag value; None maps to None, and any unlisted type maps to
		/// NormalBurst.
		/// </summary>
		public static GsmBurstMode getBurstModeFromBurstType(GsmBurstType burstType)
		{
			GsmBurstMode burstMode = GsmBurstMode.NormalBurst;
			switch (burstType)
			{
				case GsmBurstType.Normal:
					burstMode = GsmBurstMode.NormalBurst;
					break;
                case GsmBurstType.Access:
					burstMode = GsmBurstMode.AccessBurst;
					break;
                case GsmBurstType.Enhanced:
					burstMode = GsmBurstMode.EnhancedBurst;
					break;
                case GsmBurstType.HighSymbolRate:
					burstMode = GsmBurstMode.HighSymbolRateModeBurst;
					break;
                case GsmBurstType.None:
					burstMode = GsmBurstMode.None;
					break;
				default:
					burstMode = GsmBurstMode.NormalBurst;
					break;
			}
			return burstMode;
		}

		/// <summary>
		/// True only for the multi-carrier class with two or more carriers.
		/// </summary>
		public static bool IsMultiCarrier(GsmBtsClass btsClass, Int32 numOfCarriers)
		{
			if (btsClass == GsmBtsClass.MultiCarrier && numOfCarriers > 1)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Macro counts as single carrier at any carrier count, and multi-carrier only with exactly
		/// one carrier. A multi-carrier BTS with 0 carriers, or any other class, is thus neither
		/// single nor multi carrier.
		/// </summary>
		public static bool IsSingleCarrier(GsmBtsClass btsClass, Int32 numOfCarriers)
		{
			if (btsClass == GsmBtsClass.Macro || (btsClass == GsmBtsClass.MultiCarrier && numOfCarriers == 1))
				return true;
			else
				return false;
		}
		
	}
}
