/*
 * Hands out a single process-wide MacFactory. Create() builds it lazily, while Create(mode, host,
 * port) either publishes the local factory over .NET Remoting on a TCP channel or returns a proxy
 * to a factory at a remote tcp URI. The static constructor registers Reset with
 * StaticResetHandler, so an instrument reset is forwarded to the cached factory.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    public class MacMetaFactory
    {
        /// <summary>
        /// Shared by both Create overloads; once either sets it, "local" mode returns it as is and
        /// registers no channel.
        /// </summary>
        static MacFactory macLocalFactory = null;

        static MacMetaFactory()
        {
            // set up handler for instrument resets
            StaticResetHandler.Register(typeof(MacMetaFactory), new StaticResetDelegate(MacMetaFactory.Reset));
        }

        public static MacFactory Create()
        {
            if (macLocalFactory == null)
            {
                macLocalFactory = new MacFactory();
            }
            return macLocalFactory;
        }

        public static MacFactory Create(string mode, string host, string port)
        {
            if (mode.Equals("local"))
            {
                // Only create one local factory
                if (macLocalFactory != null)
                    return macLocalFactory;

                // The channel is registered before the factory is marshaled; int.Parse throws
                // FormatException if the port text is not numeric.
                RegisterTcpChannel(int.Parse(port));
            
                Type t = typeof(MacFactory);
                macLocalFactory = (MacFactory)Activator.CreateInstance(t);
                WellKnownServiceTypeEntry wkt = new WellKnownServiceTypeEntry(t, "MacFactory", WellKnownObjectMode.Singleton);
                ObjRef objRef = System.Runtime.Remoting.RemotingServices.Marshal(macLocalFactory, "MacFactory");
                return macLocalFactory;
            }
            else
            {
                MacFactory remoteMacFactory = null;
                string uri = @"tcp://localhost:8000/" + typeof(MacFactory).Name;
                // See what we need to replace
                if (host != "localhost")
                    uri = uri.Replace("localhost", host);
                if (port != "8000")
                    uri = uri.Replace("8000", port);
                // Port 0 lets the system pick a port for this client-side channel.
                RegisterTcpChannel(0);
                remoteMacFactory = (MacFactory)Activator.GetObject(typeof(MacFactory), uri);
                return remoteMacFactory;
            }
        }

        private static void RegisterTcpChannel(int port)
        {
            Hashtable ht = new Hashtable();
            ht["port"] = port;
            ht["typeFilterLevel"] = "Full";
            ht["name"] = "";

            int tryCount = 0;
            bool isSucceeded = false;
            Exception ex = null;
            // There are at most five attempts; after any failure the port becomes 0, so later
            // attempts take a free port instead of the requested one.
            while (!isSucceeded && tryCount++ < 5)
            {
                try
                {
                    System.Runtime.Remoting.Channels.Tcp.TcpChannel tcpChannel =
                        new System.Runtime.Remoting.Channels.Tcp.TcpChannel(ht,
                        new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider(),
                        new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider { TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full });

                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(tcpChannel, false);
                    isSucceeded = true;
                }
                catch (Exception e)
                {
                    ex = e;
                    ht["port"] = 0; // Let the system to chose port number.
                }
            }
            // Only the last exception is rethrown, and only when every attempt failed.
            if (!isSucceeded && ex != null)
            {
                throw ex;
            }
        }

        private static void Reset()
        {
            // Does nothing until a factory has been created.
            if ( macLocalFactory != null )
                macLocalFactory.Reset();
        }
    }
}
