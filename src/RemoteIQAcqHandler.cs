/*
 * Acquires IQ data through a remote physics engine by overriding the IQAcqHandler factory hooks:
 * it builds a RemoteRfIQAcqBuffer for the host, and resolves a host string of the form "ip" or
 * "ip:port" against the registered remote connections to get a physics request factory. The Adjust
 * methods then point the buffer at a remote IP and instrument port and register that endpoint.
 * RemoteDataProcess copies each remote result into the local float lists and turns ADC over-range
 * and physics result information into error entries and status bits. The remaining overrides pass
 * abort and configuration calls unchanged to m_AcqBuffer.
 */
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is a subclass of the IQAcqHandler class used for remote measurement
    /// </summary>
    public class RemoteIQAcqHandler : IQAcqHandler
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public RemoteIQAcqHandler() : this("localhost")
        {          
        }
        /// <summary>
        /// Field initializers run before the base constructor, so this manager is already set when
        /// base(hostName) executes; every host lookup in this class goes through it.
        /// </summary>
        private IRemoteConnectionInfoManager _remoteManager = InstrumentServiceProvider.GetService<IRemoteConnectionInfoManager>();
        /// <summary>
        /// Constructor that takes the name of a remote physics computer
        /// </summary>
        /// <param name="hostName">The name of the computer where the measurement lives</param>
        public RemoteIQAcqHandler(string hostName)
        :
        base(hostName)
        {
        }

        /// <summary>
        /// CreateConcreteRfIQAcqBuffer - Creates the DataBuffer that used for data acquisitions
        /// </summary>
        /// <param name="hostName">string - Name of remote host</param>
        /// <returns> IQAcqBuffer object</returns>
        protected override RfIQAcqBuffer CreateConcreteRfIQAcqBuffer(string hostName)
        {
            // "localhost" becomes an empty host name for the buffer, so the default constructor
            // produces a buffer with no remote host; any other name is passed through unchanged.
            RemoteRfIQAcqBuffer acqBuffer = new RemoteRfIQAcqBuffer(m_Inputs, hostName == "localhost" ? "" : hostName);
            // Attaches the handler's array-manager observer before the buffer is handed back to
            // the base class.
            acqBuffer.AddParentArrayManagerObserver(m_arrManObserver);
            return acqBuffer;
        }
        /// <summary>
        /// Linear search over the registered connections, comparing trimmed IP strings; the first
        /// match wins, and the fixed port is returned when nothing matches.
        /// </summary>
        private int GetInstrumentPort(string hostName)
        {
            for (int i = 0; i < _remoteManager.Count; i++)
            {
                if (_remoteManager[i].IP.Trim() == hostName.Trim())
                {
                    return _remoteManager[i].InstrumentPort;
                }
            }
            return 3574; // Default port for x-series IP instruments.
        }
        /// <summary>
        /// CreateConcretePhysicsRequestFactory - Overrides the IQAcqHandler.CreateConcretePhysicsRequestFactory() method
        /// </summary>
        /// <param name="hostName">The name of the host computer that has the physics engine</param>
        /// <returns> PhysicsRequestFactory obj with hostName parameter</returns>
        protected override Agilent.Physics.PhysicsRequestFactory CreateConcretePhysicsRequestFactory(string hostName)
        {
            // Resolution order: a registered connection's own factory first, then a factory built
            // on a registered IPhysicsServer service, and only then a factory built from the host
            // name.
            Agilent.Physics.PhysicsRequestFactory physicsFactory = null;
            IRemoteConnectionInfo conInfo = null;
            int index = -1;
            // Trimming first keeps stray spaces out of both the colon search and the IP lookup.
            hostName = hostName.Trim();
            if ((index = hostName.IndexOf(":")) < 0)
            {
                conInfo = _remoteManager.FindConnectionInfoByIp(hostName);
            }
            else
            {
                string ip = hostName.Substring(0, index);
                string instrumentPort = hostName.Substring(index + 1, hostName.Length - index - 1);
                conInfo = _remoteManager.FindConnectionInfoByIpAndInstrumentPort(ip, instrumentPort);
            }

            if (conInfo != null)
            {
                if (hostName.IndexOf(":") < 0)
                {
                    hostName = hostName + ":" + GetInstrumentPort(hostName).ToString();
                }
                // A matched connection supplies its own factory, which is cast to the concrete
                // PhysicsRequestFactory type.
                physicsFactory = (Agilent.Physics.PhysicsRequestFactory)conInfo.PhyReqFactory;
            }
            else
            {//otherwise, just call the legacy constructor and connect
                Agilent.Physics.IPhysicsServer physicsServer = InstrumentServiceProvider.GetService<Agilent.Physics.IPhysicsServer>();
                // With no physics server registered, the factory is built from the trimmed host
                // name, which may still include its ":port" suffix.
                if(physicsServer == null)
                    physicsFactory = new Agilent.Physics.PhysicsRequestFactory(hostName);
                else
                    physicsFactory = new Agilent.Physics.PhysicsRequestFactory(physicsServer);
            }
            return physicsFactory;
        }
        /// <summary>
        /// need update for remote dataInterface setting
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="instrumentPort"></param>
        public override void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort)
        {
            // IP and port are set before AddRemoveDataBuffer is called, because that call takes
            // the combined RemoteIpAndInstrumentPort value built from them.
            m_AcqBuffer.RemoteIPAddress = ipAddress;
            m_AcqBuffer.RemoteInstrumentPort = instrumentPort.ToString();
            m_AcqBuffer.AddRemoveDataBuffer(m_AcqBuffer.RemoteIpAndInstrumentPort, true);
        }
        /// <summary>
        /// need update for remote dataInterface setting
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="instrumentPort"></param>
        /// <param name="chassisID"></param>
        /// <param name="isGroupMaster"></param>
        public override void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort, int chassisID, bool isGroupMaster)
        {
            // This overload also sets the PXIe chassis ID and group-master flag, which exist only
            // on RemoteRfIQAcqBuffer, so the buffer is cast to that type first.
            RemoteRfIQAcqBuffer acqBuffer = m_AcqBuffer as RemoteRfIQAcqBuffer;
            acqBuffer.PXIeChassisID = chassisID;
            acqBuffer.IsGroupMaster = isGroupMaster;
            acqBuffer.RemoteIPAddress = ipAddress;
            acqBuffer.RemoteInstrumentPort = instrumentPort.ToString();
            acqBuffer.AddRemoveDataBuffer(acqBuffer.RemoteIpAndInstrumentPort, true);
        }
        /// <summary>
        /// this is to put remote data AcqBufferEventArgs.AcqDataDictionary to local dictionary
        /// </summary>
        protected override void RemoteDataProcess()
        {
            // When the remote dictionary is empty, nothing is cleared, so the lists from the
            // previous acquisition are kept.
            if (IQAcqBuffer.AcqBufferEventArgs.AcqDataDictionary.Count > 0)
            {
                DataRemoteList.Clear();
                DataFloatRemoteList.Clear();
                // The extended list is assigned the buffer's dictionary, while the float list is
                // rebuilt below with one inner array per key.
                ExDataRemoteList = IQAcqBuffer.AcqBufferEventArgs.AcqDataDictionary;
                foreach (KeyValuePair<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady> pair in IQAcqBuffer.AcqBufferEventArgs.AcqDataDictionary)
                {
                    DataFloatRemoteList.Add(pair.Key, pair.Value.AcqDataFloat.InnerArray());
                    #region adc overload checking
                    if (pair.Value.Attributes != null)
                    {
                        // Only the first over-range report is stored under 1084; later entries
                        // don't overwrite it.
                        if (pair.Value.Attributes.ADCOverRange && !ErrorsAndWarnings.ContainsKey(1084))
                        {
                            ErrorsAndWarnings[1084] = "OverLoad ADC";
                        }
                        if (pair.Value.Attributes.ResultInformation.Length > 0)
                        {
                            foreach (Agilent.Physics.PhysicsInformation info in pair.Value.Attributes.ResultInformation)
                            {
                                // An entry numbered 7 sets a single status bit, chosen by whether
                                // its text mentions CenterFrequency, and reports the whole
                                // ResultInformation array only when that bit is first added. Any
                                // other entry reports the whole array again, so an array holding
                                // three such entries is reported three times.
                                if (info.Number == 7)//kDigInhibitedAccuracyDueToFreq
                                {
                                    if (info.OptionalText.Contains("CenterFrequency"))
                                    {
                                        if (!StatusBits.Contains(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange))
                                        {
                                            StatusBits.Add(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange, "");
                                            Diagnostics.ReportPhysicsErrors(pair.Value.Attributes.ResultInformation, "RemoteIQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                                        }
                                    }
                                    else
                                    if (!StatusBits.Contains(StatusQuestionableIntegrity.MeasurementError))
                                    {
                                        StatusBits.Add(StatusQuestionableIntegrity.MeasurementError, "");
                                        Diagnostics.ReportPhysicsErrors(pair.Value.Attributes.ResultInformation, "RemoteIQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                                    }
                                }
                                else
                                    Diagnostics.ReportPhysicsErrors(pair.Value.Attributes.ResultInformation, "RemoteIQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                            }

                        }
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// This and the configuration overrides below forward their arguments straight to
        /// m_AcqBuffer, so their behaviour depends on the buffer that CreateConcreteRfIQAcqBuffer
        /// created.
        /// </summary>
        public override void AbortState(bool doAbort = true)
        {
            m_AcqBuffer.AbortState(doAbort);
        }

        /// <summary>
        /// A null dictionary, the default, is passed to the buffer as is.
        /// </summary>
        public override void ConfigLocalSpecificParameters(Dictionary<string, object> dic = null)
        {
            m_AcqBuffer.ConfigLocalSpecificParameters(dic);
        }
        public override void ConfigLocalSyncRoute(Agilent.Physics.SyncConfig sc)
        {
            m_AcqBuffer.ConfigLocalSyncRoute(sc);
        }
        /// <summary>
        /// The remote-list and sync-route settings are also left entirely to the buffer.
        /// </summary>
        public override void ConfigLocalRemoteList(string ipAddr)
        {
            m_AcqBuffer.ConfigLocalRemoteList(ipAddr);
        }
        public override void ConfigRemoteSpecificParameters(Dictionary<string, object> dic = null)
        {
            m_AcqBuffer.ConfigRemoteSpecificParameters(dic);
        }
        public override void ConfigGroupSystemRemoteList(string ipAddr)
        {
            m_AcqBuffer.ConfigGroupSystemRemoteList(ipAddr);
        }
        public override void ConfigMaster2SpecificParameters(Dictionary<string, object> dic = null)
        {
            m_AcqBuffer.ConfigMaster2SpecificParameters(dic);
        }

    }
}
