/*
 * Keeps a shared, static set of remote acquisition handlers, one for each selected remote
 * connection entry, and drives them from a local handler. ConfigRemoteRfAndBbIQAcqHandlers adds
 * and removes handlers so the static list and the dictionary keyed by IpAndInstrumentPort follow
 * the remote manager's selection. When RemoteInSync is set, Execute on the local handler copies
 * its settings to every remote handler, aborts them, and waits until each reports AcqAborted. It
 * then executes the non-master handlers and runs the group master last, before its own base
 * Execute. Remote handlers (IsRemoteHandler true) skip this fan-out and forward most calls to
 * their RF handler.
 */
#define DEBUG
#define TRACE

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using Agilent.SA.Utils;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Types;
using Agilent.SA.BackusDsp;
using Agilent.SA.MAC;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument;
using Agilent.Physics;
using Agilent.SA.PlatformDatabase;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Each instance wraps the RF and baseband handlers built by CreateConcreteAcqHandler, and most
    /// configuration and abort calls forward to the RF one.
    /// </summary>
    public class RemoteRfAndBbIQAcqHandler : RfAndBbIQAcqHandler
    {
        private const int INVALID_CHASSIS_ID = -1;
        private const int CHASSIS1_ID = 0;	// should match HardwareModules.Chassis1
        private const int CHASSIS2_ID = 1;	// should match HardwareModules.Chassis2

        /// <summary>
        /// Public and static, so a constructor running while SyncPXIeSupported is true switches
        /// every instance to the hardware-abort path in Execute.
        /// </summary>
        public static bool _doHWAbort = false;
        /// <summary>
        /// When true, Abort on the local handler does not fan out to the remote handlers and goes
        /// straight to the base abort.
        /// </summary>
        public static bool _abnormalAbort= false;

        // Used to aggregate RFacq data with BbIQ acq data.
        private static List<RemoteRfAndBbIQAcqHandler> _listRemoteRfAndBbIQAcqHandler = new List<RemoteRfAndBbIQAcqHandler>();
        public static List<RemoteRfAndBbIQAcqHandler> RemoteRfAndBbIQAcqHandlerList
        {
            get { return _listRemoteRfAndBbIQAcqHandler; }
        }

        /// <summary>
        /// Maps IpAndInstrumentPort to its handler and is kept in step with the list: both gain an
        /// entry in ConfigRemoteRfAndBbIQAcqHandlers, both lose it in
        /// RemoveRemoteRfAndBbIQAcqHandler, and both are cleared in the remote-change handler.
        /// </summary>
        private static Dictionary<string, RemoteRfAndBbIQAcqHandler> _dicRemoteIpAddressForRemoteAcqHandler = new Dictionary<string, RemoteRfAndBbIQAcqHandler>();
        public static Dictionary<string, RemoteRfAndBbIQAcqHandler> RemoteIPAndHandlersDictionary
        {
            get { return _dicRemoteIpAddressForRemoteAcqHandler; }
        }

        /// <summary>
        /// An instance indexer that reads the static list, so any instance returns the same handler
        /// for the same index.
        /// </summary>
        public RemoteRfAndBbIQAcqHandler this[int index]
        {
            get
            {
                AssertUtil.DebugAssert("RfAndBbIQAcqHandler", _listRemoteRfAndBbIQAcqHandler != null);
                AssertUtil.DebugAssert("RfAndBbIQAcqHandler", _listRemoteRfAndBbIQAcqHandler.Count > 0);

                // Out-of-range indexes throw with the current count in the message; with one
                // entry, index 1 gives "RemoteRfAndBbIQAcqHandlerList has only 1 item."
                if (index < 0 || index >= _listRemoteRfAndBbIQAcqHandler.Count)
                {
                    throw new IndexOutOfRangeException("RemoteRfAndBbIQAcqHandlerList has only " + _listRemoteRfAndBbIQAcqHandler.Count + (_listRemoteRfAndBbIQAcqHandler.Count == 1 ? " item." : " items."));
                }

                return _listRemoteRfAndBbIQAcqHandler[index];
            }
        }
        
        /// <summary>
        /// Chains to the host-name constructor with "localhost" and its default isRemote of false,
        /// so the instance is local and subscribes to remote-change events.
        /// </summary>
        public RemoteRfAndBbIQAcqHandler(bool isRemote = false)
            : this("localhost")
        {
        }

        // This is needed to possibly cleanup _listRemoteRfAndBbIQAcqHandler 
        // if remote instruments are no longer selected.
        IRemoteConnectionInfoManager _remoteManager = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<IRemoteConnectionInfoManager>();

        // This needed for remote syncronization, it stores parameter name (key) and it value (value);
        private Dictionary<string, object> _dicSpecificPars = new Dictionary<string, object>();

        /// <summary>
        /// Starts true, so a handler that was never aborted already counts as finished in
        /// CheckRemoteIsAcqAborted; Execute and Abort set it to false before an abort, and
        /// OnAcqAborted sets it back to true.
        /// </summary>
        bool _acqAborted = true;

        public RemoteRfAndBbIQAcqHandler(string hostName, bool isRemote = false)
            : base(hostName)
        {
            // Only sets the static flag and never clears it.
            if(IoUtils.SyncPXIeSupported)
             _doHWAbort = true;

            IsRemoteHandler = isRemote;

            // Only local handlers subscribe; the remote handlers created with isRemote true never
            // react to selection changes themselves.
            if (isRemote == false)
            {
                _remoteManager.RemoteChangesEventHandler += new EventHandler(RemoteManager_RemoteChangesEventHandler);
            }
        }

        /// <summary>
        /// Returns as soon as any remote entry is selected. Only when none is selected are all
        /// remote handlers disposed and the shared collections emptied.
        /// </summary>
        void RemoteManager_RemoteChangesEventHandler(object sender, EventArgs e)
        {
            for (int i = 0; i < _remoteManager.Count; i++)
            {
                if (_remoteManager[i].Selected)
                {
                    return;
                }            
            }

            foreach (RemoteRfAndBbIQAcqHandler item in _listRemoteRfAndBbIQAcqHandler)
            {
                // Exceptions from one Dispose are swallowed so the remaining handlers are still
                // disposed and the collections still get cleared.
                try
                {
                    item.Dispose();
                }
                catch (Exception)
                {
                }
            }

            // Clearing after the loop, not inside it, avoids changing the List while foreach walks
            // it, which would throw InvalidOperationException.
            _listRemoteRfAndBbIQAcqHandler.Clear();
            _dicRemoteIpAddressForRemoteAcqHandler.Clear();
        }

        /// <summary>
        /// Builds a new RF handler unless the current one is already a RemoteIQAcqHandler, and a
        /// baseband handler when none exists. Each new handler is registered with the shared
        /// array-manager observer.
        /// </summary>
        protected override void CreateConcreteAcqHandler(string hostName)
        {
            if (m_RfAcqHandler == null || !(m_RfAcqHandler is RemoteIQAcqHandler))
            {
                m_RfAcqHandler = new RemoteIQAcqHandler(hostName);
                m_RfAcqHandler.AddParentArrayManagerObserver(_arrayMgrObserver);
            }

            if (m_BbAcqHandler == null || m_BbAcqHandler == null)
            {
                m_BbAcqHandler = new BBIQAcqHandler(hostName);
                m_BbAcqHandler.AddParentArrayManagerObserver(_arrayMgrObserver);
            }
        }

        // Wrapper - Attach or detach TimeoutEventHandler eh to all RemoteRfAndBbIQAcqHandlers.
        public void AttachRemoteTimeoutEventHandler(EventHandler eh, bool add = true)
        {
            // A remote handler attaches to its own RF handler. The local one recurses into each
            // listed handler, and the handlers that ConfigRemoteRfAndBbIQAcqHandlers creates are
            // remote, so the recursion stops one level down. The local RF handler itself is not
            // attached.
            if (IsRemoteHandler)
            {
                m_RfAcqHandler.AttachRemoteTimeoutEventHandler(eh, add);
            }
            else
            {
                foreach (RemoteRfAndBbIQAcqHandler item in RemoteRfAndBbIQAcqHandlerList)
                {
                    item.AttachRemoteTimeoutEventHandler(eh, add);
                }
            }   
        }

        /// <summary>
        /// Unknown keys are ignored. A known key is removed from both collections, but the handler
        /// is not disposed here, unlike in the remote-change handler.
        /// </summary>
        public void RemoveRemoteRfAndBbIQAcqHandler(string ipAndInstrumentPort)
        {
            if (_dicRemoteIpAddressForRemoteAcqHandler.ContainsKey(ipAndInstrumentPort) == false)
            {
                return;
            }

            RemoteRfAndBbIQAcqHandler handler = _dicRemoteIpAddressForRemoteAcqHandler[ipAndInstrumentPort];
            _dicRemoteIpAddressForRemoteAcqHandler.Remove(ipAndInstrumentPort);
            _listRemoteRfAndBbIQAcqHandler.Remove(handler);
        }

        // Gets the IP address for the current instance of a RemoteRfAndBbIQAcqHandler
        // or "" if it does not have one. (This would be an error).
        public string GetCurrentInstanceIPAddress(RemoteRfAndBbIQAcqHandler handler)
        {
            // Reverse lookup by a linear scan of the dictionary, comparing references; it returns
            // the first key whose value is this exact handler.
            foreach (var keyValuePair in _dicRemoteIpAddressForRemoteAcqHandler)
            {
                if (handler == keyValuePair.Value)
                {
                    return keyValuePair.Key;
                }
            }

            return "";
        }

        // Gets the remote manager index whose IpAndInstrumentPort matches the handler's key, or -1.
        private int GetRemoteManagerIndex(RemoteRfAndBbIQAcqHandler handler)
        {
            // Maps the handler to its key, then scans the remote manager in order and returns the
            // first entry whose IpAndInstrumentPort equals it.
            string key = GetCurrentInstanceIPAddress(handler);
            for (int i = 0; i < _remoteManager.Count; i++)
            {
                if (_remoteManager[i].IpAndInstrumentPort == key)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Called once for each newly created handler in ConfigRemoteRfAndBbIQAcqHandlers, passing
        /// on that remote entry's address, port, chassis and master flag.
        /// </summary>
        private void AdjustRemoteAcqDataBufferAndIPAddress(string ipAddress, int instrumentPort, int chassisID,bool isGroupMaster)
        {
            m_RfAcqHandler.AdjustRemoteAcqDataBufferAndIPAddress(ipAddress, instrumentPort, chassisID, isGroupMaster);
        }

        /// <summary>
        /// Copies this handler's variable values onto the remote handlers. A null strParName copies
        /// the fixed set below, and any other name copies only that variable. An intIndex of -1
        /// targets every handler; any other value targets only the handler at that list position.
        /// The asserts are debug checks and do not stop a bad index in release builds.
        /// </summary>
        public void CopyMasterParametersToSlave(string strParName = null, int intIndex = -1)
        {
            AssertUtil.DebugAssert("RfAndBbIQAcqHandler", _listRemoteRfAndBbIQAcqHandler != null);
            AssertUtil.DebugAssert("RfAndBbIQAcqHandler", intIndex >= -1);
            AssertUtil.DebugAssert("RfAndBbIQAcqHandler", intIndex < _listRemoteRfAndBbIQAcqHandler.Count);

            if (strParName != null)
            {
                AssertUtil.DebugAssert("RfAndBbIQAcqHandler", strParName.Trim().Length > 0);
            }

            if (strParName != null)
            {
                // Trimming lets a name such as " IFBW " find the "IFBW" variable.
                strParName = strParName.Trim();
            }
            // With no remote handlers there is nothing to copy.
            if (_listRemoteRfAndBbIQAcqHandler.Count < 1)
            {
                return;
            }

            // Counts list positions alongside the foreach so that intIndex can pick a single
            // handler.
            int indexCounter = 0;
            foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
            {
                if (intIndex == -1 || intIndex == indexCounter)
                {

                    if (strParName != null)
                    {
                        handler.Variables[strParName].Value = Variables[strParName].Value;
                    }
                    else
                    {
                        handler.Variables["DataSourceLocation"].Value         = Variables["DataSourceLocation"].Value;
                        handler.Variables["DataSourceLocationType"].Value     = Variables["DataSourceLocationType"].Value;
                        handler.Variables["DataSourceSimulationType"].Value   = Variables["DataSourceSimulationType"].Value;
                        handler.Variables["ResourceLock"].Value               = Variables["ResourceLock"].Value;
                        // The casts unbox, so both values must be boxed doubles. If
                        // RFCenterFrequency equals Segment2Frequency, every handler gets
                        // RFCenterFrequency. Otherwise the choice depends on the list count: with
                        // 3 handlers, the one whose module ID is 1 keeps the RF center and the
                        // others get Segment2; with 1 handler, it gets Segment2; with 7, chassis 0
                        // keeps the RF center and the rest get Segment2; any other count gets the
                        // RF center. Example: RF center 1 GHz, Segment2 2 GHz, 7 handlers: a
                        // handler on chassis 0 gets 1 GHz and one on chassis 1 gets 2 GHz.
                        if (((double)Variables["RFCenterFrequency"].Value) != (double)Variables["Segment2Frequency"].Value)
                        {
                            if (_listRemoteRfAndBbIQAcqHandler.Count == 3)
                            {
                                // The remote manager entry is the one whose IpAndInstrumentPort
                                // matches this handler's key.
                                if (_remoteManager[GetRemoteManagerIndex(handler)].PXIeModuleID == 1)
                                {
                                    handler.Variables["RFCenterFrequency"].Value = Variables["RFCenterFrequency"].Value;
                                }
                                else
                                {
                                    handler.Variables["RFCenterFrequency"].Value = Variables["Segment2Frequency"].Value;
                                }
                            }
                            else if (_listRemoteRfAndBbIQAcqHandler.Count == 1)
                            {
                                handler.Variables["RFCenterFrequency"].Value = Variables["Segment2Frequency"].Value;
                            }
                            else if (_listRemoteRfAndBbIQAcqHandler.Count == 7)
                            {
                                if (_remoteManager[GetRemoteManagerIndex(handler)].PXIeChassisID == CHASSIS1_ID)
                                {
                                    handler.Variables["RFCenterFrequency"].Value = Variables["RFCenterFrequency"].Value;
                                }
                                else
                                {
                                    handler.Variables["RFCenterFrequency"].Value = Variables["Segment2Frequency"].Value;
                                }
                            }
                            else
                            {
                                handler.Variables["RFCenterFrequency"].Value = Variables["RFCenterFrequency"].Value;
                            }
                        }
                        else
                        {
                            handler.Variables["RFCenterFrequency"].Value = Variables["RFCenterFrequency"].Value;
                        }
                        handler.Variables["FrontEndGain"].Value               = Variables["FrontEndGain"].Value;
                        handler.Variables["FrontEndGainMode"].Value           = Variables["FrontEndGainMode"].Value;
                        handler.Variables["RFInputPowerRange"].Value          = Variables["RFInputPowerRange"].Value;
                        handler.Variables["MechAttenuation"].Value            = Variables["MechAttenuation"].Value;
                        handler.Variables["MechAttenBypass"].Value            = Variables["MechAttenBypass"].Value;
                        handler.Variables["SecondInputAttenuation"].Value     = Variables["SecondInputAttenuation"].Value;
                        handler.Variables["LowBandSwitchBypass"].Value        = Variables["LowBandSwitchBypass"].Value;
                        handler.Variables["ElecAttBypass"].Value              = Variables["ElecAttBypass"].Value;
                        handler.Variables["ElecAttenuation"].Value            = Variables["ElecAttenuation"].Value;
                        handler.Variables["ExternalAtten"].Value              = Variables["ExternalAtten"].Value;
                        // Copied as a property rather than through the Variables collection.
                        handler.AmpcorIDs                                     = AmpcorIDs;
                        handler.Variables["UsePreSelector"].Value             = Variables["UsePreSelector"].Value;
                        handler.Variables["PreSelectorOffset"].Value          = Variables["PreSelectorOffset"].Value;
                        handler.Variables["PreAmpMode"].Value                 = Variables["PreAmpMode"].Value;
                        handler.Variables["HWAccListIqConfig"].Value          = Variables["HWAccListIqConfig"].Value;
                        handler.Variables["GateRecoveryMode"].Value           = Variables["GateRecoveryMode"].Value;
                        handler.Variables["GateMethod"].Value                 = Variables["GateMethod"].Value;
                        handler.Variables["GateLevel"].Value                  = Variables["GateLevel"].Value;
                        handler.Variables["GateControl"].Value                = Variables["GateControl"].Value;
                        handler.Variables["GatePolarity"].Value               = Variables["GatePolarity"].Value;
                        handler.Variables["GateDelay"].Value                  = Variables["GateDelay"].Value;
                        handler.Variables["IFTypeAuto"].Value                 = Variables["IFTypeAuto"].Value;
                        handler.Variables["IFPathSelectionScheme"].Value      = Variables["IFPathSelectionScheme"].Value;
                        handler.Variables["IFBW"].Value                       = Variables["IFBW"].Value;
                        handler.Variables["ChannelFilterAlpha"].Value         = Variables["ChannelFilterAlpha"].Value;
                        handler.Variables["ChannelFilterBandwidth"].Value     = Variables["ChannelFilterBandwidth"].Value;
                        handler.Variables["FilterShape"].Value                = Variables["FilterShape"].Value;
                        handler.Variables["ChannelFilterShape"].Value         = Variables["ChannelFilterShape"].Value;
                        handler.Variables["PreFilterEnable"].Value            = Variables["PreFilterEnable"].Value;
                        handler.Variables["PreFilterBW"].Value                = Variables["PreFilterBW"].Value;
                        handler.Variables["IFType"].Value                     = Variables["IFType"].Value;
                        handler.Variables["ArbitrarySampleRate"].Value        = Variables["ArbitrarySampleRate"].Value;
                        handler.Variables["ExtendIfFlatness"].Value           = Variables["ExtendIfFlatness"].Value;
                        handler.Variables["BBAuxChannelBandwidth"].Value      = Variables["BBAuxChannelBandwidth"].Value;
                        handler.Variables["BBAuxChannelCenterFrequency"].Value= Variables["BBAuxChannelCenterFrequency"].Value;
                        handler.Variables["BBCenterFrequency"].Value          = Variables["BBCenterFrequency"].Value;
                        handler.Variables["BBGainRangeI"].Value               = Variables["BBGainRangeI"].Value;
                        handler.Variables["BBGainRangeQ"].Value               = Variables["BBGainRangeQ"].Value;
                        handler.Variables["AcquisitionTime"].Value            = Variables["AcquisitionTime"].Value;
                        handler.Variables["AcquisitionPoints"].Value          = Variables["AcquisitionPoints"].Value;
                        handler.Variables["DataFormat"].Value                 = Variables["DataFormat"].Value;
                        handler.Variables["VideoDecimation"].Value            = Variables["VideoDecimation"].Value;
                        handler.Variables["VideoDecimationMode"].Value        = Variables["VideoDecimationMode"].Value;
                        handler.Variables["ADCDirect"].Value                  = Variables["ADCDirect"].Value;
                        handler.Variables["ADCDither"].Value                  = Variables["ADCDither"].Value;
                        handler.Variables["LoDither"].Value                   = Variables["LoDither"].Value;
                        handler.Variables["LoMixingMode"].Value               = Variables["LoMixingMode"].Value;
                        handler.Variables["IFGain"].Value                     = Variables["IFGain"].Value;
                        handler.Variables["RFGain"].Value                     = Variables["RFGain"].Value;
                        handler.Variables["RecycleData"].Value                = Variables["RecycleData"].Value;
                        // With PXIe sync, remote handlers keep only a Video or RFBurst trigger and
                        // switch any other source to Free. Without sync, the trigger source is
                        // copied unchanged. The cast requires the stored value to be a boxed
                        // TriggerSource.
                        if (IoUtils.SyncPXIeSupported)
                        {
                            if (((PhysicsEnums.TriggerSource)Variables["TriggerSource"].Value) == PhysicsEnums.TriggerSource.Video ||
                                   ((PhysicsEnums.TriggerSource)Variables["TriggerSource"].Value) == PhysicsEnums.TriggerSource.RFBurst)
                            {
                                handler.Variables["TriggerSource"].Value = Variables["TriggerSource"].Value;
                            }
                            else
                            {
                                handler.Variables["TriggerSource"].Value = PhysicsEnums.TriggerSource.Free;
                            }
                        }
                        else
                        {
                            handler.Variables["TriggerSource"].Value = Variables["TriggerSource"].Value;
                        }

                        handler.Variables["TriggerLevel"].Value               = Variables["TriggerLevel"].Value;
                        handler.Variables["TriggerDelay"].Value               = Variables["TriggerDelay"].Value;
                        handler.Variables["TriggerDelayState"].Value          = Variables["TriggerDelayState"].Value;
                        handler.Variables["TriggerDelayPoints"].Value         = Variables["TriggerDelayPoints"].Value;
                        handler.Variables["TriggerSlope"].Value               = Variables["TriggerSlope"].Value;
                        handler.Variables["FrameTriggerPeriod"].Value         = Variables["FrameTriggerPeriod"].Value;
                        handler.Variables["FrameTrigOffsetOnce"].Value        = Variables["FrameTrigOffsetOnce"].Value;
                        handler.Variables["FrameTriggerSync"].Value           = Variables["FrameTriggerSync"].Value;
                        handler.Variables["FrameTrigSyncRfBurstBandwidth"].Value = Variables["FrameTrigSyncRfBurstBandwidth"].Value;
                        handler.Variables["TriggerTimeout"].Value             = Variables["TriggerTimeout"].Value;
                        handler.Variables["RfBurstTriggerBandwidth"].Value    = Variables["RfBurstTriggerBandwidth"].Value;
                        handler.Variables["RfBurstTriggerLevelType"].Value    = Variables["RfBurstTriggerLevelType"].Value;
                        handler.Variables["TriggerHoldoff"].Value             = Variables["TriggerHoldoff"].Value;
                        handler.Variables["TriggerHoldoffType"].Value         = Variables["TriggerHoldoffType"].Value;
                        handler.Variables["AutoTriggerTime"].Value            = Variables["AutoTriggerTime"].Value;
                        handler.Variables["AutoTrigger"].Value                = Variables["AutoTrigger"].Value;
                        handler.Variables["FrequencyMaskTriggerSetup"].Value  = Variables["FrequencyMaskTriggerSetup"].Value;
                        handler.Variables["TriggerTimeQualificationCriterion"].Value = Variables["TriggerTimeQualificationCriterion"].Value;
                        handler.Variables["TriggerTimeQualifyDuration1"].Value= Variables["TriggerTimeQualifyDuration1"].Value;
                        handler.Variables["TriggerTimeQualifyDuration2"].Value= Variables["TriggerTimeQualifyDuration2"].Value;
                        handler.Variables["TimeCorrections"].Value            = Variables["TimeCorrections"].Value;
                        handler.Variables["LOMode"].Value                     = Variables["LOMode"].Value;
                        handler.Variables["AccumulationMode"].Value           = Variables["AccumulationMode"].Value;
                        handler.Variables["AccumulationCount"].Value          = Variables["AccumulationCount"].Value;
                        handler.Variables["AccumulationPeriod"].Value         = Variables["AccumulationPeriod"].Value;
                        handler.Variables["TimeCorrections"].Value            = Variables["TimeCorrections"].Value;
                        handler.Variables["LOMode"].Value                     = Variables["LOMode"].Value;
                        handler.Variables["AccumulationMode"].Value           = Variables["AccumulationMode"].Value;
                        handler.Variables["AccumulationCount"].Value          = Variables["AccumulationCount"].Value;
                        handler.Variables["AccumulationPeriod"].Value         = Variables["AccumulationPeriod"].Value;
                        handler.Variables["Offset"].Value                     = Variables["Offset"].Value;
                        handler.Variables["Shift"].Value                      = Variables["Shift"].Value;
                        handler.Variables["MeasurementTime"].Value            = Variables["MeasurementTime"].Value;
                        handler.Variables["CenterAmptd"].Value                = Variables["CenterAmptd"].Value;
                        handler.Variables["SingleCapture"].Value              = Variables["SingleCapture"].Value;
                        handler.Variables["SignalPathOptimizationMode"].Value = Variables["SignalPathOptimizationMode"].Value;
                    }
                }

                indexCounter++;
            }
        }

        /// <summary>
        /// False for local handlers and true for those built by ConfigRemoteRfAndBbIQAcqHandlers.
        /// It decides whether Execute, Abort and AttachRemoteTimeoutEventHandler fan out to the
        /// list or act only on this handler.
        /// </summary>
        public bool IsRemoteHandler
        {
            get { return _isRemoteHandler; }
            set { _isRemoteHandler = value; }
        }
        bool _isRemoteHandler;


        /// <summary>
        /// Copied from the remote-manager entry when the handler is created. Execute holds a master
        /// back and runs it last, and ConfigRemoteRfAndBbIQAcqHandlers turns on multi-chassis sync
        /// when any handler is a master.
        /// </summary>
        public bool IsGroupMaster
        {
            get { return _isGroupMaster; }
            set { _isGroupMaster = value; }
        }
        bool _isGroupMaster;


        /// <summary>
        /// Also copied from the remote-manager entry. In Execute, a slave that is not a master gets
        /// ConfigGroupSystemRemoteList with its key before it executes.
        /// </summary>
        public bool IsGroupSlave
        {
            get { return _isGroupSlave; }
            set { _isGroupSlave = value; }
        }
        bool _isGroupSlave;


        /// <summary>
        /// The order is: apply amplitude correction, copy settings, configure local parameters,
        /// abort all remotes, execute non-masters, then the master. base.Execute runs afterwards
        /// for every handler, whether or not the fan-out ran.
        /// </summary>
        public override void Execute()
        {
            // If this is the RemoteRfAndBbIQAcqHandler (i.e. this is a Simulator), then we don't need to go here
            // as it will be redundant and we will get out of sync.  Also only do this if MultiIP is set true. [060121]
            if (AcqBufferBase.RemoteInSync && IsRemoteHandler == false)
            {
                // The assumption is that we don't need to sync to remote when doing APD processing and if IF is active.
                AssertUtil.DebugAssert("RemoteRfAndBbIQAcqHandler", ActiveInput.RfIsActive == true);
                AssertUtil.DebugAssert("RemoteRfAndBbIQAcqHandler", IsApd == false);

                m_RfAcqHandler.ApplyAmplitudeCorrectionWithoutHwSupport();

                // copy the master parameters to the slaves.
                CopyMasterParametersToSlave();
                // Local specific parameters are set before any remote handler is configured from
                // the same dictionary.
                ConfigLocalSpecificParameters(_dicSpecificPars);

                // Hardware-abort path: each remote is put in abort state and marked not aborted,
                // then aborted. With PXIe sync only its base abort runs (AbortSlave); without sync
                // its full Abort runs. The local handler then waits for all of them and, with
                // sync, aborts its own RF handler last.
                if (_doHWAbort == true)
                {
                    foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                    {
                        // This is an optimization - tell the base class (AcqBufferBase) to only go into
                        // AbortActiveState - which is really a HWAbort();
                        handler.AbortState(true);
                        // The flag is reset before the abort call so a completion that arrives
                        // quickly still sets it back to true. Resetting it afterwards could erase
                        // that signal and leave CheckRemoteIsAcqAborted waiting until RemoteInSync
                        // drops.
                        handler.AcqAborted = false;
                        if (IoUtils.SyncPXIeSupported)  // indicate slaves first
                        {
                            handler.AbortSlave();
                        }
                        else
                        {
                            handler.Abort();
                        }
                    }
                    // Next wait until all simulators are done.
                    CheckRemoteIsAcqAborted();

                    if (IoUtils.SyncPXIeSupported)
                    {
                        // Finally, abort local.
                        AbortMaster();
                    }
                }
                else
                {
                    foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                    {
                        // Without hardware abort, each handler is aborted with abort state false
                        // and then returned to true. Nothing waits for completion here.
                        handler.AbortState(false);
                        handler.Abort();
                        handler.AbortState(true);
                    }
                }

                // Only the last group master met in list order is kept here. It is run after all
                // other handlers.
                RemoteRfAndBbIQAcqHandler handlerMaster2 = null;

                // Call Execute for all of the Simulators.
                foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                {                    
                    // Set Master Chassis Operation
                    ConfigLocalRemoteList(GetCurrentInstanceIPAddress(handler));

                    if (handler.IsGroupMaster)
                    {
                        // This is the Master Card do wait till the simulator gets ready!
                        handlerMaster2 = handler;
                    }
                    else
                    {
                        // This is the Slave Card
                        if (handler.IsGroupSlave)
                        {
                            // Set Master2 Chassis Operation
                            ConfigGroupSystemRemoteList(GetCurrentInstanceIPAddress(handler));
                        }

                        // Because this handler is remote, its own Execute skips the fan-out and
                        // goes to base.Execute.
                        handler.ConfigRemoteSpecificParameters(_dicSpecificPars);
                        handler.Execute();
                    }
                }

                // Finally do the Master Chassis Operation
                if (handlerMaster2 != null)
                {
                    // Leaves 50 ms between the last non-master execute and the master's
                    // configuration.
                    Thread.Sleep(50);

                    // Setup the parameters
                    handlerMaster2.ConfigMaster2SpecificParameters(_dicSpecificPars);
                    // And executes the algorithms
                    handlerMaster2.Execute();
                }
            }

            base.Execute();
        }

        /// <summary>
        /// Sets up only the RF handler, and only when the RF input is active; the baseband handler
        /// is not set up here.
        /// </summary>
        public override void ExecuteSetupOnly()
        {
            if (ActiveInput.RfIsActive)
            {
                m_RfAcqHandler.ExecuteSetupOnly();
            }
        }

        /// <summary>
        /// Polls every handler's AcqAborted and sleeps 1 ms between passes. It stops when all are
        /// true, or when RemoteInSync turns false, which is its only way out besides completion.
        /// With an empty list it returns on the first pass.
        /// </summary>
        void CheckRemoteIsAcqAborted()
        {
            bool isReady = false;
            while (isReady == false)
            {
                isReady = true;
                foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                {
                    if (handler.AcqAborted == false)
                    {
                        isReady = false;
                    }
                }
                
                if (isReady == true)
                {
                    // we're done
                    break;
                }
                
                if (AcqBufferBase.RemoteInSync == false)
                {
                    // we're done
                    break;
                }

                // wait a bit
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Only forwards to the RF handler; the baseband handler's abort state is not touched.
        /// </summary>
        public override void AbortState(bool doAbort = true)
        {
            m_RfAcqHandler.AbortState(doAbort);
        }

        // Abort the Remote IP Connection, if used, and also do whatever AbortBaseClass() does.
        public override void Abort()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Abort", "RemoteRfAndBbIQAcqHandler");

            // Without PXIe sync, the local base abort runs before the remote handlers; with sync,
            // it runs after they have all finished.
            if (IoUtils.SyncPXIeSupported == false)
                base.Abort();

            // If this is the RemoteRfAndBbIQAcqHandler (i.e. this is a Simulator), then we don't need to go here
            // as it will be redundant and we will get out of sync.
	        if (AcqBufferBase.RemoteInSync && IsRemoteHandler == false && _abnormalAbort == false)
	        {
                foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                {
                    // This is an optimization - tell the base class (AcqBufferBase) to only go into
                    // AbortActiveState - which is really a HWAbort();
                    handler.AbortState(true);
                    handler.AcqAborted = false;
                    // Each listed handler is remote, so its Abort skips this block and performs
                    // only its own base abort.
                    handler.Abort();
                }

                // Next wait until all simulators are done.
                CheckRemoteIsAcqAborted();
            }

            if (IoUtils.SyncPXIeSupported)
                base.Abort();
        }

        /// <summary>
        /// Aborts only the RF handler, without base.Abort; with PXIe sync, Execute calls it once
        /// all remotes have finished.
        /// </summary>
        public void AbortMaster()
        {
            m_RfAcqHandler.Abort();
        }

        /// <summary>
        /// A plain base abort with no remote fan-out and no sync-dependent ordering; Execute uses
        /// it for remote handlers when PXIe sync is supported.
        /// </summary>
        public void AbortSlave() 
        {
            base.Abort();
        }

        public bool AcqAborted
        {
            get { return _acqAborted; }
            set { _acqAborted = value; }
        }

        /// <summary>
        /// Marks completion only after the base handling has run, so CheckRemoteIsAcqAborted sees
        /// the handler as done once that handling is finished.
        /// </summary>
        protected override void OnAcqAborted(object source, EventArgs args)
        {
            base.OnAcqAborted(source, args);

            // This is also a signal to tell our superclass, the master controlling this acqHandler
            // that the Remote Simulator is done acquiring.
            _acqAborted = true;
        }

        /// <summary>
        /// Only forwards to the base handler.
        /// </summary>
        protected override void OnRfAcqDone(object source, EventArgs args)
        {
            base.OnRfAcqDone(source, args);
        }

        /// <summary>
        /// Only forwards to the base handler.
        /// </summary>
        protected override void OnTriggered(object sender, EventArgs msvc)
        {
            base.OnTriggered(sender, msvc);
        }

        // Here we will config need to config RemoteRfAndBbIQAcqHandler local parameter and SimMaster Specific Parameter
        public override void ConfigLocalSpecificParameters(Dictionary<string, object> dic=null)
        {
            // Forwards to the RF handler, which receives the shared specific-parameter dictionary
            // that Execute passes in.
            m_RfAcqHandler.ConfigLocalSpecificParameters(dic);
        }

        public override void ConfigLocalSyncRoute(Agilent.Physics.SyncConfig sc)
        {
            m_RfAcqHandler.ConfigLocalSyncRoute(sc);
        }
        /// <summary>
        /// Execute calls this on the local handler with each remote handler's key before that
        /// handler runs.
        /// </summary>
        public override void ConfigLocalRemoteList(string ipAddr)
        {
            m_RfAcqHandler.ConfigLocalRemoteList(ipAddr);
        }

        // Here we will config need to config RemoteRfAndBbIQAcqHandler Remote specific
        public override void ConfigRemoteSpecificParameters(Dictionary<string, object> dic = null)
        {
            // Execute calls this on each non-master remote handler just before its Execute.
            m_RfAcqHandler.ConfigRemoteSpecificParameters(dic);
        }
        public void ConfigGroupSystemRemoteList(string ipAddr)
        {
            // Execute calls this on the local handler for handlers that are group slaves.
            m_RfAcqHandler.ConfigGroupSystemRemoteList(ipAddr);
        }

        // Here we will config need to config RemoteRfAndBbIQAcqHandler Master2 specific
        public void ConfigMaster2SpecificParameters(Dictionary<string, object> dic = null)
        {
            // Execute calls this only on the held-back group master, after the 50 ms pause.
            m_RfAcqHandler.ConfigMaster2SpecificParameters(dic);
        }

        /// <summary>
        /// Does nothing when isAdd is false. Otherwise it brings the shared collections in line
        /// with the remote manager: a selected entry with no handler gets a new one, and an
        /// unselected entry that has a handler loses it. Entries in neither state are left alone.
        /// </summary>
        public override void ConfigRemoteRfAndBbIQAcqHandlers(bool isAdd=true)
        {
            if (isAdd)
            {
                // Configures all the remote RfAndBbIQAcqHandlers.
                // Use a connection manager to determine which IP addresses are selected for multi-simulator MIM.

                if (_listRemoteRfAndBbIQAcqHandler.Count >= 0)
                {

                    AssertUtil.DebugAssert("RfAndBbIQAcqHandler", _listRemoteRfAndBbIQAcqHandler.Count >= 0);
                    AssertUtil.DebugAssert("RfAndBbIQAcqHandler", _dicRemoteIpAddressForRemoteAcqHandler.Count >= 0);

                    // See if we already have a RemoteRfAndBbIQAcqHandler for this IP address.
                    // If not add to the list, if it was removed previously, remove it from the list.
                    for (int i = 0; i < _remoteManager.Count; i++)
                    {
                        // If two entries share an IpAndInstrumentPort, the first adds the key and
                        // the second finds it present and is skipped, so Dictionary.Add never
                        // meets a duplicate.
                        if (_remoteManager[i].Selected
                            && _dicRemoteIpAddressForRemoteAcqHandler.ContainsKey(_remoteManager[i].IpAndInstrumentPort) == false)
                        {
                            // Create another RemoteRfAndBbIQAcqHandler
                            RemoteRfAndBbIQAcqHandler handler = new RemoteRfAndBbIQAcqHandler(_remoteManager[i].IpAndInstrumentPort, isRemote: true);
                            // The new handler reports to the same array-manager observer as this
                            // one.
                            handler.AddParentArrayManagerObserver(_arrayMgrObserver);

                            // In the constructor of this new handler we pass the eventual IP address
                            // so the communicator etc gets initialized.  Here we make sure the handler
                            // is enabled.
                            handler.Enabled = true;

                            handler.IsGroupMaster = _remoteManager[i].IsGroupMaster;
                            handler.IsGroupSlave = _remoteManager[i].IsGroupSlave;

                            // setup the ipAddress and PXIe Chassis on the simulators.
                            // [060121] This was changed to allow MIM over MultiIP and Local Memory.
                            // It will try to do MultiIP if CompatibilityMode is set.  Otherwise it
                            // will use local memory (theoretically faster).
                            handler.AdjustRemoteAcqDataBufferAndIPAddress(
                                _remoteManager[i].IP,
                                _remoteManager[i].InstrumentPort,
                                _remoteManager[i].PXIeChassisID,
                                _remoteManager[i].IsGroupMaster);

                            _dicRemoteIpAddressForRemoteAcqHandler.Add(
                                _remoteManager[i].IpAndInstrumentPort, handler);
                            _listRemoteRfAndBbIQAcqHandler.Add(handler);
                        }
                        else if (_remoteManager[i].Selected == false
                            && _dicRemoteIpAddressForRemoteAcqHandler.ContainsKey(_remoteManager[i].IpAndInstrumentPort))
                        {
                            // Should be only selected ones added here, this is for safety.
                            RemoveRemoteRfAndBbIQAcqHandler(_remoteManager[i].IpAndInstrumentPort);
                        }
                    }

                    // The static flag ends true when any listed handler is a group master: it is
                    // reset on each pass and set on the first master, which stops the loop. A
                    // non-empty list with no master leaves it false, and an empty list leaves it
                    // unchanged.
                    foreach (RemoteRfAndBbIQAcqHandler handler in _listRemoteRfAndBbIQAcqHandler)
                    {
                        RemoteRfIQAcqBuffer._syncMultiChassis = false;

                        if (handler.IsGroupMaster==true)
                        {
                            RemoteRfIQAcqBuffer._syncMultiChassis = true;
                            break;
                        }
                    }
                }
            }
        }
    }
}
