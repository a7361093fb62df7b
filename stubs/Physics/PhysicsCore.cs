// Stand-in for the analyzer's physics layer (Agilent.Physics): request factory, request base, result information,
// event delegates and shims. Requests keep what the MAC sets and complete on their own thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Agilent.Physics
{
    public delegate void AbortCompleteEventHandler(object sender, object args);
    public delegate void BaseCompleteEventHandler(object sender, object args);
    public delegate void WaitForTriggerEventHandler(object sender, object args);

    /// <summary>One entry of a physics result: a number (100 = success, 7 = data error...) and texts.</summary>
    [Serializable]
    public class PhysicsInformation
    {
        public const int Success = 100;
        public const int DataError = 7;
        public const int FileError = 1300;

        public PhysicsInformation()
        {
            Text = string.Empty;
            OptionalText = string.Empty;
        }

        public PhysicsInformation(int number, string text, string optionalText)
        {
            Number = number;
            Text = text ?? string.Empty;
            OptionalText = optionalText ?? string.Empty;
        }

        public int Number { get; set; }
        public string Text { get; set; }
        public string OptionalText { get; set; }

        public override string ToString()
        {
            return Number + ": " + Text + (OptionalText.Length > 0 ? " (" + OptionalText + ")" : "");
        }
    }

    /// <summary>Result of a physics operation: its information entries.</summary>
    public class PhysicsResultEventArgs : EventArgs
    {
        private PhysicsInformation[] m_resultInformation = new PhysicsInformation[0];

        public PhysicsInformation[] ResultInformation
        {
            get { return m_resultInformation; }
            set { m_resultInformation = value ?? new PhysicsInformation[0]; }
        }
    }

    public class PhysicsCompleteEventArgs : EventArgs
    {
        public Guid ID { get; set; }
        public Hashtable ResultArgsTable { get; set; } = new Hashtable();
    }

    public interface IPhysicsRequest : IDisposable
    {
        void Process();
        void Abort();
    }

    /// <summary>The physics server the factory talks to. The stand-in needs nothing from it.</summary>
    public interface IPhysicsServer
    {
    }

    public interface IPhysicsStatusProvider
    {
        bool UsbPreampOverloadStatus();
    }

    /// <summary>Status of the stand-in device: nothing is ever overloaded.</summary>
    public class PhysicsStatusProvider : IPhysicsStatusProvider
    {
        public bool UsbPreampOverloadStatus()
        {
            return false;
        }
    }

    public class SyncConfig
    {
    }

    /// <summary>
    /// Base of the stand-in requests: Process() runs Run() on a worker thread; Abort() cancels a running request and
    /// raises AbortComplete with result 100.
    /// </summary>
    public abstract class PhysicsRequest : IPhysicsRequest
    {
        private volatile bool m_aborted;
        private Thread m_worker;
        private readonly object m_lock = new object();

        public event AbortCompleteEventHandler AbortComplete;
        public event BaseCompleteEventHandler BaseComplete;
        public event EventHandler Triggered;
        public event WaitForTriggerEventHandler WaitForTrigger;

        public Guid ResourceHandle { get; set; }
        public bool IsDisposed { get; private set; }
        protected bool Aborted { get { return m_aborted; } }

        public virtual void Process()
        {
            lock (m_lock)
            {
                m_aborted = false;
                m_worker = new Thread(RunWorker) { IsBackground = true, Name = GetType().Name };
                m_worker.Start();
            }
        }

        private void RunWorker()
        {
            try
            {
                WaitForTrigger?.Invoke(this, new PhysicsResultEventArgs());
                Triggered?.Invoke(this, EventArgs.Empty);
                if (!m_aborted)
                {
                    Run();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(GetType().Name + " failed: " + ex);
            }
        }

        /// <summary>The work of the request, on the worker thread; it raises the request's completion.</summary>
        protected abstract void Run();

        public virtual void Abort()
        {
            m_aborted = true;
            var args = new PhysicsResultEventArgs();
            args.ResultInformation = new[] { new PhysicsInformation(PhysicsInformation.Success, "Aborted", "") };
            AbortComplete?.Invoke(this, args);
            BaseComplete?.Invoke(this, args);
        }

        /// <summary>Waits until the worker of the last Process() has ended (for callers that need it).</summary>
        public bool WaitForCompletion(int milliseconds)
        {
            Thread t = m_worker;
            return t == null || t.Join(milliseconds);
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>Builds the stand-in requests by name.</summary>
    public class PhysicsRequestFactory
    {
        public PhysicsRequestFactory(string hostName)
        {
            HostName = hostName ?? string.Empty;
        }

        public PhysicsRequestFactory(IPhysicsServer server)
        {
            Server = server;
            HostName = string.Empty;
        }

        public string HostName { get; private set; }
        public IPhysicsServer Server { get; private set; }

        /// <summary>An alignment request by the alignment's name.</summary>
        public PhysicsRequest ConstructAlignment(string name)
        {
            return new Agilent.SAPhysics.Alignment.AlignmentRequest(name);
        }

        public PhysicsRequest ConstructRequest(string name)
        {
            switch (name)
            {
                case "IQPairs": return new Agilent.SAPhysics.IQPairs.IQPairsRequest();
                case "BBIQ": return new Agilent.SAPhysics.BBIQ.BBIQRequest();
                case "Apd": return new Agilent.SAPhysics.Apd.ApdRequest();
                case "CapturePlayback": return new Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest();
                case "HWCapability": return new Agilent.SAPhysics.HWCapability.HWCapabilityRequest();
                case "MMRXInputDigitizer": return new Agilent.SAPhysics.MMRXInputDigitizer.MMRXInputDigitizerRequest();
                case "ListSequence": return new Agilent.SAPhysics.ListSequence.ListSequenceRequest();
                case "ResourceLock": return new Agilent.SAPhysics.ResourceLock.ResourceLockRequest();
                case "RFAutoRanging": return new Agilent.SAPhysics.RFAutoRanging.RFAutoRangingRequest();
                case "ParallelBatch": return new Agilent.Physics.ParallelBatch.ParallelBatchRequest();
                case "CRFSPlay": return new Agilent.SAPhysics.CRFSPlay.CRFSPlayRequest();
                case "SweptBuckets": return new Agilent.SAPhysics.SweptBuckets.SweptBucketsRequest();
                case "NoiseSource": return new Agilent.SAPhysics.NoiseSource.NoiseSourceRequest();
                case "PhysicsStatus": return new Agilent.SAPhysics.PhysicsStatus.PhysicsStatusRequest();
                case "AlignmentData": return new Agilent.SAPhysics.AlignmentData.AlignmentDataRequest();
                default: return null;
            }
        }
    }

    /// <summary>Wraps physics event handlers; the stand-in raises events on its own thread, so the handler itself is kept.</summary>
    public static class PhysicsResultShim
    {
        public static AbortCompleteEventHandler Create(AbortCompleteEventHandler handler)
        {
            return handler;
        }

        public static BaseCompleteEventHandler Create(BaseCompleteEventHandler handler)
        {
            return handler;
        }

        public static WaitForTriggerEventHandler Create(WaitForTriggerEventHandler handler)
        {
            return handler;
        }

        public static EventHandler Create(EventHandler handler)
        {
            return handler;
        }
    }
}
