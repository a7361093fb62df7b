using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines {
  internal class GsmPvTDefs {

    public struct BurstToleranceTime
    {
      /// <summary>
      /// burst tolerance for toff and ton, neededd for adjacent burst checking
      /// in seconds
      /// </summary>
      public double Negative;

      /// <summary>
      /// burst tolerance for toff and ton, neededd for adjacent burst checking
      /// in seconds
      /// </summary>
      public double Positive;

      public BurstToleranceTime(double negative, double positive)
      {
        Negative = negative;
        Positive = positive;
      }
    }

    private static readonly BurstToleranceTime[] BurstToleranceTimes;

    static GsmPvTDefs()
    {
      BurstToleranceTimes = new BurstToleranceTime[] {
        new BurstToleranceTime(48e-6, 140e-6),
        new BurstToleranceTime(48e-6, 140e-6),
        new BurstToleranceTime(48e-6, 140e-6),
        new BurstToleranceTime(48e-6, 140e-6),
        new BurstToleranceTime(48e-6, 140e-6),
        new BurstToleranceTime(48e-6, 140e-6) };
    }

    /// <summary>
    /// Picks the tolerance pair for a sync mode and burst type; any index outside the table falls
    /// back to 10 µs either way.
    /// </summary>
    public static BurstToleranceTime GetBurstToleranceTime(PvT.BurstSyncType sync, GsmBurstType burst)
    {
      // Symbol selects row 0, Preamble row 1, and every other sync type row 2.
      int t = sync == PvT.BurstSyncType.Symbol ? 0 : sync == PvT.BurstSyncType.Preamble ? 1 : 2;
      // With six entries each row holds three burst types, so Preamble with burst value 1 gives n
      // = 3*1 + 1 = 4.
      int n = BurstToleranceTimes.Length / 2 * t + (int)burst;
      // The bound works out to 6, so row 2 (n >= 6) always takes the fallback.
      if (n < 2* BurstToleranceTimes.Length / 2)
      {
        return BurstToleranceTimes[n];
      }
      else
      {
        return new BurstToleranceTime(10e-6, 10e-6);
      }
    }

  }
}
