/*
 * Adjusts the per-acquisition trigger settings for WLAN after the general sequence descriptor has
 * filled them. The override lets the base class populate the whole array, then walks the
 * descriptor's acquisitions by index, clearing both glitch masks on each entry. Where an
 * acquisition's trigger source is ExternalDelay, the entry is switched to a frame trigger and the
 * holdoff time is carried in the low glitch mask.
 */
using System.Collections;
using Agilent.Physics;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Slope = Agilent.SA.Types.Slope;

namespace Agilent.SA.MAC.Sequencer
{
    public class WLANSequenceDescriptor : SequenceDescriptor
    {
        public WLANSequenceDescriptor(IArrayManagerObserver parentArrayMgrObserver, IVariables macVariables)
            : base(parentArrayMgrObserver, macVariables)
        { }

        public override void PopulateAquisitionInfo(ListSequenceAcquisitionInfo[] acqInfoArray,
                                                    Slope rfburstSlope,
                                                    Slope videoSlope,
                                                    Slope ext1Slope,
                                                    double ext1Level,
                                                    Slope ext2Slope,
                                                    double ext2Level,
                                                    Slope ext3Slope,
                                                    double ext3Level,
                                                    Slope ext4Slope,
                                                    double ext4Level,
                                                    Slope trig1Polarity,
                                                    ListSequencerTriggerOutputType trig1OutType,
                                                    Slope trig2Polarity,
                                                    ListSequencerTriggerOutputType trig2OutType,
                                                    Slope trig3Polarity,
                                                    ListSequencerTriggerOutputType trig3OutType,
                                                    Slope trig4Polarity,
                                                    ListSequencerTriggerOutputType trig4OutType,
                                                    double triggerTimeOut,
                                                    bool triggerTimeOutState,
                                                    bool trigHoldoffState,
                                                    ListSequencerTrigHoldoffType trigHoldoffType,
                                                    double trigHoldoffTime,
                                                    ListSequencerParmMode mpAdapterInputMode,
                                                    MultiportAdapterInputPort mpAdapterGlobalInputPort,
                                                    ListSequencerParmMode sequencerInputMode,
                                                    RfInputPort globalInputPort,
                                                    Hashtable platformDatabase = null)
        {
            // A null array returns at once, before the base class runs, so nothing is populated or
            // changed.
            if (acqInfoArray == null)
                return;

            base.PopulateAquisitionInfo(acqInfoArray, rfburstSlope, videoSlope, ext1Slope, ext1Level, ext2Slope, ext2Level, ext3Slope, ext3Level, ext4Slope, ext4Level, trig1Polarity, trig1OutType, trig2Polarity, trig2OutType, trig3Polarity, trig3OutType, trig4Polarity, trig4OutType, triggerTimeOut, triggerTimeOutState, trigHoldoffState, trigHoldoffType, trigHoldoffTime, mpAdapterInputMode, mpAdapterGlobalInputPort, sequencerInputMode, globalInputPort, platformDatabase);

            // The loop is bounded by the descriptor's acquisition count, not the array length, so
            // acqInfoArray must hold at least NumberOfAcquisitions entries or indexing it throws
            // IndexOutOfRangeException.
            for (int i = 0; i < this.NumberOfAcquisitions; i++)
            {
                var acqInfo = this.Acquisition(i);
                ListSequenceAcquisitionInfo acqInfoArrayCopy = new ListSequenceAcquisitionInfo();
                // Settings are read from the descriptor's acquisition i while changes are written
                // to element i of the passed array, so the two are matched purely by index.
                acqInfoArrayCopy = acqInfoArray[i];

                // For WLAN we need to reset the trigger mask settings
                acqInfoArrayCopy.TriggerGlitchMaskHigh = 0.0;
                // Both masks are set to zero for every acquisition whatever its trigger source,
                // replacing any values the base call wrote.
                acqInfoArrayCopy.TriggerGlitchMaskLow = 0.0;

                // The test reads the descriptor's own trigger source, not the array entry, so it
                // still catches ExternalDelay after the base call has filled the entry's
                // TriggerSource.
                if (acqInfo.TriggerSource == ListSequencerTriggerInput.ExternalDelay)
                {
                    acqInfoArrayCopy.TriggerSource = Agilent.Physics.TriggerSource.FrameTrigger;
                    acqInfoArrayCopy.TriggerGlitchMaskHigh = 0.0;
                    // The holdoff time argument goes into the low mask as given; for example a
                    // holdoff of 10e-6 leaves the entry with high mask 0.0 and low mask 10e-6.
                    acqInfoArrayCopy.TriggerGlitchMaskLow = trigHoldoffTime;
                }
            }
        }
    }
}
