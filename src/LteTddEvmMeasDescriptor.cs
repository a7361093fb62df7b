using System.Drawing.Design;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// EVM descriptor for LTE TDD signals. It passes true to the shared base, which is the opposite
    /// of the FDD descriptor. It has no overrides of its own, so setup, result collection,
    /// averaging and clearing all come from the shared base.
    /// </summary>
    internal class LteTddEvmMeasDescriptor : LteEvmMeasDescriptorBase
    {
        #region Private members

        // The measurement engine
        LteTddEvmMeasEngine mLteTddEvmMeasEngine;

        #endregion Private members

        #region Constructor

        /// <summary>
        /// The TDD EVM Measurement Descriptor
        /// </summary>
        /// <param name="analysisStep">Analysis step</param>
        /// <param name="macVariables">Mac variables</param>
        /// <param name="frequency">Frequency</param>
        /// <param name="radioBand">Band</param>
        public LteTddEvmMeasDescriptor(IAnalysisStepCompletion analysisStep, IVariables macVariables, double frequency, ListSequencerRadioBand radioBand)
            : base(analysisStep, macVariables, frequency, radioBand, true)
        {
            // Create the measurement engine
            mMeasEngine = LteTddEvmMeasEngine.CreateInstance(mMeasurementName);

            // Store reference to the correct meas engine instance, and base class Measengine reference
            mLteTddEvmMeasEngine = mMeasEngine as LteTddEvmMeasEngine;
            // Both references point to the same engine. If the cast fails they are null, but
            // mMeasEngine still holds the created instance. Clearing the results comes after this
            // so that it runs once the engine references are in place.
            this.mLteEvmMeasEngineBase = mLteTddEvmMeasEngine;

            //Initialize the measurement specific results in the data members in this measurement descriptors
            ClearMeasurementResults();
        }

        #endregion Constructor
    }
}
