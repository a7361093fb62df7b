/*
 * Turns raw cdma2000 code-domain results from a variable table (CalcData) into display results:
 * per-code power, error, symbol-rate, width and active-state tables, summary powers, demodulated
 * bits, scaled constellation points, EVM traces and symbol and chip power traces. Execute picks
 * the downlink or uplink handler and runs its four steps in a fixed order: power and error,
 * demodulated bits, channel EVM, then power over time. Downlink EVM reads the ModSchemeSr value
 * that the demod-bits step writes, so that order must hold. A Hashtable environment carries four
 * scratch float segments: CreateEnvironment adds them, OnAllocateArraySegments gives them storage,
 * PrepareEnvironment and ReleaseEnvironment shrink them to zero length, and the uplink EVM step
 * and both power-over-time steps resize and fill them. ProcCommon holds the code-tree arithmetic
 * both handlers share: bit-reversed ordering, symbol rate per level, repeat width, and where each
 * level's block starts in the flat CDP and CDE vectors.
 */
using System;
using System.Collections;
using System.Diagnostics;

using Agilent.Common.MemoryManager;
using Agilent.SA.Types;

namespace Agilent.SA.MAC 
{
	//---------------------------------------------------------------------
	/// <summary>
	/// Code domain power results for cdma2000 downlink and uplink analysis.
	/// </summary>
    //--------------------------------------------------------------------- 
    public class CalcResultsCdpCdma2k 
	{	
		//---------------------------------------------------
		#region enum
		//---------------------------------------------------
		private class NameInternal 
		{
			public const string activeChannelListTmp = "activeChannelListTmp";
			public const string activeChannelListNew = "activeChannelListNew";

			/// <summary>
			/// Keys of the four scratch segments in the environment Hashtable. CreateEnvironment,
			/// OnAllocateArraySegments, PrepareEnvironment, ReleaseEnvironment, the uplink EVM step
			/// and both power-over-time steps all look the segments up by these same strings, so
			/// renaming one constant renames it for every user at once.
			/// </summary>
			public const string referenceTrace				= "referenceTrace";
			public const string decisionPointTrace			= "decisionPointTrace";
			public const string symbolPowerMagSqr			= "symbolPowerMagSqr";
			public const string chipPowerMagSqr				= "chipPowerMagSqr";
		}
		
		//---------------------------------------------------
		#endregion enum
		//---------------------------------------------------

		//-----------------------------------------------------
		#region Calculate environment
		//-----------------------------------------------------
		public static void CreateEnvironment(Hashtable CalcEnvironment)
		{
			// Clearing first matters because Hashtable.Add throws ArgumentException when the key
			// is already present, so the method can run again on a table that already holds the
			// segments. Any other entries the caller put in the table are dropped as well.
			CalcEnvironment.Clear();

		    // Each segment starts out as a freshly constructed, empty ArraySegmentEx. Storage is
		    // requested later by OnAllocateArraySegments, which finds the segments through these
		    // same keys, so that call has to come after this one.
		    CalcEnvironment.Add(NameInternal.referenceTrace, new ArraySegmentEx<float>());
		    CalcEnvironment.Add(NameInternal.decisionPointTrace, new ArraySegmentEx<float>());
		    CalcEnvironment.Add(NameInternal.symbolPowerMagSqr, new ArraySegmentEx<float>());
		    CalcEnvironment.Add(NameInternal.chipPowerMagSqr, new ArraySegmentEx<float>());
        }

        //-------------------------------------
        public static void OnAllocateArraySegments(Hashtable calcEnvironment, IArrayManagerObserverImpl arrManObserver)
        {
            // Asks the observer for 60000 floats for each segment. The steps later resize these
            // segments to trace lengths. chipPowerMagSqr is resized to totalNumSlots × 1536, so 39
            // slots need 59904 values and 40 slots need 61440. symbolPowerMagSqr is resized to
            // totalNumSlots × symbols per PCG. If CreateEnvironment has not run, the lookup gives
            // null and the as-cast passes null on to AllocSegment.
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.referenceTrace] as ArraySegmentEx<float>, 60000);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.decisionPointTrace] as ArraySegmentEx<float>, 60000);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.symbolPowerMagSqr] as ArraySegmentEx<float>, 60000);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.chipPowerMagSqr] as ArraySegmentEx<float>, 60000);
        }

        //-------------------------------------
        public static void PrepareEnvironment(Hashtable calcEnvironment)
		{
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.referenceTrace]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.decisionPointTrace]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.symbolPowerMagSqr]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.chipPowerMagSqr]).Resize(0);
        }

        //-------------------------------------
        public static void ReleaseEnvironment(Hashtable calcEnvironment)
		{
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.referenceTrace]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.decisionPointTrace]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.symbolPowerMagSqr]).Resize(0);
			((ArraySegmentEx<float>)calcEnvironment[NameInternal.chipPowerMagSqr]).Resize(0);
		}

		//-----------------------------------------------------
		#endregion Calculate environment
		//-----------------------------------------------------

		//-----------------------------------------------------
		#region Main Calculate Acquisition Steps
		//-----------------------------------------------------
		public static void Execute(string RadioLink, Int32 TotalNumSlots, IVariables CalcData, Hashtable CalcEnvironment)
		{
			// Only the exact, case-sensitive string "cdma2kDownlink" selects the downlink handler.
			// Every other value, including null or a name with different casing, takes the uplink
			// branch.
			if ( RadioLink == "cdma2kDownlink" )
			{ 
				// SubProcChannelEvm scales its constellation by the ModSchemeSr value that
				// SubProcDemodBits writes just before it. If those two calls were swapped, EVM
				// would scale by whatever ModSchemeSr held before this run. SubProcPowerAndError
				// depends on nothing from the later steps.
				ProcDownlink.SubProcPowerAndError(CalcData, CalcEnvironment);
				ProcDownlink.SubProcDemodBits(CalcData, CalcEnvironment);
				ProcDownlink.SubProcChannelEvm(CalcData, CalcEnvironment);
				ProcDownlink.SubProcSpvt(CalcData, CalcEnvironment);				
            }
			else	// Uplink
			{
				// The uplink runs the same four steps. Its EVM step picks its scaling from
				// demodAnalysisIQPart rather than ModSchemeSr. Its power-and-error step takes
				// numActiveChannels from CalcData instead of counting the channel list.
				ProcUplink.SubProcPowerAndError(CalcData, CalcEnvironment);
				ProcUplink.SubProcDemodBits(CalcData, CalcEnvironment);
				ProcUplink.SubProcChannelEvm(CalcData, CalcEnvironment);				
				ProcUplink.SubProcSpvt(CalcData, CalcEnvironment);
			}
		}
		
		//-----------------------------------------------------
		#endregion Main Calculate Acquisition Steps
		//-----------------------------------------------------

		//-------------------------------------------------
		// Common functions
		//-------------------------------------------------		
		public class ProcCommon
		{
			//
			// reverse order of walsh code
			//
			public static int ReverseOrder(int baseCodeLevel, int codeIndex)
			{
				// Reverses the lowest baseCodeLevel bits of codeIndex. The first loop stores the
				// binary digits least significant first; the second loop gives digit x the weight
				// 2^(baseCodeLevel−x−1), so the lowest digit becomes the highest. Example with
				// baseCodeLevel 3 and codeIndex 6 (binary 110): the digits are stored as 0,1,1 and
				// the result is 0·4 + 1·2 + 1·1 = 3 (binary 011).
				int[] binaryNumber = new int[baseCodeLevel];
				int divisor = codeIndex;
				int remain;
				int result;
				
				// The loop stops as soon as the quotient is 0 or 1, storing the last remainder and
				// that quotient as the two top digits. Digits above them stay 0 from array
				// creation. For codeIndex 1 at level 3, DivRem(1,2) gives quotient 0 and remainder
				// 1, so the digits are 1,0,0 and the result is 4.
				for(int level=0; level<baseCodeLevel; level++)
				{
					remain = 0;
					int tempResult = Math.DivRem(divisor, 2, out remain);
					if (tempResult <= 1)
					{
						binaryNumber[level] = remain;
						binaryNumber[level+1] = tempResult;							
						break;
					}
					else
					{
						binaryNumber[level] = remain;
						divisor = tempResult;
					}
				}
				
				result = 0;
				for(int x=0; x<baseCodeLevel; x++)
				{
					result = result + binaryNumber[x] * (int)Math.Pow(2, baseCodeLevel-x-1);
				}
				
				return result;
			}
		
			//
			// convert Level to Symbol rate
			//
			public static int GetSymbolRate(int codeLevel)
			{
				// Maps a code level to a symbol rate in symbols per second: 614400 at level 1,
				// halving with each level down to 9600 at level 7, which equals 1228800 / 2^level.
				// Any level outside 1..7 (0, negatives, 8 and up) gets 19200, the level-6 value.
				// SubProcSpvt divides 1228800 by this result, so such levels are treated there as
				// 64 chips per symbol.
				int tempResult;

				switch (codeLevel)
				{
					case 1:
						tempResult = 614400;
						break;		
					case 2:
						tempResult = 307200;
						break;
					case 3:
						tempResult = 153600;
						break;		
					case 4:
						tempResult = 76800;
						break;
					case 5:
						tempResult = 38400;
						break;		
					case 6:
						tempResult = 19200;
						break;
					case 7:
						tempResult = 9600;
						break;		
					default :
						tempResult = 19200;
						break;
				}

				return tempResult;
			}
			
			//
			// convert Level to Symbol width
			//
			public static int GetSymbolWidth(int baseCodeLevel, int codeLevel)
			{
				// Returns how many base-level codes one code at codeLevel covers: 2^(baseCodeLevel
				// − codeLevel). Example: base 7 and level 5 give 4, and equal levels give 1. A
				// level deeper than the base returns 0, so the table builders run their fill loop
				// zero times and that channel marks no code.
				int	tempResult;
				
				if (baseCodeLevel >= codeLevel)
				{
					tempResult = (int)Math.Pow(2, (baseCodeLevel - codeLevel));
				}
				else
				{
					tempResult = 0;
				}
				
				return tempResult;
			}
			
			//
			// Get Offset Between Code Levels
			//
			public static int GetLevelOffset(int minCodeLevel, int codeLevel)
			{
				// Start index of a level's block in the flat CDP and CDE vectors, where each level
				// L from minCodeLevel upward holds 2^L entries in turn. The loop adds 2^level for
				// every level from minCodeLevel to codeLevel−1, which equals 2^codeLevel −
				// 2^minCodeLevel. With minimum 1 and level 4 the offset is 2+4+8 = 14. Any level
				// at or below the minimum gives 0. The uplink callers double the result because
				// each code there holds two values.
				int tempResult = 0;
				
				if (codeLevel == minCodeLevel)
				{
					tempResult = 0;
				}
				else
				{
					int levelSize = 0;
					
					for(int level=minCodeLevel; level < codeLevel; level++)
					{
						levelSize = (int)Math.Pow(2, level);
						tempResult += levelSize;
					}
				}
				
				return tempResult;
			}

			// 
			// Detect Channel Type 
			//			
			public static Cdma2kDemodCommon.Cdma2kChannelType DoDetectChannelTypeDownlink(int codeLevel, int codeIndex)
			{
				// Maps a fixed set of downlink (level, index) pairs to channel types: level 6 with
				// index 0, 32 or 1..7, and level 7 with index 16, 48, 80 or 112. Every other pair
				// falls through to BASE_UNKNOWN. The level-6 pairs with index 0 and index 32 are
				// the same codes GetCodeDomainMetrics reads for pilot and sync power.
				Cdma2kDemodCommon.Cdma2kChannelType	tempResult = Cdma2kDemodCommon.Cdma2kChannelType.BASE_UNKNOWN;
				
				if ((codeLevel == 6) && (codeIndex == 0))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_PICH;		// 1.2288, 19.2kbps			
				}			
				else if ((codeLevel == 7) && (codeIndex ==  16))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_TDPICH;	// 1.2288, 9.6kbps
				}
				else if ((codeLevel == 6) && (codeIndex == 32))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_SYNCH;	// 1.2288, 19.2kbps
				}
				else if ((codeLevel == 6) && (7 >= codeIndex) && (codeIndex >= 1))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_PCH;		// 1.2288, 19.2kbps			
				}			
				else if ((codeLevel == 7) && (codeIndex ==  80))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_QPCH1;	// 1.2288, 9.6kbps
				}			
				else if ((codeLevel == 7) && (codeIndex ==  48))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_QPCH2;	// 1.2288, 9.6kbps
				}			
				else if ((codeLevel == 7) && (codeIndex == 112))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.BASE_QPCH3;	// 1.2288, 9.6kbps
				}
				
				return tempResult;
			}
			
			public static Cdma2kDemodCommon.Cdma2kChannelType DoDetectChannelTypeUplink(int codeLevel, int codeIndex, string iqPart)
			{
				Cdma2kDemodCommon.Cdma2kChannelType tempResult = Cdma2kDemodCommon.Cdma2kChannelType.R_UNKNOWN;
				
				if ((codeLevel == 5) && (codeIndex == 0 ) && (iqPart == "I_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_PICH;	 // Symbol Rate = 38.4kbps			
				}
				else if ((codeLevel == 3) && (codeIndex == 2 ) && (iqPart == "Q_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_EACH;	 // Symbol Rate = 153.6kbps
				}
				else if ((codeLevel == 4) && (codeIndex == 8 ) && (iqPart == "I_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_DCCH;	 // Symbol Rate = 76.8kbps			
				}
				else if ((codeLevel == 4) && (codeIndex == 4 ) && (iqPart == "Q_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_FCH;	 // Symbol Rate = 76.8kbps			
				}
				else if ((codeLevel == 1) && (codeIndex == 1 ) && (iqPart == "Q_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_SCH1;	 // Symbol Rate = 614.4kbps	
				}
				else if ((codeLevel == 2) && (codeIndex == 2 ) && (iqPart == "Q_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_SCH1;	 // Symbol Rate = 307.2kbps		
				}
				else if ((codeLevel == 2) && (codeIndex == 2 ) && (iqPart == "I_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_SCH2;	 // Symbol Rate = 307.2kbps			
				}
				else if ((codeLevel == 3) && (codeIndex == 6 ) && (iqPart == "I_PART"))
				{
					return Cdma2kDemodCommon.Cdma2kChannelType.R_SCH2;	 // Symbol Rate = 153.6kbps			
				}
				
				return tempResult;
			}

			// 
			// Make Formated Demod Bit Data
			//
			public static void MakeFormatedDemodBits(ArraySegmentEx<float> deSpreadTraceAll, 
				ref ArraySegmentEx<float> deSpreadTraceSelected, int numBitsPerSym, 
				string iqSelection, bool enableTriState, int symbolOffset, int symbolInterval)
			{
				// Copies symbolInterval symbols, starting symbolOffset symbols in, from the full
				// despread trace into the selected trace. With 4 values per symbol all four are
				// copied. Otherwise the source is read as I,Q pairs: IQ_PART keeps both values,
				// while I_PART or Q_PART keeps one value per symbol, packed densely. Example:
				// I_PART with offset 3 and interval 2 gives dest[0]=src[6] and dest[1]=src[8]. Any
				// other selection string copies nothing. Nothing here resizes, so callers size the
				// destination first.
				if (numBitsPerSym == 4) 
				{
					for(int bitIndex=0; bitIndex < symbolInterval; bitIndex++)
					{
						deSpreadTraceSelected[4*bitIndex+0] = deSpreadTraceAll[4*symbolOffset+4*bitIndex+0];
						deSpreadTraceSelected[4*bitIndex+1] = deSpreadTraceAll[4*symbolOffset+4*bitIndex+1];
						deSpreadTraceSelected[4*bitIndex+2] = deSpreadTraceAll[4*symbolOffset+4*bitIndex+2];
						deSpreadTraceSelected[4*bitIndex+3] = deSpreadTraceAll[4*symbolOffset+4*bitIndex+3];
					}
				}
				else
				{
					if(iqSelection == "IQ_PART")
					{
						for(int bitIndex=0; bitIndex < symbolInterval; bitIndex++)
						{
							deSpreadTraceSelected[2*bitIndex+0] = deSpreadTraceAll[2*symbolOffset+2*bitIndex+0];		// mirrow I
							deSpreadTraceSelected[2*bitIndex+1] = deSpreadTraceAll[2*symbolOffset+2*bitIndex+1];		// mirrow Q
						}
					}
					else if(iqSelection == "I_PART")
					{
						for(int bitIndex=0; bitIndex < symbolInterval; bitIndex++)
						{
							deSpreadTraceSelected[bitIndex] = deSpreadTraceAll[2*symbolOffset+2*bitIndex+0];			// I
						}
					}
					else if(iqSelection == "Q_PART")
					{
						for(int bitIndex=0; bitIndex < symbolInterval; bitIndex++)
						{
							deSpreadTraceSelected[bitIndex] = deSpreadTraceAll[2*symbolOffset+2*bitIndex+1];			// Q
						}
					}
				}
			}
		}
		
		//-------------------------------------------------------
		// Handler for Downlink analysis
		//-------------------------------------------------------
		protected class ProcDownlink
		{
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for CDP and CDE power
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcPowerAndError(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				double propImpFactor = (double)CalcData["StdImpedanceForBBIQ"].Value;
				// Impedance correction in dB for this step's conversions: 10·log10(Z/50). 50 Ω
				// gives 0 dB and 100 Ω about +3.01 dB. SubProcSpvt builds the same quantity with
				// the opposite sign and negates it at each call, so both steps pass the same
				// offset to TranslateVoltSqrToDb.
				double conv50ToActual = 10.0 * Utilities.Log10(propImpFactor / 50.0);
								
				
				bool isRelative;
				Cdma2kDemodCommon.MeasResultsType tmpMeasType = (Cdma2kDemodCommon.MeasResultsType)(CalcData["MeasType"].Value);
				int baseCodeLevel = (int)CalcData["BaseCodeLevelDownlink"].Value;
				int minCodeLevel = (int)CalcData["minimumCodeLevelDownlink"].Value;
				int numActiveChannels = 0;
				int baseCodeWidth = (int)Math.Pow(2, baseCodeLevel);
				// Flat list with one triple per active channel: code level, offset within that
				// level, and a type field that only the uplink handler reads.
				ArraySegmentEx<float> activeChannelList = (ArraySegmentEx<float>)CalcData["activeChannelListV"].Value;
				
				if(activeChannelList.Length != 0)
				{
					// Integer division drops a trailing partial triple, so 7 values give 2
					// channels. Only triples whose level number does not exceed baseCodeLevel are
					// counted; with base 7, a triple of level 8 adds nothing to numActiveChannels.
					int numListedChannels = activeChannelList.Length / 3;
					for(int chanIndex=0; chanIndex<numListedChannels; chanIndex++)
					{
						int tempLevel = (int)activeChannelList[chanIndex*3+0];
						
						if(tempLevel <= baseCodeLevel)
						{
							numActiveChannels += 1;
						}
					}
				}
				else
				{
					numActiveChannels = 0;
				}
				
				// get cdp, cde
				ArraySegmentEx<float> cdpVectorData; 
				ArraySegmentEx<float> cdeVectorData;
				
				// RELATIVE selects the normalized CDP and CDE vectors and makes every dB
				// conversion relative. Any other MeasResultsType selects the unnormalized vectors
				// with absolute conversion.
				if(tmpMeasType == Cdma2kDemodCommon.MeasResultsType.RELATIVE)
				{
					isRelative = true;
					cdpVectorData = (ArraySegmentEx<float>)CalcData["normalizedCDPV"].Value;	// was Abs
					cdeVectorData = (ArraySegmentEx<float>)CalcData["normalizedCDEV"].Value;	// was Abs
				}
				else
				{
					isRelative = false;
					cdpVectorData = (ArraySegmentEx<float>)CalcData["unnormalizedCDPV"].Value;
					cdeVectorData = (ArraySegmentEx<float>)CalcData["unnormalizedCDEV"].Value;
				}
			
				
				// get bitReverse
				bool isBitReverse;
				Cdma2kDemodCommon.CodeOrderType codeOrder = (Cdma2kDemodCommon.CodeOrderType)CalcData["CodeOrder"].Value;
				
				// Only BREVerse switches the output tables to bit-reversed code order. Every other
				// CodeOrderType keeps the natural index order.
				if(codeOrder == Cdma2kDemodCommon.CodeOrderType.BREVerse)
				{
					isBitReverse = true;
				}
				else
				{
					isBitReverse = false;
				}
						
				//-----------------------------------------
				// 1. Table Update
				//-----------------------------------------
			    CalcData["NumOfActiveChannelsSr"].Value = numActiveChannels;

				// Writes the five per-code tables into CalcData. The two reads that follow pick up
				// the arrays stored here, which in bit-reverse mode are the freshly built
				// reordered copies, not the arrays AllocateArray prepared.
				GenOvsfDataCompositeOn(isBitReverse, isRelative, baseCodeLevel, minCodeLevel,
					numActiveChannels, activeChannelList, cdpVectorData, cdeVectorData, CalcData, conv50ToActual);
								
				// metric
				float[] codeDomainPowerVr = CalcData["CodeDomainPowerVr"].Value as float[];
				float[] activeStateVr = CalcData["ActiveStateVr"].Value as float[];
				// Has to run before the dB loop below. The downlink table builder leaves linear
				// CDP values in CodeDomainPowerVr, and the metrics sum and compare those linear
				// values.
				GetCodeDomainMetrics(isBitReverse, isRelative, baseCodeLevel, minCodeLevel,
					numActiveChannels, activeChannelList, activeStateVr, codeDomainPowerVr, cdpVectorData, CalcData, conv50ToActual);
				
				// Converts each of the 2^baseCodeLevel entries (128 for base 7) to dB in place,
				// using the same relative flag and impedance offset as the error table. The error
				// table already holds dB, so only the power table needs this pass.
				for(int chanIndex=0; chanIndex<baseCodeWidth; chanIndex++)
				{
					// convert floatTrace' values from linear values into DB
					codeDomainPowerVr[chanIndex] = (float)Utilities.TranslateVoltSqrToDb(codeDomainPowerVr[chanIndex], isRelative, conv50ToActual, ActiveInput.GetVoltsSqToDbm());
				}						
					
				// update variables
				CalcData["CodeDomainPowerVr"].Value = codeDomainPowerVr;
				
				return;
			}

			//-----------------------------------------------------
			/// <summary>
			/// Calculation for Demodulated bits
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcDemodBits(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				int demodCodeLevel = (int)CalcData["demodAnalysisCodeLevel"].Value;
				int demodCodeIndex = (int)CalcData["demodAnalysisCodeIndex"].Value;
				Cdma2kDemodCommon.NextBopModFormatType demodModFormat = (Cdma2kDemodCommon.NextBopModFormatType)(CalcData["channelAnalysisModFormat"].Value);
				Cdma2kDemodCommon.DemodModSchemeType modScheme;
				ArraySegmentEx<float> demodTraceAll = (ArraySegmentEx<float>)CalcData["channelAnalysisDemodulatedSymbolBV"].Value;
				// Number of values per symbol in the demodulated trace. It is passed to
				// MakeFormatedDemodBits as its values-per-symbol count, where 4 selects the
				// four-value copy and anything else the I,Q copy.
				int demodCwlAll = (int)CalcData["ChannelAnalysisDemodulatedSymbolBVCwl"].Value;
				int demodCwlAnalysis = demodCwlAll;
				int lenDemodTraceAll = demodTraceAll.Length;
				// Whole symbols in the full trace, rounded down. For example, 10 values at 4 per
				// symbol give 2 symbols.
				int totalSymbolNum = lenDemodTraceAll / demodCwlAll;
				int symbolWidth = (int)Math.Pow(2, demodCodeLevel);
				// 1536 / 2^level is the number of symbols in one PCG of 1536 chips. Level 6 (64
				// chips per symbol) gives 24 symbols per PCG, and level 4 gives 96. The same count
				// turns the PCG offset and interval into symbol positions below.
				int chipWidth = 1536 / symbolWidth;
				int analysisNumPCG = (int)CalcData["demodAnalysisPCGInterval"].Value;
				int analysisFirstPCG = (int)CalcData["demodAnalysisPCGOffset"].Value;
				int tmpDemodTotalNumSymbol = analysisNumPCG * chipWidth;
				
				// Folds the modulation format into the scheme used for scaling. QAM8 and
				// QAM8_PLUS45 count as QPSK, while QAM16, QPSK and BPSK_I map to themselves. Any
				// other format becomes MOD_SCHEME_NOT_SPECIFIED, which SubProcChannelEvm scales
				// the same way as QPSK.
				switch (demodModFormat)
				{
					case Cdma2kDemodCommon.NextBopModFormatType.QAM16:
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.QAM16;
						break;
						
					case Cdma2kDemodCommon.NextBopModFormatType.QPSK:
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.QPSK;
						break;

					case Cdma2kDemodCommon.NextBopModFormatType.QAM8:
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.QPSK;
						break;

					case Cdma2kDemodCommon.NextBopModFormatType.QAM8_PLUS45:
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.QPSK;
						break;

					case Cdma2kDemodCommon.NextBopModFormatType.BPSK_I:
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.BPSK_I;
						break;								
						
					default :
						modScheme = Cdma2kDemodCommon.DemodModSchemeType.MOD_SCHEME_NOT_SPECIFIED;
						break;	
				}
				
				//-----------------------------------------
				// 1. Update Table
				//-----------------------------------------
				ArraySegmentEx<float> deSpreadTraceSelected = (ArraySegmentEx<float>)CalcData["DemodBitsAllVr"].Value;
				deSpreadTraceSelected.Resize(totalSymbolNum * demodCwlAll);
				
				// The full demodulated trace is copied unchanged into DemodBitsAllVr. The PCG
				// window shown on screen is then cut from this copy, not from the source.
				for (int blockIndex=0; blockIndex < lenDemodTraceAll; blockIndex++ )
				{
					deSpreadTraceSelected[blockIndex] = demodTraceAll[blockIndex];
				}
				
				// to screen
				Cdma2kDemodCommon.Cdma2kChannelType	tmpChannelType = ProcCommon.DoDetectChannelTypeDownlink(demodCodeLevel, demodCodeIndex);	
				
				string demodDownlinkIQPart = (string)CalcData["demodAnalysisIQPart"].Value;
				bool demodDownlinkStateTristate = false;
				int tmpSymbolRateRatio = chipWidth;
				// Window in symbols. Level 6, first PCG 2 and 3 PCGs give offset 2·24 = 48 and a
				// length of 3·24 = 72, i.e. symbols 48..119 of the full trace.
				int tmpSymbolOffset = analysisFirstPCG * tmpSymbolRateRatio;
				int tmpSymbolInit = analysisNumPCG * tmpSymbolRateRatio;
				
				ArraySegmentEx<float> deSpreadTraceSelectedUI = (ArraySegmentEx<float>)CalcData["DemodBitsVr"].Value;
				// Sized to the window's symbols times the per-symbol value count. For example, 72
				// symbols at 2 values each take 144 entries.
				deSpreadTraceSelectedUI.Resize(tmpDemodTotalNumSymbol * demodCwlAnalysis);
				
				ProcCommon.MakeFormatedDemodBits(deSpreadTraceSelected, ref deSpreadTraceSelectedUI, demodCwlAll, demodDownlinkIQPart,
					demodDownlinkStateTristate, tmpSymbolOffset, tmpSymbolInit);
						
				float[] modSchemeSlotVr = (float[])CalcData["ModSchemeSlotVr"].Value;
				// One entry per analysed PCG, each holding the scheme enum as its number, so the
				// slot view shows the same scheme for every PCG in the window.
				Utilities.AllocateArray(ref modSchemeSlotVr, analysisNumPCG);
				
				for (int slotIndex=0; slotIndex<analysisNumPCG; slotIndex++ )
				{
					modSchemeSlotVr[slotIndex] = (int)modScheme;
				}
				
			    // SubProcChannelEvm reads this value back to choose its scaling factor, which is
			    // why Execute runs this step before it.
			    CalcData["ModSchemeSr"].Value = modScheme;
				CalcData["DemodBitsAllVr"].Value =            deSpreadTraceSelected;
				CalcData["DemodBitsVr"].Value =               deSpreadTraceSelectedUI;
				CalcData["ModSchemeSlotVr"].Value =           modSchemeSlotVr;
				
                return;
			}  
			
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for EVM
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcChannelEvm(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				double symbolRmsEVM = (double)CalcData["symbolRmsEVM"].Value;
				// The scalar RMS, peak, magnitude and phase errors are not recomputed here. They
				// pass unchanged into the display keys written at the end.
				double symbolPeakEVM = (double)CalcData["symbolPeakEVM"].Value;
				double symbolRmsMagnitudeError = (double)CalcData["symbolRmsMagnitudeError"].Value;
				double symbolRmsPhaseError = (double)CalcData["symbolRmsPhaseError"].Value;
				
				ArraySegmentEx<float> symbolEVMV = (ArraySegmentEx<float>)CalcData["symbolEVMV"].Value;
				int lenSymbolEVMV = symbolEVMV.Length;
				
				ArraySegmentEx<float> symbolMagnitudeErrorV = (ArraySegmentEx<float>)CalcData["symbolMagnitudeErrorV"].Value;
				int lenSymbolMagnitudeErrorV = symbolMagnitudeErrorV.Length;
				
				ArraySegmentEx<float> symbolPhaseErrorV = (ArraySegmentEx<float>)CalcData["symbolPhaseErrorV"].Value;
				int lenSymbolPhaseErrorV = symbolPhaseErrorV.Length;
				
				ArraySegmentEx<float> symbolReferenceV = (ArraySegmentEx<float>)CalcData["symbolReferenceV"].Value;
				int lenSymbolReferenceV = symbolReferenceV.Length;
				
				ArraySegmentEx<float> symbolDecisionPointV = (ArraySegmentEx<float>)CalcData["symbolDecisionPointV"].Value;
				int lenSymbolDecisionPointV = symbolDecisionPointV.Length;

				//-----------------------------------------
				// 1. Make constellation and calculate scaling factor
				//-----------------------------------------
				int lenEvmOfFullOrig = lenSymbolReferenceV / 2;
				// calculate scaling factor
				double maxReferenceRadius = double.MinValue;
				
				// Finds the largest squared magnitude over the reference I,Q pairs; the square
				// root below gives the outer reference radius. With an empty reference, the start
				// value double.MinValue stays, and Math.Pow of a negative number to the power 0.5
				// is NaN, so every scaled point would become NaN.
				for(int chipIndex=0; chipIndex<lenEvmOfFullOrig; chipIndex++)
				{
					double iValue = symbolReferenceV[2 * chipIndex + 0];
					double qValue = symbolReferenceV[2 * chipIndex + 1];
					
					double squaredRef  = iValue * iValue + qValue * qValue;  
					if(maxReferenceRadius < squaredRef)
					{
						maxReferenceRadius = squaredRef;
					}
				}
				double maxRef = Math.Pow(maxReferenceRadius, 0.5);

				Cdma2kDemodCommon.DemodModSchemeType tmpDemodScheme = (Cdma2kDemodCommon.DemodModSchemeType) CalcData["ModSchemeSr"].Value;
				double tmpVoltageScalingFactor;
				
				// Scales so that the outermost reference point lands at radius √3.6 for QAM16, √2
				// for QPSK and for any unspecified scheme, and 1 for BPSK_I. Example: maxRef 0.5
				// with QPSK gives a factor of 2.828, which moves the decision point (0.5, 0) to
				// (1.414, 0).
				if(tmpDemodScheme == Cdma2kDemodCommon.DemodModSchemeType.QAM16)
				{
					tmpVoltageScalingFactor = Math.Pow(3.6, 0.5) / maxRef;
				}
				else if(tmpDemodScheme == Cdma2kDemodCommon.DemodModSchemeType.QPSK)
				{
					tmpVoltageScalingFactor = Math.Pow(2, 0.5) / maxRef;
				}
				else if(tmpDemodScheme == Cdma2kDemodCommon.DemodModSchemeType.BPSK_I)
				{
					tmpVoltageScalingFactor = Math.Pow(1, 0.5) / maxRef;
				}
				else
				{
					tmpVoltageScalingFactor = Math.Pow(2, 0.5) / maxRef;
				}	

				// The display copy uses √2/maxRef × 0.9 for every scheme, so the outer reference
				// sits at about 1.27 on screen whatever the modulation.
				double tmpDispScalingFactor = Math.Pow(2, 0.5) / maxRef * 0.9;
					
				// write to variables
				ArraySegmentEx<float> correctedIqVr = (ArraySegmentEx<float>)CalcData["CorrectedIqVr"].Value;
				// Both outputs take the decision-point length, and the loop fills whole I,Q pairs,
				// so with an odd length the last entry is not written by this loop.
				correctedIqVr.Resize(lenSymbolDecisionPointV);						
				ArraySegmentEx<float> correctedIqDispVr = (ArraySegmentEx<float>)CalcData["CorrectedIqDispVr"].Value;
				correctedIqDispVr.Resize(lenSymbolDecisionPointV);
			
				lenEvmOfFullOrig = lenSymbolDecisionPointV / 2;
				for(int chipIndex=0; chipIndex<lenEvmOfFullOrig; chipIndex++)
				{			       
					float chipI = (float)symbolDecisionPointV[2 * chipIndex + 0];
					float chipQ = (float)symbolDecisionPointV[2 * chipIndex + 1];
					
					float iMod = chipI * (float)tmpVoltageScalingFactor;
					float qMod = chipQ * (float)tmpVoltageScalingFactor;
					float iDisp = chipI * (float)tmpDispScalingFactor;
					float qDisp = chipQ * (float)tmpDispScalingFactor;
					
					correctedIqVr[2 * chipIndex + 0] = iMod;
					correctedIqVr[2 * chipIndex + 1] = qMod;
					
					correctedIqDispVr[2 * chipIndex + 0] = iDisp;
					correctedIqDispVr[2 * chipIndex + 1] = qDisp;
				}						
				
				//-----------------------------------------
				// 2. Update Table
				//-----------------------------------------					
				CalcData["SymbolEvmRmsSr"].Value = symbolRmsEVM; 
				CalcData["SymboEvmPeakSr"].Value = symbolPeakEVM;
				CalcData["SymbolMagErrorSr"].Value = symbolRmsMagnitudeError;
				CalcData["SymbolPhaseErrorSr"].Value = symbolRmsPhaseError;
												
				ArraySegmentEx<float> symbolEvmVr = (ArraySegmentEx<float>)CalcData["SymbolEvmVr"].Value;
				// Each error trace is resized to its source length and filled by CopyTo from index
				// 0, so the display trace matches the input length exactly.
				symbolEvmVr.Resize(lenSymbolEVMV);
				symbolEVMV.CopyTo(symbolEvmVr, 0);
			
				ArraySegmentEx<float> symbolMagErrorVr = (ArraySegmentEx<float>)CalcData["SymbolMagErrorVr"].Value;
				symbolMagErrorVr.Resize(lenSymbolMagnitudeErrorV);
				symbolMagnitudeErrorV.CopyTo(symbolMagErrorVr, 0);
				
				ArraySegmentEx<float> symbolPhaseErrorVr = (ArraySegmentEx<float>)CalcData["SymbolPhaseErrorVr"].Value;
				symbolPhaseErrorVr.Resize(lenSymbolPhaseErrorV);
				symbolPhaseErrorV.CopyTo(symbolPhaseErrorVr, 0);

				CalcData["SymbolEvmVr"].Value = symbolEvmVr;
				CalcData["SymbolMagErrorVr"].Value = symbolMagErrorVr;
				CalcData["SymbolPhaseErrorVr"].Value = symbolPhaseErrorVr;
				CalcData["CorrectedIqVr"].Value = correctedIqVr;
				CalcData["CorrectedIqDispVr"].Value = correctedIqDispVr;
			} 
			
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for total power, active c., inactive c., time offset
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcSpvt(IVariables CalcData, Hashtable CalcEnvironment) 
			{				
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				double propImpFactor = (double)CalcData["StdImpedanceForBBIQ"].Value;
				// dB offset added to every 10·log10 power sample: −20·log10(√(Z·0.001·2)). For 50
				// Ω, Z·0.002 = 0.1 and √0.1 ≈ 0.316, so the offset is +10 dB.
				double fftImpScaleFactor = -20.0 * Utilities.Log10(Math.Pow(propImpFactor * 0.001 * 2.0, 0.5));
				// This is the negative of SubProcPowerAndError's correction. Each conversion below
				// negates it again, giving +10·log10(Z/50).
				double conv50ToActual = -10.0 * Utilities.Log10(propImpFactor / 50.0);		// 50 : 50 ohms
				
				int analysisLevel = (int)CalcData["demodAnalysisCodeLevel"].Value;
				int analysisFirstPCG = (int)CalcData["demodAnalysisPCGOffset"].Value;
				int analysisNumPCG = (int)CalcData["demodAnalysisPCGInterval"].Value;

				double localOscFreqHz = 1228800.0;	// 1.2288 Mcps
				// Despite its name, this is chips per symbol: 1228800 divided by the level's
				// symbol rate, which is 2^level for levels 1..7 (64 at level 6). chipWidth = 1536
				// / 64 = 24 symbols per PCG.
				int symbolRate = (int)(localOscFreqHz / ProcCommon.GetSymbolRate(analysisLevel));
				int chipRate = 1536;
				int chipWidth = chipRate / symbolRate;
								
				int totalNumSlots = (int)CalcData["totalNumSlots"].Value;
	            Cdma2kDemodCommon.MeasResultsType tmpMeasType = (Cdma2kDemodCommon.MeasResultsType)CalcData["MeasType"].Value;
                bool isRelative = (tmpMeasType == Cdma2kDemodCommon.MeasResultsType.RELATIVE);

		        // var to local var
                int pilotOffset = 0;

                ArraySegmentEx<float> despreadSymbolPower = (ArraySegmentEx<float>)CalcData["channelAnalysisDespreadSymbolPowerV"].Value;
                // The symbol power trace spans every slot, not just the analysis window:
                // totalNumSlots × symbols per PCG. For example, 10 slots at level 6 give 240
                // symbols.
                int localSymbolPowerLen = totalNumSlots * chipWidth;

				// base
                ArraySegmentEx<float> descrambledChip = (ArraySegmentEx<float>)CalcData["descrambledChipV"].Value;
				int ovsInChip = 1;
				int localChipPowerLen = totalNumSlots * chipRate * ovsInChip;
				// Scratch segment from the environment, resized on every call. CreateEnvironment
				// and OnAllocateArraySegments must have run for this lookup and cast to work.
				ArraySegmentEx<float> chipPowerMagSqr = (ArraySegmentEx<float>)CalcEnvironment[NameInternal.chipPowerMagSqr];	// Need Read/Write
				chipPowerMagSqr.Resize(localChipPowerLen);

				// calc |I+jQ|^2 of each chip
				for (int chipIndex=0; chipIndex < localChipPowerLen; chipIndex++ )
				{		
					// Power of each chip from the interleaved I,Q chip trace: I² + Q². The source
					// must hold two values per chip, i.e. 2 × totalNumSlots × 1536 entries.
					chipPowerMagSqr[chipIndex] = (float)(descrambledChip[2 * chipIndex + 0] * descrambledChip[2 * chipIndex + 0])
						+ (float)(descrambledChip[2 * chipIndex + 1] * descrambledChip[2 * chipIndex + 1]);
				}
				
				// total Power
				int startChipIndex = ((chipRate * analysisFirstPCG) + (chipRate * pilotOffset / chipWidth)) * ovsInChip;
				int stopChipIndex = (startChipIndex + (chipRate * analysisNumPCG)) * ovsInChip - 1;
				int selectedNumChips = (stopChipIndex - startChipIndex) + 1;
				double totalPowerByChip = 0;
				
				for (int chipIndex=startChipIndex; chipIndex <= stopChipIndex;chipIndex++)
				{
					totalPowerByChip += chipPowerMagSqr[chipIndex];
				}
				
				// The mean chip power over the window is converted with isRelative false, so
				// TotalPowerByChipSr is an absolute level in both measurement modes.
				double meanPowerChip = (double)totalPowerByChip / selectedNumChips;
				double totalPowerByChipInDBm = Utilities.TranslateVoltSqrToDb(meanPowerChip, false, -conv50ToActual);
				
				// average power
				int symbolStart = analysisFirstPCG * chipWidth + pilotOffset;
				int symbolStop = symbolStart + analysisNumPCG * chipWidth - 1;
				int selectedNumSymbols = symbolStop - symbolStart + 1;
				float powerInThisSlot = 0;
	
				for(int symbolIndex=symbolStart; symbolIndex<=symbolStop; symbolIndex++)
				{
					powerInThisSlot += despreadSymbolPower[symbolIndex];
				}
				
				double meanPowerSymbol = (double)powerInThisSlot / selectedNumSymbols;
				double tmpInDbm = Utilities.TranslateVoltSqrToDb(meanPowerSymbol, false, -conv50ToActual);
				
				double totalPowerInThisSlotInDBm; 
				
				// Relative mode reports the channel's mean symbol power as a dB ratio to the mean
				// chip power over the same window. Absolute mode reports the channel level itself.
				if(isRelative)
				{
					totalPowerInThisSlotInDBm = tmpInDbm - totalPowerByChipInDBm;			
				}
				else
				{
					totalPowerInThisSlotInDBm = tmpInDbm;
				}
				
				//-----------------------------------------
				// 1. Update Table
				//-----------------------------------------			
				ArraySegmentEx<float> symbolPowerVr = (ArraySegmentEx<float>)CalcData["SymbolPowerVr"].Value;
				symbolPowerVr.Resize(localSymbolPowerLen);
				
				for(int symbolIndex=0; symbolIndex<localSymbolPowerLen; symbolIndex++)
				{
					// Converts the whole symbol trace, not only the analysis window, to dB and
					// adds the impedance offset.
					symbolPowerVr[symbolIndex] = (float)(10.0 * Utilities.Log10(despreadSymbolPower[symbolIndex]) + fftImpScaleFactor);	
				}
				
				ArraySegmentEx<float> chipPowerVr = (ArraySegmentEx<float>)CalcData["ChipPowerVr"].Value;
				chipPowerVr.Resize(localChipPowerLen);
				
				for(int symbolIndex=0; symbolIndex<localChipPowerLen; symbolIndex++)
				{
					// The chip trace is likewise converted over all slots, from the scratch power
					// values computed above.
					chipPowerVr[symbolIndex] = (float)(10.0 * Utilities.Log10(chipPowerMagSqr[symbolIndex]) + fftImpScaleFactor);	
				}
						
				CalcData["TotalPowerByChipSr"].Value = totalPowerByChipInDBm;
				CalcData["AvgChanPowerSr"].Value = totalPowerInThisSlotInDBm;
				CalcData["SymbolPowerVr"].Value = symbolPowerVr;
				CalcData["ChipPowerVr"].Value = chipPowerVr;
			}
			
			//-------------------------------------------------
			// Utility Funtions
			//-------------------------------------------------
			// generate table1
			private static void GenOvsfDataCompositeOn(bool isBitReverse, bool isRelative, int baseCodeLevel, int minCodeLevel,
				int numActiveChannels, ArraySegmentEx<float> activeChannelsList, ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData,
				IVariables CalcData, double dbOffset)
			{
				// Fills the five per-code tables in passes. First, every base code gets defaults
				// from its own base-level CDP and CDE entries. Then each listed active channel
				// overwrites the codes it covers with its symbol rate, width, active flag and
				// power. In bit-reverse mode a final pass reorders every table into new arrays,
				// and those arrays, not the working ones, are stored in CalcData.
				Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, @"GenOvsfDataCompositeOn", @"ProcDownlink");
				
				// Defaults for every code: the base level's symbol rate, width 1 and inactive
				// state 0.
				int symbolRate = ProcCommon.GetSymbolRate(baseCodeLevel);
				int symbolWidth = 1;
				int baseCodeWidth = (int)Math.Pow(2, baseCodeLevel);
				double ActiveState = 0;
				// Start of the base-level block. Minimum 1 and base 7 give 2^7 − 2 = 126, so code
				// c is read at index 126 + c.
				int levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel);

				float[] codeDomainPowerVr = (float[])CalcData["CodeDomainPowerVr"].Value;
				Utilities.AllocateArray(ref codeDomainPowerVr, baseCodeWidth);

				float[] codeDomainErrorVr = (float[])CalcData["CodeDomainErrorVr"].Value;
				Utilities.AllocateArray(ref codeDomainErrorVr, baseCodeWidth);

				float[] symbolRateVr = (float[])CalcData["SymbolRateVr"].Value;
				Utilities.AllocateArray(ref symbolRateVr, baseCodeWidth);

				float[] symbolWidthVr = (float[])CalcData["SymbolWidthVr"].Value;
				Utilities.AllocateArray(ref symbolWidthVr, baseCodeWidth);
				
				float[] activeStateVr = (float[])CalcData["ActiveStateVr"].Value;
				Utilities.AllocateArray(ref activeStateVr, baseCodeWidth);
				
				// Reordered copies, filled only in bit-reverse mode; in normal mode they are
				// discarded.
				float[] codeDomainPowerVrBitReversed = new float[baseCodeWidth];
				float[] codeDomainErrorVrBitReversed = new float[baseCodeWidth];
				float[] symbolRateVrBitReversed = new float[baseCodeWidth];
				float[] symbolWidthVrBitReversed = new float[baseCodeWidth];
				float[] activeStateVrBitReversed = new float[baseCodeWidth];
				
				double voltsSqToDbmConversion = ActiveInput.GetVoltsSqToDbm();
                // -- let's make the normal data
                for (int chanIndex = 0; chanIndex < baseCodeWidth; chanIndex++)
                {
                    // The power table keeps the linear CDP value. SubProcPowerAndError converts it
                    // to dB only after the metrics have used the linear values. The error table
                    // stores dB.
                    double cdpValue = cdpVectorData[levelOffset + chanIndex];
                    double realCdpValue = Utilities.TranslateVoltSqrToDb(cdpValue, isRelative, dbOffset, voltsSqToDbmConversion);
                    double realCdeValue;
                                
                    // If no active channel was counted or the CDE vector is empty, every error
                    // entry is -999.
                    if (numActiveChannels > 0 && cdeVectorData.Length != 0)
                    {
                        double cdeValue = cdeVectorData[levelOffset + chanIndex];
                        realCdeValue = Utilities.TranslateVoltSqrToDb(cdeValue, isRelative, dbOffset, voltsSqToDbmConversion);
                    }
                    else
                    {
                        realCdeValue = -999;
                    }

                    codeDomainPowerVr[chanIndex] = (float)cdpValue;
                    codeDomainErrorVr[chanIndex] = (float)realCdeValue;
                    symbolRateVr[chanIndex] = symbolRate;
                    symbolWidthVr[chanIndex] = symbolWidth;
                    activeStateVr[chanIndex] = (float)ActiveState;
                }	// data for table1
				
				// make level and offset to selected active channel 
				if (!isBitReverse)									// normal order
				{
					// A channel at level L and offset k covers base codes k, k+2^L, k+2·2^L and so
					// on, GetSymbolWidth of them. Example with base 7, L 5, offset 3: width 4,
					// covering codes 3, 35, 67 and 99. Each covered code keeps its own base-level
					// power, while its rate, width and active flag become the channel's.
					for(int channelIndex=0; channelIndex<numActiveChannels; channelIndex++)
					{
						int channelLevel = (int)activeChannelsList[channelIndex * 3 + 0];	// active chan level, average, min and etc..
						int channelOffset = (int)activeChannelsList[channelIndex * 3 + 1];
						int tmpSymbolRate = ProcCommon.GetSymbolRate(channelLevel);
						int tmpSymbolWidth = ProcCommon.GetSymbolWidth(baseCodeLevel, channelLevel);
						// The base-level start is recomputed, matching the base-level indexes read
						// in the loop.
						levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel);
						
						float tmpSymbolRate_used = tmpSymbolRate;
						double tmpActiveState_used = 1;
						
						for(int ovsIndex=0;ovsIndex<tmpSymbolWidth;ovsIndex++)
						{
							int tempValue = ovsIndex * (int)(Math.Pow(2, channelLevel));
							double tmpCdpValue = cdpVectorData[levelOffset + channelOffset + tempValue];
							double realCdpValue = Utilities.TranslateVoltSqrToDb(tmpCdpValue, isRelative, dbOffset, voltsSqToDbmConversion);
							
							// With an empty CDE vector, the covered codes keep the -999 error set
							// in the default pass.
							if (cdeVectorData.Length != 0)
							{
								double tmpCdeValue = cdeVectorData[levelOffset + channelOffset + tempValue];
								double realCdeValue = Utilities.TranslateVoltSqrToDb(tmpCdeValue, isRelative, dbOffset, voltsSqToDbmConversion);
								codeDomainErrorVr[channelOffset + tempValue] = (float)realCdeValue;
							}
													
							codeDomainPowerVr[channelOffset + tempValue] = (float)tmpCdpValue;
							symbolRateVr[channelOffset + tempValue] = tmpSymbolRate_used;
							symbolWidthVr[channelOffset + tempValue] = tmpSymbolWidth;
							activeStateVr[channelOffset + tempValue] = (float)tmpActiveState_used;
						}
					}	// M-active channel
				}
				else
				{
					// Bit-reverse order: a single value read at the channel's own level is
					// repeated across every base slot the channel covers. Without CDE data the
					// error column keeps -999.
					for(int channelIndex=0; channelIndex<numActiveChannels; channelIndex++)
					{
						int channelLevel = (int)activeChannelsList[channelIndex * 3 + 0];	// active chan level, average, min and etc..
						int channelOffset = (int)activeChannelsList[channelIndex * 3 + 1];
						int tmpSymbolRate = ProcCommon.GetSymbolRate(channelLevel);
						int tmpSymbolWidth = ProcCommon.GetSymbolWidth(baseCodeLevel, channelLevel);
						// Reads at the channel's own level rather than at the base. Minimum 1,
						// level 5 and offset 3 give index 30 + 3 = 33.
						levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, channelLevel);
						
						double tmpCdpValue = cdpVectorData[levelOffset + channelOffset];
						double realCdpValue = Utilities.TranslateVoltSqrToDb(tmpCdpValue, isRelative, dbOffset, voltsSqToDbmConversion);
					
						double realCdeValue = -999;
						if (cdeVectorData.Length != 0)
						{
							double tmpCdeValue = cdeVectorData[levelOffset + channelOffset];
							realCdeValue = Utilities.TranslateVoltSqrToDb(tmpCdeValue, isRelative, dbOffset, voltsSqToDbmConversion);
						}
							
						float tmpSymbolRate_used = tmpSymbolRate;
						
						double tmpActiveState_used = 1;
						
						for(int ovsIndex=0;ovsIndex<tmpSymbolWidth;ovsIndex++)
						{
							// Spreads that single value with the same stride as the normal branch,
							// so a level-5 channel at offset 3 under base 7 again fills codes 3,
							// 35, 67 and 99.
							int tempValue = ovsIndex * (int)(Math.Pow(2, channelLevel));
							codeDomainPowerVr[channelOffset + tempValue] = (float)tmpCdpValue;
							codeDomainErrorVr[channelOffset + tempValue] = (float)realCdeValue;
							symbolRateVr[channelOffset + tempValue] = tmpSymbolRate_used;
							symbolWidthVr[channelOffset + tempValue] = tmpSymbolWidth;
							activeStateVr[channelOffset + tempValue] = (float)tmpActiveState_used;
						}
					}
					// bit reversed
			        for (int chanIndex=0; chanIndex < baseCodeWidth; chanIndex++)
			        {
				        // Position chanIndex takes the entry at its bit-reversed index. With base
				        // 3, position 1 receives code 4 and position 6 receives code 3.
				        int reversedIndex = ProcCommon.ReverseOrder(baseCodeLevel, chanIndex);
				
				        codeDomainPowerVrBitReversed[chanIndex] = codeDomainPowerVr[reversedIndex];
				        codeDomainErrorVrBitReversed[chanIndex] = codeDomainErrorVr[reversedIndex];
				        symbolRateVrBitReversed[chanIndex] = symbolRateVr[reversedIndex];
				        symbolWidthVrBitReversed[chanIndex] = symbolWidthVr[reversedIndex];
				        activeStateVrBitReversed[chanIndex] = activeStateVr[reversedIndex];
			        }	// BIT REVERSE COMPLETE
				}	// selected active channel
				
				// Rewrite
				if (!isBitReverse)
				{					
					// Normal mode stores the very arrays that were filled. SubProcPowerAndError
					// reads them back by key for the metrics and then converts power in place.
					CalcData["CodeDomainPowerVr"].Value = codeDomainPowerVr;
					CalcData["CodeDomainErrorVr"].Value = codeDomainErrorVr;
					CalcData["SymbolRateVr"].Value = symbolRateVr;
					CalcData["SymbolWidthVr"].Value = symbolWidthVr;
					CalcData["ActiveStateVr"].Value = activeStateVr;
				}
				else
				{
					CalcData["CodeDomainPowerVr"].Value = codeDomainPowerVrBitReversed;					
					CalcData["CodeDomainErrorVr"].Value = codeDomainErrorVrBitReversed;
					CalcData["SymbolRateVr"].Value = symbolRateVrBitReversed;
					CalcData["SymbolWidthVr"].Value = symbolWidthVrBitReversed;
					CalcData["ActiveStateVr"].Value = activeStateVrBitReversed;
				}
			}

			// get the pilot, pch, and other stuff
			private static double GetChannelCdxData(int codeLevel, int codeIndex, ArraySegmentEx<float> cdxVectorData, int minCodeLevel)
			{
				// Reads one code's linear value from its level's block. Level 6, index 32 with
				// minimum 1 reads index 62 + 32 = 94.
				int levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, codeLevel);
				return cdxVectorData[levelOffset + codeIndex];
			}
			
			// get the metrics/pilot power, total power, etc
			private static void GetCodeDomainMetrics(bool isBitReverse, bool isRelative, int baseCodeLevel, int minCodeLevel,
				int numActiveChannels, ArraySegmentEx<float> activeChannelsList, float[] activeStateData, float[] cdpVoltVectorData,ArraySegmentEx<float> cdpVectorData,
				IVariables CalcData, double dbOffset)
			{
				// Works on linear powers and converts each summary to dB only at the end. Active
				// and inactive codes are told apart by the flags GenOvsfDataCompositeOn wrote, so
				// that method must run first.
				Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, @"GenCodeDomainMetrics", @"ProcDownlink");

				// Copied into TotalPowerByCdpSr exactly as read; this method does not compute a
				// total itself.
				float	localTotalPower = (float)CalcData["totalPowerInThisSlotInDBm"].Value;
				
				CalcData["TotalPowerByCdpSr"].Value = (double)localTotalPower;
				CalcData["numActiveChannels"].Value = numActiveChannels;
				
				// calculate total power spent in active channels
				double activePwrTotalDb = double.MinValue;
				double activePwrAvgDb = double.MinValue;
				double activePwrMaxDb = double.MinValue;
				double inactivePwrAvgDb = double.MinValue;
				double inactivePwrMaxDb = double.MinValue;
				double totalActivePwr = 0;
	            int chanWidth = (int)Math.Pow(2, baseCodeLevel);
	            double totInactivePwr = 0;
		        double maxActivePwr = double.MinValue;
		        double maxInactivePwr = double.MinValue;
		        int inactiveChannelCount = 0;
				int levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel);

				// Normal order: every base code is counted once, in either the active or the
				// inactive sums, using its own linear power. A channel covering 4 base codes
				// therefore adds 4 values to the active total.
				if(!isBitReverse)
                {
                    for (int chanIndex = 0; chanIndex < chanWidth; chanIndex++)
                    {
                        double isActive = activeStateData[chanIndex];
                        double cdpVoltValue = cdpVoltVectorData[chanIndex];
                        
                        if (isActive == 0)
                        {
                            totInactivePwr += cdpVoltValue;
                            maxInactivePwr = Math.Max(cdpVoltValue, maxInactivePwr);
                            inactiveChannelCount++;
                        }
                        else
                        {
                            totalActivePwr += cdpVoltValue;
                            maxActivePwr = Math.Max(cdpVoltValue, maxActivePwr);
                        }
                    }
                    // Mean of the inactive codes. If every code is active, the count is 0 and the
                    // sum is 0, so the double division gives NaN, which is then converted.
                    inactivePwrAvgDb = Utilities.TranslateVoltSqrToDb(totInactivePwr / inactiveChannelCount, isRelative, dbOffset);
                    inactivePwrMaxDb = Utilities.TranslateVoltSqrToDb(maxInactivePwr, isRelative, dbOffset);

                    // With no counted channels, every active summary is set to -999 instead of
                    // being converted.
                    if (numActiveChannels != 0)
                    {                        
                        activePwrTotalDb = Utilities.TranslateVoltSqrToDb(totalActivePwr, isRelative, dbOffset);
                        activePwrAvgDb = Utilities.TranslateVoltSqrToDb(totalActivePwr / numActiveChannels, isRelative, dbOffset);
                        activePwrMaxDb = Utilities.TranslateVoltSqrToDb(maxActivePwr, isRelative, dbOffset);
                    }
                    else
                    {
                        activePwrTotalDb = -999;
                        activePwrAvgDb = -999;
                        activePwrMaxDb = -999;
                    }
                }
                else
                {
                    // Bit-reverse order: inactive sums come from the reordered table. Active sums
                    // take each listed channel once, at its own level, directly from the CDP
                    // vector, so a wide channel adds one value instead of one per covered code.
                    for (int chanIndex = 0; chanIndex < chanWidth; chanIndex++)
                    {
                        double isActive = activeStateData[chanIndex];
                        double cdpVoltValue = cdpVoltVectorData[chanIndex];                           
                        
                        if (isActive == 0)
                        {
                            totInactivePwr += cdpVoltValue;
                            maxInactivePwr = Math.Max(cdpVoltValue, maxInactivePwr);
                            inactiveChannelCount++;
                        }
                    }
                    
                    if (numActiveChannels != 0)
                    {
                        for (int chanIndex = 0; chanIndex < numActiveChannels; chanIndex++)
                        {
                            int chanLevel = (int)activeChannelsList[chanIndex * 3 + 0];
                            int chanOffset = (int)activeChannelsList[chanIndex * 3 + 1];
                            int levelOffset1 = ProcCommon.GetLevelOffset(minCodeLevel, chanLevel);
                            float tmpTrace = cdpVectorData[levelOffset1 + chanOffset];
                            totalActivePwr += tmpTrace;
                            maxActivePwr = Math.Max(maxActivePwr, tmpTrace);
                        }
                    }
                    inactivePwrAvgDb = Utilities.TranslateVoltSqrToDb(totInactivePwr / inactiveChannelCount, isRelative, dbOffset);
                    inactivePwrMaxDb = Utilities.TranslateVoltSqrToDb(maxInactivePwr, isRelative, dbOffset);

                    if (numActiveChannels != 0)
                    {
                        activePwrTotalDb = Utilities.TranslateVoltSqrToDb(totalActivePwr, isRelative, dbOffset);
                        activePwrAvgDb = Utilities.TranslateVoltSqrToDb(totalActivePwr / numActiveChannels, isRelative, dbOffset);
                        activePwrMaxDb = Utilities.TranslateVoltSqrToDb(maxActivePwr, isRelative, dbOffset);
                    }
                    else
                    {
                        activePwrTotalDb = -999;
                        activePwrAvgDb = -999;
                        activePwrMaxDb = -999;
                    }
                }
				
				CalcData["TotalActivePowerSr"].Value = activePwrTotalDb;
				CalcData["AvgActivePowerSr"].Value = activePwrAvgDb;
				CalcData["MaxActivePowerSr"].Value = activePwrMaxDb;
				CalcData["AvgInactivePowerSr"].Value = inactivePwrAvgDb;
				CalcData["MaxInactivePowerSr"].Value = inactivePwrMaxDb;
				
				// Pilot power
				double tmpPilotData = GetChannelCdxData(6, 0, cdpVectorData, minCodeLevel);
				CalcData["PilotPowerSr"].Value = Utilities.TranslateVoltSqrToDb(tmpPilotData, isRelative, dbOffset);
				// P-Sync
				double tmpPSyncData = GetChannelCdxData(6, 32, cdpVectorData, minCodeLevel);
				CalcData["PSchPowerSr"].Value = Utilities.TranslateVoltSqrToDb(tmpPSyncData, isRelative, dbOffset);
				
				// variable for tmp, delta trigger val
				double tmpTimeOffset = (double)CalcData["timeOffset"].Value;
				double tmpOldTimeOffset = tmpTimeOffset;
				double deltaTriggerTime = (double)CalcData["TriggerInterpolatorTimeSr"].Value;
				// Removes the trigger-interpolator delay plus 50e-6, scaled by 1e6 from seconds,
				// then wraps the result with IEEERemainder. Example: timeOffset 20000 with delay 0
				// gives 19950; 19950 / 26666.67 ≈ 0.75 rounds to 1, leaving −6716.67.
				tmpTimeOffset -= (deltaTriggerTime + 50e-6) * 1e6;
				tmpTimeOffset = Math.IEEERemainder(tmpTimeOffset, 26666.666666666668);
						
				// Keeps the wrapped value inside ±13333.33 by adding or removing one whole period
				// when it lands outside that span.
				if (tmpTimeOffset < -13333.333333333334)
				{
					tmpTimeOffset+=(26666.666666666668);
				}
				else if (tmpTimeOffset > 13333.333333333334)
				{
					tmpTimeOffset-=(26666.666666666668);
				}

				// variable for tmp, 
				int tmpPnOffset = (int)CalcData["pnOffset"].Value;
				// Each PN offset step removes 52.0833 from the offset; pnOffset 2 removes 104.17.
				// The result is then wrapped into ±13333.33 the same way.
				double actualInChip = tmpPnOffset * 52.083333333333336;
			
				tmpTimeOffset -= actualInChip;
				tmpTimeOffset = Math.IEEERemainder(tmpTimeOffset, 26666.666666666668);
						
				if (tmpTimeOffset < -13333.333333333334)
				{
					tmpTimeOffset += (26666.666666666668);
				}
				else if (tmpTimeOffset > 13333.333333333334)
				{
					tmpTimeOffset -= (26666.666666666668);
				}
								
				CalcData["TimeOffsetSr"].Value = tmpTimeOffset;
			}
		}	// end of Downlink Handler	

		//-------------------------------------------------------
		// Handler for Uplink analysis
		//-------------------------------------------------------
		protected class ProcUplink
		{
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for CDP and CDE power
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcPowerAndError(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				double propImpFactor = (double)CalcData["StdImpedanceForBBIQ"].Value;
				// Same 10·log10(Z/50) correction as the downlink step; it is passed as dbOffset to
				// both the table builder and the metrics.
				double conv50ToActual = 10.0 * Utilities.Log10(propImpFactor / 50.0);

				bool isRelative;

				Cdma2kDemodCommon.MeasResultsType tmpMeasType = (Cdma2kDemodCommon.MeasResultsType)(CalcData["MeasType"].Value);
				int baseCodeLevel = (int)CalcData["BaseCodeLevelUplink"].Value;
				int minCodeLevel = (int)CalcData["minimumCodeLevelUplink"].Value;
				int baseCodeWidth = (int)Math.Pow(2, baseCodeLevel);
				ArraySegmentEx<float> activeChannelList = (ArraySegmentEx<float>)CalcData["activeChannelListV"].Value;
				// The uplink takes the channel count from CalcData instead of counting the list,
				// and both helpers walk that many triples from the start of activeChannelListV.
				int numActiveChannels = (int)CalcData["numActiveChannels"].Value;
				
			    CalcData["NumOfActiveChannelsSr"].Value = numActiveChannels;

				// get cdp, cde
				ArraySegmentEx<float> cdpVectorData; 
				ArraySegmentEx<float> cdeVectorData;
				
				if(tmpMeasType == Cdma2kDemodCommon.MeasResultsType.RELATIVE)
				{
					isRelative = true;
					cdpVectorData = (ArraySegmentEx<float>)CalcData["normalizedCDPV"].Value;	// was Abs
					cdeVectorData = (ArraySegmentEx<float>)CalcData["normalizedCDEV"].Value;	// was Abs
				}
				else
				{
					isRelative = false;
					cdpVectorData = (ArraySegmentEx<float>)CalcData["unnormalizedCDPV"].Value;
					cdeVectorData = (ArraySegmentEx<float>)CalcData["unnormalizedCDEV"].Value;
				}
				
				// get bitReverse
				bool isBitReverse;
				Cdma2kDemodCommon.CodeOrderType codeOrder = (Cdma2kDemodCommon.CodeOrderType)CalcData["CodeOrder"].Value;
				
				if(codeOrder == Cdma2kDemodCommon.CodeOrderType.BREVerse)
				{
					isBitReverse = true;
				}
				else
				{
					isBitReverse = false;
				}
				
				// Fixed to true, so the metrics step classifies inactive codes by their active
				// flag instead of counting every code.
				bool isComposite = true;
				// Replaced by the generator's out value: its working active-state array, in
				// natural order even in bit-reverse mode. The metrics rely on that order to line
				// the flags up with the natural-order CDP vector.
				float[] activeStateDataHadamard = new float[baseCodeWidth*2];
				//-----------------------------------------
				// 1. Table Update
				//-----------------------------------------
				GenOvsfDataCompositeOn(isBitReverse, isRelative, baseCodeLevel, minCodeLevel,
					numActiveChannels, activeChannelList, cdpVectorData, cdeVectorData, CalcData, conv50ToActual,
					out activeStateDataHadamard);
					
				// metrics
				GetCodeDomainMetrics(isRelative, baseCodeLevel, minCodeLevel, numActiveChannels, activeChannelList, 
					cdpVectorData, CalcData, conv50ToActual, isComposite, activeStateDataHadamard);
				
				return;
			}

			//-----------------------------------------------------
			/// <summary>
			/// Calculation for Demodulated bits
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcDemodBits(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				int demodCodeLevel = (int)CalcData["demodAnalysisCodeLevel"].Value;
				int demodCodeIndex = (int)CalcData["demodAnalysisCodeIndex"].Value;
				Cdma2kDemodCommon.NextBopModFormatType demodModFormat = (Cdma2kDemodCommon.NextBopModFormatType)(CalcData["channelAnalysisModFormat"].Value);
				// Set once here and never changed, so ModSchemeSr and every entry of
				// ModSchemeSlotVr hold MOD_SCHEME_NOT_SPECIFIED in the uplink.
				Cdma2kDemodCommon.DemodModSchemeType modScheme = Cdma2kDemodCommon.DemodModSchemeType.MOD_SCHEME_NOT_SPECIFIED;
				ArraySegmentEx<float> demodTraceAll = (ArraySegmentEx<float>)CalcData["channelAnalysisDemodulatedSymbolBV"].Value;
				int demodCwlAll = (int)CalcData["ChannelAnalysisDemodulatedSymbolBVCwl"].Value;
				int demodCwlAnalysis = demodCwlAll;
				int lenDemodTraceAll = demodTraceAll.Length;
				int totalSymbolNum = lenDemodTraceAll / demodCwlAll;
				int symbolWidth = (int)Math.Pow(2, demodCodeLevel);
				int chipWidth = 1536 / symbolWidth;
				int analysisNumPCG = (int)CalcData["demodAnalysisPCGInterval"].Value;
				int analysisFirstPCG = (int)CalcData["demodAnalysisPCGOffset"].Value;
				int tmpDemodTotalNumSymbol = analysisNumPCG * chipWidth;
				string demodUplinkIQ = (string)CalcData["demodAnalysisIQPart"].Value;
				bool demodUplinkStateTristate = false;
				
				//-----------------------------------------
				// 1. Update Table
				//-----------------------------------------
				ArraySegmentEx<float> deSpreadTraceSelected = (ArraySegmentEx<float>)CalcData["DemodBitsAllVr"].Value;
				deSpreadTraceSelected.Resize(totalSymbolNum * demodCwlAll);
				
				for (int blockIndex=0; blockIndex < lenDemodTraceAll; blockIndex++ )
				{
					// The full demodulated trace is copied unchanged into DemodBitsAllVr; both the
					// windowed view and the single-half mirror are cut from this copy.
					deSpreadTraceSelected[blockIndex] = demodTraceAll[blockIndex];
				}
				
				// to screen
				int firstPcgIndex = (int)CalcData["firstPcgIndex"].Value;
				int totalNumSlots = (int)CalcData["totalNumSlots"].Value;
				Cdma2kDemodCommon.Cdma2kChannelType tmpChannelType = ProcCommon.DoDetectChannelTypeUplink(demodCodeLevel, demodCodeIndex, demodUplinkIQ);	
									
				int tmpSymbolInterval;
				
				// Values kept per symbol in the windowed view: 1 when a single half is selected,
				// and the full per-symbol count for IQ_PART or any other string.
				if((demodUplinkIQ == "I_PART") || (demodUplinkIQ == "Q_PART"))
				{
					tmpSymbolInterval = 1;
				}
				else
				{
					tmpSymbolInterval = demodCwlAnalysis;
				}
							
								
				int tmpSymbolRateRatio = chipWidth;
				int tmpSymbolOffset = analysisFirstPCG * tmpSymbolRateRatio;
				int tmpSymbolInit = analysisNumPCG * tmpSymbolRateRatio;
				
				ArraySegmentEx<float> deSpreadTraceSelectedUI = (ArraySegmentEx<float>)CalcData["DemodBitsVr"].Value;
				// Example: 72 symbols on I_PART take 72 entries, and on IQ_PART with 2 values per
				// symbol they take 144.
				deSpreadTraceSelectedUI.Resize(tmpDemodTotalNumSymbol * tmpSymbolInterval);
				
				ProcCommon.MakeFormatedDemodBits(deSpreadTraceSelected, ref deSpreadTraceSelectedUI, demodCwlAll, demodUplinkIQ,
					demodUplinkStateTristate, tmpSymbolOffset, tmpSymbolInit);
					
				
				// Mirrors one half over the whole trace, not just the PCG window. From
				// [i0,q0,i1,q1], I_PART gives [i0,i1], while Q_PART, IQ_PART or any other string
				// gives [q0,q1].
				int deSpreadSelectedLength = deSpreadTraceSelected.Length / 2;
				ArraySegmentEx<float> deSpreadMirrowSelected = (ArraySegmentEx<float>)CalcData["DemodBitsIorQVr"].Value;
				deSpreadMirrowSelected.Resize(deSpreadSelectedLength);
				
				// if pilot, select I or Q only
				if(demodUplinkIQ == "I_PART")
				{
					for(int blockIndex=0; blockIndex<deSpreadSelectedLength; blockIndex++ )
					{
						deSpreadMirrowSelected[blockIndex] = deSpreadTraceSelected[2*blockIndex+0];
					}
				}
				else
				{
					for(int blockIndex=0; blockIndex<deSpreadSelectedLength; blockIndex++ )
					{
						deSpreadMirrowSelected[blockIndex] = deSpreadTraceSelected[2*blockIndex+1];
					}
				}
				
				float[] modSchemeSlotVr = (float[])CalcData["ModSchemeSlotVr"].Value;
				Utilities.AllocateArray(ref modSchemeSlotVr, analysisNumPCG);
				
				for (int slotIndex=0; slotIndex<analysisNumPCG; slotIndex++ )
				{
					modSchemeSlotVr[slotIndex] = (int)modScheme;
				}
				
			    CalcData["ModSchemeSr"].Value = modScheme;
		        // FirstSlotNumSr is copied from firstPcgIndex without any change.
		        CalcData["FirstSlotNumSr"].Value = firstPcgIndex;
				CalcData["DemodBitsAllVr"].Value = deSpreadTraceSelected;
				CalcData["DemodBitsVr"].Value = deSpreadTraceSelectedUI;
				CalcData["DemodBitsIorQVr"].Value = deSpreadMirrowSelected;
				
                return;
			} 
			
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for EVM
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcChannelEvm(IVariables CalcData, Hashtable CalcEnvironment) 
			{
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				string IorQChannel = (string)CalcData["demodAnalysisIQPart"].Value;
				double symbolRmsEVM = (double)CalcData["symbolRmsEVM"].Value;
				double symbolPeakEVM = (double)CalcData["symbolPeakEVM"].Value;
				
				double symbolRmsMagnitudeError = (double)CalcData["symbolRmsMagnitudeError"].Value;
				double symbolRmsPhaseError = (double)CalcData["symbolRmsPhaseError"].Value;
				
				ArraySegmentEx<float> symbolEVMV = (ArraySegmentEx<float>)CalcData["symbolEVMV"].Value;
				int lenSymbolEVMV = symbolEVMV.Length;
				
				ArraySegmentEx<float> symbolMagnitudeErrorV = (ArraySegmentEx<float>)CalcData["symbolMagnitudeErrorV"].Value;
				int lenSymbolMagnitudeErrorV = symbolMagnitudeErrorV.Length;
				
				ArraySegmentEx<float> symbolPhaseErrorV = (ArraySegmentEx<float>) CalcData["symbolPhaseErrorV"].Value;
				int lenSymbolPhaseErrorV = symbolPhaseErrorV.Length;
				
				ArraySegmentEx<float> symbolReferenceV = (ArraySegmentEx<float>)CalcData["symbolReferenceV"].Value;
				int lenSymbolReferenceV = symbolReferenceV.Length;
				
				ArraySegmentEx<float> symbolDecisionPointV = (ArraySegmentEx<float>)CalcData["symbolDecisionPointV"].Value;
				int lenSymbolDecisionPointV = symbolDecisionPointV.Length;

				ArraySegmentEx<float> symbolEvmVr = (ArraySegmentEx<float>)CalcData["SymbolEvmVr"].Value;
				symbolEvmVr.Resize(lenSymbolEVMV);
				symbolEVMV.CopyTo(symbolEvmVr, 0);
			
				ArraySegmentEx<float> symbolMagErrorVr = (ArraySegmentEx<float>)CalcData["SymbolMagErrorVr"].Value;
				symbolMagErrorVr.Resize(lenSymbolMagnitudeErrorV);
				symbolMagnitudeErrorV.CopyTo(symbolMagErrorVr, 0);
				
				ArraySegmentEx<float> symbolPhaseErrorVr;

				// The phase-error trace is copied only for IQ_PART. For a single half it is
				// resized to empty, while the scalar RMS phase error is still reported.
				if (IorQChannel == "IQ_PART")
				{
					symbolPhaseErrorVr = (ArraySegmentEx<float>)CalcData["SymbolPhaseErrorVr"].Value;
					symbolPhaseErrorVr.Resize(lenSymbolPhaseErrorV);
					symbolPhaseErrorV.CopyTo(symbolPhaseErrorVr, 0);
				}
				else
				{
					symbolPhaseErrorVr = (ArraySegmentEx<float>)CalcData["SymbolPhaseErrorVr"].Value;
					symbolPhaseErrorVr.Resize(0);
				}

				//-----------------------------------------
				// 1. Get Data from references
				//-----------------------------------------
				int lenEvmOfFullOrig = lenSymbolReferenceV;
				// Copies the reference and decision points into the environment's scratch
				// segments, sized to the full source lengths; the constellation loops below read
				// these copies.
				ArraySegmentEx<float> symbolTraceRef = (ArraySegmentEx<float>)CalcEnvironment[NameInternal.referenceTrace];
				symbolTraceRef.Resize(lenEvmOfFullOrig);
					
				for (int blockIndex=0; blockIndex<lenEvmOfFullOrig; blockIndex++ )
				{
					symbolTraceRef[blockIndex] = (float)symbolReferenceV[blockIndex];
				}
				
				lenEvmOfFullOrig = lenSymbolDecisionPointV;
				ArraySegmentEx<float> symbolTraceDpt = (ArraySegmentEx<float>) CalcEnvironment[NameInternal.decisionPointTrace];
				symbolTraceDpt.Resize(lenEvmOfFullOrig);
				
				for (int blockIndex=0; blockIndex<lenEvmOfFullOrig; blockIndex++ )
				{
					symbolTraceDpt[blockIndex] = symbolDecisionPointV[blockIndex];
				}
								
				//-----------------------------------------
				// 2. Make constellation
				//-----------------------------------------
				int eVMLenOfFull = lenSymbolReferenceV / 2;
				
				double maxReferenceRadius = double.MinValue;
				ArraySegmentEx<float> correctedIqVr;
				ArraySegmentEx<float> correctedIqDispVr;
				
				// With both halves, the scaling matches the downlink QPSK case: the outer
				// reference radius goes to √2, and the display copy to 0.9 of that.
				if (IorQChannel == "IQ_PART")
				{
					for (int chipIndex=0; chipIndex < eVMLenOfFull; chipIndex++)
					{
						double iValue = symbolTraceRef[2 * chipIndex + 0];
						double qValue = symbolTraceRef[2 * chipIndex + 1];
						double squaredRef = iValue * iValue + qValue * qValue;

						if(maxReferenceRadius < squaredRef)
						{
							maxReferenceRadius = squaredRef;
						}
					}
						
					double maxRef = Math.Pow(maxReferenceRadius, 0.5);		
					double tmpVoltageScalingFactor = Math.Pow(2, 0.5) / maxRef;
					double tmpDispScalingFactor = Math.Pow(2, 0.5) / maxRef * 0.9;
								
					correctedIqVr = (ArraySegmentEx<float>)CalcData["CorrectedIqVr"].Value;
					correctedIqVr.Resize(lenSymbolDecisionPointV);						
					correctedIqDispVr = (ArraySegmentEx<float>)CalcData["CorrectedIqDispVr"].Value;
					correctedIqDispVr.Resize(lenSymbolDecisionPointV);
				
					eVMLenOfFull = lenSymbolDecisionPointV / 2;
				
					for(int chipIndex=0; chipIndex<eVMLenOfFull; chipIndex++)
					{			       
						float chipI = symbolTraceDpt[2 * chipIndex + 0];
						float chipQ = symbolTraceDpt[2 * chipIndex + 1];
									
						float iMod = chipI * (float)tmpVoltageScalingFactor;
						float qMod = chipQ * (float)tmpVoltageScalingFactor;
						float iDisp = chipI * (float)tmpDispScalingFactor;
						float qDisp = chipQ * (float)tmpDispScalingFactor;
		
						correctedIqVr[2 * chipIndex + 0] = iMod;
						correctedIqVr[2 * chipIndex + 1] = qMod;
										
						correctedIqDispVr[2 * chipIndex + 0] = iDisp;
						correctedIqDispVr[2 * chipIndex + 1] = qDisp;
					}						
				}
				else if(IorQChannel == "I_PART")
				{
					for (int chipIndex=0; chipIndex < eVMLenOfFull; chipIndex++)
					{
						double iValue = symbolTraceRef[2 * chipIndex + 0];

						if(maxReferenceRadius < iValue)
						{
							maxReferenceRadius = iValue;
						}
					}
						
					double maxRef = maxReferenceRadius;		
					double tmpVoltageScalingFactor = 1 / maxRef;
					double tmpDispScalingFactor = 1 / maxRef * 0.9;
								
					correctedIqVr = (ArraySegmentEx<float>) CalcData["CorrectedIqVr"].Value;
					correctedIqVr.Resize(lenSymbolDecisionPointV);						
					correctedIqDispVr = (ArraySegmentEx<float>) CalcData["CorrectedIqDispVr"].Value;
					correctedIqDispVr.Resize(lenSymbolDecisionPointV);
				
					eVMLenOfFull = lenSymbolDecisionPointV / 2;
				
					for(int chipIndex=0; chipIndex<eVMLenOfFull; chipIndex++)
					{			       
						float chipI = symbolTraceDpt[2*chipIndex+0];
						float iMod = chipI * (float)tmpVoltageScalingFactor;
						float qMod = 0.0f;
						float iDisp = chipI * (float)tmpDispScalingFactor;
						float qDisp = 0.0f;
						
						correctedIqVr[2 * chipIndex + 0] = iMod;
						correctedIqVr[2 * chipIndex + 1] = qMod;
										
						correctedIqDispVr[2 * chipIndex + 0] = iDisp;
						correctedIqDispVr[2 * chipIndex + 1] = qDisp;
					}						
				}
				else
				{
					for (int chipIndex=0; chipIndex < eVMLenOfFull; chipIndex++)
					{
						double qValue = symbolTraceRef[2 * chipIndex + 1];

						if(maxReferenceRadius < qValue)
						{
							maxReferenceRadius = qValue;
						}
					}
						
					double maxRef = maxReferenceRadius;		
					double tmpVoltageScalingFactor = 1 / maxRef;
					double tmpDispScalingFactor = 1 / maxRef * 0.9;
								
					correctedIqVr = (ArraySegmentEx<float>) CalcData["CorrectedIqVr"].Value;
					correctedIqVr.Resize(lenSymbolDecisionPointV);						
					correctedIqDispVr = (ArraySegmentEx<float>) CalcData["CorrectedIqDispVr"].Value;
					correctedIqDispVr.Resize(lenSymbolDecisionPointV);
				
					eVMLenOfFull = lenSymbolDecisionPointV / 2;
				
					for(int chipIndex=0; chipIndex<eVMLenOfFull; chipIndex++)
					{			       
						float chipQ = symbolTraceDpt[2*chipIndex+1];
						float iMod = 0.0f;
						float qMod = chipQ * (float)tmpVoltageScalingFactor;
						float iDisp = 0.0f;
						float qDisp = chipQ * (float)tmpDispScalingFactor;

						correctedIqVr[2 * chipIndex + 0] = iMod;
						correctedIqVr[2 * chipIndex + 1] = qMod;
										
						correctedIqDispVr[2 * chipIndex + 0] = iDisp;
						correctedIqDispVr[2 * chipIndex + 1] = qDisp;
					}						
				}
				
				//-----------------------------------------
				// 3. Update Table
				//-----------------------------------------					
				CalcData["SymbolEvmRmsSr"].Value = symbolRmsEVM; 
				CalcData["SymboEvmPeakSr"].Value = symbolPeakEVM;
				CalcData["SymbolMagErrorSr"].Value = symbolRmsMagnitudeError;
				CalcData["SymbolPhaseErrorSr"].Value = symbolRmsPhaseError;		        
				CalcData["SymbolEvmVr"].Value = symbolEvmVr;
				CalcData["SymbolMagErrorVr"].Value = symbolMagErrorVr;
				CalcData["SymbolPhaseErrorVr"].Value = symbolPhaseErrorVr;
				CalcData["CorrectedIqVr"].Value = correctedIqVr;
				CalcData["CorrectedIqDispVr"].Value = correctedIqDispVr;
			}
			
			//-----------------------------------------------------
			/// <summary>
			/// Calculation for total power, active c., inactive c., time offset
			/// </summary>
			/// <param name="CalcData">Calculate Data</param>
			/// <param name="CalcEnvironment">Calculate Environment</param>	
			//-----------------------------------------------------
			public static void SubProcSpvt(IVariables CalcData, Hashtable CalcEnvironment) 
			{				
				//-----------------------------------------
				// 0. Get Data
				//-----------------------------------------
				double propImpFactor = (double)CalcData["StdImpedanceForBBIQ"].Value;
				
				double fftImpScaleFactor = -20.0 * Utilities.Log10(Math.Pow(propImpFactor * 0.001 * 2.0, 0.5));
				double conv50ToActual = -10.0 * Utilities.Log10(propImpFactor / 50.0);		// 50 : 50 ohms
				
				int analysisLevel = (int)CalcData["demodAnalysisCodeLevel"].Value;
				int analysisFirstPCG = (int)CalcData["demodAnalysisPCGOffset"].Value;
				int analysisNumPCG = (int)CalcData["demodAnalysisPCGInterval"].Value;

				double localOscFreqHz = 1228800.0;	// 1.2288 Mcps
				int symbolRate = (int)(localOscFreqHz / ProcCommon.GetSymbolRate(analysisLevel));
				int chipRate = 1536;
				int chipWidth = chipRate / symbolRate;
				
				int totalNumSlots = (int)CalcData["totalNumSlots"].Value;
				string trafficUplinkIQ = (string)CalcData["demodAnalysisIQPart"].Value;
	            Cdma2kDemodCommon.MeasResultsType tmpMeasType = (Cdma2kDemodCommon.MeasResultsType)CalcData["MeasType"].Value;
                bool isRelative = (tmpMeasType == Cdma2kDemodCommon.MeasResultsType.RELATIVE);

                // var to local var
                int pilotOffset = 0;
                
                ArraySegmentEx<float> despreadSymbolPower = (ArraySegmentEx<float>)CalcData["channelAnalysisDespreadSymbolPowerV"].Value;
                int localSymbolPowerLen = totalNumSlots * chipWidth;
								
				
				ArraySegmentEx<float> symbolPowerMagSqr = (ArraySegmentEx<float>)CalcEnvironment[NameInternal.symbolPowerMagSqr];	// Need Read/Write
				symbolPowerMagSqr.Resize(localSymbolPowerLen);

				// calc |I+jQ|^2 of each symbol
				if (trafficUplinkIQ == "IQ_PART")
				{	
					for (int symbolIndex=0; symbolIndex < localSymbolPowerLen; symbolIndex++)
					{		
						symbolPowerMagSqr[symbolIndex] = despreadSymbolPower[2 * symbolIndex + 0] + despreadSymbolPower[2 * symbolIndex + 1];
					}
				}
				else if(trafficUplinkIQ == "I_PART")
				{	
					for (int symbolIndex=0; symbolIndex < localSymbolPowerLen; symbolIndex++)
					{		
						symbolPowerMagSqr[symbolIndex] = despreadSymbolPower[2 * symbolIndex + 0];
					}
				}
				else
				{
					for (int symbolIndex=0; symbolIndex < localSymbolPowerLen; symbolIndex++)
					{		
						symbolPowerMagSqr[symbolIndex] = despreadSymbolPower[2 * symbolIndex + 1];
					}
				}


				// base
				ArraySegmentEx<float> descrambledChip = (ArraySegmentEx<float>)CalcData["descrambledChipV"].Value;
				int ovsInChip = 1;
				int localChipPowerLen = totalNumSlots * chipRate * ovsInChip;
				ArraySegmentEx<float> chipPowerMagSqr = (ArraySegmentEx<float>)CalcEnvironment[NameInternal.chipPowerMagSqr];	// Need Read/Write
				chipPowerMagSqr.Resize(localChipPowerLen);

				// calc |I+jQ|^2 of each chip
				for (int chipIndex=0; chipIndex < localChipPowerLen; chipIndex++)
				{		
					chipPowerMagSqr[chipIndex] = (float)(descrambledChip[2 * chipIndex + 0] * descrambledChip[2 * chipIndex + 0])
						+ (float)(descrambledChip[2 * chipIndex + 1] * descrambledChip[2 * chipIndex + 1]);
				}
				
				// total Power
				int startChipIndex = ((chipRate * analysisFirstPCG) + (chipRate * pilotOffset / chipWidth)) * ovsInChip;
				int stopChipIndex = (startChipIndex + (chipRate * analysisNumPCG)) * ovsInChip - 1;
				int selectedNumChips = (stopChipIndex - startChipIndex) + 1;
				double totalPowerByChip = 0;
				
				for (int chipIndex=startChipIndex; chipIndex <= stopChipIndex;chipIndex++)
				{
					totalPowerByChip += chipPowerMagSqr[chipIndex];
				}
				
				double meanPowerChip = (double)totalPowerByChip / selectedNumChips;
				double totalPowerByChipInDBm = Utilities.TranslateVoltSqrToDb(meanPowerChip, false, -conv50ToActual);
				
				// average power
				int symbolStart = (analysisFirstPCG * chipWidth) + pilotOffset;
				int symbolStop = (symbolStart + (analysisNumPCG * chipWidth)) - 1;
				int selectedNumSymbols = (symbolStop - symbolStart) + 1;
				double powerInThisSlot = 0;
	
				for(int symbolIndex=symbolStart; symbolIndex<=symbolStop; symbolIndex++)
				{
					// Averages the selected half's symbol power over the PCG window, unlike the
					// downlink, which averages the raw despread trace.
					powerInThisSlot += symbolPowerMagSqr[symbolIndex];
				}
				
				double meanPowerSymbol = powerInThisSlot / selectedNumSymbols;
				double tmpInDbm = Utilities.TranslateVoltSqrToDb(meanPowerSymbol, false, -conv50ToActual);
				
				double totalPowerInThisSlotInDBm; 
				
				if(isRelative)
				{
					totalPowerInThisSlotInDBm = tmpInDbm - totalPowerByChipInDBm;			
				}
				else
				{
					totalPowerInThisSlotInDBm = tmpInDbm;
				}
							
				//-----------------------------------------
				// 1. Update Table
				//-----------------------------------------			
				ArraySegmentEx<float> symbolPowerVr = (ArraySegmentEx<float>)CalcData["SymbolPowerVr"].Value;
				symbolPowerVr.Resize(localSymbolPowerLen);
				
				for(int symbolIndex=0; symbolIndex<localSymbolPowerLen; symbolIndex++)
				{
					// Each symbol of the selected-half trace over all slots goes to dB with the
					// impedance offset added.
					symbolPowerVr[symbolIndex] = (float)(10.0 * Utilities.Log10(symbolPowerMagSqr[symbolIndex]) + fftImpScaleFactor);	
				}
				
				ArraySegmentEx<float> chipPowerVr = (ArraySegmentEx<float>)CalcData["ChipPowerVr"].Value;
				chipPowerVr.Resize(localChipPowerLen);
				
				for(int symbolIndex=0; symbolIndex<localChipPowerLen; symbolIndex++)
				{
					chipPowerVr[symbolIndex] = (float)(10.0 * Utilities.Log10(chipPowerMagSqr[symbolIndex]) + fftImpScaleFactor);	
				}
				
				CalcData["TotalPowerByChipSr"].Value = totalPowerByChipInDBm;
				CalcData["AvgChanPowerSr"].Value = totalPowerInThisSlotInDBm;	
				CalcData["SymbolPowerVr"].Value = symbolPowerVr;
				CalcData["ChipPowerVr"].Value = chipPowerVr;
			}

			//-------------------------------------------------
			// Utility Funtions
			//-------------------------------------------------
			// generate table1
			private static void GenOvsfDataCompositeOn(bool isBitReverse, bool isRelative, int baseCodeLevel, int minCodeLevel,
				int numActiveChannels, ArraySegmentEx<float> activeChannelsList, ArraySegmentEx<float> cdpVectorData, ArraySegmentEx<float> cdeVectorData,
				IVariables CalcData, double dbOffset, out float[] activeStateDataHadamard)
			{
				Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, @"GenOvsfDataCompositeOn", @"ProcUplink");

				int symbolRate = ProcCommon.GetSymbolRate(baseCodeLevel);
				int symbolWidth = 1;
				int baseCodeWidth = (int)Math.Pow(2, baseCodeLevel);
				double ActiveState = 0;
				// The offset is doubled because each code has two values in the CDP vector.
				// Minimum 1 and base 4 give 2·(16 − 2) = 28.
				int levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel) * 2;
	
				float[] codeDomainPowerVr = (float[])CalcData["CodeDomainPowerVr"].Value;
				Utilities.AllocateArray(ref codeDomainPowerVr, baseCodeWidth*2);

				float[] codeDomainErrorVr = (float[])CalcData["CodeDomainErrorVr"].Value;
				Utilities.AllocateArray(ref codeDomainErrorVr, baseCodeWidth*2);

				float[] symbolRateVr = (float[])CalcData["SymbolRateVr"].Value;
				Utilities.AllocateArray(ref symbolRateVr, baseCodeWidth*2);

				float[] symbolWidthVr = (float[])CalcData["SymbolWidthVr"].Value;
				Utilities.AllocateArray(ref symbolWidthVr, baseCodeWidth*2);
				
				float[] activeStateVr = (float[])CalcData["ActiveStateVr"].Value;
				Utilities.AllocateArray(ref activeStateVr, baseCodeWidth*2);
				
				float[] codeDomainPowerVrBitReversed = new float[baseCodeWidth*2];
				float[] codeDomainErrorVrBitReversed = new float[baseCodeWidth*2];
				float[] symbolRateVrBitReversed = new float[baseCodeWidth*2];
				float[] symbolWidthVrBitReversed = new float[baseCodeWidth*2];
				float[] activeStateVrBitReversed = new float[baseCodeWidth*2];

				double voltsSqToDbmConversion = ActiveInput.GetVoltsSqToDbm();
                
                // -- let's make the normal data
				for(int chanIndex=0;chanIndex<baseCodeWidth;chanIndex++)
		        {
			        double cdpValueReal, cdpValueImag;
			        double cdeValueReal, cdeValueImag;
			        double realCdpValueReal, realCdpValueImag;
			        double realCdeValueReal, realCdeValueImag;
			        
			        // Real Part
			        cdpValueReal = cdpVectorData[levelOffset + 2 * chanIndex + 0];
			        cdpValueImag = cdpVectorData[levelOffset + 2 * chanIndex + 1];
			        
			        // Unlike the downlink builder, the power table stores the dB value here, and
			        // no later pass converts it.
			        realCdpValueReal = Utilities.TranslateVoltSqrToDb(cdpValueReal, isRelative, dbOffset, voltsSqToDbmConversion);
					realCdpValueImag = Utilities.TranslateVoltSqrToDb(cdpValueImag, isRelative, dbOffset, voltsSqToDbmConversion);
					
					if (cdeVectorData.Length != 0  && numActiveChannels > 0)
					{
				        cdeValueReal = cdeVectorData[levelOffset + 2 * chanIndex + 0];
				        cdeValueImag = cdeVectorData[levelOffset + 2 * chanIndex + 1];
		
				        realCdeValueReal = Utilities.TranslateVoltSqrToDb(cdeValueReal, isRelative, dbOffset, voltsSqToDbmConversion);
				        realCdeValueImag = Utilities.TranslateVoltSqrToDb(cdeValueImag, isRelative, dbOffset, voltsSqToDbmConversion);
					}
					else
					{
						realCdeValueReal = -999;
						realCdeValueImag = -999;
					}
			
					codeDomainPowerVr[2 * chanIndex + 0] = (float)realCdpValueReal;
					codeDomainPowerVr[2 * chanIndex + 1] = (float)realCdpValueImag;
					codeDomainErrorVr[2 * chanIndex + 0] = (float)realCdeValueReal;
					codeDomainErrorVr[2 * chanIndex + 1] = (float)realCdeValueImag;
					symbolRateVr[2 * chanIndex + 0] = symbolRate;
					symbolRateVr[2 * chanIndex + 1] = symbolRate;
					symbolWidthVr[2 * chanIndex + 0] = symbolWidth;
					symbolWidthVr[2 * chanIndex + 1] = symbolWidth;
					activeStateVr[2 * chanIndex + 0] = (float)(ActiveState);
					activeStateVr[2 * chanIndex + 1] = (float)(ActiveState);
				} 
				// generate data for table1

				// make level and offset to selected active channel 
				if (!isBitReverse)										// normal order
				{ 
					for(int channelIndex=0; channelIndex<numActiveChannels; channelIndex++)
					{
						int channelLevel = (int)activeChannelsList[channelIndex * 3 + 0];	// active chan level, average, min and etc..
						int channelOffset = (int)activeChannelsList[channelIndex * 3 + 1];
						int channelType = (int)activeChannelsList[channelIndex * 3 + 2];
						
						int IorQ;

						if(channelType == 0)
						{
							IorQ = 0;
						}
						else
						{
							IorQ = 1;
						}

						int tmpSymbolRate = ProcCommon.GetSymbolRate(channelLevel);
						int tmpSymbolWidth = ProcCommon.GetSymbolWidth(baseCodeLevel, channelLevel);
						levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel) * 2;
						
						double tmpSymbolRate_used = tmpSymbolRate;
						double tmpActiveState_used = 1;
						
						for(int ovsIndex=0;ovsIndex<tmpSymbolWidth;ovsIndex++)
						{
							// Index of covered base code channelOffset + ovs·2^L on the chosen
							// half. Example with base 4, level 2, offset 1 and Q: width 4, slots
							// 3, 11, 19 and 27, which are the Q halves of codes 1, 5, 9 and 13.
							int tempValueReal = 2 * ovsIndex * (int)(Math.Pow(2, channelLevel)) + IorQ;
							double tmpCdpData = cdpVectorData[levelOffset + 2 * channelOffset + tempValueReal];
							double realCdpValue = Utilities.TranslateVoltSqrToDb(tmpCdpData, isRelative, dbOffset, voltsSqToDbmConversion);
							
							if (cdeVectorData.Length != 0)
							{
								double tmpCdeData = cdeVectorData[levelOffset + 2 * channelOffset + tempValueReal];			        
								double realCdeValue = Utilities.TranslateVoltSqrToDb(tmpCdeData, isRelative, dbOffset, voltsSqToDbmConversion);
								codeDomainErrorVr[2 * channelOffset + tempValueReal] = (float)realCdeValue;
							}
													
							codeDomainPowerVr[2 * channelOffset + tempValueReal] = (float)realCdpValue;
							symbolRateVr[2 * channelOffset + tempValueReal] = (float)tmpSymbolRate_used;
							symbolWidthVr[2 * channelOffset + tempValueReal] = tmpSymbolWidth;
							activeStateVr[2 * channelOffset + tempValueReal] = (float)tmpActiveState_used;
						}
					}
					
					// The out array is the working active-state array itself, with flags set only
					// on the selected halves of covered codes.
					activeStateDataHadamard = activeStateVr;

				}
				else
				{
					for(int channelIndex=0; channelIndex<numActiveChannels; channelIndex++)
					{
						int channelLevel = (int)activeChannelsList[channelIndex * 3 + 0];	// active chan level, average, min and etc..
						int channelOffset = (int)activeChannelsList[channelIndex * 3 + 1];
						int channelType = (int)activeChannelsList[channelIndex * 3 + 2];
						
						int IorQ;

						if(channelType == 0)
						{
							IorQ = 0;
						}
						else
						{
							IorQ = 1;
						}

						int tmpSymbolRate = ProcCommon.GetSymbolRate(channelLevel);
						int tmpSymbolWidth = ProcCommon.GetSymbolWidth(baseCodeLevel, channelLevel);
						// Reads at the channel's own level. Minimum 1, level 2, offset 1 and Q
						// give 2·(4 − 2) + 2 + 1 = 7.
						levelOffset = ProcCommon.GetLevelOffset(minCodeLevel, channelLevel) * 2;

						// get only I or Q
						double tmpCdpData = cdpVectorData[levelOffset + 2 * channelOffset + IorQ];
						double realCdpValue = Utilities.TranslateVoltSqrToDb(tmpCdpData, isRelative, dbOffset, voltsSqToDbmConversion);
						double realCdeValue = -999;
						if (cdeVectorData.Length != 0)
						{
							double tmpCdeData = cdeVectorData[levelOffset + 2 * channelOffset + IorQ];
							realCdeValue = Utilities.TranslateVoltSqrToDb(tmpCdeData, isRelative, dbOffset, voltsSqToDbmConversion);
						}
					
						float tmpSymbolRate_used = tmpSymbolRate;
					
						double tmpActiveState_used = 1;
						
						for(int ovsIndex=0;ovsIndex<tmpSymbolWidth;ovsIndex++)
						{
							int tempValueReal = 2 * ovsIndex * (int)(Math.Pow(2, channelLevel));
							codeDomainPowerVr[tempValueReal + 2 * channelOffset + IorQ] = (float)realCdpValue;
							codeDomainErrorVr[tempValueReal + 2 * channelOffset + IorQ] = (float)realCdeValue;
							symbolRateVr[tempValueReal + 2 * channelOffset + IorQ] = tmpSymbolRate_used;
							symbolWidthVr[tempValueReal + 2 * channelOffset + IorQ] = tmpSymbolWidth;
							activeStateVr[tempValueReal + 2 * channelOffset + IorQ] = (float)tmpActiveState_used;
						}
					}

					// Assigned before the reorder, so the metrics receive natural-order flags
					// while CalcData receives reordered ones.
					activeStateDataHadamard = activeStateVr;

					// bit reversed
					for(int chanIndex=0;chanIndex<baseCodeWidth;chanIndex++)
			        {
				        int reversedIndex = ProcCommon.ReverseOrder(baseCodeLevel, chanIndex);
				
				        codeDomainPowerVrBitReversed[2 * chanIndex + 0] = codeDomainPowerVr[2 * reversedIndex + 0];
				        codeDomainPowerVrBitReversed[2 * chanIndex + 1] = codeDomainPowerVr[2 * reversedIndex + 1];
				        codeDomainErrorVrBitReversed[2 * chanIndex + 0] = codeDomainErrorVr[2 * reversedIndex + 0];
				        codeDomainErrorVrBitReversed[2 * chanIndex + 1] = codeDomainErrorVr[2 * reversedIndex + 1];
				        symbolRateVrBitReversed[2 * chanIndex + 0] = symbolRateVr[2 * reversedIndex + 0];
				        symbolRateVrBitReversed[2 * chanIndex + 1] = symbolRateVr[2 * reversedIndex + 1];
				        symbolWidthVrBitReversed[2 * chanIndex + 0] = symbolWidthVr[2 * reversedIndex + 0];
				        symbolWidthVrBitReversed[2 * chanIndex + 1] = symbolWidthVr[2 * reversedIndex + 1];
				        activeStateVrBitReversed[2 * chanIndex + 0] = activeStateVr[2 * reversedIndex + 0];
				        activeStateVrBitReversed[2 * chanIndex + 1] = activeStateVr[2 * reversedIndex + 1];
			        }
				}
				
				if (!isBitReverse)
				{				
					CalcData["CodeDomainPowerVr"].Value = codeDomainPowerVr;
					CalcData["CodeDomainErrorVr"].Value = codeDomainErrorVr;
					CalcData["SymbolRateVr"].Value = symbolRateVr;
					CalcData["SymbolWidthVr"].Value = symbolWidthVr;
					CalcData["ActiveStateVr"].Value = activeStateVr;
				}
				else
				{
					CalcData["CodeDomainPowerVr"].Value = codeDomainPowerVrBitReversed;
					CalcData["CodeDomainErrorVr"].Value = codeDomainErrorVrBitReversed;
					CalcData["SymbolRateVr"].Value = symbolRateVrBitReversed;
					CalcData["SymbolWidthVr"].Value = symbolWidthVrBitReversed;
					CalcData["ActiveStateVr"].Value = activeStateVrBitReversed;
				}
			}
			
			private static void GetCodeDomainMetrics(bool isRelative, int baseCodeLevel, int minCodeLevel,
				int numActiveChannels, ArraySegmentEx<float> activeChannelsList, ArraySegmentEx<float> cdpVectorData,
				IVariables CalcData, double dbOffset, bool isComposite, float[] activeStateDataHadamard )
			{
				Trace.WriteLineIf (Diagnostics.TraceSwitch.TraceInfo, @"GenCodeDomainMetrics", @"ProcUplink");

				float	localTotalPower = (float) (CalcData["totalPowerInThisSlotInDBm"].Value);
				
				CalcData["TotalPowerByCdpSr"].Value = (double)localTotalPower;
				CalcData["numActiveChannels"].Value = numActiveChannels;
				
				// calculate total power spent in active channels
				double activePwrTotalDb = -999;
				double activeIPwrAvgDb = -999;
				double activeQPwrAvgDb = -999;
				double activeIPwrMaxDb = -999;
				double activeQPwrMaxDb = -999;

				if(numActiveChannels>0 && isComposite)
				{
					double tmpTotalActivePwr = 0;
					double totalActiveIPwr = 0;
					double totalActiveQPwr = 0;
					double maxActivePwrI1 = double.MinValue;
					double maxActivePwrQ1 = double.MinValue;
					int tmpActiveCountI = 0;
					int tmpActiveCountQ = 0;

					for(int chanIndex=0; chanIndex<numActiveChannels; chanIndex++)
					{
						int chanLvl = (int)activeChannelsList[chanIndex*3+0];
						int chanOffset = (int)activeChannelsList[chanIndex*3+1];
						int chanType = (int)activeChannelsList[chanIndex*3+2];
						int chanLevelOffset = 2 * ProcCommon.GetLevelOffset(minCodeLevel, chanLvl);
						int IorQ;

						if(chanType == 0)
						{
							IorQ = 0;
						}
						else
						{
							IorQ = 1;
						}

						double tempTraceData = cdpVectorData[chanLevelOffset + 2 * chanOffset + IorQ];    
						tmpTotalActivePwr += tempTraceData;

						if(chanType == 0)
						{
							totalActiveIPwr += tempTraceData;
							maxActivePwrI1 =  Math.Max(maxActivePwrI1, tempTraceData);
							tmpActiveCountI++;
						}
						else
						{
							totalActiveQPwr += tempTraceData;
							maxActivePwrQ1 =  Math.Max(maxActivePwrQ1, tempTraceData);
							tmpActiveCountQ++;
						}

					}
					
					activePwrTotalDb = Utilities.TranslateVoltSqrToDb(tmpTotalActivePwr, isRelative, dbOffset);

					if (tmpActiveCountI != 0)
					{
						activeIPwrAvgDb = Utilities.TranslateVoltSqrToDb(totalActiveIPwr/tmpActiveCountI, isRelative, dbOffset);
						activeIPwrMaxDb = Utilities.TranslateVoltSqrToDb(maxActivePwrI1, isRelative, dbOffset);
					}

					if (tmpActiveCountQ != 0)
					{
						activeQPwrAvgDb = Utilities.TranslateVoltSqrToDb(totalActiveQPwr/tmpActiveCountQ, isRelative, dbOffset);
						activeQPwrMaxDb = Utilities.TranslateVoltSqrToDb(maxActivePwrQ1, isRelative, dbOffset);
					}
				}
				
				CalcData["TotalActivePowerSr"].Value = activePwrTotalDb;
				CalcData["IChanAvgActivePowerSr"].Value = activeIPwrAvgDb;
				CalcData["QChanAvgActivePowerSr"].Value = activeQPwrAvgDb;
				CalcData["IChanMaxActivePowerSr"].Value = activeIPwrMaxDb;
				CalcData["QChanMaxActivePowerSr"].Value = activeQPwrMaxDb;
				
				// base channel power
				int tmpLevelOffset = 2 * ProcCommon.GetLevelOffset(minCodeLevel, 5);
				double pilotDataI = cdpVectorData[tmpLevelOffset + 0];
				CalcData["PilotPowerSr"].Value = Utilities.TranslateVoltSqrToDb(pilotDataI, isRelative, dbOffset);
						
						
				int numChannels = (int)Math.Pow(2, baseCodeLevel);
				float[] tempActiveStateVr = activeStateDataHadamard;
				double currInactivePwrAvgI = -999;
				double currInactivePwrAvgQ = -999;
				double maxInactivePwrI = -999;
				double maxInactivePwrQ = -999;

				double localTmpTotalInactivePwrI = 0;
				double localTmpTotalInactivePwrQ = 0;
				double currInactivePwrMaxI = double.MinValue;
				double currInactivePwrMaxQ = double.MinValue;
				int inactiveChannelCountI1 = 0;
				int inactiveChannelCountQ1 = 0;
				int levelOffset1 = 2 * ProcCommon.GetLevelOffset(minCodeLevel, baseCodeLevel);
				
				for (int chanIndex=0; chanIndex<numChannels; chanIndex++)
				{
					// Flags at 2c and 2c+1 match the CDP entries at levelOffset1+2c and +2c+1
					// because both arrays are in natural order.
					double isActiveI = tempActiveStateVr[2 * chanIndex + 0];
					double isActiveQ = tempActiveStateVr[2 * chanIndex + 1];

					// With isComposite false every base code would count as inactive;
					// SubProcPowerAndError always passes true.
					if (isActiveI == 0 || !isComposite)
					{
						float tmpCdpData = cdpVectorData[levelOffset1 + 2 * chanIndex + 0];
						localTmpTotalInactivePwrI += tmpCdpData;
						currInactivePwrMaxI = Math.Max(tmpCdpData, currInactivePwrMaxI);
						inactiveChannelCountI1++;;
					}
					
					if (isActiveQ == 0 || !isComposite)
					{
						float tmpCdpData = cdpVectorData[levelOffset1 + 2 * chanIndex + 1];
						localTmpTotalInactivePwrQ += tmpCdpData;
						currInactivePwrMaxQ = Math.Max(tmpCdpData, currInactivePwrMaxQ);
						inactiveChannelCountQ1++;;
					}
				}

				// Left at -999 when that half has no inactive code, which avoids dividing by a
				// zero count.
				if (inactiveChannelCountI1 != 0)
				{
					currInactivePwrAvgI = Utilities.TranslateVoltSqrToDb(localTmpTotalInactivePwrI/inactiveChannelCountI1, isRelative, dbOffset);
					maxInactivePwrI = Utilities.TranslateVoltSqrToDb(currInactivePwrMaxI, isRelative, dbOffset);
				}
				
				if (inactiveChannelCountQ1 != 0)
				{
					currInactivePwrAvgQ = Utilities.TranslateVoltSqrToDb(localTmpTotalInactivePwrQ/inactiveChannelCountQ1, isRelative, dbOffset);
					maxInactivePwrQ = Utilities.TranslateVoltSqrToDb(currInactivePwrMaxQ, isRelative, dbOffset);
				}
							
				CalcData["IChanAvgInactivePowerSr"].Value = currInactivePwrAvgI;
				CalcData["QChanAvgInactivePowerSr"].Value = currInactivePwrAvgQ;
				CalcData["IChanMaxInactivePowerSr"].Value = maxInactivePwrI;
				CalcData["QChanMaxInactivePowerSr"].Value = maxInactivePwrQ;
			}
		}	// end of Uplink Handler	
	}
}
