namespace Agilent.SA.MAC
{
    /// <summary>
    /// CDMA 1xEV-DO RL Modulation Accuracy Measurement Constants
    /// </summary>
    public class LseqCdma1xEVRLModAccCommonConst
    {
        /// <summary>
        /// Upper bounds on slot counts for the modulation accuracy and rho cases.
        /// </summary>
        public const int NUM_OF_MAX_SLOTS = 1;
        public const int NUM_OF_MAX_SLOTS_RHO = 2;
        public const int NUM_ADDITIONAL_TAU_PCG = 0;
    }
}
