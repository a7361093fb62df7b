using System.Collections.Generic;
using System.Drawing.Design;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// EVM descriptor for LTE FDD signals. It passes false to the shared base, where the TDD
    /// descriptor passes true, and creates an FDD engine that the base reaches through its common
    /// engine reference.
    /// </summary>
    public class LteFddEvmMeasDescriptor : LteEvmMeasDescriptorBase
    {
        #region Private members

        // The measurement engine
        private LteFddEvmMeasEngine mLteFddEvmMeasEngine;

        #endregion Private members

        #region Constructor

        /// <summary>
        /// The FDD EVM measurement
        /// </summary>
        /// <param name="analysisStep">Analysis step</param>
        /// <param name="macVariables">MAC variables</param>
        /// <param name="frequency">Frequency</param>
        /// <param name="radioBand">Band</param>
        public LteFddEvmMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency, ListSequencerRadioBand radioBand)
            : base(analysisStep, macVariables, frequency, radioBand, false)
        {
            // Create the measurement engine
            mMeasEngine = LteFddEvmMeasEngine.CreateInstance(mMeasurementName);
            // The "as" cast gives null if the created engine is not an FDD engine, so both this
            // field and the shared base reference would be null while mMeasEngine still holds the
            // engine.
            mLteFddEvmMeasEngine = mMeasEngine as LteFddEvmMeasEngine;
            // The shared base uses this reference to reach the engine, so it must be set before
            // any result collection or setup runs.
            this.mLteEvmMeasEngineBase = mLteFddEvmMeasEngine;

            //Initialize the measurement specific results in the data members in this measurement descriptors
            DoClearMeasurementResults();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Collect the results from the measurement engine, after the measurement is completed
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            // Call common LTE Evm Meas Base
            base.CollectResultsFromMeasEngine();
        }

        /// <summary>
        /// Setup MeasEngine for the measurement: Sets up additional measurement interface for this measurement 
        /// for the measurement engine to use
        /// </summary>
        /// <returns>Returns whether the setup is successful</returns>
        protected override bool SetupMeasEngine()
        {
            // Setup the measurement interface with the parameters
            LteCevmFddInterface lteCevmFddInterface = ModeInterface.GetMeasInterface<LteCevmFddInterface>(mMeasurementName);

            // Call common Measurement descriptor setup
            return base.SetupMeasEngine();
        }

        /// <summary>
        /// Calculate averages
        /// </summary>
        /// <param name="measurements">The list of measurements at the same parent enum index to calculate
        /// the averaged (or min/max) result from. The mAveragingType member will determine whether averaged,
        /// minimum, or maximum is returned.</param>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            // Call common measurement descriptor averages, since these measurements have nothing
            // different in them.
            base.CalculateAverages(measurements);
        }

        /// <summary>
        /// Clear any stored measurement results. They will typically be set to NaN
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            // Call base class to clear common results
            base.ClearMeasurementResults();

            // Call clear local and template variable values
            DoClearMeasurementResults();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Clear any stored measurement results. They will typically be set to NaN
        /// </summary>
        private void DoClearMeasurementResults()
        {
        }

        #endregion Private Methods
    }
}
