// Stand-in for the analyzer's list sequence requests (Agilent.SAPhysics.ListSequence, .ResourceLock, .RFAutoRanging,
// .CRFSPlay, Agilent.Physics.ParallelBatch): a list sequence captures the IQ file's signal once per acquisition (at its
// centre frequency, IF bandwidth and sample rate), keeps them by acquisition ID for CapturePlayback ReturnSamples, and
// fills the client buffers waiting for them.
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Physics;
using Agilent.Physics.DataSource;

namespace Agilent.Physics
{
    /// <summary>Settings of one acquisition of a list sequence.</summary>
    [Serializable]
    public class ListSequenceAcquisitionInfo
    {
        public Guid AcquisitionId { get; set; }
        public double CenterFrequency { get; set; }
        public double AcquisitionTime { get; set; }
        public double AcquisitionRecovery { get; set; }
        public double SampleTime { get; set; }
        public double IFBW { get; set; }
        public double ElecAttenuation { get; set; }
        public bool ElecAttBypass { get; set; }
        public PreAmpMode PreAmpMode { get; set; }
        public bool ExternalRxPreampOn { get; set; }
        public ExternalSignalInput ExternalRxInSwitch { get; set; }
        public double AutoFeGain { get; set; }
        public object FrontEndSetup { get; set; }
        public SignalInput SignalInput { get; set; }
        public SignalPathOptimizationMode SignalPathOptimization { get; set; }
        public global::Agilent.SA.Types.CaptureType CaptureType { get; set; }
        public ChannelFilterShapeEnum ChannelFilterShape { get; set; }
        public int ChannelFilterTapCount { get; set; }
        public double[] ChannelFilterTaps { get; set; }
        public TriggerSource TriggerSource { get; set; }
        public double TriggerLevel { get; set; }
        public TriggerSlope TriggerSlope { get; set; }
        public double TriggerDelay { get; set; }
        public double TriggerHoldoff { get; set; }
        public double TriggerTimeout { get; set; }
        public double TriggerGlitchMaskHigh { get; set; }
        public double TriggerGlitchMaskLow { get; set; }
        public TriggerOutType Trigger1Output { get; set; }
        public TriggerOutType Trigger2Output { get; set; }
        public TriggerOutType Trigger3Output { get; set; }
        public TriggerOutType Trigger4Output { get; set; }
        public TriggerOutPolarity Trigger1OutputPolarity { get; set; }
        public TriggerOutPolarity Trigger2OutputPolarity { get; set; }
        public TriggerOutPolarity Trigger3OutputPolarity { get; set; }
        public TriggerOutPolarity Trigger4OutputPolarity { get; set; }
        public bool InternalTriggerOutput { get; set; }
        public int NumPowerAccumulations { get; set; }
        public PowerAccumulationInfo[] PowerAccumulationInfo { get; set; }
    }

    /// <summary>A power measured during an acquisition: PowerAccTime seconds from PowerAccDelay after the start.</summary>
    [Serializable]
    public class PowerAccumulationInfo
    {
        public double PowerAccDelay { get; set; }
        public double PowerAccTime { get; set; }
        public double IFBW { get; set; }
        public double SampleTime { get; set; }
        public ChannelFilterShapeEnum ChannelFilterShape { get; set; }
        public double ChannelFilterBandwidth { get; set; }
        public double ChannelFilterAlpha { get; set; }
    }
}

namespace Agilent.Physics.ParallelBatch
{
    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    /// <summary>Runs its requests one after the other and completes when all have been started.</summary>
    public class ParallelBatchRequest : PhysicsRequest
    {
        public event CompleteEventHandler Complete;

        public ArrayList Requests { get; set; } = new ArrayList();

        protected override void Run()
        {
            foreach (object r in Requests)
            {
                var request = r as PhysicsRequest;
                if (request != null)
                {
                    request.Process();
                    request.WaitForCompletion(60000);
                }
            }
            Complete?.Invoke(this, new PhysicsResultEventArgs());
        }
    }
}

namespace Agilent.SAPhysics.CRFSPlay
{
    /// <summary>The internal source's list sequence; the stand-in has no source, so it only completes.</summary>
    public class CRFSPlayRequest : PhysicsRequest
    {
        protected override void Run()
        {
        }
    }
}

namespace Agilent.SA.InstInterfaces
{
    /// <summary>The internal signal source's list sequence control (absent on the stand-in device).</summary>
    public interface IInternalSourceCtrl
    {
        event EventHandler SourceListSequenceUpdated;
        global::Agilent.Physics.PhysicsRequest SourceListSequenceRequest { get; }
        void InitiateSourceListSequence();
        bool SetupSourceListSequence();
    }
}

namespace Agilent.SAPhysics.ResourceLock
{
    public enum ResourcesToAcquireEnum
    {
        Signal_Analyzer = 0,
        Signal_Source = 1
    }

    public delegate void CompleteEventHandler(object sender, object args);
    public delegate void PollingEventHandler(object sender, object args);

    public static class ResourceLockShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }

        public static PollingEventHandler Create(PollingEventHandler handler)
        {
            return handler;
        }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public bool SuccessfulAcquire { get; set; }
        public bool SuccessfulRelease { get; set; }
        public Guid ResourcesAcquiredHandle { get; set; }
    }

    /// <summary>Locks the stand-in device: an acquire always succeeds with a new handle.</summary>
    public class ResourceLockRequest : PhysicsRequest
    {
        public event CompleteEventHandler Complete;
        public event PollingEventHandler Polling;

        public List<ResourcesToAcquireEnum> ResourcesToAcquire { get; } = new List<ResourcesToAcquireEnum>();
        public List<Guid> ResourcesToRelease { get; } = new List<Guid>();
        public bool AcquireResource { get; set; }
        public bool ReleaseResource { get; set; }

        protected override void Run()
        {
            Polling?.Invoke(this, EventArgs.Empty);
            var args = new CompleteEventArgs();
            if (AcquireResource)
            {
                args.SuccessfulAcquire = true;
                args.ResourcesAcquiredHandle = Guid.NewGuid();
            }
            if (ReleaseResource)
            {
                args.SuccessfulRelease = true;
            }
            Complete?.Invoke(this, args);
        }
    }
}

namespace Agilent.SAPhysics.RFAutoRanging
{
    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public double[] AutoFeGain { get; set; } = new double[0];
        public bool[] MPARxPreampOn { get; set; } = new bool[0];
        public double[] NoiseFloor { get; set; } = new double[0];
        public bool[] Success { get; set; } = new bool[0];
    }

    /// <summary>Front-end ranging per acquisition: the stand-in device needs no gain, so each succeeds at 0 dB.</summary>
    public class RFAutoRangingRequest : PhysicsRequest
    {
        public int NumAcquisitions { get; set; }
        public double[] CenterFrequency { get; set; } = new double[0];
        public double[] PeakPower { get; set; } = new double[0];
        public AutoRangingMode RFRangingMode { get; set; }

        public CompleteEventArgs PreviewSettings()
        {
            int n = Math.Max(0, NumAcquisitions);
            var args = new CompleteEventArgs
            {
                AutoFeGain = new double[n],
                MPARxPreampOn = new bool[n],
                NoiseFloor = new double[n],
                Success = new bool[n],
            };
            for (int i = 0; i < n; i++)
            {
                args.NoiseFloor[i] = -150;
                args.Success[i] = true;
            }
            return args;
        }

        protected override void Run()
        {
        }
    }
}

namespace Agilent.SAPhysics.ListSequence
{
    using Agilent.SAPhysics.DataMarshalling;

    public delegate void CompleteEventHandler(object sender, object args);
    public delegate void AcquisitionCompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }

        public static AcquisitionCompleteEventHandler Create(AcquisitionCompleteEventHandler handler)
        {
            return handler;
        }
    }

    /// <summary>Actual values of one acquisition.</summary>
    public class AcquisitionResults
    {
        public Guid CaptureId { get; set; }
        public double SampleInterval { get; set; }
        public double ActualIFBW { get; set; }
        public double[] ActualPwrAccIFBW { get; set; } = new double[0];
        public double[] ActualPwrAccSampleInterval { get; set; } = new double[0];
        public double MinNegTriggerDelayForPwrAccumulation { get; set; }
        public double MinNegTriggerDelay { get; set; }
        public double[] ActualPwrAccTime { get; set; } = new double[0];
        public double TriggerInterpolatorTime { get; set; }
        public int AcquisitionPoints { get; set; }
        public double[] PowerAccumulations { get; set; }
        public bool[] PwrAccADCOverRange { get; set; }
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public AcquisitionResults[] Acquisitions { get; set; } = new AcquisitionResults[0];
    }

    public class AcquisitionCompleteEventArgs : EventArgs
    {
        public int Index { get; set; }
        public AcquisitionResults Result { get; set; }
    }

    /// <summary>The sequence's settings; cloned by the MAC to remember what it captured.</summary>
    [Serializable]
    public class ListSequenceParameters : ICloneable
    {
        public ListSequenceAcquisitionInfo[] ListSequenceAcquisitionInfo { get; set; } = new ListSequenceAcquisitionInfo[0];

        public object Clone()
        {
            var copy = (ListSequenceParameters)MemberwiseClone();
            copy.ListSequenceAcquisitionInfo = (ListSequenceAcquisitionInfo[])ListSequenceAcquisitionInfo.Clone();
            return copy;
        }
    }

    /// <summary>
    /// Captures each acquisition of the sequence from the IQ file (points from AcquisitionTime and the sample interval
    /// asked for), stores it by AcquisitionId, fills the waiting client buffers and raises AcquisitionComplete, then
    /// Complete.
    /// </summary>
    public class ListSequenceRequest : FileSourceRequest
    {
        private DataMarshallingObject m_marshalling = new DataMarshallingObject();
        private readonly ListSequenceParameters m_parameters = new ListSequenceParameters();

        public event CompleteEventHandler Complete;
        public event AcquisitionCompleteEventHandler AcquisitionComplete;
        public event EventHandler SequencePrepared;

        public ListSequenceParameters PhysicsParameters
        {
            get { return m_parameters; }
        }

        public ListSequenceAcquisitionInfo[] ListSequenceAcquisitionInfo
        {
            get { return m_parameters.ListSequenceAcquisitionInfo; }
            set { m_parameters.ListSequenceAcquisitionInfo = value ?? new ListSequenceAcquisitionInfo[0]; }
        }

        public DataMarshallingObject DataMarshallingObject
        {
            get { return m_marshalling; }
            set { m_marshalling = value; }
        }

        public IFTypes IFType { get; set; }
        public bool IFWideMax { get; set; }
        public bool AutoFeGainMode { get; set; }
        public double IFGain { get; set; }
        public bool MechanicalAttenuatorBypass { get; set; }
        public double MechAttenuation { get; set; }
        public LOMode LOMode { get; set; }
        public int NumAcquisitions { get; set; }
        public global::Agilent.SAPhysics.IQPairs.PreFilterEnable PreFilterEnable { get; set; }
        public double PreFilterBW { get; set; }
        public bool UsePreselector { get; set; }
        public bool SequencedInput { get; set; }
        public double ArbIFOutFreq { get; set; }
        public AuxIFOutType AuxIFOutType { get; set; }
        public bool DCCoupled { get; set; }
        public double ExternalReferenceFrequency { get; set; }
        public FrequencyReferenceType FrequencyReferenceSource { get; set; }
        public SignalInput SignalInput { get; set; }
        public bool UseExternalSwitchBox { get; set; }

        private int Count
        {
            get { return Math.Min(NumAcquisitions > 0 ? NumAcquisitions : int.MaxValue, ListSequenceAcquisitionInfo.Length); }
        }

        private static AcquisitionPlan Plan(ListSequenceAcquisitionInfo info, IqFileData data)
        {
            return AcquisitionPlan.Make(data != null ? data.SampleInterval : 0, info.IFBW, info.SampleTime, 0, info.AcquisitionTime);
        }

        private static AcquisitionResults Result(ListSequenceAcquisitionInfo info, AcquisitionPlan plan)
        {
            double ifbw = plan.IFBandwidth;
            return new AcquisitionResults
            {
                CaptureId = info.AcquisitionId,
                SampleInterval = plan.SampleInterval,
                ActualIFBW = ifbw,
                ActualPwrAccIFBW = Repeat(ifbw, info),
                ActualPwrAccSampleInterval = Repeat(plan.SampleInterval, info),
                ActualPwrAccTime = info.PowerAccumulationInfo == null ? new double[0]
                    : Array.ConvertAll(info.PowerAccumulationInfo, w => w == null ? 0 : w.PowerAccTime),
                AcquisitionPoints = plan.Points,
            };
        }

        private static double[] Repeat(double value, ListSequenceAcquisitionInfo info)
        {
            int n = Math.Max(1, info.PowerAccumulationInfo != null ? info.PowerAccumulationInfo.Length : 0);
            var values = new double[n];
            for (int i = 0; i < n; i++)
            {
                values[i] = value;
            }
            return values;
        }

        /// <summary>Mean power (dBm, volts into 50 ohms) of each power accumulation's time window of the samples.</summary>
        private static void AddPowers(AcquisitionResults result, ListSequenceAcquisitionInfo info, float[] iq)
        {
            PowerAccumulationInfo[] windows = info.PowerAccumulationInfo;
            if (windows == null || windows.Length == 0)
            {
                // An acquisition without power accumulations still reports (empty) result arrays.
                result.PowerAccumulations = new double[0];
                result.PwrAccADCOverRange = new bool[0];
                return;
            }
            result.PowerAccumulations = new double[windows.Length];
            result.PwrAccADCOverRange = new bool[windows.Length];
            result.ActualPwrAccTime = new double[windows.Length];
            int points = iq.Length / 2;
            for (int k = 0; k < windows.Length; k++)
            {
                PowerAccumulationInfo w = windows[k] ?? new PowerAccumulationInfo();
                int first = (int)Math.Max(0, Math.Min(points, Math.Round(w.PowerAccDelay / result.SampleInterval)));
                int count = w.PowerAccTime > 0 ? (int)Math.Round(w.PowerAccTime / result.SampleInterval) : points - first;
                count = Math.Max(0, Math.Min(count, points - first));
                double sum = 0;
                for (int i = first; i < first + count; i++)
                {
                    sum += (double)iq[2 * i] * iq[2 * i] + (double)iq[2 * i + 1] * iq[2 * i + 1];
                }
                double watts = count > 0 ? sum / count / 50.0 : 0;
                result.PowerAccumulations[k] = watts > 0 ? 10 * Math.Log10(watts * 1000) : -200;
                result.ActualPwrAccTime[k] = count * result.SampleInterval;
            }
        }

        public CompleteEventArgs PreviewSettings()
        {
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            var args = new CompleteEventArgs();
            var results = new List<AcquisitionResults>();
            for (int i = 0; i < Count; i++)
            {
                ListSequenceAcquisitionInfo info = ListSequenceAcquisitionInfo[i] ?? new ListSequenceAcquisitionInfo();
                results.Add(Result(info, Plan(info, data)));
            }
            args.Acquisitions = results.ToArray();
            if (error != null)
            {
                args.ResultInformation = new[] { error };
            }
            return args;
        }

        protected override void Run()
        {
            SequencePrepared?.Invoke(this, EventArgs.Empty);
            PhysicsInformation error;
            IqFileData data = ReadSource(out error);
            var done = new CompleteEventArgs();
            var results = new List<AcquisitionResults>();
            for (int i = 0; i < Count && error == null && !Aborted; i++)
            {
                ListSequenceAcquisitionInfo info = ListSequenceAcquisitionInfo[i] ?? new ListSequenceAcquisitionInfo();
                AcquisitionPlan plan = Plan(info, data);
                AcquisitionResults result = Result(info, plan);
                float[] iq = IqFileSource.Capture(data, info.CenterFrequency, plan);
                CaptureStore.Store(info.AcquisitionId, iq, result.SampleInterval);
                AddPowers(result, info, iq);
                results.Add(result);
                if (m_marshalling != null)
                {
                    m_marshalling.Consume(info.AcquisitionId, iq, i, false);
                }
                AcquisitionComplete?.Invoke(this, new AcquisitionCompleteEventArgs { Index = i, Result = result });
            }
            done.Acquisitions = results.ToArray();
            if (error != null)
            {
                done.ResultInformation = new[] { error };
            }
            if (!Aborted)
            {
                Complete?.Invoke(this, done);
            }
        }
    }
}
