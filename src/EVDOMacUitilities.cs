using System;
using System.Collections;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
	/// <summary>Mac utility class of EVDO application.</summary>
	public class EVDOMacUitilities  
	{
		public const int MAX_AVAILABLE_CODE_LEVEL = 7;
		public const double INVALID_RESULT_VALUE = double.NaN;
		public const double CODE_CHANNEL_INACTIVE = 0;
		public const double CODE_CHANNEL_ACTIVE = 1;
		public const  double SEC_TO_USEC_RATE = 1000000;
		public const  double INTERNAL_PRE_TRIGGER_VALUE = 50e-6;   
		public const  int VIDEO_DECIMATION_VALUE = 2;
		public const int NUM_OF_CHIPS_PER_FRAME = 32768;

		/// <summary>Convert spreading code level to symbol rate.</summary>
		/// <param name="codeLevel">EVDO code level</param>
		/// <returns>EVDO symbol rate</returns>
		public static double SpreadingCodeLevelToSymbolRate(int codeLevel )
		{
			// Level 0 gives the full 1.2288 MHz rate; each level halves it, so level 3 gives
			// 153600. A level of zero or below returns the full rate.
			double chipRate = 1.2288e6;
			for(int i = 0; i < codeLevel; i++)
			{
				chipRate /= 2;
			}
			return chipRate;
		}


		/// <summary>Bit Reverse permutation.</summary>
		/// <param name="data">data to be permutated</param>
		/// <param name="symbolWidth"> symbol width of each symbol for input data</param>
		/// <param name="iqCombinedFlag">I/Q combined flag</param>
		/// <returns>bit reversed double data type</returns>
		public static double[] BitReversedouble(double[] data,
			int symbolWidth,bool iqCombinedFlag)
		{
			int iqWidth;
			if(!iqCombinedFlag)
				iqWidth = 2;// I and Q sperated
			else
				iqWidth = 1;
			
			// Each of the n points is symbolWidth * iqWidth doubles wide and moves as one block; a
			// length that does not divide evenly leaves the trailing values untouched.
			int n = data.Length / ( symbolWidth * iqWidth);
			int n2;
			int i;
			int j;
			int k;
			double tempValue = 0;

			n2 = n/2;    /* bit reversal counter */
			j  = n2;

			// Index 0 and n-1 map to themselves, so only 1..n-2 are visited. n must be a power of
			// two for j to walk the bit-reversed sequence; for n = 8 the pairs swapped are 1-4 and
			// 3-6.
			for (i = 1; i <= n - 2; i++)
			{
				// Swapping only when j > i exchanges each pair once; swapping again at the
				// mirrored index would undo it.
				if (j > i)
				{
					for(int iTemp = 0; iTemp < symbolWidth * iqWidth; iTemp ++)
					{
						tempValue = data [j * symbolWidth * iqWidth + iTemp];
						data [j * symbolWidth * iqWidth + iTemp] = data [i * symbolWidth* iqWidth + iTemp];
						data [i *symbolWidth* iqWidth + iTemp] = tempValue;
					}
				}

				k = n2;
				while (k <= j)
				{
					j = j - k;
					// k is a power of two here, so this halves it; the + 0.5 has no effect on
					// those values.
					k = (int)(k/2 + 0.5);	/* advance to next row */
				}
				j = j + k;	/* advance to next column */
			}
			return data;
		}

		/// <summary>Get level offset for each chanel.</summary>
		/// <remarks>Burst must be converted into MAX RX rate (1.2288 MHz), this method
		/// return the offset next to previous sub band.</remarks>
		/// <param name="minCodeLevel">minimum code level in the work space</param>
		/// <param name="codeLevel">code level represents capture BW of current sub band</param>
		/// <returns>integer offset of the current sub band</returns>
		public static int GetLevelOffset( int minCodeLevel, int codeLevel )
		{
			int offset = 0;
			if( codeLevel == minCodeLevel )
			{
				offset = 0;
			}
			else
			{
				//accumulate offset of previous levels.
				int blockBW = 0;

				//the offset of code level N is 2^N
				for( int level = minCodeLevel; level < codeLevel; level ++ )
				{
					// Offset is the sum of 2^level over the levels below codeLevel, e.g. min 2,
					// level 4 gives 4 + 8 = 12. A codeLevel at or below minCodeLevel yields 0.
					blockBW = (int)Math.Pow( 2 , level );
					offset += blockBW;
				}
			}
			return offset;
		}


		/// <summary>Get symbol width with given base code level and given code lavel.</summary>
		/// <param name="baseCodeLevel"> The base code level when converted into.</param>
		/// <param name="codeLevel"> Current code level.</param>
		/// <returns> symbol width.</returns>
		public static int GetSymbolWidth( int baseCodeLevel, int codeLevel )
		{
			// Each level below the base doubles the width, e.g. base 5, level 3 gives 4. A
			// codeLevel above the base gives a fraction that the cast truncates to 0.
			return (int)Math.Pow( 2, baseCodeLevel - codeLevel );
		}

		/// <summary>Copy values from source to destination.</summary>
		/// <param name="destination">destination vector</param>
		/// <param name="source">source vector</param>
		public static void CopyVector(float[] destination, float[] source)
		{
			// Only the overlapping prefix is copied; extra destination entries keep their old
			// values.
			int n = Math.Min(destination.Length,source.Length);
			for(int i = 0; i < n; i ++)
			{
				destination[i] = source[i];
			}
		}

		/// <summary>Copy values from one status table to another.</summary>
		/// <param name="sourceTable">Source table</param>
		/// <param name="destTable">Destination table</param>
		public static void CopyStatusTable(
			Hashtable sourceTable, Hashtable destTable)
		{
			// Copy values.
			foreach (StatusBit sb in sourceTable.Keys)
			{
				// Hashtable.Add throws ArgumentException if the destination already holds the key,
				// so the destination must not share keys with the source.
				destTable.Add(sb, sourceTable[sb]);
			}
		}
	}
}
