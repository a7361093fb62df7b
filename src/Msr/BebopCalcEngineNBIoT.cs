namespace Agilent.SA.MAC.Msr
{
    using System.Collections;
    using Agilent.SA.Physics;
    using Agilent.SA.Physics.Interop;
    using Bebop;
    using Error = Agilent.SA.MAC.Msr.ErrorStatusBits;
    /// <summary>
	/// Calc engine for LTE NB-IoT UE. 
	/// </summary>
	public class BebopCalcEngineNBIoT : BebopCalcEngineLteFdd
    {
        private BebopCalcEngineNBIoTHelper _ceHelper;
        public BebopCalcEngineNBIoT()
            : base()
        {
            // The helper performs the NB-IoT averaging but calls back into this engine's averaging
            // routines through these delegates, so the two share one output table and one rule for
            // invalid values.
            _ceHelper = new BebopCalcEngineNBIoTHelper(this);

            //Bind action directly
            _ceHelper.AveragingLinearWithHashtable = AveragingLinearSub;
            _ceHelper.AveragingLinearWithDouble = AveragingLinearSub;
            _ceHelper.AveragingPowerDbm = AveragingPowerSub;
        }

        /// <summary>
        /// Initializes a new instance of the BebopCalcEngineNBIoT class for the clone processing. 
        /// </summary>
        /// <param name="original">Original instance which need to be cloned</param>
        protected BebopCalcEngineNBIoT(BebopCalcEngineNBIoT original)
            : base(original)
        {
            // A clone gets its own helper bound to the clone, never to the original, so averaging
            // on the copy does not write into the source engine.
            _ceHelper = new BebopCalcEngineNBIoTHelper(this);

            //Bind action directly
            _ceHelper.AveragingLinearWithHashtable = AveragingLinearSub;
            _ceHelper.AveragingLinearWithDouble = AveragingLinearSub;
            _ceHelper.AveragingPowerDbm = AveragingPowerSub;
        }

        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            // All averaging is handed to the helper, so the base FDD averaging is not run for
            // NB-IoT.
            _ceHelper.AverageResults(bebopOutputData, averageCount);       
        }

        /// <summary>
        /// Gets a cloned instance of this instance
        /// </summary>
        /// <returns>A cloned instance of this instance</returns>
        public override object Clone()
        {
            return new BebopCalcEngineNBIoT(this);
        }
    }
}
