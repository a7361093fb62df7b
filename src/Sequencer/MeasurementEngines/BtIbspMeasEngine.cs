using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.Sequencer.MeasurementEngines;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
	/// <summary>
	/// Singleton engine for Bluetooth EDR in-band spurious emissions. It passes I/Q data to the
	/// in-band spurious engine and maps that engine's error status to an integrity result.
	/// </summary>
	class BtIbspMeasEngine : MeasEngineBase
	{
		#region Static Variables

		/// <summary>
		/// Instance of singleton class
		/// </summary>
		static private BtIbspMeasEngine m_BtIbspMeasEngineInstance;

		#endregion

		#region Private Variables

		/// <summary>
		/// Bluetooth EDR in-band spurious engine
		/// </summary>
		private BTEDRInBandSpuriousEngine m_BTEDRInBandSpuriousEngine;

		#endregion

		#region Properties

		public double ValidSpan
		{
			get;
			set;
		}

		public double CenterFrequency
		{
			get;
			set;
		}

		public double TimeGuardDelay
		{
			get;
			set;
		}

		/// <summary>
		/// get function - spectrum trace bucket start frequency
		/// </summary>
		public double SpecTraceBucketsStartFreq
		{
			get { return m_BTEDRInBandSpuriousEngine.SpecTraceBucketsStartFreq; }
		}

		/// <summary>
		/// get function - spectrum trace bucket stop frequency
		/// </summary>
		public double SpecTraceBucketsStopFreq
		{
			get { return m_BTEDRInBandSpuriousEngine.SpecTraceBucketsStopFreq; }
		}

		public ArraySegmentEx<float> SpecTraceBucketsVas
		{
			get { return m_BTEDRInBandSpuriousEngine.SpecTraceBucketsVas; }
		}

		/// <summary>
		/// get-set function - for Enable property
		/// </summary>
		public override bool Enabled
		{
			set
			{
				base.Enabled = value;
			}
			get
			{
				return base.Enabled;
			}
		}

		#endregion

		#region Static Methods

		//---------------------------------------------------------------------
		/// <summary>
		/// Method to retrieve a Within-Burst IBSP measurement engine instance
		/// </summary>
		/// <param name="name">The instance's name</param>
		public static BtIbspMeasEngine CreateInstance(string name)
		{
			// Create the instance of singleton class if it is not already created
			if (m_BtIbspMeasEngineInstance == null)
			{
				// Not synchronized. The name only affects the first creation.
				m_BtIbspMeasEngineInstance = new BtIbspMeasEngine(name);
			}
			return m_BtIbspMeasEngineInstance;
		}

		#endregion

		#region Constructors
		//---------------------------------------------------------------------
		/// <summary>
		/// Constructor of BtIbspMeasEngine class
		/// </summary>
		/// <param name="name">Instance name, or user-defined name e.g. "Power Suite Engine" etc.</param>
		private BtIbspMeasEngine(string name)
			: base(name)
		{
			m_BTEDRInBandSpuriousEngine = new BTEDRInBandSpuriousEngine();
			m_BTEDRInBandSpuriousEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			// The inner engine is enabled once at construction and never disabled by this class.
			m_BTEDRInBandSpuriousEngine.Enabled = true;
		}
		#endregion Constructors
		//---------------------------------------------------------------------
		/// <summary>
		/// Destructor of the class
		/// </summary>
		~BtIbspMeasEngine()
		{
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Function to calculate results for bluetooth ibsp measurement engine
		/// </summary>
		/// <param name="iqSamples">acquired data samples, I-Q interleaved</param>
		/// <param name="sampleInterval">sample interval, in seconds</param>
		/// <param name="measDescriptor">Measurement descriptor, needed to get span case, burst type, etc.</param>
		public override void RunCalculation(ArraySegmentEx<float> iqSamples, double sampleInterval, MeasurementDescriptorBase measDescriptor)
		{
			// always set up all members & properties
			SetupBTEDRInBandSpuriousEngine();
			m_BTEDRInBandSpuriousEngine.IQDataV = iqSamples;
			// The point count is half the interleaved float count. An odd length drops the last
			// value.
			m_BTEDRInBandSpuriousEngine.ActualIQPts = iqSamples.Length / 2;
			// The sample rate is narrowed to single precision. A sampleInterval of 0 converts to
			// positive infinity.
			m_BTEDRInBandSpuriousEngine.SampleRate = System.Convert.ToSingle(1.0 / sampleInterval);
			m_BTEDRInBandSpuriousEngine.Execute(true);

			// Must run after Execute, because it reads the error status that Execute produced.
			CheckEdrIbspEbgineError();
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// private helper function to setup inband spurious engine's properties
		/// </summary>
		private void SetupBTEDRInBandSpuriousEngine()
		{
			m_BTEDRInBandSpuriousEngine.ValidSpan = ValidSpan;
			m_BTEDRInBandSpuriousEngine.CenterFrequency = CenterFrequency;
			m_BTEDRInBandSpuriousEngine.TimeGuardDelay = TimeGuardDelay;
			// GuardInterval is the negated whole part of TimeGuardDelay after truncation toward
			// zero. For example, 3.7 gives -3 and 0.5 gives 0.
			m_BTEDRInBandSpuriousEngine.GuardInterval = -(int)TimeGuardDelay;
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Function to get the error code from Bluetooth IBSP engine
		/// </summary>
		private void CheckEdrIbspEbgineError()
		{
			// Reset before mapping, so an earlier failure does not stick.
			mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            IbspEnums.ErrorStatus lErr = m_BTEDRInBandSpuriousEngine.ErrorStatus;

			switch (lErr)
			{
			case IbspEnums.ErrorStatus.NoError:
				mIntegrityResult = IntegrityResult.INTEGRITY_OK;
				break;
            case IbspEnums.ErrorStatus.PowerBurstNotFound:
            case IbspEnums.ErrorStatus.InvalidPacketType:
            case IbspEnums.ErrorStatus.PowerBurstFallingEdgeEndNotCaptured:
                    mIntegrityResult = IntegrityResult.MEAS_BURST_NOT_FOUND;
				break;
            case IbspEnums.ErrorStatus.UnexpectedPayloadLength:
            case IbspEnums.ErrorStatus.PayloadDataStartNotCaptured:
            case IbspEnums.ErrorStatus.PayloadDataEndNotCaptured:
            case IbspEnums.ErrorStatus.PayloadDataTooShort:
            case IbspEnums.ErrorStatus.AcqTimeTooShort:
                    mIntegrityResult = IntegrityResult.MEAS_INSUFFICIENT_DATA;
				break;
            case IbspEnums.ErrorStatus.PreambleNotFound:
            case IbspEnums.ErrorStatus.EDRSyncNotFound:
                    mIntegrityResult = IntegrityResult.MEAS_SYNC_ERROR;
                break;
            case IbspEnums.ErrorStatus.InvalidParameters:
				//Possibly illegal Bluetooth channel because the measurement is not within the span
                    mIntegrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
				break;
			// Unlisted error statuses are reported as OK, unlike the EVM engines, which map
			// unknown codes to a measurement error.
			default:
				mIntegrityResult = IntegrityResult.INTEGRITY_OK;
				break;
			}
		}

	}
}
