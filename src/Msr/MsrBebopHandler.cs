/*
 * Drives one bebop interface through configure, run and abort steps for MSR measurements.
 * Initialize, ForceInitialization, or a changed BopConfiguration or ParameterData marks the
 * handler for re-initialization. The next Setup then picks a mediator and measurement, raises
 * BopConfigurationApplied, loads the parameter data, runs init and reads hardware setup data.
 * Execute wraps InputData as a complex vector, runs the interface, stores the reported error code
 * in Error and fills OutputData. Each interface call's result is folded into _noError with AND, so
 * one failure keeps it false until Setup reassigns it.
 */
namespace Agilent.SA.MAC.Msr
{
    using System;
    using Agilent.SA.InstInterfaces;
    using Agilent.Common.MemoryManager;

    internal class MsrBebopHandler : BebopHandlerBase
    {
        protected MsrBopConfiguration _bopConfiguration;
        protected System.Collections.Hashtable _parameterData;
        protected System.Collections.Hashtable _bopHWSetupData;
        protected bool _noError;
        
        /// <summary>
        /// Set the BOP configuration
        /// </summary>
        public MsrBopConfiguration BopConfiguration
        {
            get { return _bopConfiguration; }
            set
            {
                // Enum comparison, so assigning the same configuration again does not force a new
                // init.
                if (_bopConfiguration != value)
                {
                    _bopConfiguration = value;
                    _initRequired = true;
                }
            }
        }

        /// <summary>
        /// Parameter data
        /// </summary>
        public System.Collections.Hashtable ParameterData
        {
            get { return _parameterData; }
            set
            {
                // This compares Hashtable references, so editing entries in the same table leaves
                // _initRequired unchanged; callers must use ForceInitialization after in-place
                // edits.
                if (_parameterData != value)
                {
                    _parameterData = value;
                    _initRequired = true;
                }
            }
        }

        /// <summary>
        /// Hardware setup data
        /// </summary>
        public System.Collections.Hashtable HwSetupData
        {
            get { return _bopHWSetupData; }
        }

        /// <summary>
        /// Bebop error code
        /// </summary>
        public int Error { get; protected set; }

        public ArraySegmentEx<float> InputData { get; set; }
        public System.Collections.Hashtable OutputData { get; set; }

        public ManagedBebopInterfaceWrapper InnerBebopInterface
        {
            get { return this.BebopInterface; }
        }

        public event EventHandler BopConfigurationApplied;

        protected bool _initRequired = true;

        public MsrBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
        }

        protected override void ConstructVariables()
        {
        }

        public override void Initialize(IMac handler)
        {
            // A fresh hardware setup table is created, so earlier contents are not carried over.
            _initRequired = true;
            _bopHWSetupData = new System.Collections.Hashtable();
        }

        public override void Setup()
        {
            if (_initRequired)
            {
                if (this.BopConfiguration == MsrBopConfiguration.LteEvm ||
                    this.BopConfiguration == MsrBopConfiguration.LteHwAccEvm || 
                    this.BopConfiguration == MsrBopConfiguration.LteAdvEvm || 
                    this.BopConfiguration == MsrBopConfiguration.NBIoTEvm)
                {
                    // Only these four configurations read lteLinkDirection; the cast needs
                    // ParameterData to hold a boxed int under that key.
                    int linkDirection = (int)this.ParameterData["lteLinkDirection"];
                    _noError = SetBopConfiguration(this.BebopInterface, this.BopConfiguration, linkDirection);

                    if (this.BopConfiguration == MsrBopConfiguration.LteAdvEvm)
                    {
                        // (18.1) Explicitly select predefined carrier hash table.
                        this.BebopInterface.switchCarrierHashtable(0); // (0 = PREDEFINED_TABLE)
                    }
                }
                else
                {
                    // The default direction of 1 is passed here; it matters only if the value
                    // falls to the default case, which then picks LTEDownlink.
                    _noError = SetBopConfiguration(this.BebopInterface, this.BopConfiguration);
                }

                this.OnBopConfigurationApplied(EventArgs.Empty);
                // If aborted by this point, Setup stops with _initRequired still true, so the next
                // Setup repeats the whole sequence.
                if (m_aborted) return;
                _bopHWSetupData.Clear();
                // Hardware setup data is read both before and after init into the same table.
                _noError &= this.BebopInterface.getHWSetupData(_bopHWSetupData, true);
                _noError &= this.BebopInterface.setParameterData(_parameterData);
                _noError &= this.BebopInterface.init();
                _noError &= this.BebopInterface.getHWSetupData(_bopHWSetupData, true);
                // The flag clears even when _noError is false, so a failed setup is not retried
                // unless something marks it again.
                _initRequired = false;
            }
        }

		/// <summary>
		/// Maps a configuration to the mediator and measurement names passed to the interface. For
		/// the LTE-family and NBIoTEvm cases, direction 2 selects the uplink mediator and any other
		/// value the downlink one; for example, LteAdvEvm with 2 gives LTEAdvUplink and EVM.
		/// Returns true only if both setter calls succeed.
		/// </summary>
		internal static bool SetBopConfiguration(ManagedBebopInterfaceWrapper bebopInterface, MsrBopConfiguration configuration, int lteLinkDirection = 1)
		{
			bool noError = true;
			string Mediator;
			string Measurement;
			switch (configuration)
			{
				case MsrBopConfiguration.LteEvm:
				// Any value not listed lands here and is treated as LteEvm.
				default:
					if (lteLinkDirection == 2)
						Mediator = "LTEUplink";
					else
						Mediator = "LTEDownlink";
					Measurement = "EVM";
					break;
				case MsrBopConfiguration.LteHwAccEvm: 
					if (lteLinkDirection == 2)
						Mediator = "LTEUplink";
					else
						Mediator = "LTEDownlink";
					Measurement = "HWACCEVM";
					break;
				case MsrBopConfiguration.LteAdvEvm:
					if (lteLinkDirection == 2)
						Mediator = "LTEAdvUplink";
					else
						Mediator = "LTEAdvDownlink";
					Measurement = "EVM";
					break;
				case MsrBopConfiguration.Edge2Evm: 
					Mediator = "EDGE2";
					Measurement = "EDGE2_EVM";
					break;
				case MsrBopConfiguration.WcdmaDownlinkCde:
					Mediator = "WCDMADownlink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.WcdmaUplinkCde:
					Mediator = "WCDMAUplink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.WcdmaUplinkSyncEvm:
					Mediator = "WCDMAUplink";
					Measurement = "NEXTBOP_SYNCEVM";
					break;
				case MsrBopConfiguration.Cdma2kDownlink:
					Mediator = "cdma2kDownlink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.Cdma2kUplinkC2k:
					Mediator = "cdma2kUplink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.Cdma2kUplinkIS95:
					Mediator = "FlexDemod";
					Measurement = "EVM";
					break;
				case MsrBopConfiguration.EvdoDownlink:
					Mediator = "EVDODownlink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.EvdoUplink:
					Mediator = "EVDOUplink";
					Measurement = "NEXTBOP_CDE";
					break;
				case MsrBopConfiguration.Tdscdma:
					Mediator = "TDSCDMA";
					Measurement = "CDEI";
					break;
				case MsrBopConfiguration.NBIoTEvm:
					if (lteLinkDirection == 2)
						Mediator = "NBIoTUplink";
					else
						Mediator = "NBIoTDownlink";
					Measurement = "EVM";
					break;
			}

			noError &= bebopInterface.setMediator(Mediator);
			noError &= bebopInterface.setMeasurement(Measurement);
			return noError;
		}

        public void UpdateHwSetupData()
        {
            // Refreshes the table without clearing it first and folds the result into _noError.
            _noError &= this.BebopInterface.getHWSetupData(_bopHWSetupData, true);
        }

        public override void Execute()
        {
            // Set the array and type prior to calling init (see "GPMeas.cpp" example).
            Bebop.ManagedVector tmpBebopVector = new Bebop.ManagedVector();
            tmpBebopVector.Data = this.InputData;
            tmpBebopVector.Type = "Complex";
            tmpBebopVector.Length = this.InputData.Length;

            _noError &= this.BebopInterface.setInputData("variableSampledV", tmpBebopVector);
            _noError &= this.BebopInterface.initFPU();
            // The return of go, if any, is not checked; the outcome of the run is read through
            // reportError into Error.
            this.BebopInterface.go();

            this.Error = this.BebopInterface.reportError();
            _noError &= this.BebopInterface.getOutputData(this.OutputData, false); // false == get proper sized output vectors
        }

        protected override void AbortTask()
        {
            // The base abort runs first, then the interface's own measurement is stopped.
            base.AbortTask();
            this.BebopInterface.abortMeas();
        }

        /// <summary>
        /// Forces initialization on next setup. Used by derived classes
        /// when input data has changed
        /// </summary>
        public void ForceInitialization()
        {
            _initRequired = true;
        }

        protected void OnBopConfigurationApplied(EventArgs e)
        {
            // Copying the delegate to a local keeps a subscriber that detaches between the null
            // check and the call from causing a null invocation.
            var handler = this.BopConfigurationApplied;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
