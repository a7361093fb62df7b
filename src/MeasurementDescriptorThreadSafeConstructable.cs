/*
 * Fixes the thread type of a measurement descriptor to THREAD_SAFE for its queued RunMeasurement
 * work items; all other constructor arguments pass through unchanged.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public abstract class MeasurementDescriptorThreadSafeConstructable : MeasurementDescriptorBase
    {
        protected MeasurementDescriptorThreadSafeConstructable(
          ListSequencerMeasBitMap measBitmap,
          IAnalysisStepCompletion analysisStep,
          IVariables macVariables,
          MeasRadioDeviceSupported supportedRadioDevice)
          : base(SequenceTaskMgr.SequenceThreadType.THREAD_SAFE, measBitmap, analysisStep, macVariables, supportedRadioDevice)
        {
        }
    }
}
