/*
 * Fixes the thread type of a measurement descriptor to NOT_THREAD_SAFE for its queued
 * RunMeasurement work items; all other constructor arguments pass through unchanged.
 */
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    public abstract class MeasurementDescriptorNotThreadSafe : MeasurementDescriptorBase
    {
        protected MeasurementDescriptorNotThreadSafe(
          ListSequencerMeasBitMap measBitmap,
          IAnalysisStepCompletion analysisStep,
          IVariables macvariables,
          MeasRadioDeviceSupported supportedRadioDevice)
          : base(SequenceTaskMgr.SequenceThreadType.NOT_THREAD_SAFE, measBitmap, analysisStep, macvariables, supportedRadioDevice)
        {
        }
    }
}
