using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Agilent.Common.MemoryManager;
using Agilent.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Bridge between a physics request and an acquisition handler: Process() runs the request, and its completion is
    /// handed on as interleaved float I,Q in an ArraySegmentEx through the Complete event.
    /// </summary>
    public abstract class AcqBufferBase : IDisposable
    {
        public delegate void AcqBufferCompleteEventHandler(object sender, AcqBufferEventArgs output);
        public delegate void AcqBufferNewDataEventHandler(object sender, AcqBufferEventArgs output);

        /// <summary>True when the last capture came with every linked instrument's data; with none linked, the local
        /// capture is the whole capture.</summary>
        public static bool RemoteInSync { get; set; }

        public class AcqBufferEventArgs : EventArgs
        {
            /// <summary>Data of one instrument of a remote group.</summary>
            public class AcqBufferDataReady
            {
                public ArraySegmentEx<float> AcqDataFloat { get; set; }
                public Agilent.SAPhysics.IQPairs.CompleteEventArgs Attributes { get; set; }
            }

            private static Dictionary<string, AcqBufferDataReady> s_acqDataDictionary = new Dictionary<string, AcqBufferDataReady>();

            /// <summary>Data of the remote instruments by "ip:port"; empty for a single instrument.</summary>
            public static Dictionary<string, AcqBufferDataReady> AcqDataDictionary
            {
                get { return s_acqDataDictionary; }
            }

            public PhysicsEnums.DataFormat DataFormat { get; set; } = PhysicsEnums.DataFormat.Float;
        }

        protected readonly List<object> m_observers = new List<object>();
        private bool m_disposed;
        private Action m_detach;

        public event AcqBufferCompleteEventHandler Complete;
        public event AcqBufferNewDataEventHandler NewData;

        public bool Enabled { get; set; } = true;
        public bool PipelinedAcqEnabled { get; set; }

        protected abstract PhysicsRequest Request { get; }

        /// <summary>Keeps the parent's array-manager observer.</summary>
        public void AddParentArrayManagerObserver(object observer)
        {
            if (observer != null)
            {
                m_observers.Add(observer);
            }
        }

        public virtual void Setup()
        {
        }

        public virtual void Process()
        {
            if (Enabled && Request != null)
            {
                Request.Process();
            }
        }

        public virtual void Abort()
        {
            if (Request != null)
            {
                Request.Abort();
            }
        }

        protected void RaiseComplete(AcqBufferEventArgs args)
        {
            Complete?.Invoke(this, args);
        }

        protected void RaiseNewData(AcqBufferEventArgs args)
        {
            NewData?.Invoke(this, args);
        }

        /// <summary>Hands an acquisition on: NewData, then Complete.</summary>
        protected void Deliver(AcqBufferEventArgs args)
        {
            RaiseNewData(args);
            RaiseComplete(args);
        }

        /// <summary>The request's samples (none when it gave none).</summary>
        protected static ArraySegmentEx<float> Samples(float[] data)
        {
            return new ArraySegmentEx<float>(data ?? new float[0]);
        }

        /// <summary>What Dispose() does to leave the request (unsubscribe from its completion).</summary>
        protected void DetachOnDispose(Action detach)
        {
            m_detach = detach;
        }

        /// <summary>Reads the request's public properties (one, or all when parName is null) into the dictionary.</summary>
        public void GetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName = null)
        {
            if (dicPar == null || Request == null)
            {
                return;
            }
            foreach (PropertyInfo p in Request.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.GetIndexParameters().Length == 0 && (parName == null || p.Name == parName))
                {
                    dicPar[p.Name] = p.GetValue(Request, null);
                }
            }
        }

        /// <summary>Writes the dictionary's values (one, or all when parName is null) onto the request's properties.</summary>
        public void SetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName)
        {
            if (dicPar == null || Request == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in dicPar)
            {
                if (parName != null && pair.Key != parName)
                {
                    continue;
                }
                PropertyInfo p = Request.GetType().GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(Request, pair.Value, null);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && m_detach != null)
            {
                m_detach();
            }
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            m_observers.Clear();
        }
    }

    /// <summary>IQ buffer of an IQ pairs request; also holds the remote-instrument settings (a single instrument here).</summary>
    public abstract class IQAcqBuffer : AcqBufferBase
    {
        public string RemoteIPAddress { get; set; } = string.Empty;
        public string RemoteInstrumentPort { get; set; } = string.Empty;

        public string RemoteIpAndInstrumentPort
        {
            get { return RemoteIPAddress + ":" + RemoteInstrumentPort; }
        }

        /// <summary>Adds (or removes) this buffer's entry in the remote data dictionary.</summary>
        public virtual void AddRemoveDataBuffer(string key, bool add)
        {
            var dictionary = AcqBufferEventArgs.AcqDataDictionary;
            lock (dictionary)
            {
                if (add)
                {
                    dictionary[key] = new AcqBufferEventArgs.AcqBufferDataReady();
                }
                else
                {
                    dictionary.Remove(key);
                }
            }
        }

        public virtual void AbortState(bool doAbort = true)
        {
            if (doAbort)
            {
                Abort();
            }
        }

        public virtual void ConfigLocalSpecificParameters(Dictionary<string, object> dic = null)
        {
        }

        public virtual void ConfigLocalSyncRoute(SyncConfig sc)
        {
        }

        public virtual void ConfigLocalRemoteList(string ipAddr)
        {
        }

        public virtual void ConfigRemoteSpecificParameters(Dictionary<string, object> dic = null)
        {
        }

        public virtual void ConfigGroupSystemRemoteList(string ipAddr)
        {
        }

        public virtual void ConfigMaster2SpecificParameters(Dictionary<string, object> dic = null)
        {
        }
    }

    /// <summary>RF IQ buffer: hands on the IQ pairs request's samples and its actual values.</summary>
    public class RfIQAcqBuffer : IQAcqBuffer
    {
        public class RfIQAcqBufferEventArgs : AcqBufferEventArgs
        {
            public ArraySegmentEx<float> DataFloat { get; set; }
            public Agilent.SAPhysics.IQPairs.CompleteEventArgs Attributes { get; set; }
        }

        protected readonly Agilent.SAPhysics.IQPairs.IQPairsRequest m_request;

        public RfIQAcqBuffer(Agilent.SAPhysics.IQPairs.IQPairsRequest request)
        {
            m_request = request;
            m_request.Complete += OnRequestComplete;
            DetachOnDispose(() => m_request.Complete -= OnRequestComplete);
        }

        protected override PhysicsRequest Request
        {
            get { return m_request; }
        }

        protected virtual void OnRequestComplete(object sender, Agilent.SAPhysics.IQPairs.CompleteEventArgs e)
        {
            lock (AcqBufferEventArgs.AcqDataDictionary)
            {
                RemoteInSync = AcqBufferEventArgs.AcqDataDictionary.Values.All(remote => remote.AcqDataFloat != null);
            }
            Deliver(new RfIQAcqBufferEventArgs { DataFloat = Samples(e.Data), Attributes = e });
        }
    }

    /// <summary>RF IQ buffer of an instrument reached over the network; the stand-in device is local, so it behaves as RfIQAcqBuffer.</summary>
    public class RemoteRfIQAcqBuffer : RfIQAcqBuffer
    {
        public static bool _syncMultiChassis;

        public event EventHandler RemoteTimeoutEventHandler;

        public RemoteRfIQAcqBuffer(Agilent.SAPhysics.IQPairs.IQPairsRequest request, string hostName)
            : base(request)
        {
            RemoteIPAddress = hostName ?? string.Empty;
        }

        public int PXIeChassisID { get; set; }
        public bool IsGroupMaster { get; set; }

        protected void OnRemoteTimeout()
        {
            RemoteTimeoutEventHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Agilent.SA.MAC
{
    /// <summary>Baseband IQ buffer: hands on channel A's samples of a BBIQ request and its actual values.</summary>
    public class BbIQAcqBuffer : AcqBufferBase
    {
        public class BbIQAcqBufferEventArgs : AcqBufferEventArgs
        {
            public ArraySegmentEx<float> DataFloat { get; set; }
            public Agilent.SAPhysics.BBIQ.CompleteEventArgs Attributes { get; set; }
            public new Agilent.SAPhysics.BBIQ.DataFormat DataFormat { get; set; }
        }

        private readonly Agilent.SAPhysics.BBIQ.BBIQRequest m_request;

        public BbIQAcqBuffer(Agilent.SAPhysics.BBIQ.BBIQRequest request)
        {
            m_request = request;
            m_request.Complete += OnRequestComplete;
            DetachOnDispose(() => m_request.Complete -= OnRequestComplete);
        }

        protected override PhysicsRequest Request
        {
            get { return m_request; }
        }

        private void OnRequestComplete(object sender, Agilent.SAPhysics.BBIQ.CompleteEventArgs e)
        {
            Deliver(new BbIQAcqBufferEventArgs { DataFloat = Samples(e.Data), Attributes = e, DataFormat = m_request.DataFormat });
        }
    }

    /// <summary>APD buffer: hands on the APD request's histogram and actual values.</summary>
    public class ApdAcqBuffer : AcqBufferBase
    {
        public class ApdAcqBufferEventArgs : AcqBufferEventArgs
        {
            public Agilent.SAPhysics.Apd.CompleteEventArgs Attributes { get; set; }
        }

        private readonly Agilent.SAPhysics.Apd.ApdRequest m_request;

        public ApdAcqBuffer(Agilent.SAPhysics.Apd.ApdRequest request)
        {
            m_request = request;
            m_request.Complete += OnRequestComplete;
            DetachOnDispose(() => m_request.Complete -= OnRequestComplete);
        }

        protected override PhysicsRequest Request
        {
            get { return m_request; }
        }

        private void OnRequestComplete(object sender, Agilent.SAPhysics.Apd.CompleteEventArgs e)
        {
            Deliver(new ApdAcqBufferEventArgs { Attributes = e });
        }
    }

    /// <summary>Audio buffer: hands on the audio digitizer's samples and its measured values.</summary>
    public class AudioAcqBuffer : AcqBufferBase
    {
        public class AudioAcqBufferEventArgs : AcqBufferEventArgs
        {
            public ArraySegmentEx<float> DataFloat { get; set; }
            public Agilent.SAPhysics.MMRXInputDigitizer.CompleteEventArgs Attributes { get; set; }
        }

        private readonly Agilent.SAPhysics.MMRXInputDigitizer.MMRXInputDigitizerRequest m_request;

        public AudioAcqBuffer(Agilent.SAPhysics.MMRXInputDigitizer.MMRXInputDigitizerRequest request)
        {
            m_request = request;
            m_request.Complete += OnRequestComplete;
            DetachOnDispose(() => m_request.Complete -= OnRequestComplete);
        }

        protected override PhysicsRequest Request
        {
            get { return m_request; }
        }

        private void OnRequestComplete(object sender, Agilent.SAPhysics.MMRXInputDigitizer.CompleteEventArgs e)
        {
            Deliver(new AudioAcqBufferEventArgs { DataFloat = Samples(e.Data), Attributes = e });
        }
    }
}
