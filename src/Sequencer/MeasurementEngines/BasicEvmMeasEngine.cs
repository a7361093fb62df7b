/*
 * Runs a basic EVM measurement on I/Q interleaved samples by driving one LseqBasicEvmBebopHandler.
 * CreateInstance keeps a single shared engine. Its constructor fetches the IBebopServer service,
 * creates and initializes the handler, and installs it as the base class's bebop handler. Each
 * RunCalculation does four things in order: it pushes the public settings into the handler, hands
 * over the samples, point count and sampling frequency, calls Execute, and turns the handler's
 * error code into mIntegrityResult. The result properties read the handler's variable table on
 * every access, so they report whatever the handler holds after its latest Execute.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Settings assigned to this engine reach the handler only when SetupBebopHandler runs inside
	/// RunCalculation, so a property changed between runs takes effect on the next run.
	/// </summary>
	class BasicEvmMeasEngine : MeasEngineBase
	{
		/// <summary>
		/// Instance of singleton class
		/// </summary>
		static private BasicEvmMeasEngine m_BasicEvmMeasEngineInstance;

		/// <summary>
		/// Instance of LseqBasicEvmBebopHandler class
		/// </summary>
		private LseqBasicEvmBebopHandler m_BasicEvmBebopHandler;

		public float[] InputDataV
		{
			get;
			set;
		}

		/// <summary>
		/// SetupBebopHandler translates only OQPSK and NFSK into handler strings; any other value
		/// leaves the handler's format, code word length and samples per symbol as they were.
		/// </summary>
		public ListSequencerBasicEvmModulationFormat FlexModulationFormat
		{
			get;
			set;
		}

		public double SymbolRate
		{
			get;
			set;
		}

		/// <summary>
		/// Sent to the handler as ResultLengthInSymbol, so it is counted in symbols.
		/// </summary>
		public int MeasInterval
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

		public int SyncMode
		{
			get;
			set;
		}

		/// <summary>
		/// Sent as FilterAlpha for whichever reference filter RefFilter selects.
		/// </summary>
		public float Alpha
		{
			get;
			set;
		}

		public ListSequencerBasicEvmRefFilter RefFilter
		{
			get;
			set;
		}

		public double SymbolRmsEvmRes
		{
			// Each result getter reads the named handler variable on every access instead of
			// caching it.
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.SymbolRmsEvmRes].Value; }
		}

		public double SymbolPeakEvmRes
		{
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.SymbolPeakEvmRes].Value; }
		}

		public double SymbolOffsetRmsEvmRes
		{
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.SymbolOffsetRmsEvmRes].Value; }
		}

		public double SymbolOffsetPeakEvmRes
		{
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.SymbolOffsetPeakEvmRes].Value; }
		}
		public double FrequencyErrorRes
		{
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.FrequencyErrorRes].Value; }
		}
		public double FrequencyDeviationRes
		{
			get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.FrequencyDeviationRes].Value; }
		}

		#region Basic Results to backup 20130416
        public double SymbolRateErrorRes
        {
            get { return (double)m_BasicEvmBebopHandler.Variables[LseqBasicEvmBebopHandler.NameStrings.SymbolRateErrorRes].Value; }
        }

        public bool BasicEvmBebopDiagLog
        {
            get;
            set;
        }
		#endregion
		



		//---------------------------------------------------------------------
		/// <summary>
		/// Method to create a BasicEvmMeasEngine object as a singleton
		/// </summary>
		/// <param name="name">The object's name</param>
		public static BasicEvmMeasEngine CreateInstance(string name)
		{
			// Create the instance of singleton class if it is not already created
			if (m_BasicEvmMeasEngineInstance == null)
			{
				// Later calls return this same engine and ignore their name argument.
				m_BasicEvmMeasEngineInstance = new BasicEvmMeasEngine(name);
			}
			return m_BasicEvmMeasEngineInstance;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor of BasicEvmMeasEngine class
		/// </summary>
		/// <param name="name">The object's name</param>
		private BasicEvmMeasEngine(string name) : base(name)
		{
			// The handler is bound to the instrument's bebop server once, here, and is reused for
			// every run.
			IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
			m_BasicEvmBebopHandler = new LseqBasicEvmBebopHandler(bebopServer);
			m_BasicEvmBebopHandler.Initialize(null);
			m_BasicEvmBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			//assign bebop handler base
			m_BebopHandlerBase = m_BasicEvmBebopHandler;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Destructor of the class
		/// </summary>
		~BasicEvmMeasEngine()
		{
			// Disables the handler when the engine is finalized. The static instance field keeps
			// the engine reachable, so this cannot run while that reference remains.
			m_BasicEvmBebopHandler.Enabled = false;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to calculate results for basic EVM measurement engine
		/// </summary>
		/// <param name="iqSamples">acquired data samples, I-Q interleaved</param>
		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
		{
			// Settings are pushed and Setup is called on every run, so property changes made since
			// the last run are picked up before the data is processed.
			SetupBebopHandler();

			// Variables assigned to bebop properties
			m_BasicEvmBebopHandler.Data = iqSamples;
			// Samples are I/Q interleaved, so each point takes two floats. For example, 2000
			// floats give 1000 points. Integer division drops a lone trailing float.
			m_BasicEvmBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
			// Converts the interval in seconds to a rate: 1e-7 s gives 1e7 Hz. The division is
			// done in double, so a zero interval yields infinity instead of throwing.
			m_BasicEvmBebopHandler.SamplingFrequency = 1/sampleInterval;

			// bebop function call
			m_BasicEvmBebopHandler.Execute();

			// Reset before combining, so a failure from an earlier run does not carry into this
			// one.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;
			int ret = m_BasicEvmBebopHandler.BebopErrorID;
			// Execute's outcome is read afterwards from BebopErrorID and translated into an
			// integrity category.
			IntegrityResult bRes = BasicBebopErrorToIntegrityResult(ret);
			mIntegrityResult |= bRes;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to check basic bebop error values for variable mIntegrityResult
		/// </summary>
		/// <param name="err">error value for the measurement</param>
		private IntegrityResult BasicBebopErrorToIntegrityResult(int err)
		{
			IntegrityResult result = IntegrityResult.INTEGRITY_OK;

			// Groups bebop error codes into integrity categories. WLAN, Bluetooth and GSM codes
			// are mapped here too, and the table is the same as the one in
			// BtBebopErrorToIntegrityResult.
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
				// Any code not listed counts as a measurement error, never as OK.
				default:
					result = IntegrityResult.MEAS_MEASUREMENT_ERROR;
					break;
			}
			return result;
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// Function to setup Basic bebop handler 
		/// </summary>
		private void SetupBebopHandler()
        {
			// Format, code word length and samples per symbol are set together for each format.
			// OQPSK uses 10 samples per symbol and NFSK uses 4, and both use a fixed code word
			// length of 1.
			if(FlexModulationFormat == ListSequencerBasicEvmModulationFormat.OQPSK)
			{
				m_BasicEvmBebopHandler.FlexModulationFormat = "OQPSK";
				m_BasicEvmBebopHandler.CodeWordLength = 1;
				m_BasicEvmBebopHandler.SamplesPerSymbol = 10;
			}
			else if(FlexModulationFormat == ListSequencerBasicEvmModulationFormat.NFSK)
			{
				m_BasicEvmBebopHandler.FlexModulationFormat = "NFSK";
				m_BasicEvmBebopHandler.CodeWordLength = 1;
				m_BasicEvmBebopHandler.SamplesPerSymbol = 4;
			}
			// Each enum value maps to a handler string of the same name; an unmatched value keeps
			// the handler's previous filter.
			if(RefFilter == ListSequencerBasicEvmRefFilter.GAUSSIAN)
			{
				m_BasicEvmBebopHandler.RefFilter = "GAUSSIAN";
			}
			else if(RefFilter == ListSequencerBasicEvmRefFilter.HALF_SINE)
			{
				m_BasicEvmBebopHandler.RefFilter = "HALF_SINE";
			}
			else if(RefFilter == ListSequencerBasicEvmRefFilter.RAISED_COSINE)
			{
				m_BasicEvmBebopHandler.RefFilter = "RAISED_COSINE";
			}
			else if(RefFilter == ListSequencerBasicEvmRefFilter.RECT)
			{
				m_BasicEvmBebopHandler.RefFilter = "RECT";
			}
			else if(RefFilter == ListSequencerBasicEvmRefFilter.ROOT_RAISED_COSINE)
			{
				m_BasicEvmBebopHandler.RefFilter = "ROOT_RAISED_COSINE";
			}
			// Alpha, symbol rate, interval, IQ offset compensation and sync mode are copied every
			// time, whatever format or filter was chosen.
			m_BasicEvmBebopHandler.FilterAlpha = this.Alpha;
			m_BasicEvmBebopHandler.SymbolRate = this.SymbolRate;
			m_BasicEvmBebopHandler.ResultLengthInSymbol = this.MeasInterval;
			m_BasicEvmBebopHandler.CompensateIQOffset = this.CompensateIQOffset;
			m_BasicEvmBebopHandler.SyncMode = this.SyncMode;
			// Setup is called only after every property has been assigned, so the handler
			// configures itself from the complete set.
			m_BasicEvmBebopHandler.Setup();
        }
	}
}
