using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Utility class for PowerStep
    /// </summary>
    public class UtilPowerStep
    {
        #region Constant Definition
        /// <summary>
        /// League code level of downlink
        /// </summary>
        private const int WCDMA_DOWN_LINK_BASE_CODE = 9;
        /// <summary>
        /// League code level of uplink
        /// </summary>
        private const int WCDMA_UP_LINK_BASE_CODE = 8;   
        /// <summary>
        /// Maximum channel count
        /// </summary>
        private const int MAX_CHANNEL = 512;
        /// <summary>
        /// Channel count of code level
        /// </summary>
        private const int MAX_CHANNEL_FOR_WCDMA_D = 512;
        /// <summary>
        /// Channel count of code level
        /// </summary>
        private const int MAX_CHANNEL_FOR_WCDMA_U = 256;
        /// <summary>
        /// Chip number per slot
        /// </summary>
        public const int NUM_OF_CHIPS_PER_SLOT = 2560;
        #endregion // Constant Definition

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public UtilPowerStep()
        {
        }
        #endregion // Constructor

        #region Operation
        /// <summary>
        /// Returns required symbol rate in this code level
        /// </summary>
        /// <returns>Symbol rate</returns>
        public static int GetSymbolRate(int codeLevel)
        {
            int symbolRate;

            // Each level step halves the rate, from 1920000 at level 1 down to 7500 at level 9;
            // every other level falls back to 15000, the same rate as level 8.
            switch (codeLevel)
            {
                case 1:
                    symbolRate = 1920000;
                    break;
                case 2:
                    symbolRate = 960000;
                    break;
                case 3:
                    symbolRate = 480000;
                    break;
                case 4:
                    symbolRate = 240000;
                    break;
                case 5:
                    symbolRate = 120000;
                    break;
                case 6:
                    symbolRate = 60000;
                    break;
                case 7:
                    symbolRate = 30000;
                    break;
                case 8:
                    symbolRate = 15000;
                    break;
                case 9:
                    symbolRate = 7500;
                    break;
                default:
                    symbolRate = 15000;
                    break;
            }

            return symbolRate;
        }

        /// <summary>
        /// Returns code level of this symbol rate
        /// </summary>
        /// <returns>Code level</returns>
        public static int GetCodeLevel(int symbolRate)
        {
            int codeLevel;

            // This is the inverse of GetSymbolRate. Any rate not listed gives level 8, so an
            // unlisted rate and 15000 both map to level 8.
            switch (symbolRate)
            {
                case 7500:
                    codeLevel = 9;
                    break;
                case 15000:
                    codeLevel = 8;
                    break;
                case 30000:
                    codeLevel = 7;
                    break;
                case 60000:
                    codeLevel = 6;
                    break;
                case 120000:
                    codeLevel = 5;
                    break;
                case 240000:
                    codeLevel = 4;
                    break;
                case 480000:
                    codeLevel = 3;
                    break;
                case 960000:
                    codeLevel = 2;
                    break;
                case 1920000:
                    codeLevel = 1;
                    break;
                default:
                    codeLevel = 8;
                    break;
            }

            return codeLevel;
        }

        /// <summary>
        /// Returns level offset
        /// </summary>
        /// <returns>Level offset</returns>
        public static int GetLevelOffset(int minCodeLevel, int codeLevel)
        {
            int levelOffset = 0;

            if (codeLevel == minCodeLevel)
            {
                levelOffset = 0;
            }
            else
            {
                int temp = 0;
                // Sums 2^i for i from minCodeLevel up to codeLevel - 1, which equals 2^codeLevel -
                // 2^minCodeLevel. For example, min 1 and level 3 gives 2 + 4 = 6. If codeLevel is
                // below minCodeLevel the loop never runs and the offset stays 0.
                for (int i = minCodeLevel; i < codeLevel; i++)
                {
                    // Math.Pow returns a double, and the cast to int is exact here only while i
                    // stays small enough for 2^i to fit in an int.
                    temp = (int)(Math.Pow(2, i));
                    levelOffset = levelOffset + temp;
                }
            }

            return levelOffset;
        }
     
        /// <summary>
        /// Calcurate the width of this code level
        /// </summary>
        /// <returns>Width</returns>  
        public static int GetSymbolWidth(int baseCodeLevel, int codeLevel)
        {
            // Each level below baseCodeLevel doubles the width: base 9 and level 7 gives 2^2 = 4.
            // If codeLevel is above baseCodeLevel the power is a fraction, which the cast turns
            // into 0.
            int width = (int)Math.Pow(2, baseCodeLevel - codeLevel);

            return width;

        }
     
        /// <summary>
        /// Returns the count of symbols per slot of this code level
        /// </summary>
        /// <returns>Symbols per slot</returns>
        public static int GetNumberOfSymbolPerSlot(int codeLevel)
        {
            int numberOfSymbolPerSlot;
            // The count is 2560 / 2^codeLevel, i.e. NUM_OF_CHIPS_PER_SLOT halved once per level:
            // level 1 gives 1280 and level 9 gives 5.
            if (codeLevel == 1)
            {
                numberOfSymbolPerSlot = 1280;
            }
            else if (codeLevel == 2)
            {
                numberOfSymbolPerSlot = 640;
            }
            else if (codeLevel == 3)
            {
                numberOfSymbolPerSlot = 320;
            }
            else if (codeLevel == 4)
            {
                numberOfSymbolPerSlot = 160;
            }
            else if (codeLevel == 5)
            {
                numberOfSymbolPerSlot = 80;
            }
            else if (codeLevel == 6)
            {
                numberOfSymbolPerSlot = 40;
            }
            else if (codeLevel == 7)
            {
                numberOfSymbolPerSlot = 20;
            }
            else if (codeLevel == 8)
            {
                numberOfSymbolPerSlot = 10;
            }
            else if (codeLevel == 9)
            {
                numberOfSymbolPerSlot = 5;
            }
            else
            {
                // Unknown levels get 5, the level 9 value. This differs from GetSymbolRate, whose
                // fallback matches level 8.
                numberOfSymbolPerSlot = 5;
            }
            return numberOfSymbolPerSlot;
        }

        /// <summary>
        /// Returns the halfslot mode or not from the EVM length in chips
        /// </summary>
        /// <returns>Half slot mode</returns>
        public static bool IsHalfslotMode(int evmLengthInChips)
        {
            // 1280 is half of NUM_OF_CHIPS_PER_SLOT. Only an exact match counts, so any other
            // length, including a full slot, is not half-slot mode.
            if (evmLengthInChips == 1280)
                return true;

            return false;
        }
        #endregion // Operation

    }

    /// <summary>
    /// Constant of frame 
    /// </summary>
    internal class FrameConst
    {
        /// <summary>
        /// Duration of the half slot
        /// </summary>
        public const double halfSlotDuration = 0.0008333333333333334;
        /// <summary>
        /// Burst width time
        /// </summary>
        public const double burstWidthTime = 0.00018229166666666667;
        /// <summary>
        /// Down link ratio
        /// </summary>
        public const double downLinkRatio = 0.21875;        // = 7 / 32
        /// <summary>
        /// Chip time
        /// </summary>
        public const double chipTime = 8.138020833333334e-07;
        /// <summary>
        /// Display margin time
        /// </summary>
        public const double displayMarginTime = 0.00032552083333333337;
    }

}
