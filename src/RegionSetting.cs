namespace Agilent.SA.MAC
{
    internal class RegionSetting
    {
        // 측정지점
        public double CenterFrequency;
        public double Span;
        public double CPE_TraceStartFrequency;
        public double CPE_TraceStopFrequency;
        /// <summary>
        /// Integration is done over IbwCenterFrequency plus or minus half of IntegrationBW,
        /// measured in a fast bandwidth mode rather than from the trace.
        /// </summary>
        public double CPE_IbwCenterFrequency; // 적분 속도를 위해 CPE 측정 적분 대역폭 추가. trace로 적분이 불가능하기 때문에 내부에서 fastBW 측정모드로 설정하고, 제한된 [IbwCenterFrequency-IntegrationBW/2 ~ IbwCenterFrequency+IntegrationBW/2] 대역폭으로 측정.
        public double CPE_IntegrationBW;
        public double CPE_ResolutionBW; // 필터 적용을 위해 CPE 측정 RBW/VBW 추가.
        public double CPE_NoiseBW; // 필터 적용을 위해 CPE 측정 NoiseBW 추가.
        public bool IsRrcFilter;
        public double RrcFilterAlpha;

        // paramters
        public int MeasBW;

        // SEM result
        public int ResultRegionTraceIndex;
        public int ResultReferenceIndex;
    }
}
