/*
 * Runs a Bluetooth modulation measurement on I/Q interleaved samples through one
 * LseqBluetoothEvmBebopHandler, following the same pattern as the basic EVM engine. CreateInstance
 * keeps a single engine. Its constructor binds the handler to the instrument's IBebopServer,
 * initializes it, and installs it as the base class's bebop handler. RunCalculation copies every
 * configuration property into the handler, supplies the samples, point count and sampling
 * frequency, calls Execute, and maps the handler's error code into mIntegrityResult. The result
 * properties read named entries from the handler's variable table on each access. They cover
 * basic-rate frequency and drift results, EDR power, frequency and DEVM results, bit error
 * results, and ULP group results.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Configuration lives in auto-properties and reaches the handler only inside
	/// SetupBebopHandler, at the start of each RunCalculation.
	/// </summary>
	class BluetoothEvmMeasEngine : MeasEngineBase
	{
		/// <summary>
		/// Instance of singleton class
		/// </summary>
		static private BluetoothEvmMeasEngine m_BluetoothEvmMeasEngineInstance;

		/// <summary>
		/// Instance of LseqBluetoothEvmBebopHandler class
		/// </summary>
		private LseqBluetoothEvmBebopHandler m_BluetoothBebopHandler;

		public float[] InputDataV
		{
			get;
			set;
		}

		/// <summary>
		/// Passed to the handler unchanged as a string, whereas the basic engine translates an enum
		/// value into its format string.
		/// </summary>
		public string FlexModulationFormat
		{
			get;
			set;
		}

		public int CodeWordLength
		{
			get;
			set;
		}

		public float SamplingFrequency
		{
			get;
			set;
		}

		public bool CompensateIQOffset
		{
			get;
			set;
		}

		/// <summary>
		/// Copied directly to the handler's IterationNumber on every run.
		/// </summary>
		public int IterationNumber
		{
			get;
			set;
		}

		public int BlueToothPacketType
		{
			get;
			set;
		}

		public int BlueToothMeasurementType
		{
			get;
			set;
		}

		public int BlueToothPNSequenceLength
		{
			get;
			set;
		}

		/// <summary>
		/// The four power window settings are stored as double here but narrowed to float when
		/// copied to the handler.
		/// </summary>
		public double GfskPowerMeasurementInterval
		{
			get;
			set;
		}

		public double GfskPowerMeasurementOffset
		{
			get;
			set;
		}

		public double DpskPowerMeasurementOffset
		{
			get;
			set;
		}

		public double DpskPowerMeasurementInterval
		{
			get;
			set;
		}

		public int BlueToothULPResampleRatio
		{
			get;
			set;
		}

		public bool BlueToothMeasurementFilteringOn
		{
			get;
			set;
		}

		public bool BlueToothSearchDesiredPattern
		{
			get;
			set;
		}

		public bool BlueToothPowerMeasurementFilteringOn
		{
			get;
			set;
		}

		public float AvgCarrierFreqRes
		{
			// Each result getter reads the named handler variable on every access, so it follows
			// the handler's latest state rather than a snapshot taken at the end of
			// RunCalculation.
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value;}
		}

		public float MaxDriftRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value;}
		}

		public float MaxDriftRateRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value;}
		}

		public float ICFTCarrierFreqRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value;}
		}

		public float MaxFreqOffsetRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxFreqOffsetRes].Value;}
		}



		public float DeltaF1F0Res
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1F0Res].Value;}
		}

		public float AvgPowerRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgPowerRes].Value;}
		}

		public float PeakPowerRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.PeakPowerRes].Value;}
		}

		public float DeltaF1MinRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MinRes].Value;}
		}

		public float DeltaF1MaxRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MaxRes].Value;}
		}

		public float DeltaF1AvgRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1AvgRes].Value;}
		}

		/// <summary>
		/// The counts come back as int, while the matching minimum, maximum and average values are
		/// float.
		/// </summary>
		public int DeltaF1NumMeasRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1NumMeasRes].Value;}
		}

		public float DeltaF2MinRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MinRes].Value;}
		}

		public float DeltaF2MaxRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MaxRes].Value;}
		}

		public float DeltaF2AvgRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2AvgRes].Value;}
		}

		public int DeltaF2NumMeasRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumMeasRes].Value;}
		}

		public int DeltaF2NumPassesRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumPassesRes].Value;}
		}

		public float DeltaF2PassesRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value;}
		}

		public float DeltaF2F1RatioRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value;}
		}

		public float BerRes
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.BerRes].Value;}
		}

		/// <summary>
		/// Reads the variable named ErrorBitsRes; the property name drops the Res suffix.
		/// </summary>
		public float ErrorBits
		{
			get {return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.ErrorBitsRes].Value;}
		}

		/// <summary>
		/// The only result returned as a string.
		/// </summary>
		public string ModulationRes
		{
			get {return (string)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value;}
		}

		public int PacketTypeRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value;}
		}

		public int RadioFormatRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value;}
		}

		public int PayloadLengthRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value;}
		}

		public int EDRBitsPerSymbolRes
		{
			get {return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value;}
		}

		public float EDRGFSKPowerRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGFSKPowerRes].Value; }
		}

		public float EDRDPSKPowerRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRDPSKPowerRes].Value; }
		}

		public float EDRHeaderFreqOffsetRes
		{
			// Reads the variable named EDRHheaderFreqOffsetRes, whose spelling differs from this
			// property's.
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRHheaderFreqOffsetRes].Value; }
		}

		public float EDRMaxPosBlockFreqErrorRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPosBlockFreqErrorRes].Value; }
		}

		public float EDRMaxNegBlockFreqErrorRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxNegBlockFreqErrorRes].Value; }
		}

		public float EDRMaxRmsDEVMRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxRmsDEVMRes].Value; }
		}

		public float EDRMaxPeakDEVMRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPeakDEVMRes].Value; }
		}

		public float EDRNinetyNinthPercentileDEVMRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRNinetyNinthPercentileDEVMRes].Value; }
		}

		/// <summary>
		/// Reads the variable named DEVM99PassPercentRes, whose name differs from this property's.
		/// </summary>
		public float EDRNinetyNinthPercentileDEVMRateRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.DEVM99PassPercentRes].Value; }
		}

		/// <summary>
		/// Reads EDRBlocksIteratedRes; the property name omits the EDR prefix.
		/// </summary>
		public int BlocksIteratedRes
		{
			get { return (int)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBlocksIteratedRes].Value; }
		}

		public float EDRGuardIntervalRes
		{
			get { return (float)m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGuardIntervalRes].Value; }
		}
		
		public float ULPMaxGroupFreqRes
		{
			get {return (float)(m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPMaxGroupFreqRes].Value);}
		}

		/// <summary>
		/// The ULP group count is int, while the group frequency result above it is float.
		/// </summary>
		public int ULPNumGroupsRes
		{
			get {return (int)(m_BluetoothBebopHandler.Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPNumGroupsRes].Value);}
		}

		#region Bluetooth Results to backup 20130416
        /// <summary>
        /// An input despite sitting in the results region: SetupBebopHandler copies it to the
        /// handler as a float on every run.
        /// </summary>
        public float DF2MaxLimit
        {
            get;
            set;
        }

        public bool BluetoothBebopDiagLog
        {
            get;
            set;
        }
		#endregion 

		#region Bebop Properties
		/// <summary>
		/// Both limits are stored as double and narrowed to float when copied to the handler's
		/// fields of the same names.
		/// </summary>
		public double limit8DPSK { get; set; }
		public double limitDQPSK { get; set; }
		/// <summary>
		/// Feeds the handler's Init99DEVM flag on every run.
		/// </summary>
		public bool initEvm99 { get; set; }
		#endregion
		
		//---------------------------------------------------------------------
		/// <summary>
		/// Method to create a BluetoothEvmMeasEngine object as a singleton
		/// </summary>
		/// <param name="name">The object's name</param>
		public static BluetoothEvmMeasEngine CreateInstance(string name)
		{
			// Create the instance of singleton class if it is not already created
			if (m_BluetoothEvmMeasEngineInstance == null)
			{
				// Later calls return this same engine and ignore their name argument.
				m_BluetoothEvmMeasEngineInstance = new BluetoothEvmMeasEngine(name);
			}
			return m_BluetoothEvmMeasEngineInstance;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor of BluetoothEvmMeasEngine class
		/// </summary>
		/// <param name="name">The object's name</param>
		private BluetoothEvmMeasEngine(string name) : base(name)
		{
			// The handler is bound to the instrument's bebop server once, here, and is reused for
			// every run.
			IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
			m_BluetoothBebopHandler = new LseqBluetoothEvmBebopHandler(bebopServer);
			m_BluetoothBebopHandler.Initialize(null);
			m_BluetoothBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			//assign bebop handler base
			m_BebopHandlerBase = m_BluetoothBebopHandler;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Destructor of the class
		/// </summary>
		~BluetoothEvmMeasEngine()
		{
			// Disables the handler when the engine is finalized. The static instance field keeps
			// the engine reachable, so this cannot run while that reference remains.
			m_BluetoothBebopHandler.Enabled = false;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to calculate results for bluetooth EVM measurement engine
		/// </summary>
		/// <param name="iqSamples">acquired data samples, I-Q interleaved</param>
		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
		{
			// Copying all settings and calling Setup on every run makes the handler reflect the
			// current property values before any data arrives.
			SetupBebopHandler();

			// Variables assigned to bebop properties
			m_BluetoothBebopHandler.Data = iqSamples;
			// Samples are I/Q interleaved, so each point is two floats. For example, 3000 floats
			// give 1500 points, and an odd trailing float is dropped by integer division.
			m_BluetoothBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
			// Converts seconds per sample to a rate: 2.5e-8 s gives 4e7 Hz. The division is in
			// double, so a zero interval gives infinity rather than an exception.
			m_BluetoothBebopHandler.SamplingFrequency = 1/sampleInterval;

			// bebop function call
			m_BluetoothBebopHandler.Execute();

			// Reset first, so an error category from a previous run is not combined into this
			// run's result.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;
			// The handler's outcome is read back from BebopErrorID after Execute.
			int ret = m_BluetoothBebopHandler.BebopErrorID;
			IntegrityResult bRes = BtBebopErrorToIntegrityResult(ret);
			mIntegrityResult |= bRes;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to check bluetooth bebop error values for variable mIntegrityResult
		/// </summary>
		/// <param name="err">error value for the measurement</param>
		private IntegrityResult BtBebopErrorToIntegrityResult(int err)
		{
			IntegrityResult result = IntegrityResult.INTEGRITY_OK;

			// Same grouping as BasicBebopErrorToIntegrityResult. It also accepts WLAN and GSM
			// codes, so any code the handler reports falls into some category.
			switch (err)
			{
				case (int)BebopError.BEBOP_NO_ERROR:
					result = IntegrityResult.INTEGRITY_OK;
					break;
				case (int)BebopError.BEBOP_ERROR_INPUT_VECTOR_TOO_SHORT:
				case (int)BebopError.BEBOP_ERROR_ZERO_DATA_LENGTH:
				case (int)BebopError.BEBOP_WLAN_EEROR_DATA_TOO_SHORT:
				case (int)BebopError.BEBOP_WLAN_ERROR_BURST_TOO_SHORT:
					result = IntegrityResult.MEAS_INSUFFICIENT_DATA;
					break;
				case (int)BebopError.BEBOP_ERROR_MEMORY_FAILURE:
				case (int)BebopError.BEBOP_ERROR_PARM:
				case (int)BebopError.BEBOP_ERROR_GENERIC:
				case (int)BebopError.BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT:
				case (int)BebopError.BEBOP_WLAN_EEROR_NO_SDF_FOUND:
				case (int)BebopError.BEBOP_WLAN_EEROR_INVALID_MOD_FMT:
				case (int)BebopError.BEBOP_WLAN_ERROR_MEAS_OFFSET_TOO_LARGE:
					result = IntegrityResult.MEAS_MEASUREMENT_ERROR;
					break;
				case (int)BebopError.BEBOP_WLAN_ERROR_NO_SYNC_FOUND:
				case (int)BebopError.BEBOP_BLUETOOTH_ERROR_SYNCPATTERN_NOT_FOUND:
					result = IntegrityResult.MEAS_SYNC_ERROR;
					break;
				case (int)BebopError.BEBOP_ERROR_INCOMPLETE_BURST:
				case (int)BebopError.BEBOP_WLAN_EEROR_NO_BURST_FOUND:
				case (int)BebopError.BEBOP_BLUETOOTH_EEROR_NO_BURST_FOUND:
					result = IntegrityResult.MEAS_BURST_NOT_FOUND;
					break;
				case (int)BebopError.BEBOP_GSM_ERROR_RC_SIGNAL_TOO_NOISY:
					result = IntegrityResult.MEAS_SIGNAL_TOO_NOISY;
					break;
				// Any unlisted code is reported as a measurement error, never as OK.
				default:
					result = IntegrityResult.MEAS_MEASUREMENT_ERROR;
					break;
			}
			return result;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to setup Bluetooth bebop handler 
		/// </summary>
        private void SetupBebopHandler()
        {
            // Every property is copied unconditionally, so a value never set on the engine is sent
            // as its default rather than leaving an earlier handler value in place.
            m_BluetoothBebopHandler.FlexModulationFormat = this.FlexModulationFormat;
            m_BluetoothBebopHandler.CodeWordLength = this.CodeWordLength;
            m_BluetoothBebopHandler.CompensateIQOffset = this.CompensateIQOffset;
            m_BluetoothBebopHandler.IterationNumber = this.IterationNumber;
            m_BluetoothBebopHandler.BlueToothPacketType = this.BlueToothPacketType;
            m_BluetoothBebopHandler.BlueToothMeasurementType = this.BlueToothMeasurementType;
            m_BluetoothBebopHandler.BlueToothPNSequenceLength = this.BlueToothPNSequenceLength;
            // The narrowing casts keep only float precision, roughly seven significant digits, for
            // these intervals and offsets.
            m_BluetoothBebopHandler.GfskPowerMeasurementInterval = (float)this.GfskPowerMeasurementInterval;
            m_BluetoothBebopHandler.GfskPowerMeasurementOffset = (float)this.GfskPowerMeasurementOffset;
            m_BluetoothBebopHandler.DpskPowerMeasurementOffset = (float)this.DpskPowerMeasurementOffset;
            m_BluetoothBebopHandler.DpskPowerMeasurementInterval = (float)this.DpskPowerMeasurementInterval;
            m_BluetoothBebopHandler.BlueToothULPResampleRatio = this.BlueToothULPResampleRatio;
            m_BluetoothBebopHandler.BlueToothMeasurementFilteringOn = this.BlueToothMeasurementFilteringOn;
			m_BluetoothBebopHandler.BlueToothPowerMeasurementFilteringOn = this.BlueToothPowerMeasurementFilteringOn;
            m_BluetoothBebopHandler.BlueToothSearchDesiredPattern = this.BlueToothSearchDesiredPattern;
			
			// The DPSK limits and DF2MaxLimit are likewise narrowed from double to float.
			m_BluetoothBebopHandler.limit8DPSK = (float)limit8DPSK;
			m_BluetoothBebopHandler.limitDQPSK = (float)limitDQPSK;
			m_BluetoothBebopHandler.Init99DEVM = this.initEvm99;
			// DF2MaxLimit is sent as a configuration limit, even though the engine declares it
			// among the results.
			m_BluetoothBebopHandler.DF2MaxLimit = (float)this.DF2MaxLimit;
			
			// Setup runs last, so the handler sees the complete set of values assigned above.
			m_BluetoothBebopHandler.Setup();
        }
	}
}
