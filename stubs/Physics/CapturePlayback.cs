// Stand-in for the analyzer's capture memory, data marshalling and capture playback requests
// (Agilent.SAPhysics.DataMarshalling, Agilent.SAPhysics.CapturePlayback): captures made by the stand-in requests are
// kept in memory by capture ID, and a playback copies them into the client's buffers.
using System;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.Physics;

namespace Agilent.Physics
{
    /// <summary>Captured IQ (interleaved I,Q volts) by capture ID, with the sample interval of each capture.</summary>
    public static class CaptureStore
    {
        private static readonly Dictionary<Guid, float[]> s_captures = new Dictionary<Guid, float[]>();
        private static readonly Dictionary<Guid, double> s_intervals = new Dictionary<Guid, double>();

        public static void Store(Guid id, float[] iq, double sampleInterval)
        {
            lock (s_captures)
            {
                s_captures[id] = iq ?? new float[0];
                s_intervals[id] = sampleInterval;
            }
        }

        public static float[] Get(Guid id)
        {
            lock (s_captures)
            {
                float[] iq;
                return s_captures.TryGetValue(id, out iq) ? iq : null;
            }
        }

        public static void Remove(Guid id)
        {
            lock (s_captures)
            {
                s_captures.Remove(id);
                s_intervals.Remove(id);
            }
        }

        public static void Clear()
        {
            lock (s_captures)
            {
                s_captures.Clear();
                s_intervals.Clear();
            }
        }
    }
}

namespace Agilent.SAPhysics.DataMarshalling
{
    public enum BlockPackingType
    {
        Block = 0,
        Interleaved = 1
    }

    public enum BlocksPerCaptureInputChannel
    {
        OneOutput = 0,
        TwoOutputs = 1,
        TwoOutputsSumOfTwo = 2
    }

    public delegate void DataConsumedEventHandler(object sender, object args);

    public class DataConsumedEventArgs : EventArgs
    {
        public bool AdcOverrange { get; set; }
        public int LatestAcqAvailable { get; set; }
    }

    public static class EventShim
    {
        public static DataConsumedEventHandler Create(DataConsumedEventHandler handler)
        {
            return handler;
        }
    }

    /// <summary>
    /// A client's buffer for capture data: Length points from capture point OffsetIndex are written from buffer point
    /// ClientOffset on (points are I,Q pairs in a float buffer). A SegmentedCaptureTagBuffer[] buffer receives segment tags.
    /// </summary>
    public class ClientSideBuffer
    {
        public ClientSideBuffer(object buffer, long length, long offsetIndex, long clientOffset, int packing, int traceIndex, Guid captureID)
        {
            Buffer = buffer;
            Length = length;
            OffsetIndex = offsetIndex;
            ClientOffset = clientOffset;
            Packing = packing;
            TraceIndex = traceIndex;
            CaptureID = captureID;
        }

        public ClientSideBuffer(object buffer, long length, long offsetIndex, long clientOffset, BlockPackingType packing,
            BlocksPerCaptureInputChannel channels, Guid captureID)
            : this(buffer, length, offsetIndex, clientOffset, (int)packing, (int)channels, captureID)
        {
        }

        public object Buffer { get; private set; }
        public long Length { get; private set; }
        public long OffsetIndex { get; private set; }
        public long ClientOffset { get; private set; }
        public int Packing { get; private set; }
        public int TraceIndex { get; private set; }
        public Guid CaptureID { get; private set; }

        /// <summary>Writes the capture into the buffer; false when the buffer cannot take it.</summary>
        public bool Fill(float[] iq)
        {
            var tags = Buffer as Agilent.SAPhysics.IQPairs.SegmentedCaptureTagBuffer[];
            if (tags != null)
            {
                for (int i = 0; i < tags.Length; i++)
                {
                    tags[i] = new Agilent.SAPhysics.IQPairs.SegmentedCaptureTagBuffer { StartSample = 0, EndSample = iq.Length / 2 - 1 };
                }
                return true;
            }
            var floats = Buffer as ArraySegmentEx<float>;
            if (floats == null)
            {
                return false;
            }
            long points = iq.Length / 2;
            long count = Math.Min(Length > 0 ? Length : points, Math.Max(0, points - OffsetIndex));
            count = Math.Min(count, Math.Max(0, floats.Length / 2 - ClientOffset));
            for (long i = 0; i < count * 2; i++)
            {
                floats[(int)(ClientOffset * 2 + i)] = iq[OffsetIndex * 2 + i];
            }
            return true;
        }
    }

    /// <summary>The client buffers of a request; DataConsumed is raised when the request has filled them.</summary>
    public class DataMarshallingObject
    {
        private readonly List<ClientSideBuffer> m_buffers = new List<ClientSideBuffer>();

        public event DataConsumedEventHandler DataConsumed;

        public List<ClientSideBuffer> ClientBuffers
        {
            get { return m_buffers; }
        }

        public void AddBuffer(ClientSideBuffer buffer)
        {
            lock (m_buffers)
            {
                m_buffers.Add(buffer);
            }
        }

        public void ClearBuffers()
        {
            lock (m_buffers)
            {
                m_buffers.Clear();
            }
        }

        /// <summary>Fills the buffers of this capture (or all buffers when defaultId matches) from the capture store.</summary>
        public bool FillFromStore(Guid defaultId)
        {
            bool ok = true;
            lock (m_buffers)
            {
                foreach (ClientSideBuffer b in m_buffers)
                {
                    Guid id = b.CaptureID != Guid.Empty ? b.CaptureID : defaultId;
                    float[] iq = CaptureStore.Get(id);
                    ok &= iq != null && b.Fill(iq);
                }
            }
            return ok;
        }

        /// <summary>Fills the buffers waiting for this capture and raises DataConsumed.</summary>
        public void Consume(Guid id, float[] iq, int acquisitionIndex, bool adcOverrange)
        {
            lock (m_buffers)
            {
                foreach (ClientSideBuffer b in m_buffers)
                {
                    if (b.CaptureID == id)
                    {
                        b.Fill(iq);
                    }
                }
            }
            DataConsumed?.Invoke(this, new DataConsumedEventArgs { AdcOverrange = adcOverrange, LatestAcqAvailable = acquisitionIndex });
        }
    }
}

namespace Agilent.SAPhysics.IQPairs
{
    /// <summary>One segment of a segmented capture: first and last sample and the trigger time.</summary>
    public class SegmentedCaptureTagBuffer
    {
        public int StartSample { get; set; }
        public int EndSample { get; set; }
        public long TriggerTime { get; set; }
    }
}

namespace Agilent.SAPhysics.CapturePlayback
{
    using Agilent.SAPhysics.DataMarshalling;

    public delegate void CompleteEventHandler(object sender, object args);

    public static class EventShim
    {
        public static CompleteEventHandler Create(CompleteEventHandler handler)
        {
            return handler;
        }
    }

    /// <summary>A capture known to the playback: its ID and points (entry 2 is the number of segments).</summary>
    public class CaptureInfo
    {
        public Guid CaptureID { get; set; }
        public int[] AcquisitionPoints { get; set; } = new int[3];
    }

    public class CompleteEventArgs : PhysicsResultEventArgs
    {
        public bool SuccessfulOperation { get; set; }
        public bool ADCOverRange { get; set; }
        public DataMarshallingObject DataMarshallingObject { get; set; }
        public List<CaptureInfo> CapturesFound { get; set; } = new List<CaptureInfo>();
    }

    /// <summary>Plays back, measures or cleans up captures kept by the stand-in device.</summary>
    public class CapturePlaybackRequest : PhysicsRequest
    {
        private DataMarshallingObject m_marshalling = new DataMarshallingObject();

        public event CompleteEventHandler Complete;

        public OperationEnum Operation { get; set; } = OperationEnum.ReturnSamples;
        public DataFormatEnum DataFormat { get; set; }
        public Guid CaptureID { get; set; }

        public DataMarshallingObject DataMarshallingObject
        {
            get { return m_marshalling; }
            set { m_marshalling = value ?? new DataMarshallingObject(); }
        }

        protected override void Run()
        {
            var args = new CompleteEventArgs { DataMarshallingObject = m_marshalling };
            switch (Operation)
            {
                case OperationEnum.CleanupCaptures:
                    CaptureStore.Remove(CaptureID);
                    args.SuccessfulOperation = true;
                    break;
                case OperationEnum.Clear:
                    CaptureStore.Clear();
                    args.SuccessfulOperation = true;
                    break;
                case OperationEnum.Measure:
                    float[] iq = CaptureStore.Get(CaptureID);
                    if (iq != null)
                    {
                        args.CapturesFound.Add(new CaptureInfo { CaptureID = CaptureID, AcquisitionPoints = new[] { iq.Length / 2, 0, 1 } });
                    }
                    args.SuccessfulOperation = iq != null;
                    break;
                case OperationEnum.Abort:
                case OperationEnum.Storage:
                    args.SuccessfulOperation = true;
                    break;
                default:
                    args.SuccessfulOperation = m_marshalling.FillFromStore(CaptureID);
                    break;
            }
            if (!args.SuccessfulOperation)
            {
                args.ResultInformation = new[] { new PhysicsInformation(PhysicsInformation.DataError, "Capture not found", CaptureID.ToString()) };
            }
            Complete?.Invoke(this, args);
        }
    }
}
