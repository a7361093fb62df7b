// Stand-in for the analyzer's service registry (Agilent.SA.InstInterfaces.InstrumentServiceProvider): services are
// registered by type; the physics status provider, the VSA engine, the system data, the event notifier, the request factories and an empty remote instrument registry are always there, other services are absent unless registered.
using System;
using System.Collections.Generic;
using Agilent.Physics;

namespace Agilent.SA.InstInterfaces
{
    public interface IPhysicsRequestFactories
    {
        PhysicsRequestFactory SAPhysicsRequestFactory { get; }
        /// <summary>Host name of the physics server.</summary>
        string HostName { get; }
    }

    /// <summary>The request factories of the stand-in instrument, on this machine.</summary>
    public class PhysicsRequestFactories : IPhysicsRequestFactories
    {
        private readonly PhysicsRequestFactory m_factory = new PhysicsRequestFactory("localhost");

        public PhysicsRequestFactory SAPhysicsRequestFactory { get { return m_factory; } }
        public string HostName { get { return m_factory.HostName; } }
    }

    public static class InstrumentServiceProvider
    {
        private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>
        {
            { typeof(IPhysicsStatusProvider), new PhysicsStatusProvider() },
            { typeof(IBebopServer), new Bebop.ManagedBebopServer() },
            { typeof(ISystemDataService), new SystemDataService() },
            { typeof(IInstrumentEventNotifier), new InstrumentEventNotifier() },
            { typeof(IPhysicsRequestFactories), new PhysicsRequestFactories() },
            { typeof(ISystemApplication), new SystemApplication() },
            { typeof(IMessageService), new MessageService() },
            // The registry of remote instruments: empty, the stand-in device being one local instrument.
            { typeof(Agilent.SA.Types.IRemoteConnectionInfoManager), new Agilent.SA.Types.RemoteConnectionInfoManager() },
        };

        public static void RegisterService<T>(T service) where T : class
        {
            lock (s_services)
            {
                if (service == null)
                {
                    s_services.Remove(typeof(T));
                }
                else
                {
                    s_services[typeof(T)] = service;
                }
            }
        }

        public static T GetService<T>() where T : class
        {
            lock (s_services)
            {
                object service;
                return s_services.TryGetValue(typeof(T), out service) ? (T)service : null;
            }
        }

        public static T SafeGetService<T>() where T : class
        {
            return GetService<T>();
        }
    }
}
