// Stand-in for the analyzer's remote instrument registry (Agilent.SA.Types.IRemoteConnectionInfoManager): the
// connections of a multi-instrument setup. The stand-in device is a single local instrument: the registered
// registry is empty unless a caller adds connections or registers another.
using System;
using System.Collections.Generic;

namespace Agilent.SA.Types
{
    public interface IRemoteConnectionInfo
    {
        string IP { get; }
        int InstrumentPort { get; }
        string IpAndInstrumentPort { get; }
        bool Selected { get; }
        bool IsGroupMaster { get; }
        bool IsGroupSlave { get; }
        int PXIeChassisID { get; }
        int PXIeModuleID { get; }
        object PhyReqFactory { get; }
    }

    public interface IRemoteConnectionInfoManager
    {
        event EventHandler RemoteChangesEventHandler;
        int Count { get; }
        IRemoteConnectionInfo this[int index] { get; }
        int FindRemoteIndexByChanNum(int channel);
        IRemoteConnectionInfo FindConnectionInfoByIp(string ip);
        IRemoteConnectionInfo FindConnectionInfoByIpAndInstrumentPort(string ip, string instrumentPort);
    }

    /// <summary>One remote instrument.</summary>
    public class RemoteConnectionInfo : IRemoteConnectionInfo
    {
        public string IP { get; set; } = string.Empty;
        public int InstrumentPort { get; set; } = 3574;
        public string IpAndInstrumentPort { get { return IP + ":" + InstrumentPort; } }
        public bool Selected { get; set; }
        public bool IsGroupMaster { get; set; }
        public bool IsGroupSlave { get; set; }
        public int PXIeChassisID { get; set; }
        public int PXIeModuleID { get; set; }
        public int Channel { get; set; }
        public object PhyReqFactory { get; set; }
    }

    /// <summary>A list of remote instruments; channel numbers and addresses are looked up in it.</summary>
    public class RemoteConnectionInfoManager : IRemoteConnectionInfoManager
    {
        private readonly List<RemoteConnectionInfo> m_connections = new List<RemoteConnectionInfo>();

        public event EventHandler RemoteChangesEventHandler;

        public int Count { get { return m_connections.Count; } }

        public IRemoteConnectionInfo this[int index] { get { return m_connections[index]; } }

        public void Add(RemoteConnectionInfo info)
        {
            m_connections.Add(info);
            RemoteChangesEventHandler?.Invoke(this, EventArgs.Empty);
        }

        public int FindRemoteIndexByChanNum(int channel)
        {
            return m_connections.FindIndex(c => c.Channel == channel);
        }

        public IRemoteConnectionInfo FindConnectionInfoByIp(string ip)
        {
            return m_connections.Find(c => c.IP.Trim() == (ip ?? string.Empty).Trim());
        }

        public IRemoteConnectionInfo FindConnectionInfoByIpAndInstrumentPort(string ip, string instrumentPort)
        {
            return m_connections.Find(c => c.IP.Trim() == (ip ?? string.Empty).Trim() && c.InstrumentPort.ToString() == (instrumentPort ?? string.Empty).Trim());
        }
    }
}
