using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;

namespace Agilent.SA.MAC.Msr
{
	/// <summary>
	/// The Hardbop Control Handler wrapper class for LTE measurements
	/// </summary>
	public class HardbopControlLteHandlerWrapper : DisposableBase
	{
		/// <summary>
		/// The handler is static, so every wrapper instance shares one, and only the first
		/// constructor's server is used.
		/// </summary>
		private static MsrBebopHandler _bebopHandler;

        /// <summary>
        /// Gets the hardbop control handler.
        /// </summary>
        /// <value>
        /// The hardbop control handler.
        /// </value>
        public HardbopControlLteHandler HardbopControlhandler { get; private set; }

        /// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="bebopServer">The IBebopServer instance.</param>
		public HardbopControlLteHandlerWrapper(IBebopServer bebopServer)
		{
			// MSR Bebop server handler initialization.
			if (_bebopHandler == null)
			{
				// Created once per process until some wrapper is disposed; later servers passed to
				// the constructor are ignored.
				_bebopHandler = new MsrBebopHandler(bebopServer);
				_bebopHandler.Initialize(null);
				_bebopHandler.Enabled = true;
			}
			
			// Each wrapper gets its own control handler even though they share the bebop handler.
			HardbopControlhandler = new HardbopControlLteHandler();
		}

		/// <summary>
		/// Disposing any one wrapper tears down the shared handler for all instances; a later Setup
		/// on another instance would then lock on null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _bebopHandler != null)
			{
				_bebopHandler.Enabled = false;
				_bebopHandler.Dispose();
			}
			_bebopHandler = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Setup the hardbop control handler using the calc engine parameters and setup the hardbop info 
		/// within the acqusition config instance.
		/// </summary>
		/// <param name="acqConfig">MSR acquisition config instance.</param>
		/// <param name="calcEngine">MSR calc engine instance.</param>
		/// <param name="limitedModNoSync">Whether the LIMITED mode runs without synchronization.</param> 
		/// <param name="isDiagHardbopOnly">Whether only the diagnostic hardbop mode is used.</param>
		public void Setup(IQAcqConfig acqConfig, BebopCalcEngineLteFdd calcEngine, bool limitedModNoSync, bool isDiagHardbopOnly)
		{
			// Locks the shared handler so concurrent Setup calls do not interleave their hardware
			// configuration.
			lock (_bebopHandler)
			{
				// TDD uses the sync acquisition mode, which sizes the receiver block from the
				// capture margin instead of the acquisition time.
				bool isSyncAcquisitionMode = ((int)calcEngine.ParameterData["lteDuplexMode"] == (int)LteDuplexMode.Tdd);
				// A negative output select means no diagnostic choice was made, so output 2 is
				// used.
				bool isDefaultOut = (acqConfig.DiagHardbopOutputSelect < 0);
				HardbopControlhandler.HardbopOutputSelect = isDefaultOut  ? 2 : acqConfig.DiagHardbopOutputSelect;
				HardbopControlhandler.LinkDirection = (int)calcEngine.ParameterData["lteLinkDirection"];
				HardbopControlhandler.BandwidthId = GetHardbopBwId((int)calcEngine.ParameterData["lteTransmissionBW"]);
				HardbopControlhandler.ReceiverBlockInterval = isSyncAcquisitionMode ? HardbopControlhandler.GetReceiverBlockInterval(calcEngine.CaptureMargin) : acqConfig.AcquisitionTime;
				HardbopControlhandler.TriggerSource = calcEngine.TriggerSource;
				HardbopControlhandler.TriggerDelay = acqConfig.TriggerDelay;

				bool isIQEngine = true;

				// Create the hardbop control.
				bool tempIsInitOnly = calcEngine.InitOnly;
				// InitOnly makes Execute only set up the bebop handler and return before any data
				// is processed; the caller's value is restored at the end.
				calcEngine.InitOnly = true;

				calcEngine.BebopHandler = _bebopHandler;
				// Forces the handler to reinitialize so HwSetupData reflects the parameters just
				// assigned.
				calcEngine.BebopHandler.ForceInitialization();
				calcEngine.Execute();

				calcEngine.HardbopControlHandler = HardbopControlhandler;

				if (!isDiagHardbopOnly)
				{
					// Uses the hardware setup data produced by the Execute call above, so this
					// must follow it.
					HardbopControlhandler.SetupTaskHardbop(isIQEngine, calcEngine.BebopHandler.HwSetupData);
				}

				acqConfig.HardbopControlHandler = HardbopControlhandler;

				// Copy over the bebop hardware setup data from the calc engine
				acqConfig.BebopHwSetupData = calcEngine.BebopHandler.HwSetupData;
				
				// DiagHardbopOnly writes through to HardbopControlHandler, so it must be set after
				// the handler is assigned above.
				acqConfig.DiagHardbopOnly = isDiagHardbopOnly;
				acqConfig.LimitedModeNoSync = limitedModNoSync;
				calcEngine.InitOnly = tempIsInitOnly;
			}
		}

		/// <summary>
		/// Translate the LTE transmission bw to Hardbop BW Id.
		/// </summary>
		/// <param name="lteTransmissionBW">The LTE transmission bandwidth value.</param>
		/// <returns>The hardbop bandwidth id.</returns>
		public int GetHardbopBwId(int lteTransmissionBW)
		{
			// Unknown bandwidth codes fall through and return 0.
			int id = 0;
			
			// Codes 1 to 6 map to the hardbop ids in order, e.g. 3 gives LteHbBwId50.
			switch (lteTransmissionBW)
			{
				case 1:	//LteTransmissionBW.LteTransmBw1p4MHz:
					id = (int)LteHbBwId.LteHbBwId15;
					break;
				case 2:	//LteTransmissionBW.LteTransmBw3MHz:
					id = (int)LteHbBwId.LteHbBwId25;
					break;
				case 3:	//LteTransmissionBW.LteTransmBw5MHz:
					id = (int)LteHbBwId.LteHbBwId50;
					break;
				case 4:	//LteTransmissionBW.LteTransmBw10MHz:
					id = (int)LteHbBwId.LteHbBwId100;
					break;
				case 5:	//LteTransmissionBW.LteTransmBw15MHz:
					id = (int)LteHbBwId.LteHbBwId150;
					break;
				
				case 6:	//LteTransmissionBW.LteTransmBw20MHz:
					id = (int)LteHbBwId.LteHbBwId200;
					break;
			}

			return id;
		}

	}
	
}
