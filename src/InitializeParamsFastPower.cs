/*
 * Gathers the nine collaborators that a fast-power measurement strategy needs into one parameter
 * object, so the MeasurementMethodStrategyFastPower constructor takes a single argument and copies
 * each value into its own properties. Each value is set once here and exposed through a get-only
 * property, so the object cannot be rewired after construction. It stores references, not copies:
 * the channel-power engine dictionary and the channel-parameter table passed in are the same
 * instances the strategy later reads and adds engines to.
 */
using System.Collections.Generic;
using System.Collections;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
    public class InitializeParamsFastPower
    {
        private Aclr _acpMac;
        private IEngineThread _engineThread;
        private IAcpVariables _acpVariables;
        private IAcpArraySegmentVariables _acqArraySegmentVariables;
        /// <summary>
        /// The strategy's Setup casts every value to AcpChannelParameters, so each entry must be of
        /// that type.
        /// </summary>
        private Hashtable _channelParametersTable;
        private IAclrCalcSetupAssistant _setupAssistant;
        private IAclrCalcEngine _acpCalcEngine;
        /// <summary>
        /// Keyed by channel name; the strategy's Setup creates and inserts an engine for any name
        /// not yet present, so this dictionary grows as new channel names appear.
        /// </summary>
        private Dictionary<string, IChannelPowerEngine> _channelPowerEnginesTable;
        private ISASweepAcqHandler _acquisitionHandler;

        public InitializeParamsFastPower(Aclr acpMac, IEngineThread engineThread,
                IAcpVariables acpVariables, IAcpArraySegmentVariables acpArraySegmentVariables,
                Hashtable channelParametersTable, IAclrCalcSetupAssistant setupAssistant,
                IAclrCalcEngine acpCalcEngine, Dictionary<string, IChannelPowerEngine> channelPowerEnginesTable,
                ISASweepAcqHandler acquisitionHandler)
        {
            _acpMac = acpMac;
            _engineThread = engineThread;
            _acpVariables = acpVariables;
            _acqArraySegmentVariables = acpArraySegmentVariables;
            _channelParametersTable = channelParametersTable;
            _setupAssistant = setupAssistant;
            _acpCalcEngine = acpCalcEngine;
            _channelPowerEnginesTable = channelPowerEnginesTable;
            _acquisitionHandler = acquisitionHandler;
        }

        public Aclr AcpMac
        {
            get { return _acpMac; }
        }

        public IEngineThread EngineThread
        {
            get { return _engineThread; }
        }

        public IAcpVariables AcpVariables
        {
            get { return _acpVariables; }
        }

        public IAcpArraySegmentVariables AcpArraySegmentVariables
        {
            get { return _acqArraySegmentVariables; }
        }

        public Hashtable ChannelParametersTable
        {
            get { return _channelParametersTable; }
        }

        public IAclrCalcSetupAssistant SetupAssistant
        {
            get { return _setupAssistant; }
        }

        public IAclrCalcEngine AcpCalcEngine
        {
            get { return _acpCalcEngine; }
        }

        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable
        {
            get { return _channelPowerEnginesTable; }
        }

        public ISASweepAcqHandler AcquisitionHandler
        {
            get { return _acquisitionHandler; }
        }

    }
}
