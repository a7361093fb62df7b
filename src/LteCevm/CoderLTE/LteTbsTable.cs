using System;

namespace Agilent.SA.MAC.LteCevm.CoderLTE {
    /// <summary>
    /// Transport block sizes of 3GPP TS 36.213 table 7.1.7.2.1-1 (I_TBS 0 to 26, N_PRB 1 to 110).
    /// The rows are not filled in yet: Lookup refuses every size until they are (each row is the
    /// spec's 110 values for N_PRB 1 to 110).
    /// </summary>
    internal static class LteTbsTable {

        internal const int MaxPrb = 110;
        internal const int MaxITbs = 26;

        /// <summary>Rows by I_TBS; each row holds the sizes for N_PRB 1 to 110.</summary>
        private static readonly int[][] Rows = new int[MaxITbs + 1][];

        internal static int Lookup(int iTbs, int nPrb) {
            if (iTbs < 0 || iTbs > MaxITbs) {
                throw new ArgumentOutOfRangeException("iTbs", iTbs, "I_TBS 0 to " + MaxITbs);
            }
            if (nPrb < 1 || nPrb > MaxPrb) {
                throw new ArgumentOutOfRangeException("nPrb", nPrb, "N_PRB 1 to " + MaxPrb);
            }
            int[] row = Rows[iTbs];
            if (row == null) {
                throw new NotSupportedException("Transport block size table (3GPP TS 36.213 7.1.7.2.1-1) row " + iTbs + " is not available.");
            }
            return row[nPrb - 1];
        }
    }
}
