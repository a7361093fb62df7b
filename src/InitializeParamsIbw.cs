/*
 * Gathers the ACLR measurement object, its engine thread, variable sets, calculation engines,
 * lookup tables, noise-correction helpers and three sweep acquisition handlers into one object.
 * The constructor stores each argument in a private field, and each read-only property returns
 * that same field; nothing is validated, built or cloned. Because only references are kept,
 * changes made to the tables or engines through one holder are seen by every other holder of the
 * same objects.
 */
using System.Collections;
using System.Collections.Generic;

using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;
using Agilent.SAPhysics.Interfaces10;

using Agilent.SA.GpsaTypes;
using Agilent.SA.Physics.Engines;
using Agilent.Physics;
using Agilent.Physics.Interface;
using Agilent.Physics.Instrument;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SA.Physics.Engines.Measure;

namespace Agilent.SA.MAC
{
	/// <summary>
	///   This contains AcpMac and other variables
	/// </summary>
	public class InitializeParamsIbw
	{
        /// <summary>
        /// All fields are assigned only in the constructor; no member of this class reassigns them
        /// afterward.
        /// </summary>
        private Aclr _acpMac;
		private IEngineThread _engineThread;
		private IAcpVariables _acpVariables;
        /// <summary>
        /// Stores the constructor's acpArraySegmentVariables argument and backs the
        /// AcpArraySegmentVariables property, despite the different spelling.
        /// </summary>
        private IAcpArraySegmentVariables _acqArraySegmentVariables;
        /// <summary>
        /// A non-generic table, so its values come back as object and callers must cast them to
        /// whatever type the creator stored.
        /// </summary>
        private Hashtable _channelParametersTable;
        private IAclrCalcSetupAssistant _setupAssistant;
        private IAclrCalcEngine _acpCalcEngine;
        /// <summary>
        /// Keyed by string; looking up a missing key through the indexer throws, so callers may
        /// prefer TryGetValue.
        /// </summary>
        private Dictionary<string, IChannelPowerEngine> _channelPowerEnginesTable;
        private Hashtable _rrcFilterEngineTable;
        private INoiseCorrectionEngine _noiseCorrectionEngine;
        private ISASweepAcqHandler _acquisitionHandler;
        private ISASweepAcqHandler _gateViewTraceAcquisitionHandler;
        private ISASweepAcqHandler _gateSyncTraceAcquisitionHandler;
        private INoiseCorrectionsHelper _noiseCorrectionsHelper;

        /// <summary>
        /// Arguments map one-to-one onto fields. Null is accepted for any of them and later comes
        /// back from the matching property. Three parameters share the ISASweepAcqHandler type, so
        /// passing them in the wrong order still compiles.
        /// </summary>
        public InitializeParamsIbw(Aclr acpMac, IEngineThread engineThread, IAcpVariables acpVariables, IAcpArraySegmentVariables acpArraySegmentVariables, Hashtable channelParametersTable, IAclrCalcSetupAssistant setupAssistant, IAclrCalcEngine acpCalcEngine, 
            Dictionary<string, IChannelPowerEngine>channelPowerEnginesTable, Hashtable rrcFilterEngineTable, INoiseCorrectionEngine noiseCorrectionEngine,
            ISASweepAcqHandler acquisitionHandler, ISASweepAcqHandler gateViewTraceAcquisitionHandler, ISASweepAcqHandler gateSyncTraceAcquisitionHandler,
            INoiseCorrectionsHelper noiseCorrectionsHelper)
        {
			_acpMac = acpMac;
			_engineThread = engineThread;
			_acpVariables = acpVariables;
			_acqArraySegmentVariables = acpArraySegmentVariables;
			_channelParametersTable = channelParametersTable;
			_setupAssistant = setupAssistant;
            _acpCalcEngine = acpCalcEngine;
            _channelPowerEnginesTable = channelPowerEnginesTable;
			_rrcFilterEngineTable = rrcFilterEngineTable;
            _noiseCorrectionEngine = noiseCorrectionEngine;
            _acquisitionHandler = acquisitionHandler;
            _gateViewTraceAcquisitionHandler = gateViewTraceAcquisitionHandler;
            _gateSyncTraceAcquisitionHandler = gateSyncTraceAcquisitionHandler;
            _noiseCorrectionsHelper = noiseCorrectionsHelper;
        }

		public Aclr AcpMac 
        {
            get
            {
                return _acpMac;
            }
        }
		
        public IEngineThread EngineThread
        {
		    get 
            {
                return _engineThread;
            }
        }
        		
        public IAcpVariables AcpVariables
        {
		    get 
            {
                return _acpVariables;
            }
        }
		
        public IAcpArraySegmentVariables AcpArraySegmentVariables
        {
			get 
            {
                return _acqArraySegmentVariables;
            }
        }
		
        /// <summary>
        /// Returns the stored table itself, so edits made through it change the table that was
        /// passed to the constructor.
        /// </summary>
        public Hashtable ChannelParametersTable
        {
		    get 
            {
                return _channelParametersTable;
            }
		}
		
        public IAclrCalcSetupAssistant SetupAssistant
        {
			get 
            {
                return _setupAssistant;
            }
		}
        		
        public IAclrCalcEngine AcpCalcEngine
        {
			get 
            {
                return _acpCalcEngine;
            }
		}
        		
        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable
        {
			get
			{
			    return _channelPowerEnginesTable;
			}
		}
		
        /// <summary>
        /// Also a non-generic table, so its entries need a cast when read.
        /// </summary>
        public Hashtable RrcFilterEngineTable
        {
			get 
            {
                return _rrcFilterEngineTable;
            }
		}
		
        public INoiseCorrectionEngine NoiseCorrectionEngine
        {
			get 
            {
                return _noiseCorrectionEngine;
            }
		}
		
        public ISASweepAcqHandler AcquisitionHandler
        {
			get 
            {
                return _acquisitionHandler;
            }
		}

        /// <summary>
        /// A separate handler from AcquisitionHandler, set from its own constructor argument.
        /// </summary>
        public ISASweepAcqHandler GateViewTraceAcquisitionHandler
        {
            get
            {
                return _gateViewTraceAcquisitionHandler;
            }
        }

        public ISASweepAcqHandler GateSyncTraceAcquisitionHandler
        {
            get
            {
                return _gateSyncTraceAcquisitionHandler;
            }
        }

		/// <summary>
		/// Like the other properties, this one is read-only and returns the stored reference
		/// unchanged.
		/// </summary>
		public INoiseCorrectionsHelper NoiseCorrectionsHelper
		{
			get
			{
				return _noiseCorrectionsHelper;
			}
		}
    }
}
