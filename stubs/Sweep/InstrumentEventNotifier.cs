// Stand-in for the analyzer platform's physics record/playback notifier (Agilent.SA.InstInterfaces
// IInstrumentEventNotifier): the stand-in analyzer neither records nor plays back physics requests.
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Physics;

namespace Agilent.SA.InstInterfaces
{
    public interface IInstrumentEventNotifier
    {
        /// <summary>Raised when a played-back physics request completes.</summary>
        event EventHandler<PhysicsCompleteEventArgs> SendPhysicsComplete;

        bool IsRecording { get; }
        bool IsPlayback { get; }

        /// <summary>Raw trace of the request being played back.</summary>
        double[] CurrentRawData1 { get; }

        void SendPhysicsInformation(string category, Dictionary<string, object> summary, PhysicsState state, byte[] frame, double[] data);

        void PhysicsProcessRequest(Guid requestId);

        T CreatePhysicsCompleteArgs<T>(Hashtable resultArgs) where T : new();
    }

    /// <summary>A notifier that is never recording or playing back.</summary>
    public class InstrumentEventNotifier : IInstrumentEventNotifier
    {
        public event EventHandler<PhysicsCompleteEventArgs> SendPhysicsComplete;

        public bool IsRecording
        {
            get { return false; }
        }

        public bool IsPlayback
        {
            get { return false; }
        }

        public double[] CurrentRawData1 { get; private set; } = new double[0];

        public void SendPhysicsInformation(string category, Dictionary<string, object> summary, PhysicsState state, byte[] frame, double[] data)
        {
            if (data != null)
            {
                CurrentRawData1 = (double[])data.Clone();
            }
        }

        /// <summary>Nothing is played back: completes the request at once with no results.</summary>
        public void PhysicsProcessRequest(Guid requestId)
        {
            EventHandler<PhysicsCompleteEventArgs> handler = SendPhysicsComplete;
            if (handler != null)
            {
                handler(this, new PhysicsCompleteEventArgs { ID = requestId });
            }
        }

        public T CreatePhysicsCompleteArgs<T>(Hashtable resultArgs) where T : new()
        {
            return new T();
        }
    }
}
