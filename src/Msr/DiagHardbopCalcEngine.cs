
namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// DUL capable bebop measurement.
    /// </summary>
    public class DiagHardbopCalcEngine : BebopCalcEngineLteFdd
    {
        #region Properties
        /// <summary>
        /// HARDBOP Sync correlation index.
        /// </summary>
        public int HardbopSyncCorrIndex { get; private set; }
        /// <summary>
        /// Actual acquisition points.
        /// </summary>
        public int ActualAcquisitionPoints { get; private set; }
        /// <summary>
        /// Actual IF Bandwidth.
        /// </summary>
        public double ActualIFBW { get; private set; }
        #endregion

        #region Methods
        internal override void Setup(IMacEngine handler)
        {
            // Calls base first so the sample rate update happens before the diagnostic values are
            // read. HardbopControlHandler must already be set, because it is read here.
            base.Setup(handler);

            ActualAcquisitionPoints = (int)handler.Variables["ActualAcquisitionPoints"].Value;
            ActualIFBW = (double)handler.Variables["ActualIFBW"].Value;
            SampleInterval = (double)handler.Variables["SampleInterval"].Value;

            HardbopSyncCorrIndex = HardbopControlHandler.HardbopSyncCorrIndex;
        }

        /// <summary>
        /// Empty on purpose, so this variant runs no measurement of its own.
        /// </summary>
        internal override void Execute()
        {
        }
        #endregion
    }
}
