/*
 * Carries one integration band's position on the trace into the linear-power summation: its
 * fractional and whole start and stop sample indices, the fractions of the two edge samples inside
 * the band, and the starting value of the sum.
 */
namespace Agilent.SA.MAC
{
    public class CalcLinearPowerInWattParams
    {
        public CalcLinearPowerInWattParams(double startIndexDouble, double stopIndexDouble, int startIndex, int stopIndex, double fractionalStartBucket, double fractionalStopBucket, double linTotalPower)
        {
            StartIndexDouble = startIndexDouble;
            StopIndexDouble = stopIndexDouble;
            StartIndex = startIndex;
            StopIndex = stopIndex;
            FractionalStartBucket = fractionalStartBucket;
            FractionalStopBucket = fractionalStopBucket;
            LinTotalPower = linTotalPower;
        }

        public double StartIndexDouble { get; private set; }

        public double StopIndexDouble { get; private set; }

        public int StartIndex { get; private set; }

        public int StopIndex { get; private set; }

        public double FractionalStartBucket { get; private set; }

        public double FractionalStopBucket { get; private set; }

        /// <summary>
        /// The sum starts from this value and then adds sample powers. It is the only member with a
        /// public setter, and the shown caller passes 0.
        /// </summary>
        public double LinTotalPower { get; set; }
    }
}
