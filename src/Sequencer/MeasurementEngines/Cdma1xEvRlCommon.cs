/*
 * Holds slot and frame timing constants, maps code levels to symbol rates, widths and offsets by
 * powers of two, and reorders sample buffers in place into bit-reversed block order. The two
 * BitReverse methods do the same permutation, one on float data and one on double data.
 */
using System;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    public class Cdma1xEvRlCommon
    {
        #region Definition

        public const Double NUM_OF_SLOTS_IN_FRAME = 16;
        public const Double NUM_OF_HALF_SLOTS_IN_FLAME = 32; // (NUM_OF_SLOTS_IN_FRAME * 2)
        /// <summary>
        /// Equals NUM_OF_SLOTS_IN_FRAME times SLOT_INTERVAL_IN_SEC: 16 × 0.0016667 s ≈ 0.026667 s.
        /// </summary>
        public const Double FRAME_INTERVAL_IN_SEC = 0.02666666666666667;
        public const Double SLOT_INTERVAL_IN_SEC = 0.0016666666666666668;
        public const Double NUM_OF_MERGIN_SLOTS_FOR_BEBOP = 5;
        public const Double NUM_OF_CHIPS_IN_HALF_SLOT = 1024;
        public const Int32 MAX_NUMBER_OF_DATA = 512;
        public const int DEFAULT_CODEWORD_LENGTH = 2;
        public const String BEBOP_STATUS_TDPCH_TBD = "TBD";
        #endregion
        /// <summary>
        /// Halves the rate for each level, from 614400 at level 1 down to 2400 at level 9, which is
        /// 1228800 / 2^level; level 3 gives 153600. Any other level, including 0 or negatives,
        /// returns 1 instead of throwing.
        /// </summary>
        public static Int32 GetSymbolRate(int codeLevel)
        {
            Int32 number;
            switch (codeLevel)
            {
                case 1: number = 614400; break;
                case 2: number = 307200; break;
                case 3: number = 153600; break;
                case 4: number = 76800; break;
                case 5: number = 38400; break;
                case 6: number = 19200; break;
                case 7: number = 9600; break;
                case 8: number = 4800; break;
                case 9: number = 2400; break;
                default: number = 1; break;
            }
            return number;
        }

        /// <summary>
        /// Returns the sum of 2^i for i from minCodeLevel up to codeLevel - 1, which equals
        /// 2^codeLevel - 2^minCodeLevel; min 2 and level 4 give 4 + 8 = 12. Equal levels, or a
        /// codeLevel below minCodeLevel, leave the loop empty and give 0.
        /// </summary>
        public static Int32 GetLevelOffset(int minCodeLevel, int codeLevel)
        {
            Int32 locationOfSignal = 0;

            if (codeLevel == minCodeLevel)
            {
                locationOfSignal = 0;
            }
            else
            {
                int addNumber = 0;

                for (int i = minCodeLevel; i < codeLevel; ++i)
                {
                    addNumber = (int)System.Math.Pow(2, i);
                    locationOfSignal = locationOfSignal + addNumber;
                }

            }

            return locationOfSignal;
        }

        /// <summary>
        /// Gives 2^(baseCodeLevel - codeLevel), so base 5 and level 3 yield 4. When codeLevel
        /// exceeds baseCodeLevel, the fractional power truncates to 0.
        /// </summary>
        public static Int32 GetSymbolWidth(Int32 baseCodeLevel, Int32 codeLevel)
        {
            Int32 symbolWidth = (int)System.Math.Pow(2, baseCodeLevel - codeLevel);

            return symbolWidth;
        }

        /// <summary>
        /// Permutes the buffer in place and returns the same array. The buffer is split into blocks
        /// of symbolWidth values (twice that when iqCombinedFlag is false), and block i swaps with
        /// block l, its bit-reversed index, only when l &gt; i, so each pair moves once. The result
        /// is a true bit reversal only when the block count is a power of two; values past the last
        /// whole block stay put, and a symbolWidth of 0 throws on the integer division.
        /// </summary>
        public static float[] BitReversefloat(float[] data, Int32 symbolWidth, bool iqCombinedFlag)
        {
            Int32 symbolRates;

            if (iqCombinedFlag == false) symbolRates = 2;
            else symbolRates = 1;

            Int32 numOfData = data.Length / (symbolWidth * symbolRates);
            Int32 j;
            Int32 m;


            int WidthOfData = numOfData / 2;
            int  l = WidthOfData;
            // Blocks 0 and numOfData - 1 reverse onto themselves, so only indices 1 to numOfData -
            // 2 are visited.
            int numOfBitReverseData = numOfData - 2;
            float tempValue = 0;

            for (int i = 1; i <= numOfBitReverseData; i++)
            {
                if (l > i)
                {
                    for (j = 0; j < symbolWidth * symbolRates; j++)
                    {
                        tempValue = data[l * symbolWidth * symbolRates + j];
                        data[l * symbolWidth * symbolRates + j] = data[i * symbolWidth * symbolRates + j];
                        data[i * symbolWidth * symbolRates + j] = tempValue;
                    }
                }

                // This part is equal to l<numOfData.
                m = WidthOfData;
                // Advances l to its bit-reversed successor by adding one from the top bit: set
                // high bits are cleared until a clear one is found and set. With 8 blocks, l runs
                // 4, 2, 6, 1, 5, 3 as i runs 1 to 6, giving the swaps (1,4) and (3,6).
                while (l >= m)
                {
                    l = l - m;
                    // The integer m / 2 plus 0.5 truncates back to m / 2, so m halves exactly: 4,
                    // 2, 1, 0.
                    m = (int)(m / 2 + 0.5);
                }
                l = l + m;
            }
            return data;
        }

        /// <summary>
        /// Applies the same in-place block bit reversal as BitReversefloat, but to a double buffer.
        /// </summary>
        public static double[] BitReversedouble(double[] data, Int32 symbolWidth, bool iqCombinedFlag)
        {
            Int32 symbolRates;

            if (iqCombinedFlag == false) symbolRates = 2;
            else symbolRates = 1;

            Int32 numOfData = data.Length / (symbolWidth * symbolRates);
            Int32 j;
            Int32 m;


            int WidthOfData = numOfData / 2;
            int l = WidthOfData;
            int numOfBitReverseData = numOfData - 2;
            double tempValue = 0;

            for (int i = 1; i <= numOfBitReverseData; i++)
            {
                if (l > i)
                {
                    for (j = 0; j < symbolWidth * symbolRates; j++)
                    {
                        tempValue = data[l * symbolWidth * symbolRates + j];
                        data[l * symbolWidth * symbolRates + j] = data[i * symbolWidth * symbolRates + j];
                        data[i * symbolWidth * symbolRates + j] = tempValue;
                    }
                }

                // This part is equal to l<numOfData.
                m = WidthOfData;
                while (l >= m)
                {
                    l = l - m;
                    m = (int)(m / 2 + 0.5);
                }
                l = l + m;
            }
            return data;
        }

        #region Enums

        public enum DemodIQPartType : int
        {
            DEMOD_I_PART = 0,
            DEMOD_Q_PART,
            DEMOD_IQ_PART
        }

        public enum DemodModSchemeType : int
        {
            QPSK = 0,
            QAM16 = 2,
            MOD_SCHEME_NOT_SPECIFIED = -999
        }

        public enum DemodExecutionModeType : int
        {
            DEMOD_RESTARTING = 0,
            DEMOD_POSTPROCESS_ONLY
        }

        public enum DemodPostProcessType : int
        {
            NO_POSTPROCESS = 0,
            COMPOSITE_ANALYSIS_REQUIRED,
            CHANNEL_ANALYSIS_ONLY,
            CHANNEL_ANALYSIS_AND_SLOT_OFFSET_UPDATE,
            DEMOD_SYMBOL,
            CALC_RESULTS_ONLY
        }

        public enum RLMeasType : int
        {
            Rel = 0,
            Abs = 2
        }

        /// <summary>
        /// Values are explicit where each group starts (BPSK at 11, QPSK at 20, QAM8 at 30, PAM4 at
        /// 41). Unassigned members count up from the previous one, so QAM32 is 33 and PAM4_Q is 42.
        /// </summary>
        public enum ModFormat : int
        {
            NOT_SPECIFIED = 0,
            NONE,                   // = 1
            DEFAULT,                // = 2
            BPSK_I = 11,
            BPSK_Q,
            BPSK_PLUS45,
            BPSK_MINUS45,
            QPSK = 20,
            QPSK_PLUS45,
            PSK8 = 22,
            QAM8 = 30,
            QAM8_PLUS45,
            QAM16 = 32,             // = 32
            QAM32,
            QAM64,
            QAM128,
            QAM256,
            QAM4,                   // = 37
            PAM4_I = 41,
            PAM4_Q,
            TBD = 90,
            DETECTION_FAILED = 92,
            NOT_EXIST = 99
        }

        public enum PackedMode : int
        {
            OFF = 0,    // SPreadsheet : use this as default
            PKM1
        }

        public enum CodeOrder : int
        {
            Hadmard = 0,    // Spreadsheet : use this as default
            BitReverse
        }
        #endregion
    }
}
