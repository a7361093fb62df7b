/*
 * Runs an LTE modulation measurement: it acquires IQ samples, hands a copy to the demodulation
 * handler m_Bebop for EVM and timing results, and can drive a hardware-accelerated path through
 * _hardbopControlHandler. Initialize must run first, because it builds both handlers and
 * subscribes OnBebopDone, which turns the handler's error code into m_BebopResult and status bits.
 * Setup takes m_lock, pads acquisition time and trigger delay by the capture margin and picks the
 * handler mode; Execute only signals the worker under the same lock. ExecutePostAcqProcess copies
 * the acquired data, runs the demodulator and derives ResTimeOffset. In BER mode ExecuteTask skips
 * acquisition, reads IQ from a file block by block, can decode it, and counts bit errors against a
 * PN9 or PN15 sequence; settings and results live in m_Variables, which the properties wrap.
 */
using System;
using System.Collections;
using System.IO;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC;
using Agilent.SA.MAC.LteCevm.CoderLTE;
using Agilent.SA.MAC.MiscEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Bebop;

using ComponentAttributes = System.ComponentModel.CategoryAttribute;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;

namespace Agilent.SA.MAC
{
		public class LteCevmMac : MacIQMeasBase
		{		

		//constant for Capture Time Margin in mode FDD PRACH.
		private const double CAPTURETIME_MARGIN_FDD_PRACH = 0.00018; 

		#region Bebop Output Parameters
		public const int  MAX_NUM_OF_SAMPLES  = 2 * 1024 * 1024;
		public const int  FOFDMMEASV_LENGTH   = 336280;         //maximun number of derivided vector points

		/// <summary>
		/// Default capture margin of 50 µs. SetAcqTimeAndTrigDelay adds it twice to the acquisition
		/// time and takes it once off the trigger delay, so the capture has a margin on each side
		/// of the requested span.
		/// </summary>
		public const double CAPTURETIME_MARGIN = 50e-6;
				#endregion

		/// <summary>
		/// Sentinels stored in result variables that could not be computed: ResTimeOffset stays at
		/// -999.0 when the handler gives no demod start, and the BER counters take -999 when a
		/// block cannot be measured.
		/// </summary>
		public const int    INVALID_RESULT_INTVALUE = -999;
		public const double INVALID_RESULT_VALUE    = -999.0;
				
                protected bool m_disposed = false;
		/// <summary>
		/// The Enabled setter, SetupBebop and GetCaptureMargin dereference this with no null check.
		/// </summary>
		protected BebopLteHandler  m_Bebop; //must be initialized in Initialization()
		/// <summary>
		/// The wrapped delegate is kept so that Dispose can remove the same instance that
		/// Initialize added to Completed.
		/// </summary>
		protected EventHandler     m_BebopLteCompletedEventHandler = null;
		/// <summary>
		/// OnBebopDone sets this from the handler's error code. DoBebopMeas and the BER loop read
		/// it straight after m_Bebop.Execute returns, so they rely on the completion handler having
		/// run by then.
		/// </summary>
		protected bool             m_BebopResult       = false;
		/// <summary>
		/// Read when the handler is built in Initialize and in GetCaptureMargin, where a non-TDD
		/// setting enables the FDD PRACH margin.
		/// </summary>
		protected bool             m_isTDD             = false;
		/// <summary>
		/// Passed by value to the handler constructor in Initialize, so later changes through
		/// IsPolarOn do not reach an existing handler.
		/// </summary>
		protected bool             m_isPolarOn         = false;
		protected HardbopControlLteHandler _hardbopControlHandler = null;

		public event EventHandler PartialUpdate;

        public HardbopControlLteHandler HardbopControlHandler
        {
            get
            {
                return this._hardbopControlHandler;
            }
        }

        //simple syncronization
        protected object m_lock = new object();

		//IQ Data
		//nominally 48k, 0.02 sec (max 0.1sec) * 2 channels * 2 (iq) * 4byte  
		//iq data changed to float (raw data)
		protected  ArraySegmentEx<float>  m_RawIqDataFloat  = new ArraySegmentEx<float>();
		/// <summary>
		/// Working copy handed to the handler as InputData. In acquisition mode DoBebopMeas fills
		/// it from the raw copy; in BER mode the file reader fills it.
		/// </summary>
		protected  ArraySegmentEx<float>  m_IqAcqDataBebop  = new ArraySegmentEx<float>();

		//---Ber parameters
		public const double BER_RESYNC_THRESHOLD  = 0.30;
		/// <summary>
		/// The resync ratio is checked only after more than 20 measured bits, so a few early errors
		/// cannot trigger a resync.
		/// </summary>
		public const int    BER_RESYNC_MIN_TESTBITS = 20;

		#region private var
		/// <summary>
		/// Current Ber sequence state
		/// </summary>
		private BerStatus   m_BerStatus             = BerStatus.IDLE;
		/// <summary>
		/// Counts bits fed during SYNC; reaching 9 for PN9 or 15 for PN15 switches to MEASURE.
		/// </summary>
		private int         m_BerSyncCount          = 0;       
		/// <summary>
		/// Shift register of the PN generator. Auto sync fills it from received bits; manual sync
		/// loads it from the masked initial state.
		/// </summary>
		private int         m_BerTap                = 0;       
		/// <summary>
		/// Bits already counted in the current window from earlier blocks; added to the loop index
		/// so BerOpLength window boundaries line up across blocks.
		/// </summary>
		private int         m_PreviousTestBit       = 0;       
		/// <summary>
		/// Opened at the start of each BER run and closed at its end, or by ReleaseResourcesSub on
		/// abort or release.
		/// </summary>
		private IQFileReader    m_IqFileReader          = null;

		/// <summary>
		/// Decoder private var
		/// </summary>
		private LtePhyParam    m_CoderLtePhyParam      = null;
		/// <summary>
		/// Decoder and its parameters are created on first use in BerDecoderInit and reused across
		/// runs until ReleaseResourcesSub disposes the decoder.
		/// </summary>
		private LteDecoder     m_CoderLteDecoder       = null;
		/// <summary>
		/// Reused per-block buffers: the soft input holds one block of height H, and the output
		/// holds the decoded bits of all blocks in one call.
		/// </summary>
		private float[]        m_CoderBlockInputSoft   = null;
		private bool[]         m_CoderBlockOutput      = null;
		#endregion

		#region

		/// <summary>
		/// Nothing is set up here; variables come from ConstructVariables and handlers from
		/// Initialize.
		/// </summary>
		public LteCevmMac()
		{    }

		/// <summary>
		/// Registers every named variable the properties wrap. The properties cast the stored
		/// object directly, so each default must have the matching type: for example ResTimeOffset
		/// uses 0.0, because an int would fail the double cast.
		/// </summary>
		protected override void ConstructVariables()
		{
			base.ConstructVariables();

			// Defaults of 10 ms acquisition and 8 MHz IF bandwidth override the base values.
			m_Variables["AcquisitionTime"].Value = 0.01;  //Override the Default value
			m_Variables["IFBW"].Value = 8e6;

			m_Variables.Add("BebopServer", null);
			m_Variables.Add("EnableHardbop", false);
			m_Variables.Add("LimitedModeNoSync", false);
			m_Variables.Add("RawIqDataFloat", null);
			m_Variables.Add("ResTimeOffset", 0.0);

			// ----  BER parameters
			m_Variables.Add("EnableBer", false);
			m_Variables.Add("BerOperation", BerOperationType.SEPARATED);
			m_Variables.Add("BerOpLength", 14400);
			m_Variables.Add("BerInitialSyncAuto", true);
			m_Variables.Add("BerPNData", BerPNDataType.PN9);
			m_Variables.Add("BerPNSyncAuto", true);
			m_Variables.Add("BerPNSyncInitState", 511);
			m_Variables.Add("BerDecoderEnable", false);
			m_Variables.Add("BerDecoderModulation", BerModFormatType.QPSK);
			m_Variables.Add("BerDecoderNRB", 25);
			m_Variables.Add("BerDecoderTBS", 5);
			m_Variables.Add("BerDecoderIter", 5);
			m_Variables.Add("BerOsr", 2);
			m_Variables.Add("BerFilePath", "C:\\temp");
			m_Variables.Add("BerFilename", "iqSequence.txt");
			m_Variables.Add("BerFilenameQ", "qSequence.txt");
			m_Variables.Add("BerFileIQSeparated", false);
			m_Variables.Add("BerFileFormat", BerFileFormatType.ASCII);
			m_Variables.Add("BerEvmEnable", false);
			// Result variables start at zero or at the invalid sentinel; InitBer resets them the
			// same way before each BER run.
			m_Variables.Add("BerTotalTestBits", 0);
			m_Variables.Add("BerErrorBits", 0);
			m_Variables.Add("BerTotalBlocks", 0);
			m_Variables.Add("BerBlockErrors", 0);
			m_Variables.Add("BerNumOfResync", 0);
			m_Variables.Add("BerFirstSyncLoc", 0);
			m_Variables.Add("BerEvm", INVALID_RESULT_VALUE);
			m_Variables.Add("BerFreqErr", INVALID_RESULT_VALUE);
		}
		#endregion
        #region IDisposable Members

		/// <summary>
		/// Unsubscribes before disposing the handler, so OnBebopDone cannot run on a disposed
		/// object; m_disposed makes repeated calls return at once.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_disposed) return;

			if (disposing)
			{
				if (m_Bebop != null)
				{
					m_Bebop.Completed -= m_BebopLteCompletedEventHandler;
					m_Bebop.Enabled = false;
					m_Bebop.Dispose();
				}
			}

			m_Bebop = null;
			base.Dispose(disposing);
			m_disposed = true;
		}
        #endregion

        /// <summary>
        /// Forwards the flag to the acquisition handler and m_Bebop, then, under m_lock, allocates
        /// or releases the IQ buffers. m_Bebop must already exist, so Initialize has to run before
        /// this is set.
        /// </summary>
        public override bool Enabled
		{
                        get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				m_IQAcqHandler.Enabled = value;
				m_Bebop.Enabled = value;

				lock (m_lock)
				{
					if (value)
					{
						PrepareResources();
					}
					else
					{
						ReleaseResources();
					}
				}
			}
		}

		/// <summary>
		/// Builds the handler only once with the current BebopServer, array manager and TDD and
		/// polar flags, then initializes it and subscribes OnBebopDone. A fresh control handler is
		/// created on every call, and the Diag and Hardbop register properties need it to exist.
		/// </summary>
		public override void Initialize(IMac handler)
		{               
			base.Initialize(handler);

			// create and initialize the lower level Mac's
			if (m_Bebop == null)
			{
				m_Bebop = new BebopLteHandler(BebopServer, GetArrayManagerMac<float>(), m_isTDD, m_isPolarOn);
					
				//this line is required to release the shared arrays when this Mac releases datafloat source array   
				m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver); 
			}
			m_Bebop.Initialize(null);
			m_BebopLteCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);   
			m_Bebop.Completed += m_BebopLteCompletedEventHandler;
			
			this._hardbopControlHandler = new HardbopControlLteHandler();
		}

		/// <summary>
		/// Disabled instances ignore Setup. Clearing m_Aborted here lets a new run proceed after an
		/// abort.
		/// </summary>
		public override void Setup()
		{
			if (!m_Enabled)
				return;

			m_Aborted = false;

			// 1. Synchronize setup and run
			lock (m_lock)
			{
				SetupTask();
			}
		}

		/// <summary>
		/// Margins are applied before base.SetupTask so the base setup sees the padded acquisition
		/// time, and the demod mode is chosen before the hardware branch reads handler parameters.
		/// </summary>
		protected override void SetupTask()
		{
			SetPhysicsIOParams();

			SetAcqTimeAndTrigDelay();

			DataFormat = DataFormat.Float;

			base.SetupTask();
			m_IQAcqHandler.PreviewSettings();

			SetupBebop();

			// Hardware-accelerated branch: it is either fully configured or, in diag-only mode,
			// configured from the acquisition handler, and control mode is switched on. Otherwise
			// limited mode only sets the IF path, DiagHardbopNoHW still runs the hardware setup,
			// and control mode is switched off.
			if (IsHardbopValid())
			{
				if (!this.DiagHardbopOnly)
				{
					SetupHardbopControl();
				}
				else
				{
					this._hardbopControlHandler.SetupTaskHardbopDiagMode(this.m_IQAcqHandler);
				}
				this._hardbopControlHandler.SetHardbopControlMode(this.m_IQAcqHandler, true);
			}
			else
			{
				if (IsLimitedModeNoSyncValid()) SetupLimitedModeNoSync();
				if (this.DiagHardbopNoHW)
				{
					SetupHardbopControl();
				}
				this._hardbopControlHandler.SetHardbopControlMode(this.m_IQAcqHandler, false);
			}
		}
		
        /// <summary>
        /// Sets a wide, fixed IF and a sample time taken from the handler's resampling frequency;
        /// for example 30.72e6 in the table gives about 32.55 ns. InitParametersIfNeeded is called
        /// before HwSetupData is read.
        /// </summary>
        private void SetupLimitedModeNoSync()
        {
            bool isFirstTime = this.m_Bebop.InitParametersIfNeeded();
            
            Hashtable  hwSetupData = m_Bebop.HwSetupData;
            
            m_IQAcqHandler.IFTypeAuto = IFAutomationType.None;
            m_IQAcqHandler.IFType = IFTypes.Wide;

            double resamplingRateFreq = (double)hwSetupData["hbLteResampFreqChA"];

            m_IQAcqHandler.SampleTime = 1 / resamplingRateFreq;
        }

		/// <summary>
		/// Copies link direction, bandwidth id, block interval and trigger settings into the
		/// control handler, passes it the hardware table and first-time flag, then calls the
		/// overridable SetupSubTaskHardbop.
		/// </summary>
		protected virtual void SetupHardbopControl()
        {
            // Setup Hardbop measurement
            bool isFirstTime = m_Bebop.InitParametersIfNeeded();
            Hashtable hwSetupData = m_Bebop.HwSetupData;

            this._hardbopControlHandler.LinkDirection = this.GetLinkDirection();
            this._hardbopControlHandler.BandwidthId = this.GetBandwidthId();
            this._hardbopControlHandler.ReceiverBlockInterval = this.ReceiverBlockInterval;
            this._hardbopControlHandler.TriggerSource = this.TriggerSource;
            this._hardbopControlHandler.TriggerDelay = this.TriggerDelay;
            this._hardbopControlHandler.SetupTaskHardbop(isFirstTime, hwSetupData);
			SetupSubTaskHardbop();
        }

		protected virtual void SetupSubTaskHardbop()
		{
			m_Bebop.LteCellIdMode = 2; //2: Blind Detection
			m_Bebop.LteCpLengthMode = 2; //2: Normal
		}
        protected virtual void SetupBebop()
        {
            // BER is allowed only when the link direction is 2; otherwise EnableBer is cleared
            // here, which also keeps ExecuteTask on the acquisition path.
            if (EnableBer == true && m_Bebop.LteLinkDirection != 2)
            {
                EnableBer = false;
            }
            // set current Bebop mode
            if (EnableHardbop == false && DiagHardbopNoHW == false)
            {
                BebopLteHandler.LteMeasType measMode = BebopLteHandler.LteMeasType.EVM;
                if (EnableBer && BerEvmEnable == false)
                    measMode = BebopLteHandler.LteMeasType.BER;
                else
                    measMode = BebopLteHandler.LteMeasType.EVM;
                m_Bebop.LteMeas = measMode;
            }
            else
            {
                m_Bebop.LteMeas = BebopLteHandler.LteMeasType.HWACC;
            }

            m_Bebop.Setup();
        }

		/// <summary>
		/// Clears status bits, then signals the worker under m_lock so the signal cannot interleave
		/// with Setup or an Enabled change.
		/// </summary>
		public override void Execute()
		{
			if (!m_Enabled)
				return;

			StatusBits.Clear();
			
			//simple syncronization
			lock (m_lock)
			{
				m_Thread.SignalEvent("Execute");
			}
		}

		/// <summary>
		/// BER mode bypasses acquisition entirely and raises Completed even when the BER run
		/// returns false.
		/// </summary>
		protected override void ExecuteTask()
		{
			if (m_Aborted)
            {
                return;
            }

			if (EnableBer)
			{
				InitBer();
				DoBerOperation();
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
				return;
			}

			base.ExecuteTask();
		}

		/// <summary>
		/// Stops the handler and closes the BER file reader and decoder; the IQ buffers stay
		/// allocated until ReleaseResources.
		/// </summary>
		protected override void AbortTask()
		{
			base.AbortTask();

            m_Bebop?.Abort();
			ReleaseResourcesSub();
		}
        
        protected override void ExecutePostAcqProcess()
		{
            if (m_Aborted)
                return;

            //post process !!!
            StatusBits =  (Hashtable)m_IQAcqHandler.StatusBits.Clone();

            //store raw IQ data before bebop changes them
            int actAcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            // Clips to MAX_NUM_OF_SAMPLES complex points so the copy fits the preallocated buffer.
            if (actAcquisitionPoints > MAX_NUM_OF_SAMPLES)
            {
                actAcquisitionPoints = MAX_NUM_OF_SAMPLES; //cut off the length limit
            }
            // Each complex point is two floats, so 1,000 points copy 2,000 values.
            int numValues = actAcquisitionPoints * 2;

            // The raw copy is taken before demodulation, because DoBebopMeas hands the handler a
            // second buffer that it may change.
            m_RawIqDataFloat.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, (int)numValues, true);
		    m_Variables["RawIqDataFloat"].Value = m_RawIqDataFloat;
			
			m_Variables["ActualAcquisitionPoints"].Value = actAcquisitionPoints;
			m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;

			double sampleInterval = m_IQAcqHandler.SampleInterval;
			m_Variables["SampleInterval"].Value = sampleInterval;
			// Span from first to last sample: 200,000 points at 1/30.72e6 s give 199,999 × 32.55
			// ns ≈ 6.51 ms.
			m_Variables["ActualAcqTime"].Value = sampleInterval * (actAcquisitionPoints-1);

			// Diag-only mode publishes the raw data and timing but skips software demodulation.
			if (this.DiagHardbopOnly)
			{
					if (!(m_Aborted))
					{
						SafeInvokeCompletedEvent(this, EventArgs.Empty);
					}
					return;
			}
			DoBebopMeas();

			// Converts the demod start index from samples to seconds and subtracts the trigger
			// interpolator time. In the software path with a non-free-run trigger the margin is
			// also subtracted, since SetAcqTimeAndTrigDelay started the capture that much early:
			// index 3,072 at 30.72 MHz is 100 µs, minus 50 µs gives 50 µs.
			double resTimeOffset = INVALID_RESULT_VALUE;
            if (sampleInterval != 0.0 && m_Bebop.FofdmPreDemodStart  != INVALID_RESULT_VALUE)
            {
                resTimeOffset = m_Bebop.FofdmPreDemodStart * sampleInterval 
					- m_IQAcqHandler.TriggerInterpolatorTime; //time shift in mode TriggerSource=External
				if ((TriggerSource != TriggerSourceType.FreeRun) && !IsHardbopValid())
				{
					resTimeOffset -= GetCaptureMargin();
				}

				if (IsHardbopValid())
				{
					resTimeOffset = this._hardbopControlHandler.HardbopTimeOffsetAdjustment(resTimeOffset, sampleInterval);
				}
			}
			m_Variables["ResTimeOffset"].Value = resTimeOffset;

			if (!(m_Aborted))
			{
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}

			// When raw-data saving is on and the measured EVM exceeds the threshold, the raw IQ
			// and sync vector are written out, plus both SSCH vectors when the link direction is
			// 1.
			if (this.DoSaveFileIQRawdata && m_Bebop.FofdmEVM > this.ThresholdToSaveIQRawdata)
			{
				DumpDataFloatIQ(m_RawIqDataFloat, m_RawIqDataFloat.Length/2, @"C:\work\FeldsparExperiment\rawdataHBCh0.txt");

				Hashtable ht = m_Bebop.HwSetupData;

				ManagedVector managedV = (ManagedVector)ht["hbLteSyncV"];
				DumpDataManagedV(managedV, managedV.Length, @"C:\work\FeldsparExperiment\syncV.txt");
				if (m_Bebop.LteLinkDirection == 1)
				{
					managedV = (ManagedVector)ht["hbLteSSCHSf0V"]; //Hard bop Output
					DumpDataManagedV(managedV, managedV.Length, @"C:\work\FeldsparExperiment\sschSf0V.txt");
					managedV = (ManagedVector)ht["hbLteSSCHSf5V"]; //Hard bop Output
					DumpDataManagedV(managedV, managedV.Length, @"C:\work\FeldsparExperiment\sschSf5V.txt");
				}
			}
		}

		/// <summary>
		/// Reserves full capacity in both buffers, then sets their length to zero so no stale
		/// samples are exposed before the first copy.
		/// </summary>
		public override void PrepareResources()
		{
			base.PrepareResources();

			AllocSegment(m_RawIqDataFloat, MAX_NUM_OF_SAMPLES * 2);
			m_RawIqDataFloat.Resize(0);
            AllocSegment(m_IqAcqDataBebop, MAX_NUM_OF_SAMPLES * 2);
			m_IqAcqDataBebop.Resize(0);
		}

		/// <summary>
		/// Lengths go to zero before the file reader and decoder are closed and the base resources
		/// released.
		/// </summary>
		public override void ReleaseResources()
		{
			m_RawIqDataFloat.Resize(0);
            m_IqAcqDataBebop.Resize(0);
			ReleaseResourcesSub();
			base.ReleaseResources();
		}
		
		/// <summary>
		/// Shared by ReleaseResources and AbortTask; nulling the members makes the next BER run
		/// create the reader, decoder and buffers again.
		/// </summary>
		private void ReleaseResourcesSub() 
		{
			if (m_IqFileReader != null)
			{
				m_IqFileReader.Close();
				m_IqFileReader = null;
			}
			if (m_CoderLteDecoder != null)
			{
				m_CoderLteDecoder.Dispose();
				m_CoderLteDecoder = null;
			}
			m_CoderBlockInputSoft = null;
			m_CoderBlockOutput = null;
		}
		
		/// <summary>
		/// Pads both sides of the capture: 10 ms becomes 10 ms + 2 × 50 µs = 10.1 ms. With a
		/// non-free-run trigger in the software path, a 0 s delay becomes -50 µs. The hardware path
		/// keeps the delay and may replace the acquisition time in SetHardbopAcquisitionTime.
		/// </summary>
		private void SetAcqTimeAndTrigDelay()
		{
			double acqTime = AcquisitionTime;
			double triggerDelay = TriggerDelay;

			AcquisitionTime = acqTime + GetCaptureMargin()*2;

			if (IsHardbopValid())
			{
				SetHardbopAcquisitionTime();
			}

			if ((TriggerSource != TriggerSourceType.FreeRun) && !IsHardbopValid())
			{
				TriggerDelay = triggerDelay - GetCaptureMargin();
			}
		}

		/// <summary>
		/// Reads m_Bebop, so it needs Initialize to have run: sync type 5 without TDD returns 180
		/// µs, and every other case returns 50 µs.
		/// </summary>
		protected virtual double GetCaptureMargin()
		{
			if (m_Bebop.LteSyncType == 5 && m_isTDD == false)	// FDD PRACH
			{
				return CAPTURETIME_MARGIN_FDD_PRACH;
			}
			else
			{
				return CAPTURETIME_MARGIN;
			}
		}

		/// <summary>
		/// Empty hook that derived classes override to set the acquisition time for the hardware
		/// path.
		/// </summary>
		protected virtual void SetHardbopAcquisitionTime()
		{  
		}

		/// <summary>
		/// Copies the raw samples into the working buffer, sets the input, point count and sample
		/// rate, and enables the sync-not-found check. An abort after the inputs are set skips
		/// Execute and returns false; otherwise the result comes from OnBebopDone.
		/// </summary>
		protected bool DoBebopMeas()
		{
			m_BebopResult = false;

            m_RawIqDataFloat.CopyTo(m_IqAcqDataBebop, 0, 0, m_RawIqDataFloat.Length, true);
			m_Bebop.Variables["InputData"].Value = m_IqAcqDataBebop;
			m_Bebop.Variables["AcquisitionPoints"].Value = ActualAcquisitionPoints;
			m_Bebop.CheckSyncNotFound = true;
			double sampRate = (double)(1.0/SampleInterval);
			m_Bebop.Variables["fofdmSmpFreq"].Value = sampRate;

			if (m_Aborted)
				return false;

			m_Bebop.Execute();

			return m_BebopResult;
		}
		
		/// <summary>
		/// Maps the handler error to a result: 0 is success, 17 adds SyncError, and every other
		/// value, 18 and 109 included, adds DemodError. The Contains checks are needed because
		/// Hashtable.Add throws on a duplicate key.
		/// </summary>
		protected void OnBebopDone(object source, EventArgs args)
		{
			bool result = false;
            switch (m_Bebop.Error)
            {
                case 0:
					result = true;
                    break;
                case 17:  
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.SyncError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.SyncError, "");
                    }
                    break;
                case 18:
                case 109:            
                default: //General Error
                    if (!StatusBits.Contains(StatusQuestionableIntegritySignal.DemodError))
                    {
                        StatusBits.Add(StatusQuestionableIntegritySignal.DemodError, "");
                    }
                    break;
            }
			m_BebopResult = result;
		}

		#region throw away code

		/// <summary>
		/// Debug export of handler parameters and input; any exception goes to a debug assertion
		/// instead of reaching the caller.
		/// </summary>
		public void StoreBebopParams(string filePath)
		{
			try
			{
				BebopDebug.StoreBebopParams(m_Bebop, filePath);
				BebopDebug.StoreBebopInputSignal(m_Bebop, filePath);
			}
			catch (Exception ex)
			{
				AssertUtil.DebugAssert("LteCevmMac::StoreBebopParams", false, ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Debug export of handler outputs; exceptions are reported through a debug assertion.
		/// </summary>
		public void StoreBebopOutputs(string filePath)
		{
			try
			{
				BebopDebug.StoreBebopOutputs(m_Bebop, filePath);
			}
			catch (Exception ex)
			{
				AssertUtil.DebugAssert("LteCevmMac::StoreBebopOutputs", false, ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		/// Debug XML export of the handler; exceptions are reported through a debug assertion.
		/// </summary>
		public void StoreBebopAdhXml(string filename)
		{
			try
			{
				BebopDebug.StoreAdhXml(m_Bebop, filename, null, null);
			}
			catch (Exception ex)
			{
				AssertUtil.DebugAssert("LteCevmMac::StoreBebopAdhXml", false, ex.Message, ex.StackTrace);
			}
		}

		#endregion
		
		/// <summary>
		/// True only with platform hardware acceleration, EnableHardbop set and limited mode off;
		/// IsLimitedModeNoSyncValid needs limited mode on, so the two are never both true.
		/// </summary>
		protected virtual bool IsHardbopValid()
		{
			if (PlatformUtils.IsHwAccelerationAvailable(PlatformDatabase) && EnableHardbop && !LimitedModeNoSync)
			{
					return true;
			}
			return false;
		}
		protected bool IsLimitedModeNoSyncValid()
		{
			if (PlatformUtils.IsHwAccelerationAvailable(PlatformDatabase) && EnableHardbop && LimitedModeNoSync)
			{
				return true;
			}
			return false;
		}

		protected virtual int GetLinkDirection() 
        { 
            return this.BebopHandler.LteLinkDirection;
        }

		/// <summary>
		/// Maps transmission bandwidth codes 1 to 6 onto ids 5 down to 0, so code 4 (10 MHz) gives
		/// 2. Any other code also returns 0, the same id as 20 MHz.
		/// </summary>
		protected virtual int GetBandwidthId()
		{
			if (BebopHandler.LteTransmissionBW == 1)//1p4
			{
				return 5;
			}
			else if (BebopHandler.LteTransmissionBW == 2) //3
			{
				return 4;
			}
			else if (BebopHandler.LteTransmissionBW == 3) //5
			{
				return 3;
			}
			else if (BebopHandler.LteTransmissionBW == 4) //10
			{
				return 2;
			}
			else if (BebopHandler.LteTransmissionBW == 5) //15
			{
				return 1;
			}
			else if (BebopHandler.LteTransmissionBW == 6) //20
			{
				return 0;
			}
			
			return 0;
		}

		/// <summary>
		/// A 20 ms block plus two capture margins: 0.02 + 2 × 50e-6 = 0.0201 s, or 0.02036 s with
		/// the FDD PRACH margin.
		/// </summary>
		protected virtual double ReceiverBlockInterval
        {
            get
            {
                return 0.02 + GetCaptureMargin()*2;
            }
        }

		#region Ber Functions
		//non-hardbop version normally; simple
		private bool DoBerOperation()
		{
				// BER run driven by a file: the published raw IQ shrinks to one complex point
				// because no acquisition takes place.
				m_RawIqDataFloat.Resize(2);
				m_Variables["RawIqDataFloat"].Value = m_RawIqDataFloat;

			//----- prepare BEBOP invocation
			//--- read IQ input file
			string pathAndFileName = System.IO.Path.Combine(BerFilePath, BerFilename);
			if (!File.Exists(pathAndFileName))
			{
					IMessageService mgr = InstrumentServiceProvider.GetService<IMessageService>();
					if (mgr != null)
					{
							mgr.PostErrorMsg(ScpiStatusNumber.FILE_NAME_NOT_FOUND, pathAndFileName);
					}
					return false;
			}
			string pathAndFileNameQ = null;
			if (BerFileIQSeparated)
			{
					pathAndFileNameQ = System.IO.Path.Combine(BerFilePath, BerFilenameQ);
					if (!File.Exists(pathAndFileNameQ))
					{
							IMessageService mgr = InstrumentServiceProvider.GetService<IMessageService>();
							if (mgr != null)
							{
									mgr.PostErrorMsg(ScpiStatusNumber.FILE_NAME_NOT_FOUND, pathAndFileNameQ);
							}
							return false;
					}
			}
			
			//--- figure out SampleRate
			double baseBw = 1.0;
			// Base sample rate per bandwidth code, multiplied by BerOsr: code 4 with BerOsr 2
			// gives 15.36 MHz × 2 = 30.72 MHz. An unknown code leaves 1.0, so the rate equals
			// BerOsr in Hz.
			switch (m_Bebop.LteTransmissionBW)
			{
					case 1:			//BW1.4
							baseBw = (double)1.920e06; break;
					case 2:			//BW3
							baseBw = (double)3.840e06; break;
					case 3:			//BW5
							baseBw = (double)7.680e06; break;
					case 4:			//BW10
							baseBw = (double)15.360e06; break;
					case 5:			//BW15
							baseBw = (double)23.040e06; break;
					case 6:			//BW20
							baseBw = (double)30.720e06; break;
					default:		break;
			}
			int bwFactor = BerOsr;
			double sampleRate = baseBw * bwFactor;
			m_Bebop.Variables["fofdmSmpFreq"].Value = sampleRate;

			//--- specify file offset and acquisitionPoints
			int acquisitionPoints = (int)System.Math.Ceiling(AcquisitionTime * sampleRate);
			long fileIndexToStart = 0;


			//--- open the IQ file
			if (m_IqFileReader != null)
			{
					m_IqFileReader.Close();
			}
			m_IqFileReader = new IQFileReader(pathAndFileName, pathAndFileNameQ, BerFileIQSeparated, BerFileFormat);
			//--- prepare IQ sequence and figure out result meas parameters
			bool bOk = m_IqFileReader.SetSequence(ref m_IqAcqDataBebop, fileIndexToStart, acquisitionPoints);
			bool bSucceeded = false;
			if (!bOk)
			{
					IMessageService mgr = InstrumentServiceProvider.GetService<IMessageService>();
					if (mgr != null)
					{
							if (string.IsNullOrEmpty(m_IqFileReader.ErrorMsg))
							{
									mgr.PostErrorMsg(ScpiStatusNumber.CANNOT_OPEN_FILE, pathAndFileName);
							}
							else
							{
									mgr.PostErrorMsg(ScpiStatusNumber.GENERAL_FILE_READ_ERROR, m_IqFileReader.ErrorMsg);
							}
					}
			}
			else
			{
				//--- prepare BEBOP for result meas
				m_Bebop.Variables["InputData"].Value = m_IqAcqDataBebop;
				m_Bebop.Variables["AcquisitionPoints"].Value = acquisitionPoints;

				//---- decide the initial sync mode based on the BER config
				m_Bebop.Variables["lteSyncMode"].Value = BerInitialSyncAuto ? 1 : 2;	// (1:auto, 2:manual)
				m_Bebop.CheckSyncNotFound = false;

				bool abortedOnEvm = false;
				//--- perform EVM measurement if necessary
				if (BerEvmEnable)
				{
					m_Bebop.Variables["lteResamplingRate"].Value = 2;

					if (m_Aborted)
					{
						abortedOnEvm = true;
					}
					else
					{
						m_Bebop.Execute();

						m_Variables["BerEvm"].Value = m_Bebop.FofdmEVM;
						m_Bebop.LteMeas = BebopLteHandler.LteMeasType.BER;

						m_Bebop.Setup();
					}
				}

				if (!abortedOnEvm)
				{
					//--- set Bebop option below, before heavy demod process
					m_Bebop.Variables["lteEVMMinimization"].Value = 4;
					m_Bebop.Variables["ltePUSCHBitVectorSelect"].Value = 2;
					m_Bebop.Variables["lteResamplingRate"].Value = bwFactor;
					
					// Decoding always uses soft bits. Without decoding there is no CRC, so the
					// block counters are set to the invalid sentinel.
					bool isSoftDecoding = false;	// specify soft/hard decoding	
					bool decodeOn = BerDecoderEnable;	// specify if Decoder is used or not
					if (decodeOn)
					{
						isSoftDecoding = true;			// specify soft/hard decoding, use soft when decoding is on regardless of final result enable option
					}
					else
					{
									m_Variables["BerTotalBlocks"].Value = INVALID_RESULT_INTVALUE;
									m_Variables["BerBlockErrors"].Value = INVALID_RESULT_INTVALUE;
					}

					m_Bebop.Variables["lteEnableSoftDemapper"].Value = isSoftDecoding;

					//----- invoke the Bebop
					if (!m_Aborted)
					{
						// First BER demod: the frequency error is stored, the decoder is set up if
						// enabled, and the first block, which holds the initial sync, is measured
						// only if the demod succeeded.
						m_Bebop.Execute();

						//--- store the results; display it on dlg
						m_Variables["BerFreqErr"].Value = m_Bebop.FofdmFreqErr;

						//--- decoder init
						if (decodeOn)
						{
							BerDecoderInit();
						}

						//--- conduct the 1st ber measurement; the block includes the 1st sync
						if (m_BebopResult && DoBerOperation(BerOperation, BerPNData, BerPNSyncAuto,	BerPNSyncInitState, decodeOn, isSoftDecoding, m_Bebop.LteDecodedSymCW0BV, m_Bebop.LteDecodedSymSoftCW0V))
						{
							EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);

							//---- conduct consecutive ber measurements;
							//         data preparation, measurement invocation and result process
							//	first prep decoder-related parameters:
							int expectedDataLength = 1;
							if (m_Bebop.LteDetCpLengthMode == 3) //Extended
							{
								switch (m_Bebop.LteTransmissionBW)
								{
									case 1: expectedDataLength = 32; break;	//BW1p4MHz
									case 2: expectedDataLength = 64; break;	//BW3MHz
									case 3: expectedDataLength = 128; break;//BW5MHz
									case 4: expectedDataLength = 256; break;//BW10MHz
									case 5: expectedDataLength = 384; break;//BW15MHz
									case 6: expectedDataLength = 512; break;//BW20MHz 
									default: break;
								}
							}
							else //Normal
							{
								switch (m_Bebop.LteTransmissionBW)
								{
									case 1: expectedDataLength = 9; break;	//BW1p4MHz
									case 2: expectedDataLength = 18; break;	//BW3MHz
									case 3: expectedDataLength = 36; break;	//BW5MHz
									case 4: expectedDataLength = 72; break;	//BW10MHz
									case 5: expectedDataLength = 108; break;//BW15MHz
									case 6: expectedDataLength = 144; break;//BW20MHz	
									default: break;
								}
							}
							expectedDataLength *= bwFactor;


							//      prepare Bebop measurement-related parameters:
							int windowLength = (int)System.Math.Round(0.01*sampleRate);
							acquisitionPoints = windowLength + expectedDataLength * 2 + 25;
									m_Bebop.Variables["AcquisitionPoints"].Value = acquisitionPoints;
									m_Bebop.Variables["lteCpLengthMode"].Value = m_Bebop.LteDetCpLengthMode;
									m_Bebop.Variables["lteSyncMode"].Value = 3;	// force the manual cell ID search

									// Demod start of the first block, in samples, rounded to the
									// nearest integer.
									m_Variables["BerFirstSyncLoc"].Value = (int)System.Math.Round(m_Bebop.FofdmPreDemodStart);

							//      conduct the measurements
							while (!m_Aborted)
							{
								//          setup the file reader
								fileIndexToStart += m_Bebop.LteNextAnalysisStartIndex;
								bOk = m_IqFileReader.SetSequence(ref m_IqAcqDataBebop, fileIndexToStart, acquisitionPoints);
								if (bOk == false)
								{
									break;	//reached EOF
								}

								//          run the  Bebop
								m_Bebop.Execute();

								//          store results; upload 'em on dlg
								if (m_BebopResult == false)
								{
									break;
								}

								if (DoBerOperation(BerOperation, BerPNData, BerPNSyncAuto, BerPNSyncInitState, decodeOn, isSoftDecoding, m_Bebop.LteDecodedSymCW0BV, m_Bebop.LteDecodedSymSoftCW0V) == false)
								{
									break;
								}

								EventHelper.SafeInvokeEvent(PartialUpdate, this, EventArgs.Empty);
							}
						}

						// Set once the BER demod has run, even if the first block failed and no
						// further blocks were read.
						bSucceeded = true;
					}
				}
			}

			// Reached on every path after the reader was created, so the reader is closed and
			// released here.
			m_IqFileReader.Close();
			m_IqFileReader = null;

			return bSucceeded;
		}
	
		#endregion
		
		//--- private functions
		private void InitBer()
		{
			// Resets the state machine and the cumulative results. The register and sync count are
			// reloaded on the first IDLE-to-SYNC step.
			this.m_BerStatus = BerStatus.IDLE;
			this.m_PreviousTestBit = 0;

			m_Variables["BerTotalTestBits"].Value = 0;
			m_Variables["BerErrorBits"].Value = 0;
			m_Variables["BerTotalBlocks"].Value = 0;
			m_Variables["BerBlockErrors"].Value = 0;
			m_Variables["BerNumOfResync"].Value = 0;
			m_Variables["BerFirstSyncLoc"].Value = 0;
			m_Variables["BerEvm"].Value = INVALID_RESULT_VALUE;
			m_Variables["BerFreqErr"].Value = INVALID_RESULT_VALUE;
		}

		/// <summary>
		/// Measures one demodulated block, optionally decoding it first, and adds its counts to the
		/// running result variables so repeated calls sum over the run. It returns false and writes
		/// invalid results when the input is empty or too short.
		/// </summary>
		private bool DoBerOperation(BerOperationType operation, 
			BerPNDataType berType, bool autoSync, int initalState,
			bool decodeOn, bool isSoftDecoding, bool[] input, ArraySegmentEx<float> inputSoft)
		{
			//--- basic error check
			if ((!isSoftDecoding && (input == null || input.Length == 0)) || (isSoftDecoding && (inputSoft == null || inputSoft.Length == 0)))
			{
				this.m_BerStatus = BerStatus.IDLE;
				m_Variables["BerTotalTestBits"].Value = INVALID_RESULT_INTVALUE;
				m_Variables["BerErrorBits"].Value = INVALID_RESULT_INTVALUE;
				m_Variables["BerTotalBlocks"].Value = INVALID_RESULT_INTVALUE;
				m_Variables["BerBlockErrors"].Value = INVALID_RESULT_INTVALUE;
				m_Variables["BerNumOfResync"].Value = INVALID_RESULT_INTVALUE;
				if (!StatusBits.Contains(StatusQuestionableIntegritySignal.DemodError))
				{
					StatusBits.Add(StatusQuestionableIntegritySignal.DemodError, "");
				}
				return false;
			}

			//--- declare ber calc
			bool[] myBerInput = input;

			// Block height comes from the decoder parameters, and any remainder beyond whole
			// blocks is dropped: 10,000 values with H = 3,000 give 3 blocks, and 1,000 values are
			// ignored. Hard bits become soft input with true mapped to -1 and false to +1.
			if (decodeOn)
			{
				int height = m_CoderLtePhyParam.H;
				int numBlocks = inputSoft.Length / height;
				if (!isSoftDecoding)
				{
					numBlocks = input.Length / height;
				}

				//decoder input
				if (m_CoderBlockInputSoft == null || m_CoderBlockInputSoft.Length != height)
				{
					m_CoderBlockInputSoft = new float[height];
				}

				//decoder loop
				int convertedBlockCount = 0;
				int crcErrorCount = 0;
				for (int iLoop = 0; iLoop < numBlocks; iLoop++)
				{
					int offset = iLoop * height;
					bool[] coderBlockOutput = null;
					if (isSoftDecoding) //soft bit -> decode
					{
						inputSoft.CopyTo(m_CoderBlockInputSoft, offset, 0, height);
					}
                    else     //hard bit -> extract it for the BER meas
					{
						for (int iSubLoop = 0; iSubLoop < height; iSubLoop++)
						{	
							m_CoderBlockInputSoft[iSubLoop] = (myBerInput[offset++]) ? (float)-1.0 : (float)1.0;
						}
					}

					//Call decoder
					coderBlockOutput = m_CoderLteDecoder.run(m_CoderBlockInputSoft, (float)1.0, (float)0.0);
					convertedBlockCount ++;
					// Every block passed to the decoder counts as converted, and a failed CRC
					// counts as a block error whether or not any bits came back.
					if (!m_CoderLteDecoder.CRCresult)
					{
						crcErrorCount ++;
					}

					//decoded symbol success check and copy for demap
					if (coderBlockOutput == null || coderBlockOutput.Length == 0)
					{
						continue;
					}

					//---demapper - copy the decoded data to the target array
					int length = coderBlockOutput.Length;
					// The output buffer holds length × numBlocks bits, with block i at i × length,
					// and is reallocated only when that size changes. A block with no output
					// leaves its slot holding whatever was there before.
					if (m_CoderBlockOutput == null || m_CoderBlockOutput.Length != (length * numBlocks))
					{
						m_CoderBlockOutput = new bool[length * numBlocks];
					}
					int demapOffset = iLoop * length;
					System.Array.Copy(coderBlockOutput, 0, m_CoderBlockOutput, demapOffset, length);
				}

				//decoder loop end
				m_Variables["BerTotalBlocks"].Value = BerTotalBlocks + convertedBlockCount;
				m_Variables["BerBlockErrors"].Value = BerBlockErrors + crcErrorCount;

				// Decoded bits replace the hard input for the comparison; an empty result
				// invalidates the counters and ends the call.
				myBerInput = m_CoderBlockOutput;
				//basic error check
				if (myBerInput == null || myBerInput.Length == 0)
				{
					this.m_BerStatus = BerStatus.IDLE;
					m_Variables["BerTotalTestBits"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerErrorBits"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerTotalBlocks"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerBlockErrors"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerNumOfResync"].Value = INVALID_RESULT_INTVALUE;
					return false;
				}
			} //end of if(decodeOn)

			//check DemapOutData length is enough or not for D2 and D3 modes
			if ((operation == BerOperationType.SEPARATED) && autoSync)
			{
				if (((berType == BerPNDataType.PN9) && (myBerInput.Length <= 9)) ||
					((berType == BerPNDataType.PN15) && (myBerInput.Length <= 15)))
				{
					m_Variables["BerTotalTestBits"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerErrorBits"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerTotalBlocks"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerBlockErrors"].Value = INVALID_RESULT_INTVALUE;
					m_Variables["BerNumOfResync"].Value = INVALID_RESULT_INTVALUE;
					return false;
				}
			}

			// Manual sync masks the initial state to the register width: 511 stays 511 for PN9,
			// and 0x8005 becomes 5 for PN15.
			if (autoSync == false)
			{
				if (berType == BerPNDataType.PN9)
					initalState &=  0x1ff;
				else
					initalState &=  0x7fff;
			}
			//--- local variable
			int off = 0;
			int localTotalTestBits = 0;
			int localTotalErrorBits = 0;
			int localErrorBits = 0;
			int numResync = 0;
			int berOpLength = BerOpLength;
			// In separated mode a window ends when (i + m_PreviousTestBit) is a multiple of
			// BerOpLength, which must not be zero. With BerOpLength 14,400 and 14,000 bits carried
			// over, the boundary falls at i = 400; a finished MEASURE window is added to the
			// totals and the state returns to IDLE to resync.
			for (int i = 0; i < myBerInput.Length; i++)
			{
				if (operation == BerOperationType.SEPARATED) //separated
				{
					if (((i + m_PreviousTestBit) % berOpLength) == 0)
					{
						if (m_BerStatus == BerStatus.MEASURE)
						{
							localTotalTestBits += off;
							localTotalErrorBits += localErrorBits;
						}
						this.m_BerStatus = BerStatus.IDLE;
						off = 0;
						localErrorBits = 0;
						m_PreviousTestBit = 0;
					}
				}
				// Auto sync starts from an empty register, while manual sync loads the configured
				// initial state.
				if (m_BerStatus == BerStatus.IDLE)
				{
					this.m_BerStatus = BerStatus.SYNC;
					this.m_BerSyncCount = 0;
					if (autoSync)
						this.m_BerTap = 0;
					else
						this.m_BerTap = initalState;
				}

				// Auto sync shifts received bits into the register. Manual sync compares each bit
				// with the matching bit of the initial state, inverted for PN15, and counts
				// errors. Sync bits count as test bits, and after 9 or 15 of them the state moves
				// to MEASURE.
				if (m_BerStatus == BerStatus.SYNC)
				{
					//--- sync operation
					if (autoSync)
					{
						SetPNGen(berType, myBerInput[i]);
					}
					else
					{
						var TempReg2 = (((m_BerTap >> m_BerSyncCount) & 1) == 1) ? true : false;
						if (berType == BerPNDataType.PN15)
							TempReg2 = !TempReg2;

						if (myBerInput[i] != TempReg2)
						{
							localErrorBits++;
						}
					}
					this.m_BerSyncCount++;
					off++;
					if ((berType == BerPNDataType.PN9 && this.m_BerSyncCount == 9)
						|| (berType == BerPNDataType.PN15 && this.m_BerSyncCount == 15))
					{
						this.m_BerStatus = BerStatus.MEASURE;
					}
				}
				else if (this.m_BerStatus == BerStatus.MEASURE)
				{
					//--- measure operation
					if (myBerInput[i] != GetPNGen(berType))
					{
						localErrorBits++;
					}
					off++;
					// Each bit is compared with the next generator output. In auto sync, 7 errors
					// in 21 bits (ratio 0.333) exceed the threshold, so the counts so far go into
					// the totals and the state drops to IDLE.
					if (autoSync && (off > BER_RESYNC_MIN_TESTBITS) && 
						(((double)localErrorBits / off) > BER_RESYNC_THRESHOLD))	// Out of lock
					{
						//--- sync lost: re-sync needed
						numResync++;
						this.m_BerStatus = BerStatus.IDLE;
						m_PreviousTestBit = 0;

						localTotalTestBits += off;
						localTotalErrorBits += localErrorBits;
						off = 0;
						localErrorBits = 0;
					}
				}
			}
			//---Output the test results
			m_Variables["BerTotalTestBits"].Value = BerTotalTestBits + localTotalTestBits + off;
			m_Variables["BerErrorBits"].Value = BerErrorBits + localTotalErrorBits + localErrorBits;
			m_Variables["BerNumOfResync"].Value = BerNumOfResync + numResync;

			m_PreviousTestBit += off; // for Continuous mode
			return true;
		}

		/// <summary>
		/// Shifts right and inserts at the top bit: PN9 inserts a received 1 at bit 8, while PN15
		/// inserts a received 0 at bit 14, matching the inverted output of GetPNGen.
		/// </summary>
		private void SetPNGen(BerPNDataType berType, bool bit)
		{
			m_BerTap >>= 1;
			int TempReg2 = 0;
			if (bit)
			{
				if (berType == BerPNDataType.PN9)
					TempReg2 = 0x100;
			}
			else
			{
				if (berType == BerPNDataType.PN15)
					TempReg2 = 0x4000;
			}
			m_BerTap |= TempReg2;
		}

		/// <summary>
		/// The next bit is the XOR of bit 0 with bit 4 (PN9) or bit 1 (PN15), fed back into the top
		/// bit. PN15 returns it inverted: register 0x011 in PN9 gives 1 XOR 1 = 0, shifts to 0x008,
		/// and returns false.
		/// </summary>
		private bool GetPNGen(BerPNDataType berType)
		{
			bool TempReg2 = true;
			if (berType == BerPNDataType.PN9)
			{
				var b1 = ((m_BerTap & 0x01) == 0) ? false : true;
				var b2 = ((m_BerTap & 0x10) == 0) ? false : true;
				TempReg2 = b1 ^ b2;
				m_BerTap >>= 1;
				if (TempReg2)
					m_BerTap |= 0x100;
			}
			else
			{
				var b1 = ((m_BerTap & 0x01) == 0) ? false : true;
				var b2 = ((m_BerTap & 0x02) == 0) ? false : true;
				TempReg2 = b1 ^ b2;
				m_BerTap >>= 1;
				if (TempReg2)
					m_BerTap |= 0x4000;
				TempReg2 = !TempReg2;
			}
			return TempReg2;
		}

		/// <summary>
		/// Loads TBS, resource blocks, no SRS, the CP detected by the first demod, and the
		/// modulation into the parameters, then re-initializes the decoder each run. An unmatched
		/// modulation keeps the previous value, and early termination is on with BerDecoderIter
		/// iterations.
		/// </summary>
		private void BerDecoderInit()
		{
			if (m_CoderLtePhyParam == null)
			{
				m_CoderLtePhyParam = new LtePhyParam();
			}
			m_CoderLtePhyParam.I_TBS = BerDecoderTBS;
			m_CoderLtePhyParam.N_PRB = BerDecoderNRB;
			m_CoderLtePhyParam.SRS = enum_SRS.none;
			if (m_Bebop.LteDetCpLengthMode == 3) //Extended
			{
				m_CoderLtePhyParam.CP = enum_CP.extended;
			}
			else
			{
				m_CoderLtePhyParam.CP = enum_CP.normal;
			}
			switch (BerDecoderModulation)
			{
				case BerModFormatType.QPSK:
					m_CoderLtePhyParam.Modulation = enum_Modulation.QPSK;
					break;
				case BerModFormatType.QAM16:
					m_CoderLtePhyParam.Modulation = enum_Modulation.QAM16;
					break;
				case BerModFormatType.QAM64:
					m_CoderLtePhyParam.Modulation = enum_Modulation.QAM64;
					break;
			}
			m_CoderLtePhyParam.RV_Index = 0;

			if (m_CoderLteDecoder == null)
			{
				m_CoderLteDecoder = new LteDecoder();
			}
			m_CoderLteDecoder.Init(m_CoderLtePhyParam);
			m_CoderLteDecoder.nIterationTDec = BerDecoderIter;
			m_CoderLteDecoder.EarlyTerminationTDec = true;
		}

		//For SA2SA testing
		public static void ReadVectorData(string pathAndName, float[] vectorData)
		{
			StreamReader sr = new StreamReader(pathAndName);
			char[] delimiter = new char[] { ' ', '\t', '\r', '\n', ',' };
			int count = 0;
			while (true)
			{
				string sLine = sr.ReadLine();
				if (sLine == null)
					break;
				string[] strWords = sLine.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
				foreach (string st in strWords)
				{
					vectorData[count] = float.Parse(st);
					count++;
				}
			}
			sr.Close();
		}

		/// <summary>
		/// Same parsing as the float overload, into a double array.
		/// </summary>
		public static void ReadVectorData(string pathAndName, double[] vectorData)
		{
			StreamReader sr = new StreamReader(pathAndName);
			char[] delimiter = new char[] { ' ', '\t', '\r', '\n', ',' };
			int count = 0;
			while (true)
			{
				string sLine = sr.ReadLine();
				if (sLine == null)
					break;
				string[] strWords = sLine.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
				foreach (string st in strWords)
				{
					vectorData[count] = double.Parse(st);
					count++;
				}
			}
			sr.Close();
		}

		/// <summary>
		/// Writes the first length values, one per line; CreateText replaces any existing file.
		/// </summary>
		public static void DumpDataInt(int[] intArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine(intArray[i].ToString());
			}
			fStream.Close();
		}

		/// <summary>
		/// Here length counts I/Q pairs, so 2 × length entries are read and written as "I Q" lines.
		/// </summary>
		public static void DumpDataIntIQ(int[] intArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine((intArray[2 * i].ToString()) + " " +
					(intArray[2 * i + 1].ToString()));
			}
			fStream.Close();
		}


		/// <summary>
		/// Writes the first length floats, one per line, replacing any existing file.
		/// </summary>
		public static void DumpDataFloat(float[] floatArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine(floatArray[i].ToString());
			}
			fStream.Close();
		}

		/// <summary>
		/// Writes length I/Q pairs from an interleaved array, one "I Q" line each.
		/// </summary>
		public static void DumpDataFloatIQ(float[] floatArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine((floatArray[2 * i].ToString()) + " " + (floatArray[2 * i + 1].ToString()));
			}
			fStream.Close();
		}
		/// <summary>
		/// Same pair output for a segment; ExecutePostAcqProcess passes half the raw length, so
		/// each complex point is written once.
		/// </summary>
		public static void DumpDataFloatIQ(ArraySegmentEx<float> floatArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine((floatArray[2 * i].ToString()) + " " + (floatArray[2 * i + 1].ToString()));
			}
			fStream.Close();
		}

		/// <summary>
		/// Writes the first length doubles, one per line.
		/// </summary>
		public static void DumpDataDouble(double[] doubleArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine(doubleArray[i].ToString());
			}
			fStream.Close();
		}

		/// <summary>
		/// Writes length interleaved double pairs as "I Q" lines.
		/// </summary>
		public static void DumpDataDoubleIQ(double[] doubleArray, int length, string pathAndName)
		{
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();
			for (int i = 0, maxLength = length; i < maxLength; i++)
			{
				fStream.WriteLine((doubleArray[2 * i].ToString()) + " " + (doubleArray[2 * i + 1].ToString()));
			}
			fStream.Close();
		}

		/// <summary>
		/// Complex vectors are written as pairs up to min(length, Length / 2), other vectors as
		/// scalars up to min(length, Length); the data is cast to a float array.
		/// </summary>
		public static void DumpDataManagedV(ManagedVector managedV, int length, string pathAndName)
		{
			float[] dataV = (float[])managedV.Data;
			FileInfo f = new FileInfo(pathAndName);
			var fStream = f.CreateText();

			if (managedV.Type == "Complex")
			{
				for (int i = 0, maxLength = Math.Min(length, managedV.Length / 2); i < maxLength; i++)
				{
					fStream.WriteLine((dataV[2 * i].ToString()) + " "

									 + (dataV[2 * i + 1].ToString()));
				}
			}
			else
			{
				for (int i = 0, maxLength = Math.Min(length, managedV.Length); i < maxLength; i++)
				{
					fStream.WriteLine(dataV[i].ToString());
				}
			}
			fStream.Close();
		}

			[ComponentAttributes("BebopServer")]
			public Agilent.SA.InstInterfaces.IBebopServer BebopServer
			{
					// Read by Initialize when the handler is built, so it must be set before the
					// first Initialize.
					get { return (Agilent.SA.InstInterfaces.IBebopServer)m_Variables["BebopServer"].Value; }
					set { m_Variables["BebopServer"].Value = value; }
			}

			[ComponentAttributes("BebopHandler")]
			public BebopLteHandler BebopHandler
			{
					// Null until Initialize has run.
					get { return m_Bebop; }
			}
			
			[ComponentAttributes("Hardbop")]
			public bool EnableHardbop
			{
					get { return (bool)m_Variables["EnableHardbop"].Value; }
					set { m_Variables["EnableHardbop"].Value = value; }
			}
            [ComponentAttributes("Hardbop")]
            public bool LimitedModeNoSync
			{
					get { return (bool)m_Variables["LimitedModeNoSync"].Value; }
					set { m_Variables["LimitedModeNoSync"].Value = value; }
			}

        [ComponentAttributes("Polar Trace")]
        public bool IsPolarOn
        {
           get { return m_isPolarOn; }
           set { m_isPolarOn = value; } 
        }

		// iq data changed to float (raw iq sample data)
        [ComponentAttributes("Measurement Results")]
        public ArraySegmentEx<float> RawIqDataFloat
        {
            // The same buffer instance that the next acquisition overwrites; in BER mode it holds
            // just one point.
            get { return (ArraySegmentEx<float>)m_Variables["RawIqDataFloat"].Value; }
        }

		[ComponentAttributes("Measurement Results")]
		public double ResTimeOffset
		{
			// Seconds from the capture start to the demod start, or -999.0 when unavailable.
			get { return System.Convert.ToDouble(m_Variables["ResTimeOffset"].Value); }
		}

		public bool DiagHardbopNoHW
		{
			// This and the other forwarding properties below throw until Initialize has created
			// the control handler.
			get { return this._hardbopControlHandler.DiagHardbopNoHW; }
			set { this._hardbopControlHandler.DiagHardbopNoHW = value; }
		}
		public bool DiagHardbopOnly
		{
			get { return this._hardbopControlHandler.DiagHardbopOnly; }
			set { this._hardbopControlHandler.DiagHardbopOnly = value; }
		}
		public int HardbopSyncCorrIndex
		{
			get { return this._hardbopControlHandler.HardbopSyncCorrIndex; }
			set { this._hardbopControlHandler.HardbopSyncCorrIndex = value; }
		}

		public int HardbopSyncSF0
		{
			get { return this._hardbopControlHandler.HardbopSyncSF0; }
			set { this._hardbopControlHandler.HardbopSyncSF0 = value; }
		}
		public int HardbopSyncIndexDelayCounter
		{
			get { return this._hardbopControlHandler.HardbopSyncIndexDelayCounter; }
			set { this._hardbopControlHandler.HardbopSyncIndexDelayCounter = value; }
		}

		// make the write registers accessible as properties
		[ComponentAttributes("Hardbop")]
		public int HardbopRegInputScale
		{
			get { return this._hardbopControlHandler.HardbopRegInputScale; }
			set { this._hardbopControlHandler.HardbopRegInputScale = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegAutoScale
		{
				get { return this._hardbopControlHandler.HardbopRegAutoScale; }
				set { this._hardbopControlHandler.HardbopRegAutoScale = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegFFTScale
		{
				get { return this._hardbopControlHandler.HardbopRegFFTScale; }
				set { this._hardbopControlHandler.HardbopRegFFTScale = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegSSSAlign
		{
				get { return this._hardbopControlHandler.HardbopRegSSSAlign; }
				set { this._hardbopControlHandler.HardbopRegSSSAlign = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegRSTracking
		{
				get { return this._hardbopControlHandler.HardbopRegRSTracking; }
				set { this._hardbopControlHandler.HardbopRegRSTracking = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegEq
		{
				get { return this._hardbopControlHandler.HardbopRegEq; }
				set { this._hardbopControlHandler.HardbopRegEq = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegEqAdapt
		{
				get { return this._hardbopControlHandler.HardbopRegEqAdapt; }
				set { this._hardbopControlHandler.HardbopRegEqAdapt = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegEqStepSize
		{
				get { return this._hardbopControlHandler.HardbopRegEqStepSize; }
				set { this._hardbopControlHandler.HardbopRegEqStepSize = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopRegOutputSelect
		{
				// Forwards to the control handler's HardbopOutputSelect.
				get { return this._hardbopControlHandler.HardbopOutputSelect; }
				set { this._hardbopControlHandler.HardbopOutputSelect = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopReg1
		{
				get { return this._hardbopControlHandler.HardbopReg1; }
				set { this._hardbopControlHandler.HardbopReg1 = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopReg2
		{
				get { return this._hardbopControlHandler.HardbopReg2; }
				set { this._hardbopControlHandler.HardbopReg2 = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopReg3
		{
				get { return this._hardbopControlHandler.HardbopReg3; }
				set { this._hardbopControlHandler.HardbopReg3 = value; }
		}
		[ComponentAttributes("Hardbop")]
			public int HardbopReg4
		{
				get { return this._hardbopControlHandler.HardbopReg4; }
				set { this._hardbopControlHandler.HardbopReg4 = value; }
		}
		[ComponentAttributes("Hardbop")]
			public bool DoSaveFileIQRawdata
		{
				get { return this._hardbopControlHandler.DoSaveFileIQRawdata; }
				set { this._hardbopControlHandler.DoSaveFileIQRawdata = value; }
		}
		[ComponentAttributes("Hardbop")]
			public double ThresholdToSaveIQRawdata
		{
				// Compared with the measured EVM after each acquisition to decide whether to dump
				// raw data.
				get { return (double)this._hardbopControlHandler.ThresholdToSaveIQRawdata; }
				set { this._hardbopControlHandler.ThresholdToSaveIQRawdata = value; }
		}

#region ber Properties

		[ComponentAttributes("Measurement Setup")] public bool EnableBer
		{
			// SetupBebop clears this when the link direction is not 2.
			get { return (bool)m_Variables["EnableBer"].Value; }
			set { m_Variables["EnableBer"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public BerOperationType BerOperation
		{
			get { return (BerOperationType)m_Variables["BerOperation"].Value; }
			set { m_Variables["BerOperation"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerOpLength
		{
			// Window length in bits for separated mode; it is used as a modulus and must be
			// positive.
			get { return (int)m_Variables["BerOpLength"].Value; }
			set { m_Variables["BerOpLength"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public bool BerInitialSyncAuto
		{
			get { return (bool)m_Variables["BerInitialSyncAuto"].Value; }
			set { m_Variables["BerInitialSyncAuto"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public BerPNDataType BerPNData
		{
			get { return (BerPNDataType)m_Variables["BerPNData"].Value; }
			set { m_Variables["BerPNData"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public bool BerPNSyncAuto
		{
			get { return (bool)m_Variables["BerPNSyncAuto"].Value; }
			set { m_Variables["BerPNSyncAuto"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerPNSyncInitState
		{
			// Used only with manual PN sync, and masked to 9 or 15 bits first.
			get { return (int)m_Variables["BerPNSyncInitState"].Value; }
			set { m_Variables["BerPNSyncInitState"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public bool BerDecoderEnable
		{
			get { return (bool)m_Variables["BerDecoderEnable"].Value; }
			set { m_Variables["BerDecoderEnable"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public BerModFormatType BerDecoderModulation
		{
			get { return (BerModFormatType)m_Variables["BerDecoderModulation"].Value; }
			set { m_Variables["BerDecoderModulation"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerDecoderNRB
		{
			get { return (int)m_Variables["BerDecoderNRB"].Value; }
			set { m_Variables["BerDecoderNRB"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerDecoderTBS
		{
			get { return (int)m_Variables["BerDecoderTBS"].Value; }
			set { m_Variables["BerDecoderTBS"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerDecoderIter
		{
			get { return (int)m_Variables["BerDecoderIter"].Value; }
			set { m_Variables["BerDecoderIter"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public int BerOsr
		{
			// Oversampling factor that multiplies the base rate, the resampling rate and the extra
			// block length.
			get { return (int)m_Variables["BerOsr"].Value; }
			set { m_Variables["BerOsr"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public string BerFilePath
		{
			get { return (string)m_Variables["BerFilePath"].Value; }
			set { m_Variables["BerFilePath"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public string BerFilename
		{
			get { return (string)m_Variables["BerFilename"].Value; }
			set { m_Variables["BerFilename"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public string BerFilenameQ
		{
			get { return (string)m_Variables["BerFilenameQ"].Value; }
			set { m_Variables["BerFilenameQ"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public bool BerFileIQSeparated
		{
			get { return (bool)m_Variables["BerFileIQSeparated"].Value; }
			set { m_Variables["BerFileIQSeparated"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public BerFileFormatType BerFileFormat
		{
			get { return (BerFileFormatType)m_Variables["BerFileFormat"].Value; }
			set { m_Variables["BerFileFormat"].Value = value; }
		}

		[ComponentAttributes("Measurement Setup")] public bool BerEvmEnable
		{
			get { return (bool)m_Variables["BerEvmEnable"].Value; }
			set { m_Variables["BerEvmEnable"].Value = value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerTotalTestBits
		{
			// The BER counters accumulate over one run, InitBer zeroes them, and they hold -999
			// after an unmeasurable block.
			get { return (int)m_Variables["BerTotalTestBits"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerErrorBits
		{
			get { return (int)m_Variables["BerErrorBits"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerTotalBlocks
		{
			get { return (int)m_Variables["BerTotalBlocks"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerBlockErrors
		{
			get { return (int)m_Variables["BerBlockErrors"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerNumOfResync
		{
			get { return (int)m_Variables["BerNumOfResync"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public int BerFirstSyncLoc
		{
			get { return (int)m_Variables["BerFirstSyncLoc"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public double BerEvm
		{
			get { return (double)m_Variables["BerEvm"].Value; }
		}

		[ComponentAttributes("Measurement Results")] public double BerFreqErr
		{
			get { return (double)m_Variables["BerFreqErr"].Value; }
		}
		#endregion

		public enum BerModFormatType
		{
			QPSK = 1,		/* 0 is no mod */
			QAM16 = 2,
			QAM64 = 3
		}
		
		/// <summary>
		/// Passed to the IQ file reader to choose how the BER input file is parsed.
		/// </summary>
		public enum BerFileFormatType
		{
			[ScpiName("ASCii")][GuiName("ASCII")]ASCII = 0,        /**< Data in file is in normal ASCII format*/
			[ScpiName("SHORt")][GuiName("Short")]BIN_SHORT,        /**< Binary data in file is in PC's short format (e.g. 32,767) */
			[ScpiName("FLOat")][GuiName("FLOAT")]BIN_FLOAT,        /**< Binary data in file is in PC's float format (e.g. 32767.000000) */
			[ScpiName("DOUBle")][GuiName("DOUBLE")]BIN_DOUBLE,     /**< Binary data in file is in PC's double format (e.g. 32767.000000000000000) */
			[ScpiName("TXT")][GuiName("TXT")]TXT,                  /**< Text file, read like ASCII */
			[ScpiName("CSV")][GuiName("CSV")]CSV                   /**< Comma-separated text file, read like ASCII */
		};

		/// <summary>
		/// Continuous mode never resets at window boundaries; separated mode resyncs every
		/// BerOpLength bits.
		/// </summary>
		public enum BerOperationType
		{
			[ScpiName("CONTinuous")][GuiName("Continuous")]CONTINUOUS = 0,
			[ScpiName("SEParated")][GuiName("Separated")]SEPARATED
		};

		public enum BerPNDataType
		{
			[ScpiName("PN9")][GuiName("PN9")]PN9 = 0,
			[ScpiName("PN15")][GuiName("PN15")]PN15
		};

	   /// <summary>
	   /// States of the bit comparison in DoBerOperation: load the register, fill it from sync
	   /// bits, then compare.
	   /// </summary>
	   public enum BerStatus
		{
			IDLE,         
			SYNC,          
			MEASURE  
		};
	}
}
