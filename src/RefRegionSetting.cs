namespace Agilent.SA.MAC
{
    internal class RefRegionSetting : RegionSetting
    {
        public Sem.PowerReferenceTypeEnum RefPowerReferenceType;
        /// <summary>
        /// Ranging is redone per region, since one range over the whole band did not yield the
        /// expected carrier level.
        /// </summary>
        public bool IsLastCarrierForMax; // range setting에서 사용하지만 한번에 100KHz~5GHz를 봐도 range가 잘 잡히지 않아서
                                            // (range가 잘못되어서 1 carrier에 16.69dBm이 안나옴) region마다 range를 잡아줌

        // SEM 측정에 사용
        public bool ResultCarrierMeasOnly;
        public int ResultCarrierTableIndex;
    }
}
