/*
 * Carries the ten collaborators of the IQ measurement strategy in one object, so that the
 * strategy's constructor takes a single argument. The constructor stores each reference exactly as
 * passed, and the read-only properties hand the same references back. No argument is checked, so a
 * null passes through here and only fails where the strategy first uses it. The tables are
 * reference types and are not copied, so the strategy and the caller work on the same instances.
 * For example, the strategy adds new channel power engines to the very dictionary the caller
 * supplied.
 */
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    public class InitializeParamsIq
    {
        private Aclr _acpMac;
        private IEngineThread _engineThread;
        private IAcpVariables _acpVariables;
        private IAcpArraySegmentVariables _acpArraySegmentVariables;
        /// <summary>
        /// Untyped table of channel parameters; the IQ strategy casts every value to
        /// AcpChannelParameters, so any other value type throws there.
        /// </summary>
        private Hashtable _channelParametersTable;
        private IAclrCalcSetupAssistant _setupAssistant;
        /// <summary>
        /// Keyed by channel name; the IQ strategy's Setup creates any missing engine directly in
        /// this same dictionary.
        /// </summary>
        private Dictionary<string, IChannelPowerEngine> _channelPowerEnginesTable;
        private IAclrCalcEngine _acpCalcEngine;
        /// <summary>
        /// The matching property on the IQ strategy is the only one with a public setter, so this
        /// value can be replaced after construction.
        /// </summary>
        private ActiveInputWrapper _activeInputWrapper;
        private IIQAcqHandler _iqAcquisitionHandler;
       
        public InitializeParamsIq(Aclr acpMac, IEngineThread engineThread, IAcpVariables acpVariables, 
                                IAcpArraySegmentVariables acpArraySegmentVariables, Hashtable channelParametersTable,
            IAclrCalcSetupAssistant setupAssistant, Dictionary<string, IChannelPowerEngine> channelPowerEnginesTable,
            IAclrCalcEngine acpCalcEngine, ActiveInputWrapper activeInputWrapper, IIQAcqHandler iqAcquisitionHandler)
        {
            this._acpMac = acpMac;
            this._engineThread = engineThread;
            this._acpVariables = acpVariables;
            this._acpArraySegmentVariables = acpArraySegmentVariables;
            this._channelParametersTable = channelParametersTable;
            this._setupAssistant = setupAssistant;
            this._channelPowerEnginesTable = channelPowerEnginesTable;
            this._acpCalcEngine = acpCalcEngine;
            this._activeInputWrapper = activeInputWrapper;
            this._iqAcquisitionHandler = iqAcquisitionHandler;
        }

        public Aclr AcpMac
        {
            get { return this._acpMac; }
        }

        public IEngineThread EngineThread
        {
            get { return this._engineThread; }
        }

        public IAcpVariables AcpVariables
        {
            get { return this._acpVariables; }
        }

        public IAcpArraySegmentVariables AcpArraySegmentVariables
        {
            get { return this._acpArraySegmentVariables; }
        }

        public Hashtable ChannelParametersTable
        {
            get { return this._channelParametersTable; }
        }

        public IAclrCalcSetupAssistant SetupAssistant
        {
            get { return this._setupAssistant; }
        }

        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable
        {
            get { return this._channelPowerEnginesTable; }
        }

        public IAclrCalcEngine AcpCalcEngine
        {
            get { return this._acpCalcEngine; }
        }

        public ActiveInputWrapper ActiveInputWrapper
        {
            get { return this._activeInputWrapper;}
        }

        public IIQAcqHandler IqAcquisitionHandler
        {
            get { return this._iqAcquisitionHandler; }
        }
    }
}
