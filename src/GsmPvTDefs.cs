/*
 * Picks a pair of negative and positive tolerance times from the sync type and burst kind. The
 * type initializer builds a six-entry static table once. GetBurstToleranceTime reads it as rows of
 * three, one row per sync type, and returns a fixed 10e-6 pair when the index runs past the table.
 */
using Agilent.SA.Types;

using BurstSyncType = Agilent.SA.MAC.PvT.BurstSyncType;

namespace Agilent.SA.MAC
{
    internal class GsmPvTDefs
    {
        #region // Structures

        public struct BurstToleranceTime
        {
            public BurstToleranceTime(double negative, double positive)
            {
                Negative = negative;
                Positive = positive;
            }

            public double Negative;
            public double Positive;
        }

        #endregion

        #region // Datum

        /// <summary>
        /// Each of the six entries holds 48e-6 negative and 140e-6 positive.
        /// </summary>
        private static readonly BurstToleranceTime[] BurstToleranceTimes;

        #endregion

        #region // Constructors

        static GsmPvTDefs()
        {
            BurstToleranceTimes = new BurstToleranceTime[]
                                      {
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6),
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6),
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6),
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6),
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6),
                                          new BurstToleranceTime(14.0e-6 + 34.0e-6, 140.0e-6)
                                      };
        }
        #endregion

        public static BurstToleranceTime GetBurstToleranceTime(BurstSyncType sync, GsmBurstType burst)
        {

            int offset;
            // Symbol selects row 0 and Preamble row 1. Any other sync type selects row 2, which
            // starts past the table's end.
            switch (sync)
            {
                case BurstSyncType.Preamble:
                    offset = 1;
                    break;
                case BurstSyncType.Symbol:
                    offset = 0;
                    break;
                default:
                    offset = 2;
                    break;
            }

            // Preamble with burst value 1 gives 3*1+1 = 4.
            int index = (3 * offset) + (int) burst;
            // Row 2 with any non-negative burst value lands here.
            if (index >= 6)
                return new BurstToleranceTime(10.0e-6, 10.0e-6);
            return BurstToleranceTimes[index];
        }
    }
}
