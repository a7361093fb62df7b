/*
 * Runs a WiMAX OFDMA modulation measurement as one engine. It acquires interleaved I/Q samples
 * through an acquisition handler and passes them to a Bebop EVM handler. From the same buffer it
 * then derives waveform, spectrum, channel power, occupied bandwidth and spectral flatness
 * results. A mode set by the caller decides whether the engine only acquires, only calculates on
 * data already in its Data variable, or does both. Setup configures the handlers under a lock.
 * Execute either calculates inline or signals an engine thread, where the acquisition completion
 * handler queues the Bebop step and the power step. Settings and results move through a variable
 * table that is coupled by key to each handler's own table.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Debug = System.Diagnostics.Debug;

// Visual Signal Analyzer
using Agilent.Common;
using Keysight.NativeMemory.Arrays;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument;
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;

using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.WaveformMac;

using Att = System.ComponentModel.DescriptionAttribute;
using Cat = System.ComponentModel.CategoryAttribute;
using System.Linq;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This is a WiMAX OFDMA monolithic measurement that uses the RFandBBIQAcqHandler
	/// and the BebopAccessor to provide waveform, fft, channel power and occupied
	/// bandwidth results.
	/// </summary>
	[MacEngine("WiMAX ModAcc Measurement Class", "Measurement")]
	public class WiMaxOfdmaModAccMac : MacIQMeasBase
	{
		#region Public enum
		/// <summary>
		/// Mode of the WiMaxOfdmaModAccMac
		/// </summary>
		public enum WiMaxModAccMode
		{
			/// <summary>
			/// Acquire IQ data and do number crunching
			/// </summary>
			All,
			/// <summary>
			/// Only acquire IQ data and do not calculate WiMAX results
			/// </summary>
			IqAcqOnly,
			/// <summary>
			/// Do not acquire IQ data and do WiMAX results calculation using imported IQ data
			/// </summary>
			CalcOnly,
		}
		#endregion

		#region Variable and object declaration
		/// <summary>
		/// Bebop engine that does the OFDMA demodulation. It stays null while the mode in effect is
		/// IqAcqOnly, because InitializeBebopHandler only creates or adopts one for the calculating
		/// modes. SetupTask creates it late if the mode has since switched to a calculating one.
		/// </summary>
		private BebopOfdmaEvmHandler m_Bebop;
		/// <summary>
		/// True when the Bebop engine was created here rather than passed to Initialize. Dispose
		/// disposes the engine only in that case, so an engine supplied by a caller outlives this
		/// MAC.
		/// </summary>
		private bool m_OwnsBebop;
		/// <summary>
		/// Mode in effect for the current run. It is copied from m_ModeByUser only in Initialize
		/// and SetupTask. Execute, OnAcqDataReady and the calculation steps therefore see a mode
		/// change only after one of those two has run.
		/// </summary>
		private WiMaxModAccMode m_Mode;
		/// <summary>
		/// Mode last requested through the constructor or the Mode property. It is never read
		/// directly by the run logic; it only seeds m_Mode.
		/// </summary>
		private WiMaxModAccMode m_ModeByUser;

		/// <summary>
		/// The delegates are kept in fields so that Dispose can unsubscribe exactly the instances
		/// that Initialize and InitializeBebopHandler attached.
		/// </summary>
		private EventHandler m_AcquisitionCompletedEventHandler;
		private EventHandler m_AcquisitionAbortedEventHandler;
		private EventHandler m_BebopCompletedEventHandler;
		private EventHandler m_BebopAbortedEventHandler;

		/// <summary>
		/// FFT stages. m_FftConductor transforms the partial I/Q window chosen in
		/// SetupFFTParameters. m_FftResultConductor turns that output into the linear and log
		/// magnitude traces that the channel power and OBW engines then read.
		/// </summary>
		FftConductor m_FftConductor;
		FftResultsConductor m_FftResultConductor;
		private int m_MaxAcqPoints = 7200000;

		/// <summary>
		/// Builds the waveform trace from m_myFArray in ProcessPowerMeas. Its IQ_dBm_Avg output is
		/// the object that Initialize places in the WaveformTrace variable.
		/// </summary>
		ResultsConductor m_WavResultConductor;

		/// <summary>
		/// The channel power engine is created at construction, whereas InitializePowerMeas creates
		/// the OBW engine below. The channel power engine's NoiseBW and ResolutionBW are also
		/// inputs to the OBW noise bandwidth, so the two engines are configured in that order.
		/// </summary>
		ChannelPowerEngine m_ChpEngine = new ChannelPowerEngine();
		OccupiedBWCalcEngine m_ObwEngine;

        /// <summary>
        /// SetupTask holds this lock for almost its whole body, so a second setup started on
        /// another thread waits until the first finishes.
        /// </summary>
        private Object m_lock = new object();
        private Object m_abortLock = new object();

		// arrays

		private ArraySegmentEx<float> m_PartialIqData = new ArraySegmentEx<float>();

	    /// <summary>
	    /// Setup parameter set that ConstructVariables builds over m_Variables, so it reads and
	    /// writes the same table as this MAC. Setups exposes it read-only.
	    /// </summary>
	    private WiMaxSetupWMANOFDMA m_Setups;

        /// <summary>
        /// Set at the end of Dispose; a second Dispose call sees it and returns at once.
        /// </summary>
        private bool m_disposed = false;

		/// <summary>
		/// Working copy of the interleaved I/Q record, sized by PrepareResources to 2 *
		/// m_MaxAcqPoints floats. ProcessBebop fills it and hands it to Bebop. ProcessPowerMeas and
		/// SetupFFTParameters read the same buffer afterwards, so they depend on ProcessBebop
		/// having run first.
		/// </summary>
		SingleArray	m_myFArray;

		// spectrum flatness
		private ArraySegmentEx<float> m_RawAbsSpecFlatnessAmp = new ArraySegmentEx<float>();
		/// <summary>
		/// The raw field holds one squared magnitude per subcarrier from the current run. This
		/// field holds the averaged or copied values, and m_AveragedDiffSpectralFlatness holds the
		/// ratios between neighbouring entries. PrepareResources gives all three 4096 floats of
		/// storage and starts each at length zero.
		/// </summary>
		private ArraySegmentEx<float> m_AveragedAbsSpecFlatnessAmp = new ArraySegmentEx<float>();
		ArraySegmentEx<float> m_AveragedDiffSpectralFlatness = new ArraySegmentEx<float>();

		// Backus dsp
		Agilent.SA.BackusDsp.DspVector m_backusDsp = new Agilent.SA.BackusDsp.DspVector();

		// We use this value to identify whether the current equalizer smoothing bandwidth changes. Then we can decide whether
		// we need to reset the smooth filter or not.
		double m_NominalBwSaved = double.MinValue;
		/// <summary>
		/// Band-filter state and nominal bandwidth last recorded by SetupTask while the band filter
		/// is on. PrepareResources resets the state to false, so the next setup with the filter on
		/// records both values again.
		/// </summary>
		bool m_UseBandSaved = false;
		/// <summary>
		/// Float count of the decimated I/Q record, set by ProcessBebop. ProcessPowerMeas halves it
		/// to get the number of complex points it passes to the waveform conductor.
		/// </summary>
		int m_ResultLength = 0;
		#endregion


		#region Constructor
		/// <summary>
		/// Parameterless form, which selects the mode that both acquires and calculates.
		/// </summary>
		public WiMaxOfdmaModAccMac():this(WiMaxModAccMode.All){}

		/// <summary>
		/// WiMAX-OFDMA ModAcc Measurement MAC constructor
		/// </summary>
		public WiMaxOfdmaModAccMac(WiMaxModAccMode mode)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "WiMAX Mod Analysis MAC", "WiMAX Mod Analysis MAC");
			m_ModeByUser = mode;
			m_Mode = mode;

			Name = this.GetType().ToString();
			// The thread is named from the type name joined with the mode. Each AddMethod
			// registers a task under a string key that SignalEvent later names. Execute signals
			// "Execute", and OnAcqDataReady signals "ProcessBebop" and "ProcessPowerMeas", so
			// those keys must match these registrations exactly.
			m_Thread = new EngineThread(Name + mode);
			m_Thread.AddMethod("AcqDone", new EngineThread.EventDelegate(ExecutePostAcqProcess));
			m_Thread.AddMethod("Setup", new EngineThread.EventDelegate(SetupTask));
			m_Thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
			m_Thread.AddMethod("ProcessBebop", new EngineThread.EventDelegate(ProcessBebop));
			m_Thread.AddMethod("ProcessPowerMeas", new EngineThread.EventDelegate(ProcessPowerMeas));
		}
		#endregion


		#region Bring up sequence
		/// <summary>
		/// Builds the handler graph for the current mode. A handler passed in is reused if its type
		/// fits a role: an RfAndBbIQAcqHandler becomes the acquisition handler, and a
		/// BebopOfdmaEvmHandler becomes the Bebop engine. Anything else, or null, makes this MAC
		/// create its own handler. The power objects must exist before WaveformTrace is set from
		/// them. Coupling comes last because ConstructCouplingRelations skips any handler that is
		/// still null.
		/// </summary>
		public override void Initialize(IMac handler)
		{
			//get called when preset, restoreFromMachine
			m_Mode = m_ModeByUser;
            // No acquisition handler is wired up for CalcOnly. In that mode the samples come from
            // the Data variable, which ProcessBebop reads directly.
            if (m_Mode != WiMaxModAccMode.CalcOnly)	// TMV_Required m_Mode is available at this point
            {
                // The type check means a handler of any other type, including a Bebop engine
                // passed for the other role, falls through to a new acquisition handler created on
                // PhysicsServerLocation.
                if (handler != null && handler is Agilent.SA.MAC.RfAndBbIQAcqHandler)
                {
                    m_IQAcqHandler = (RfAndBbIQAcqHandler)handler;
                }
                else
                {
                    m_IQAcqHandler = new RfAndBbIQAcqHandler(this.PhysicsServerLocation);
                }
				// Acquisition completion is routed to OnAcqDataReady, and an acquisition abort is
				// forwarded as this MAC's own Aborted event.
				m_IQAcqHandler.AddParentArrayManagerObserver(m_arrManObserver);
				m_AcquisitionCompletedEventHandler = EventHandlerFactory.Create( new EventHandler(OnAcqDataReady), true);
				m_AcquisitionAbortedEventHandler = EventHandlerFactory.Create( new EventHandler(this.SafeInvokeAbortedEvent), true);
				m_IQAcqHandler.Completed += m_AcquisitionCompletedEventHandler;
				m_IQAcqHandler.Aborted += m_AcquisitionAbortedEventHandler;
				// Only the Copy setting is passed through; every other value of
				// m_CopyFromSystemOnSetup becomes DontCopy on the handler.
				m_IQAcqHandler.CopyFromSystemOnSetup = (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.Copy) ? CopyFromSystemOnSetupType.Copy : CopyFromSystemOnSetupType.DontCopy;
				// The handler's input/output settings join the replicate list before this MAC's
				// current input/output settings are applied.
				m_IoSettings.AddToReplicateList(m_IQAcqHandler.SAInputOutputs);
				ApplySAInputOutputSettings();
			}
			// Initialize powerMeas accodingly
			this.InitializePowerMeas();	// Do Wavefrom/Fft/Channel/Obw NEW operation
			// The Bebop engine is built after the power objects. In IqAcqOnly this call only
			// creates the event delegates and leaves m_Bebop null.
			InitializeBebopHandler( handler );
			// WaveformTrace starts out pointing at the averaged dBm output of the waveform
			// conductor that InitializePowerMeas has just created, so each Initialize points it at
			// a new conductor's output.
			m_Variables[NameStrings.WaveformTrace].Value = m_WavResultConductor.IQ_dBm_Avg;
			// now construct relationships
			ConstructCouplingRelations();
			BBUsePrecalculatedPointsToSampleRate = false;
		}

		/// <summary>
		/// Creates the Bebop delegates in every mode, but attaches them only when an engine is set
		/// up. In a calculating mode, a BebopOfdmaEvmHandler passed in is adopted and not owned.
		/// Otherwise a new engine is created on BebopServer and added to this MAC's array manager
		/// observer. Either engine is initialized with null before its events are attached.
		/// SetupTask also calls this method with null when the mode became a calculating one after
		/// Initialize.
		/// </summary>
		private void InitializeBebopHandler( IMac handler )
		{

			m_BebopCompletedEventHandler = EventHandlerFactory.Create( new EventHandler(OnBebopDone), true);
			m_BebopAbortedEventHandler = EventHandlerFactory.Create( new EventHandler(OnBebopAborted), true);

			if (m_Mode != WiMaxModAccMode.IqAcqOnly) // TMV_Required m_Mode is available at this point. Only create a Bebop if the mac will be doing calcs.
			{
				// Ownership is decided from the handler's type alone. A null handler therefore
				// counts as owned, and the branch below creates a new engine for it.
				m_OwnsBebop = !(handler is Agilent.SA.MAC.BebopOfdmaEvmHandler);
				if (handler != null && handler is Agilent.SA.MAC.BebopOfdmaEvmHandler)
				{
					m_Bebop = (BebopOfdmaEvmHandler)handler;
				}
				else
				{
					m_Bebop = new BebopOfdmaEvmHandler(this.BebopServer);
					// Only an engine created here is added to this MAC's array manager observer.
					m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);
				}
                m_Bebop.Initialize(null);
				m_Bebop.Completed+=m_BebopCompletedEventHandler;
				m_Bebop.Aborted += m_BebopAbortedEventHandler;
			}
		}

		/// <summary>
		/// Creates new waveform, FFT and OBW objects on every call. The FFT conductor and the OBW
		/// engine report to this MAC's array manager observer. The FFT result conductor takes its
		/// float arrays from this MAC's array manager and is sized by m_MaxAcqPoints. The OBW
		/// engine is constructed with false and 262144.
		/// </summary>
		private void InitializePowerMeas()
		{
			m_WavResultConductor = new ResultsConductor();
			m_FftConductor = new FftConductor();
			m_FftConductor.AddParentArrayManagerObserver(this.ArrayManagerObserver);
			m_FftResultConductor = new FftResultsConductor(GetArrayManagerMac<float>(), m_MaxAcqPoints);
			m_ObwEngine = new OccupiedBWCalcEngine(false, 262144);
			m_ObwEngine.AddParentArrayManagerObserver(this.ArrayManagerObserver);
		}

		/// <summary>
		/// Returns whether this MAC can be used in synchronized measurements, if it were to be used in a 
		/// Synchronized Engine.
		/// Note that IsSynchronized binds engines together.  If you add a measurement with IsSynchronized = true,
		/// and another with IsSynchronized = false, you will not be able to change either of their values later.  Therefore,
		/// you should probably only have IsSynchronized = false if your measurement is slow and not capable of synchronization.
		/// </summary>
		public override bool IsSynchronized
		{
			get
			{
				return true;
			}
		}
		#endregion


		#region Multple Thread Managements

		/// <summary>
		/// Called from main thread
		/// </summary>
		public override void Setup()
		{
			// Clears the abort flag before setting up, so an abort from an earlier run does not
			// trip this setup's checks. SetupTask runs here on the caller's thread, not through
			// the "Setup" task registered in the constructor.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,"Setup", ToString());
			m_Aborted = false;
			SetupTask();
		}

		/// <summary>
		/// Called from the main thread
		/// </summary>
		public override void Execute()
		{
			// CalcOnly runs the whole calculation synchronously on the calling thread, because it
			// has no acquisition to wait for. The other modes hand ExecuteTask to the engine
			// thread, so this call returns while acquisition proceeds.
			if (m_Mode == WiMaxModAccMode.CalcOnly)	// TMV_Required m_Mode is available at this point
			{
				ExecuteTask();
			}
			else
			{
				m_Thread.SignalEvent("Execute");
			}
		}


		/// <summary>
		/// Called from the main thread
		/// </summary>
		protected override void AbortTask()
		{
			// The engine thread is aborted first. Then each sub-engine that exists is told to
			// abort, so a task waiting on acquisition, Bebop, channel power or OBW is released.
			// The null checks cover handlers that were not created for the mode, and the fields
			// that Dispose has cleared.
			if (m_Thread != null) m_Thread.SafeAbort();

			//first try to stop anything that may be waiting
			if (m_IQAcqHandler != null)
			{
				m_IQAcqHandler.Abort();
			}
			if (m_Bebop != null)
			{
				m_Bebop.Abort();
			}
			if (m_ChpEngine != null)
			{
				m_ChpEngine.Abort();
			}
			if (m_ObwEngine != null)
			{
				m_ObwEngine.Abort();
			}
		}

		#endregion

		/// <summary>
		/// Enabling allocates this MAC's buffers first and then the conductors' buffers. Disabling
		/// clears array fields, releases the conductors and then releases this MAC's own resources.
		/// In both cases the new state is then pushed to each sub-engine that exists, and m_Enabled
		/// is updated last.
		/// </summary>
		public override bool Enabled
		{
			get { return m_Enabled; }

			set
			{
				if (value == true)
				{
					PrepareResources();
					m_FftResultConductor.PrepareResources();
					m_FftConductor.PrepareResources();
					m_WavResultConductor.PrepareResources();
				}
				else
				{
					// Reflection collects the instance fields, public and non-public, that the
					// runtime type exposes and whose type derives from System.Array, and sets each
					// one to null. Fields of other types are left to the release calls that
					// follow.
					var arraysfields = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | 
						                                            System.Reflection.BindingFlags.Public | 
						                                            System.Reflection.BindingFlags.NonPublic
																	).Where( x => x.FieldType.IsSubclassOf(typeof(System.Array)) );
					foreach ( var arrayfield in arraysfields )
					{
						arrayfield.SetValue(this, null );
					}
					m_FftResultConductor.ReleaseResources();
					m_FftConductor.ReleaseResources();
					m_WavResultConductor.ReleaseResources();
					ReleaseResources();
				}

				// Each handler is checked for null because the mode may not have created it.
				if (m_IQAcqHandler != null)
				{
					m_IQAcqHandler.Enabled = value;
				}
				if (m_Bebop != null)
				{
					m_Bebop.Enabled = value;
				}
				if (m_ChpEngine != null)
				{
					m_ChpEngine.Enabled = value;
				}
				if (m_ObwEngine != null)
				{
					m_ObwEngine.Enabled = value;
				}
				m_Enabled = value;
			}
		}

		/// <summary>
		/// m_myFArray gets room for 2 * m_MaxAcqPoints floats, which is 14400000 with the default
		/// of 7200000 points. Each segment is first given storage and then resized to zero, so it
		/// starts empty and later Resize calls set its used length. Resetting m_UseBandSaved means
		/// the next SetupTask with the band filter on records the state and bandwidth afresh.
		/// </summary>
		public override void PrepareResources()
		{
			base.PrepareResources();

			m_myFArray					= ArrayUtil.Allocate(m_myFArray,	(2 * m_MaxAcqPoints));
			AllocSegment(m_PartialIqData, (2*m_MaxAcqPoints));
			m_PartialIqData.Resize(0);

			AllocSegment(m_AveragedAbsSpecFlatnessAmp,4096);
			m_AveragedAbsSpecFlatnessAmp.Resize(0);
			AllocSegment(m_AveragedDiffSpectralFlatness, 4096);
			m_AveragedDiffSpectralFlatness.Resize(0);

			AllocSegment(m_RawAbsSpecFlatnessAmp, 4096);
			m_RawAbsSpecFlatnessAmp.Resize(0);
			m_UseBandSaved = false;
		}

		/// <summary>
		/// Releases m_myFArray through ArrayUtil and empties m_PartialIqData and the Backus vector
		/// before the base release runs. The null checks cover a call made after Dispose has
		/// cleared m_backusDsp.
		/// </summary>
		public override void ReleaseResources()
		{
			ArrayUtil.Release(ref m_myFArray);
			if(m_PartialIqData != null)
			{
				m_PartialIqData.Resize(0);
			}

			if(m_backusDsp != null)
			{
				m_backusDsp.Clear();
			}

			base.ReleaseResources();
		}

		#region Helper function

		/// <summary>
		/// Dispose of this engine (inherited from EngineObject)
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The event handlers are detached before any disposal, so that events raised after
			// this point no longer call into this MAC. The acquisition handler is only
			// unsubscribed, not disposed, by this method.
			if (m_disposed)
				return;

			if(disposing)
			{
				// Release all reg'ed event handlers
				if (m_IQAcqHandler != null)
				{
					m_IQAcqHandler.Completed-=m_AcquisitionCompletedEventHandler;
					m_IQAcqHandler.Aborted-=m_AcquisitionAbortedEventHandler;
				}

				// Dispose all [in's]
				// FftConductor is registered by other objects and it should Dispose first
				if(m_FftConductor != null) m_FftConductor.Dispose();
				if ( m_Bebop != null )
				{
					m_Bebop.Completed-=m_BebopCompletedEventHandler;
					m_Bebop.Aborted-=m_BebopAbortedEventHandler;
					// Disabled before disposal so that its buffers are released while it still has
					// its state. One passed to Initialize is left to its owner.
					if (m_OwnsBebop)
					{
						m_Bebop.Enabled = false;
						m_Bebop.Dispose();
					}
				}
				if(m_ChpEngine != null) m_ChpEngine.Dispose();
				if(m_ObwEngine != null)	m_ObwEngine.Dispose();
				if(m_backusDsp != null)	m_backusDsp.Dispose();
			}

			// These fields are cleared whether or not disposing is true. Because m_disposed is set
			// at the end, a second Dispose returns before reaching them.
			m_FftConductor = null;
			m_Bebop = null;
		    m_ChpEngine = null;
		    m_ObwEngine = null;
		    m_backusDsp = null;
			base.Dispose( disposing );
			m_disposed = true;
		}
		#endregion

		/// <summary>
		/// This method is registered under "AcqDone" in the constructor and has no body; the
		/// post-acquisition steps are started from OnAcqDataReady instead.
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
		}

		#region userFuncs

		/// <summary>
		/// Called whenever IQAcqHandler's DataIsPosted event is fired
		/// </summary>
		protected override void OnAcqDataReady(object sender, EventArgs e)
		{
			// Runs when the acquisition handler raises Completed. The results are copied into this
			// MAC's variables first, so the calculation steps read them from m_Variables. If an
			// abort has been flagged by the time the base call returns, the method stops without
			// raising any event.
			base.OnAcqDataReady(sender, e);

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqDataReady", "WiMAX Mod Analysis MAC");
			if (m_Aborted) return;
			// move data from IqAcqHander into internal mac variables
			m_Variables[NameStrings.StatusBits].Value = m_IQAcqHandler.StatusBits;
			// Data receives the handler's float buffer. ProcessBebop later copies from this buffer
			// into m_myFArray rather than passing it to Bebop directly.
			m_Variables[NameStrings.Data].Value = m_IQAcqHandler.DataFloatEx2;
			m_Variables[NameStrings.TriggerInterpolatorTime].Value = m_IQAcqHandler.Variables[NameStrings.TriggerInterpolatorTime].Value;	// TMV_Required

			// An actual IF bandwidth of 0.0 is treated as not available, so the configured value
			// is pushed to the handler. Otherwise the actual value overwrites the configured one.
			// SetupTask performs the same exchange after PreviewSettings.
			if (m_IQAcqHandler.ActualIFBw == 0.0)
			{
				m_IQAcqHandler.IFBW = (Double)m_Variables[NameStrings.IFBW].Value; // TMV_Required
			}
			else
			{
				m_Variables[NameStrings.IFBW].Value = m_IQAcqHandler.ActualIFBw;
			}

			SampleTime = m_IQAcqHandler.SampleInterval; // TMV_Required
			// The decimated sample time is the hardware sample interval multiplied by the software
			// decimation factor. For example, 1e-8 s with decimation 4 gives 4e-8 s, which
			// ProcessBebop inverts into a Bebop sample frequency of 2.5e7 Hz.
			m_Variables[NameStrings.SampleTimeSwDecimated].Value = (SampleTime * Convert.ToDouble(m_Variables[NameStrings.SoftWareDecimation].Value)); // TMV_Required
			// Calculating modes signal the Bebop step first and the power step second, because
			// ProcessPowerMeas reads m_myFArray and m_ResultLength, which ProcessBebop writes.
			// ProcessPowerMeas raises Completed itself, so this method returns here without
			// raising it.
			if (m_Mode != WiMaxOfdmaModAccMac.WiMaxModAccMode.IqAcqOnly)	// TMV_Required m_Mode is available at this point
			{
				m_Thread.SignalEvent("ProcessBebop");
				m_Thread.SignalEvent("ProcessPowerMeas");
				return;
			}
			else	// Iq Acq should inform the AcquisitionPoints
			{
				// In IqAcqOnly no calculation runs, so this method publishes the actual point
				// count and raises Completed directly.
				m_Variables[NameStrings.AcquisitionPoints].Value = m_IQAcqHandler.ActualAcquisitionPoints;
			}

			SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}
		private void OnBebopDone(object source, EventArgs args)
		{
		}

		/// <summary>
		/// A Bebop abort is re-raised as this MAC's Aborted event, with this MAC as the sender.
		/// </summary>
		private void OnBebopAborted(Object sender, EventArgs e)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopAborted", "WiMAX Mod Analysis MAC");
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}
		/// <summary>
		/// Raises Completed unless an abort has been flagged.
		/// </summary>
		private void OnPowerCalcDone( Object sender, EventArgs e )
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnPowerCalcDone", "WiMAX Mod Analysis MAC");
			if (!m_Aborted) SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}
		#endregion

		#region State Control -- Setup, Execute, ...
		/// <summary>
		/// Configures acquisition and Bebop for the next run. The physics I/O parameters are set
		/// before m_lock is taken, and everything else happens inside it. Abort checks between the
		/// handler calls make an abort skip the remaining steps. Those early returns also skip the
		/// final clearing of m_IoSettings.Dirty, so the flag stays set after an aborted setup.
		/// </summary>
		protected override void SetupTask()
		{
            SetPhysicsIOParams();
			lock (m_lock)
			{
                
                m_Mode = m_ModeByUser;	// TMV_Required m_Mode is available at this point
				// An instance initialized for acquisition only has no engine. A calculating mode set
				// since makes it here as Initialize does, coupled and in this instance's enabled state.
				if (m_Mode != WiMaxModAccMode.IqAcqOnly && m_Bebop == null)
				{
					InitializeBebopHandler(null);
					ConstructCouplingRelations();
					m_Bebop.Enabled = m_Enabled;
				}
				if (m_Aborted) return;

				if (m_Mode != WiMaxModAccMode.CalcOnly)
				{
					if (m_Aborted) return;
				    // The trigger level is read before the base copies its parameters to the
				    // handler. The value in effect before that copy is what UpdateTriggerLevel
				    // receives afterwards.
				    var saveTriggerLevel = (double)m_IQAcqHandler.Variables[NameStrings.TriggerLevel].Value;
                    base.SetupParameterForIqAcqHandler();

                    // Holdoff is sent only when holdoff mode is on; otherwise the handler gets
                    // 0.0.
                    m_IQAcqHandler.TriggerHoldoff = TriggerHoldoffMode ? TriggerHoldoff : 0.0;
					
					// call sync trigger level to make sure the trigger level is in range of iqh
					this.UpdateTriggerLevel(saveTriggerLevel);

					// The handler's Setup must come before PreviewSettings. The IF bandwidth and
					// sample interval below are read only after both calls, and each call is
					// followed by an abort check.
					m_IQAcqHandler.Setup();
					if (m_Aborted) return;
					m_IQAcqHandler.PreviewSettings();
					if (m_Aborted) return;

					// This is the same IF bandwidth exchange as in OnAcqDataReady, done here so
					// the configured and actual values agree before the run starts.
					if (m_IQAcqHandler.ActualIFBw == 0.0)
					{
						m_IQAcqHandler.IFBW = (Double)m_Variables[NameStrings.IFBW].Value; // TMV_Required
					}
					else
					{
						m_Variables[NameStrings.IFBW].Value = m_IQAcqHandler.ActualIFBw;
					}

					SampleTime = m_IQAcqHandler.SampleInterval; // TMV_Required
					m_Variables[NameStrings.SampleTimeSwDecimated].Value = (SampleTime * Convert.ToDouble(m_Variables[NameStrings.SoftWareDecimation].Value));
				}

				if (m_Mode != WiMaxModAccMode.IqAcqOnly)		// TMV_Required m_Mode is available at this point
				{
					if (m_Aborted) return;
					// With the band filter on, a change in either the filter state or the nominal
					// bandwidth is written into the saved fields. With the filter off, the saved
					// values are left untouched.
					var useBand = (bool)m_Variables[NameStrings.UseBandFilter].Value;
					var nominalBw = (double)m_Variables[NameStrings.wmanBW].Value;
					if(useBand)
					{
						if(useBand != m_UseBandSaved || nominalBw != m_NominalBwSaved)
						{
							m_NominalBwSaved = nominalBw;
							m_UseBandSaved = useBand;
						}
					}
                    
					// Bebop's own setup runs last and still inside the lock, after the mode check
					// has made sure an engine exists.
					m_Bebop.Setup();
				}
			}
			m_IoSettings.Dirty = false;
		}


		// Why do we separate out acq time and those execution stuff separated here?
		// First using assumption that each measurement can only take 20ms. Within
		// 20ms, the rest of time is acquisition time.
		// Even the technique is kind of true... However what if IQ acq takes really long?
		// Such as more than 20ms?
		// Second, this follows the same structure of acq->ComnMeasManager->processing
		// so that we can use the Monolithics on other platforms in future...
		protected override void ExecuteTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "WiMAX Mod Analysis MAC");

			if (!m_Aborted)
			{
				// For the acquiring modes this method only starts the acquisition. The Bebop and
				// power steps follow from OnAcqDataReady when the handler reports Completed.
				if (m_Mode != WiMaxOfdmaModAccMac.WiMaxModAccMode.CalcOnly)	// TMV_Required m_Mode is available at this point
				{
					if (!m_Aborted)
					{
						SyncTriggerLevel();	// TMV_Required after m_IQAcqHandler.Setup (TriggerLevel is ready then)
						m_IQAcqHandler.Execute();
					}
				}
				else
				{
			        // CalcOnly has no acquisition event to wait for, so both calculation steps run
			        // here in order, with an abort check before each one.
			        if (m_Aborted) return;		// TMV_Required
					ProcessBebop();
			        if (m_Aborted) return;
					ProcessPowerMeas();
				}
			}

			SpeedMarker.Mark("End of ExecuteTask");
		}
		#endregion

		#region Calculation
		/// <summary>
		/// Call bebop to calculate evm results, others
		/// </summary>
		private void ProcessBebop()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ProcessBebop", "WiMAX Mod Analysis MAC");

			if (m_Aborted)
				return;

            if (m_IQAcqHandler != null) m_ResultLength = ((m_IQAcqHandler.ActualAcquisitionPoints / this.SoftwareDecimation)*2) ; 
            else m_ResultLength = ((int)m_Variables[NameStrings.AcquisitionPoints].Value / this.SoftwareDecimation) * 2 ;

			SpeedMarker.Mark("Prepare Data for Bebop");
            // The acquired or imported samples are copied into m_myFArray, and that buffer, not
            // the variable's own array, is handed to Bebop. The power steps later read the same
            // copy.
            NativeArray.CopyTo((SingleArray)m_Variables[NameStrings.Data].Value, m_myFArray);

			m_Bebop.Variables[NameStrings.Data].Value = m_myFArray;
			// Bebop's sample frequency is the inverse of the decimated sample time; for example,
			// 5e-8 s gives 2e7 Hz.
			m_Bebop.Variables[NameStrings.fofdmSmpFreq].Value = 1.0 / (Double)m_Variables[NameStrings.SampleTimeSwDecimated].Value;
			if (m_Aborted) return;
			RunBebop();
			// The flatness steps run after Bebop because they read its equalizer response and its
			// unused-data-location flags through the coupled variables. The differential step also
			// needs the averaged amplitudes that CalcAbsSpecFlatness leaves behind, so the order
			// of these two calls matters.
			CalcAbsSpecFlatness();
			CalcDiffSpectralFlatness();
		}

		/// <summary>
		/// Runs Bebop's calculation on the current thread through ExecuteTask. An abort flagged
		/// before this point keeps the calculation from starting.
		/// </summary>
		private void RunBebop()
		{
			SpeedMarker.Mark("RunBebop");
			if (m_Aborted) return;	// TMV_Required
			m_Bebop.ExecuteTask();
		}

		/// <summary>
		/// Diagnostic dumps to filePath through BebopDebug. Each of the three methods passes the
		/// current m_Bebop, so they are meant for a calculating mode in which that engine exists.
		/// </summary>
		public void StoreBebopParams(string filePath)
		{
			BebopDebug.StoreBebopParams( m_Bebop, filePath );
			BebopDebug.StoreBebopInputSignal( m_Bebop, filePath );
		}
		public void StoreBebopInputsAscii( string filePath )
		{
			BebopDebug.StoreBebopInputSignalAscii( m_Bebop, filePath );
		}
		public void StoreBebopOutputs( string filePath )
		{
			BebopDebug.StoreBebopOutputs( m_Bebop, filePath );
		}


		/// <summary>
		/// FFT, waveform, channel power and occupided BW results calculation
		/// </summary>
		public void ProcessPowerMeas()
		{
			SpeedMarker.Mark("ProcessPowerMeas");
            if (m_Aborted)
                return;

			// Samples in m_myFArray are spaced by the decimated sample time, which both the
			// waveform conductor and the FFT setup use as their sample interval.
			var iqDataInterval = (double)m_Variables[NameStrings.SampleTimeSwDecimated].Value;
			if (m_myFArray != null && m_myFArray.Length > 0)
			{
				// Averaging is turned off on the waveform conductor, and it is given
				// m_ResultLength / 2 complex points from m_myFArray.
				m_WavResultConductor.AverageState = false;
				m_WavResultConductor.Go(m_myFArray, iqDataInterval, m_ResultLength / 2);
			}
            
			// SetupFFTParameters selects the region window from m_myFArray and configures the FFT.
			// The transform runs only when that window has data, and the result conductor runs
			// only when the transform output has data.
			SetupFFTParameters();
			if (m_FftConductor.RawData != null && m_FftConductor.RawData.Length > 0)
			{
				m_FftConductor.Go();
			}

			if (m_FftConductor.FftData != null && m_FftConductor.FftData.Length > 0)
			{
				m_FftResultConductor.CalculateFftResults(m_FftConductor.FftData);
			}

			m_Variables[NameStrings.SpectrumTraceLog].Value = m_FftResultConductor.FftData_MagSqrLog;
			m_Variables[NameStrings.SpectrumTraceLin].Value = m_FftResultConductor.FftData_MagSqr;

			// Channel power must be configured after the FFT because its resolution bandwidth
			// comes from the windowed data length. It executes only when its trace has points, but
			// ChannelPower is published either way.
			this.SetChannelPowerEngineParams();
			if (m_ChpEngine.TraceDataArraySegmentFloat.Length > 0)
			{
				m_ChpEngine.Execute(typeof(ArraySegmentEx<float>));
			}
            
			m_Variables[NameStrings.ChannelPower].Value = m_ChpEngine.ChannelPower;
			// Calc OccupiedBW
			this.SetOccupiedBWEngineParams();
			if (m_ObwEngine.TraceDataArraySegmentFloat.Length > 0)
			{
				m_ObwEngine.Execute(typeof(ArraySegmentEx<float>));
			}
            
			// AveragedSpectrumTraceLog receives the inner object of the wrapper that
			// SetOccupiedBWEngineParams assigned.
			m_Variables[NameStrings.AveragedSpectrumTraceLog].Value = m_ObwEngine.TraceDataArraySegmentFloat.InnerObject;
			m_Variables[NameStrings.OccupiedBW].Value = m_ObwEngine.OccupiedBW;
			m_Variables[NameStrings.TotalPower].Value = m_ObwEngine.TotalPower;
			if (m_ObwEngine.PreviousTraceDataArraySegmentFloat.Length != m_ObwEngine.TraceDataArraySegmentFloat.Length)
				m_ObwEngine.PreviousTraceDataArraySegmentFloat.Resize(m_ObwEngine.TraceDataArraySegmentFloat.Length);
			m_ObwEngine.PreviousTraceDataArraySegmentFloat.CopyTo<float>(m_ObwEngine.PreviousTraceDataArraySegmentFloat);
            
			// This is the Completed event for the calculating modes, on both the threaded path and
			// the CalcOnly path.
			SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Derives the measurement region, in time and in samples, from Bebop's OFDMA settings. It
		/// publishes the region as the Region variables, copies that slice of m_myFArray into
		/// m_PartialIqData, and points the FFT conductor at it with a power-of-two length. Example:
		/// if wmanBW * wmanBWRatio is 10.24e6 and the FFT length is 1024, subcarIntervalTime is
		/// 1e4. With fofdmGuardInt at 0.125, symTime is 1.125 / 1e4 = 112.5e-6 s.
		/// </summary>
		private void SetupFFTParameters()
		{
			double fofdmSmpFreq = (double)m_Bebop.Variables[NameStrings.fofdmSmpFreq].Value;
			int wmanOfdmaSubcarrierInterval = (int)m_Bebop.Variables[NameStrings.wmanOfdmaSubcarrierInterval].Value;
			// The FFT length setting is used as an exponent; a value of 10 gives 1 << 10 = 1024.
			int fftLength = 1 << (int)m_Bebop.Variables[NameStrings.wmanOfdmaFFTLength].Value;
			double wmanBW = (double)m_Bebop.Variables[NameStrings.wmanBW].Value;
			double wmanBWRatio = (double)m_Bebop.Variables[NameStrings.wmanBWRatio].Value;

			double subcarIntervalTime = ((wmanBW * wmanBWRatio) / fftLength);
			double symTime = (1.0 + (double)m_Bebop.Variables[NameStrings.fofdmGuardInt].Value) / subcarIntervalTime;
			double span = (double)m_Variables[NameStrings.Span].Value;
			double sampleDistance = (double)m_Variables[NameStrings.SampleTimeSwDecimated].Value;
			
			double frameLength = (double)m_Variables[NameStrings.WMANOFDMAFrameLength].Value;
			double DownlinkRatio = (double)m_Variables[NameStrings.DownlinkRatio].Value;

			int symLengthSample = (int)(symTime / sampleDistance);
            // Convert.ToInt32 accepts whichever numeric type the variable holds, unlike the direct
            // unboxing casts around it, which require the exact stored type.
            int wmanOfdmaTruncSearchPoints = Convert.ToInt32(m_Variables[NameStrings.wmanOfdmaTruncSearchPoints].Value);
            // For the uplink link type, the search start moves past the downlink part of the frame
            // by frameLength * DownlinkRatio / sampleDistance samples. For example, 5e-3 * 0.5 /
            // 1e-7 adds 25000 samples.
            if (m_Variables[NameStrings.wmanOfdmaLinkType].Value.Equals(WiMaxVsaOFDMASubFrameType.vsaOFDMASubFrameTypeUp))
            {
                int numSampleInDownLinkSub = (int)(frameLength * DownlinkRatio / sampleDistance);

                wmanOfdmaTruncSearchPoints += numSampleInDownLinkSub;
            }

			int totalSymbolOffset = (int)m_Bebop.Variables[NameStrings.TotalSymbolOffset].Value;
			int fofdmMeasInt = (int)m_Bebop.Variables[NameStrings.fofdmMeasInt].Value;

			// The region offset and interval are symbol counts multiplied by symTime. With symTime
			// 112.5e-6 s, an offset of 2 symbols and an interval of 4 give 225e-6 s and 450e-6 s.
			// With sampleDistance 1e-7 s, those become 2250 and 4500 samples after truncation to
			// int.
			double fofdmRegionOffset = totalSymbolOffset * symTime;
			double fofdmRegionInterval = fofdmMeasInt * symTime;

			m_Variables[NameStrings.RegionOffsetInSymbol].Value = totalSymbolOffset;
			m_Variables[NameStrings.RegionIntervalInSymbol].Value = fofdmMeasInt;
			m_Variables[NameStrings.RegionOffsetInTime].Value = fofdmRegionOffset;
			m_Variables[NameStrings.RegionIntervalInTime].Value = fofdmRegionInterval;

			int fofdmRegionOffsetSampleDistance = (int)(fofdmRegionOffset / sampleDistance);
			int retionIntervalInSamples = (int)(fofdmRegionInterval / sampleDistance);

            const int N_MAX_PARTIAL_IQ_DATA = 1048576;
		    // The window is capped at N_MAX_PARTIAL_IQ_DATA / 2 = 524288 complex samples. Because
		    // each sample takes two floats, partialIqDataLength never exceeds
		    // N_MAX_PARTIAL_IQ_DATA.
		    if (retionIntervalInSamples > N_MAX_PARTIAL_IQ_DATA/2)
		    {
                retionIntervalInSamples = N_MAX_PARTIAL_IQ_DATA / 2;
		    }
			
		    int partialIqDataLength = retionIntervalInSamples * 2;
			// Copy partial to our buffer
			wmanOfdmaTruncSearchPoints += fofdmRegionOffsetSampleDistance;
			
			if (m_PartialIqData.Length != partialIqDataLength)
			{
			    m_PartialIqData.Resize(partialIqDataLength);
			}
			try
			{
				// The copy happens only when the start is not negative and m_myFArray is strictly
				// longer than the end of the slice. Otherwise nothing is copied, and
				// m_PartialIqData keeps its earlier contents at its new length.
				if (m_myFArray != null && wmanOfdmaTruncSearchPoints >= 0 &&
					((int)m_myFArray.Length > ((wmanOfdmaTruncSearchPoints * 2) + partialIqDataLength)))
				{
					NativeArray.CopyTo(m_myFArray, m_PartialIqData.InnerArray(), wmanOfdmaTruncSearchPoints * 2, 0, partialIqDataLength);
				}
			}
			catch (ArgumentException)
			{
				AssertUtil.DebugAssert("SetupFFTParameters", false, string.Format("Shortage of myDArray Length. len = {0:D}, rawDataStartIndex = {1:D}, retionIntervalInSamples = {2:D}", m_myFArray.Length, wmanOfdmaTruncSearchPoints, retionIntervalInSamples));
				throw;
			}
			// The result conductor's sample rate is computed from the decimated sample spacing and
			// the Span variable.
			m_FftResultConductor.CalculateSampleRate(sampleDistance, span);
			
			m_FftConductor.RawDataInterval = sampleDistance;
			m_FftConductor.WindowLengthInPoints = retionIntervalInSamples;
			// No window shaping is applied, and the window covers the whole region.
			m_FftConductor.WindowShape = Agilent.SA.BackusDsp.WindowType.None;

			// The FFT length is the smallest power of two, starting from 2, that is at least the
			// region length. For 4500 samples it doubles 2, 4, and so on up to 4096, then 8192,
			// and stops at 8192. A region of 0 or 1 samples still gives a length of 2.
			int fftLengthInPoints = 2;
			while (fftLengthInPoints < retionIntervalInSamples)
			{
				fftLengthInPoints *= 2;
			}
			m_FftConductor.FftLengthInPoints = fftLengthInPoints;
			m_FftConductor.RawData = m_PartialIqData;
        }
		#endregion

		#region Public property functions

		#region Property functions of the WiMaxOfdmaModAccMac

		/// <summary>
		/// Sets only m_ModeByUser. The running mode changes at the next Initialize or SetupTask,
		/// and a switch to a calculating mode in SetupTask creates the Bebop engine if none exists.
		/// </summary>
		[Att("MAC execution mode")]
		public WiMaxModAccMode Mode
		{
			get { return m_ModeByUser; }
			set	{ m_ModeByUser = value;	}
		}

		
		/// <summary>
		/// These physics properties read and write this MAC's table; ConstructCouplingRelations
		/// couples the same keys with the acquisition handler's table.
		/// </summary>
		[Cat("Physics Setup Parameters")]
		public String PhysicsSourceLocation
		{
			get { return (String)m_Variables[NameStrings.DataSourceLocation].Value; }
			set { m_Variables[NameStrings.DataSourceLocation].Value = value; }
		}

		[Cat("Physics Setup Parameters")]
		public PhysicsEnums.LocationType PhysicsSourceLocationType
		{
			get { return (PhysicsEnums.LocationType)m_Variables[NameStrings.DataSourceLocationType].Value; }
			set { m_Variables[NameStrings.DataSourceLocationType].Value = value; }
		}

		[Cat("Physics Setup Parameters")]
		public PhysicsEnums.SimulationType PhysicsDataSourceSimulationType
		{
			get { return (PhysicsEnums.SimulationType)m_Variables[NameStrings.DataSourceSimulationType].Value; }
			set { m_Variables[NameStrings.DataSourceSimulationType].Value = value; }
		}

		[Cat("Physics Setup Parameters")]
		public PhysicsEnums.PreAmpMode Preamp
		{
			get { return (PhysicsEnums.PreAmpMode)m_Variables[NameStrings.PreAmpMode].Value; }
			set { m_Variables[NameStrings.PreAmpMode].Value = value; }
		}

		/// <summary>
		/// PrepareResources and InitializePowerMeas read this value, so a new setting affects only
		/// buffers sized after it is set.
		/// </summary>
		[Cat("Wavefrom MAC Parameters")]
		public int MaxAcqPoints
		{
			get { return m_MaxAcqPoints; }
			set
			{
				m_MaxAcqPoints = value;
			}
		}
		/// <summary>
		/// Returns the parameter set built in ConstructVariables; the field is null until that
		/// method has run.
		/// </summary>
		[Cat("WiMaxModAcc Bebop Setup"), Att("WiMaxModAcc Bebop Setup Parameter set")]
		public WiMaxSetupWMANOFDMA Setups { get { return m_Setups; } }
        
		[Cat("WiMaxModAcc Bebop Setup"), Att("Determine if enable resampler")]
		public bool EnableFastResampler
		{
			get { return (bool)m_Variables[NameStrings.EnableFastResampler].Value; }
			set { m_Variables[NameStrings.EnableFastResampler].Value = value; }
		}

		[Cat("WiMaxModAcc Bebop Setup"), Att("Determine Preamble Search Ratio")]
		public double PreambleSyncLengthRatio
		{
			get { return (double)m_Variables[NameStrings.PreambleSyncLengthRatio ].Value; }
			set { m_Variables[NameStrings.PreambleSyncLengthRatio].Value = value; }
		}

		/// <summary>
		/// Divides the acquisition point count in ProcessBebop and multiplies the sample interval
		/// to give SampleTimeSwDecimated. The default set in ConstructVariables is 1.
		/// </summary>
		[Cat("WiMaxModAcc General Setup"), Att("Determine software decimation")]
		public Int32 SoftwareDecimation
		{
            
			get { return (int)m_Variables[NameStrings.SoftWareDecimation].Value; }
			set
			{
				m_Variables[NameStrings.SoftWareDecimation].Value = value;
			}
		}

		/// <summary>
		/// These four settings drive the flatness averaging in CalcAbsSpecFlatness. AvgHoldCount
		/// and AverageType also set the OBW engine's count and type.
		/// </summary>
		[Cat("WiMaxModAcc General Setup"), Att("Average State on/off")]
		public bool AverageStateOn
		{
			get { return (bool)m_Variables[NameStrings.AvgStateOn].Value; }
			set { m_Variables[NameStrings.AvgStateOn].Value = value; }
		}

		[Cat("WiMaxModAcc General Setup"), Att("Average State Count")]
		public Int32 AvgHoldCount
		{
			get { return (int)m_Variables[NameStrings.AvgHoldCount].Value; }
			set { m_Variables[NameStrings.AvgHoldCount].Value = value; }
		}

		[Cat("WiMaxModAcc General Setup"), Att("Average Type (Scalar, RMS, Log, MaxHold, MinHold")]
		public AverageEnums.AverageType AverageType
		{
			get { return (AverageEnums.AverageType)m_Variables[NameStrings.AverageType].Value; }
			set { m_Variables[NameStrings.AverageType].Value = value; }
		}

		[Cat("WiMaxModAcc General Setup"), Att("Average Term (Repeated, Exponential)")]
		public AverageEnums.AverageTerm AverageTermType
		{
			get { return (AverageEnums.AverageTerm)m_Variables[NameStrings.AverageTermType].Value; }
			set { m_Variables[NameStrings.AverageTermType].Value = value; }
		}

		/// <summary>
		/// Read when InitializeBebopHandler creates an engine, so it must be set before Initialize,
		/// or before the SetupTask that creates the engine late.
		/// </summary>
		[Cat("WiMaxModAcc BebopServer")]
		public IBebopServer BebopServer
		{
			get { return (IBebopServer)m_Variables[NameStrings.BebopServer].Value; }
			set { m_Variables[NameStrings.BebopServer].Value = value; }
		}
		#endregion

		#region Property functions for results from Bebop
		/// <summary>
		/// The result getters unbox values that arrive from Bebop's table through coupling. Each
		/// cast must match the type currently stored, including the default placed by
		/// ConstructVariables when a getter is read before the first run.
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("Zone Collision")]
		public bool ZoneCollision
		{

			get { return (bool)m_Variables[NameStrings.ZoneCollided].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("number of bits per symbol for the output constelation results")]
		public int BitsPerSym
		{
			get { return (int)m_Variables[NameStrings.BitsPerSym].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("common pilot error result")]
		public double CPE
		{
			get { return (double)m_Variables[NameStrings.CPE].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("common pilot error result per symbol")]
		public ArraySegmentEx<float> CPEV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.CPEV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("vector for subcarrier typing, enum for the protocal for subcarrier type. (0 Unused,1 Data (If it doesn't match one of the below values),2 Pilot,3 BPSK (Data),4 QPSK (Data),5 16QAM (Data),6 64QAM (Data),7 256QAM (Data),8 Unknown (Usually used for midambles, etc.)")]
		public ArraySegmentEx<float> CarrTypeV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.CarrTypeV].Value; }
		}
		
		[Cat("WiMAX-OFDMA Results"), Att("composite rms evm result")]
		public double EVM
		{
			get { return (double)m_Variables[NameStrings.EVM].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("composite peak evm result")]
		public double EVMPk
		{
			get { return (double)m_Variables[NameStrings.EVMPk].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("composite peak evm result symbol index")]
		public int EVMPkIdx
		{
			get { return (int)m_Variables[NameStrings.EVMPkIdx].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("composite peak evm result symbol index")]
		public int EVMPkSubcarIdx
		{
			get { return (int)m_Variables[NameStrings.EVMPkSubcarIdx].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Equalization channel frequency response (spectral flatness)")]
		public ArraySegmentEx<float> EqChanFreqV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.EqChanFreqV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Equalization impulse response vector")]
		public ArraySegmentEx<float> EqImpV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.EqImpV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Error Vector result")]
		public ArraySegmentEx<float> ErrVectV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ErrVectV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Composite Frequency error result")]
		public double FreqErr
		{
			get { return (double)m_Variables[NameStrings.FreqErr].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Composite I/Q Gain Imbalance")]
		public double IQGainImb
		{
			get { return (double)m_Variables[NameStrings.IQGainImb].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Composite I/Q Offset Result")]
		public double IQOffset
		{
			get { return (double)m_Variables[NameStrings.IQOffset].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Composite I/Q Quadrature Error")]
		public double IQQuadErr
		{
			get { return (double)m_Variables[NameStrings.IQQuadErr].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Composite I/Q Timing Skew")]
		public double IQTimingSkew
		{
			get { return (double)m_Variables[NameStrings.IQTimingSkew].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("IQ measured data used in EVM calculation")]
		public ArraySegmentEx<float> MeasV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.MeasV].Value; }
		}
		
		[Cat("WiMAX-OFDMA Results"), Att("composite normalization factor for measured data (normalized to 1.0)")]
		public double NormFactor
		{
			get { return (double)m_Variables[NameStrings.NormFactor].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("RMS Pilot EVM")]
		public double PilotEVM
		{
			get { return (double)m_Variables[NameStrings.PilotEVM].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("frequency error using Preamble sequency (downlink only)")]
		public ArraySegmentEx<float> PmblFreqErrV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.PmblFreqErrV].Value; }
		}

		/// <summary>
		/// number of samples for demod associated with  measurement interval parameter
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("number of samples for demod associated with  measurement interval parameter")]
		public double PreDemodPts
		{
			get { return (double)m_Variables[NameStrings.PreDemodPts].Value; }
		}

		/// <summary>
		/// number of samples prior to demod associated with  measurement offset parameter
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("number of samples prior to demod associated with  measurement offset parameter")]
		public double PreDemodStart
		{
			get { return (double)m_Variables[NameStrings.PreDemodStart].Value; }
		}

		/// <summary>
		/// IQ reference vector
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("IQ reference vector")]
		public ArraySegmentEx<float> RefV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.RefV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Vector of ideal state positions")]
		public ArraySegmentEx<float> StatePosV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.StatePosV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Demod Bits")]
		public Boolean[] SymBV
		{
			get { return (Boolean[])m_Variables[NameStrings.SymBV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("composite symbol clock error (timing error)")]
		public double SymClkErr
		{
			get { return (double)m_Variables[NameStrings.SymClkErr].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("sychronization correlation factor")]
		public double SyncCorr
		{
			get { return (double)m_Variables[NameStrings.SyncCorr].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Data only RMS EVM")]
		public double DataEVM
		{
			get { return (double)m_Variables[NameStrings.DataEVM].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data only Peak EVM")]
		public double DataEVMPk
		{
			get { return (double)m_Variables[NameStrings.DataEVMPk].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data only Peak EVM symbol index")]
		public int DataEVMPkIdx
		{
			get { return (int)m_Variables[NameStrings.DataEVMPkIdx].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data only Peak EVM subcarrier index")]
		public int DataEVMPkSubcarIdx
		{
			get { return (int)m_Variables[NameStrings.DataEVMPkSubcarIdx].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("rms EVM result of Data per Burst")]
		public ArraySegmentEx<float> DataEvmPerBurstV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataEvmPerBurstV].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("PRBS detection could not conclusively determine a single PRBS seed. Uusually due to too few active pilots.")]
		public bool NonUniquePrbsSeed
		{
			get { return (bool)m_Variables[NameStrings.NonUniquePrbsSeed].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("value of detected PRBS seed")]
		public int PrbsSeed
		{
			get { return (int)m_Variables[NameStrings.PrbsSeed].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Whether valid PRBS seed was detected")]
		public bool PrbsSeedDetected
		{
			get { return (bool)m_Variables[NameStrings.PrbsSeedDetected].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Rms power computed from active subcarrier of preamble (Downlink only)")]
		public double Rssi
		{
			get { return (double)m_Variables[NameStrings.Rssi].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Unmodulated error measurement, EVM of inactive subcarriers as per 8.4.12.3.3 of 802.16e-2005")]
		public double UnmodEVM
		{
			get { return (double)m_Variables[NameStrings.UnmodEVM].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Bin-by-bin differential flatness computed from wmanEqChanFreqV")]
		public ArraySegmentEx<float> EqChanFreqDiffV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.EqChanFreqDiffV].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("vector for modulation formate results per burst")]
		public ArraySegmentEx<float> DataBurstModFmtV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstModFmtV].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Data Power (in dB for DL, Vrms for UL) of each burst")]
		public ArraySegmentEx<float> DataBurstPowerInDBV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstPowerInDBV].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Same dims as ErrVectV, indicates which burst index each tone belongs to: burstIndex+1 for data, 32768+burstIndex+1 for pilots,32768 for common pilots, 0 for noise, -1 for empty.")]
		public ArraySegmentEx<float> DataBurstV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstV].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("RMS EVM per Data burst")]
		public ArraySegmentEx<float> EvmPerDataBurstV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.EvmPerDataBurstV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Number of sample points evaluated to copmute IQ impairment estimates (provides reliability metric to client)")]
		public int IqEstimationPoints
		{
			get { return (int)m_Variables[NameStrings.IqEstimationPoints].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Number of data bursts analyzed")]
		public int NumDataBursts
		{
			get { return (int)m_Variables[NameStrings.NumDataBursts].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("True if PRBS detected from pilots does not match with PRBS expected from setup parameters")]
		public bool PrbsMismatch
		{
			get { return (bool)m_Variables[NameStrings.PrbsMismatch].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("True if the Pulse searching failed, measurement will be invalid")]
		public bool PulseSearchFailed
		{
			get { return (bool)m_Variables[NameStrings.PulseSearchFailed].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Number of points from input start where frame is detected to begin.")]
		public double TruncSearchPoints
		{
			get { return (double)m_Variables[NameStrings.TruncSearchPoints].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Subchannel Assignment List")]
		public object[] SubchList
		{
			get { return (object[])m_Variables[NameStrings.SubchList].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Symbol Assignment List")]
		public object[] SymList
		{
			get { return (object[])m_Variables[NameStrings.SymList].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("BurstNumber Assignment List")]
		public object[] BurstNumberList
		{
			get { return (object[])m_Variables[NameStrings.BurstNumberList].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data Burst Length Array")]
		public ArraySegmentEx<float> DataBurstLengthV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstLengthV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data Burst Symbol Information Array")]
		public ArraySegmentEx<float> DataBurstSymbolV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstSymbolV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data Burst Subchannel Information Array")]
		public ArraySegmentEx<float> DataBurstSubchV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstSubchV].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Data Burst Modulation Type Information Array")]
		public ArraySegmentEx<float> DataBurstManualModFmtV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DataBurstManualModFmtV].Value; }
		}
		//wmanOfdmaBurstTypeV
		[Cat("WiMAX-OFDMA Results"), Att("Data Burst Modulation Type Information Array")]
		public ArraySegmentEx<float> BurstTypeV
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.BurstTypeV].Value; }
		}

		
		[Cat("WiMAX-OFDMA Results"), Att("Slot length in Symbols")]
		public int SlotLen
		{ 
			get { return (int)m_Variables[NameStrings.SlotLen].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Number of Subcarriers per Symbol")]
		public int NumSubcarriers
		{
			// NameStrings.NumSubcarriers holds the same key as wmanOfdmaSubcarrierInterval, so
			// this getter reads the value that CalcAbsSpecFlatness uses as its subcarrier count.
			get { return (int)m_Variables[NameStrings.NumSubcarriers].Value; }
		}

		/// <summary>
		/// Zone's subcarrier setting info
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("Minimum Subcarrier Index")]
		public int ZoneSubcarMin
		{
			// Reads the wmanOfdmaSubcarIndx entry, which ConstructCouplingRelations couples with
			// Bebop in both argument orders.
			get { return (int)m_Variables[NameStrings.wmanOfdmaSubcarIndx].Value; }
		}

		/// <summary>
		/// Zone's subcarrier setting info
		/// </summary>
		[Cat("WiMAX-OFDMA Results"), Att("Maximum Subcarrier Index")]
		public int ZoneSubcarMax
		{
			get { return (int)m_Variables["ZoneSubcarMax"].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Maximum subchannels in a symbol")]
		public int ZoneNumSubchannels
		{
			// The literal key matches the one coupled from Bebop's table in
			// ConstructCouplingRelations.
			get { return (int)m_Variables["Zone Number of Subchannels"].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Waveform Power Trace")]
		public double[] WaveformTrace
		{
			get { return (double[])m_Variables[NameStrings.WaveformTrace].Value; }
		}

		[Cat("WiMAX-OFDMA Results"), Att("Spectrum Power Trace in dBm")]
		public double[] SpectrumTraceLog
		{
			// The value is converted on every read, because ProcessPowerMeas replaces the initial
			// double array with the FFT result buffer.
			get { return ToDoubles(m_Variables[NameStrings.SpectrumTraceLog].Value); }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Spectrum Power Trace in Linear")]
		public double[] SpectrumTraceLin
		{
            get { return ToDoubles(m_Variables[NameStrings.SpectrumTraceLin].Value); }
		}
		[Cat("WiMAX-OFDMA Results"), Att("Averaged Spectrum Power Trace in dBm")]
		public double[] AveragedSpectrumTraceLog
		{
			get { return ToDoubles(m_Variables[NameStrings.AveragedSpectrumTraceLog].Value); }
		}

		/// <summary>A trace as doubles, whether it is held as double[] or as the float buffer it is computed in.</summary>
		private static double[] ToDoubles(object trace)
		{
			return ((System.Collections.IEnumerable)trace).Cast<object>().Select(Convert.ToDouble).ToArray();
		}

		[Cat("WiMAX-OFDMA Results"), Att("Cell ID from standard from preamble")]
		public int CellID
		{
			get { return (int)m_Variables[NameStrings.CellID].Value; }
		}
		[Cat("WiMAX-OFDMA Results"), Att("SegmentID from standard from preamble. Also used to define used preamble subcarriers.")]
		public int SegNum
		{
			get { return (int)m_Variables[NameStrings.SegNum].Value; }
		}
        #endregion

		[Cat("Diagnostics")]
		public bool BebopTestMode
		{
			// The literal keys equal the BebopTestMode and BebopTestSignalFile constants that
			// ConstructVariables registers.
			get { return (bool)m_Variables["Bebop Test Mode"].Value; }
			set { m_Variables["Bebop Test Mode"].Value = value; }
		}
		public string BebopTestSignalFile
		{
			get { return (string)m_Variables["Bebop Test Signal File"].Value;}
			set { m_Variables["Bebop Test Signal File"].Value = value; }
		}

		#endregion
        
        #region Initialization
        /// <summary>
        /// The trace spans Span around the center frequency. For example, a center of 2.4e9 Hz with
        /// a span of 20e6 Hz runs from 2.39e9 Hz to 2.41e9 Hz. The resolution bandwidth for a
        /// sample rate of 20e6 and 2048 windowed floats is 20e6 / 1024, about 19531 Hz. The
        /// integration and PSD bandwidths both take wmanBW.
        /// </summary>
        private void SetChannelPowerEngineParams()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetChannelPowerEngineParams", "ChannelPowerMac");
            
			var ibwCenter = (Double)m_Variables[NameStrings.CenterFrequency].Value; // TMV_Required
			var span = m_FftResultConductor.Span;
			var resBw = m_FftResultConductor.SampleRate / ((int)m_FftConductor.WindowedData.Length / 2); // result length actually length/2
			
			m_ChpEngine.TraceStartFrequency = ibwCenter - span / 2.0;
			m_ChpEngine.TraceStopFrequency = ibwCenter + span / 2.0;
			m_ChpEngine.IbwCenterFrequency = ibwCenter;
            m_ChpEngine.IntegrationBW = (double)m_Variables[NameStrings.wmanBW].Value;
			m_ChpEngine.PsdBW = (double)m_Variables[NameStrings.wmanBW].Value;
			m_ChpEngine.ResolutionBW = resBw;
			m_ChpEngine.NoiseBW = (double)m_FftConductor.ENBW;
            // The trace is attached after Setup, and ProcessPowerMeas checks its length before
            // executing the engine.
            m_ChpEngine.Setup();
            m_ChpEngine.TraceDataArraySegmentFloat = m_FftResultConductor.FftData_MagSqrLog;
		}

		private void SetOccupiedBWEngineParams()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetOccupiedBWEngineParams", "ObwMac");
            
			var ibwCenter = (Double)m_Variables[NameStrings.CenterFrequency].Value; // TMV_Required
			var span = m_FftResultConductor.Span;
			// noiseBw is the channel power engine's NoiseBW, set from the FFT's ENBW, multiplied
			// by its resolution bandwidth. For example, 1.5 * 19531.25 Hz gives about 29297 Hz.
			// SetChannelPowerEngineParams must therefore run first.
			var noiseBw = m_ChpEngine.NoiseBW * m_ChpEngine.ResolutionBW;
			
			m_ObwEngine.TraceStartFrequency = ibwCenter - span / 2.0;
			m_ObwEngine.TraceStopFrequency = ibwCenter + span / 2.0;
			// The 99 percent power level and the -26 dB level are fixed here rather than taken
			// from variables.
			m_ObwEngine.OBWPercentagePwr = 99;
			m_ObwEngine.Xdb = -26; //3GPP defined
			m_ObwEngine.NoiseBW = noiseBw;
			// Averaging is switched off in the OBW engine whatever AvgStateOn says. The count and
			// type below are set, but the averaging state stays off.
			m_ObwEngine.AverageStateOn = false;
			m_ObwEngine.AverageCount = (int)m_Variables[NameStrings.AvgHoldCount].Value;
			// Only Maximum, Minimum and Scalar map to an OBW averaging type; any other type leaves
			// the engine's AverageType as it was.
			switch ((AverageEnums.AverageType)m_Variables[NameStrings.AverageType].Value)
			{
				case AverageEnums.AverageType.Maximum: m_ObwEngine.AverageType = OccupiedBWCalcEngine.AverageTypeSelection.MaxHold;
					break;
				case AverageEnums.AverageType.Minimum: m_ObwEngine.AverageType = OccupiedBWCalcEngine.AverageTypeSelection.MinHold;
					break;
				case AverageEnums.AverageType.Scalar: m_ObwEngine.AverageType = OccupiedBWCalcEngine.AverageTypeSelection.Average;
					break;
			}
            m_ObwEngine.Setup();
			// The FFT log trace is wrapped rather than assigned directly. ProcessPowerMeas later
			// exposes the wrapper's inner object as AveragedSpectrumTraceLog.
			m_ObwEngine.TraceDataArraySegmentFloat = new ArraySegmentExWrapper<float>(m_FftResultConductor.FftData_MagSqrLog);
		}

		/// <summary>
		/// Registers each setting and result key this MAC adds, with its default, after the base
		/// keys. m_Setups is built in between, so it wraps the same table. The keys added here are
		/// the ones ConstructCouplingRelations later couples by name.
		/// </summary>
		protected override void ConstructVariables()	// TMV_Required
		{
		    base.ConstructVariables();

            m_Variables.Add(NameStrings.BebopServer, null);

            m_Setups = new WiMaxSetupWMANOFDMA(m_Variables);

            m_Variables.Add(NameStrings.EnableFastResampler, true);
			m_Variables.Add(NameStrings.PreambleSyncLengthRatio, 0.5);
            m_Variables.Add(NameStrings.SoftWareDecimation, 1);
			m_Variables.Add(NameStrings.Span, 20e6);
            // Span and UseBandFilter get setter hooks that return the new value unchanged.
            m_Variables[NameStrings.Span].Setter += span_Setter;
			m_Variables.Add(NameStrings.AvgStateOn, false);
			m_Variables.Add(NameStrings.AvgHoldCount, 1);
			m_Variables.Add(NameStrings.AverageType, AverageEnums.AverageType.Scalar);
			m_Variables.Add(NameStrings.AverageTermType, AverageEnums.AverageTerm.Exponential);
			m_Variables.Add(NameStrings.UseBandFilter, true);
			m_Variables[NameStrings.UseBandFilter].Setter += useBandFilter_Setter;

			//Results: [Out]
			m_Variables.Add(NameStrings.BitsPerSym, 0);				
			// Scalar results start at zero or false until Bebop's results arrive through coupling.
			m_Variables.Add(NameStrings.CPE, (double)0);					
			
			m_Variables.Add(NameStrings.EVM, (double)0);					
			m_Variables.Add(NameStrings.EVMPk, (double)0);					
			m_Variables.Add(NameStrings.EVMPkIdx, 0);					
			m_Variables.Add(NameStrings.EVMPkSubcarIdx, 0);				
			m_Variables.Add(NameStrings.FreqErr, (double)0);				
			m_Variables.Add(NameStrings.IQGainImb, (double)0);				
			m_Variables.Add(NameStrings.IQOffset, (double)0);				
			m_Variables.Add(NameStrings.IQQuadErr, (double)0);				
			m_Variables.Add(NameStrings.IQTimingSkew, (double)0);				
			m_Variables.Add(NameStrings.NormFactor, (double)0);				
			m_Variables.Add(NameStrings.PilotEVM, (double)0);				
			m_Variables.Add(NameStrings.PreDemodPts, (double)0);				
			m_Variables.Add(NameStrings.PreDemodStart, (double)0);				
			m_Variables.Add(NameStrings.SymClkErr, (double)0);				
			m_Variables.Add(NameStrings.SyncCorr, (double)0);				
			m_Variables.Add(NameStrings.DataEVM, (double)0);				
			m_Variables.Add(NameStrings.DataEVMPk, (double)0);				
			m_Variables.Add(NameStrings.DataEVMPkIdx, 0);				
			m_Variables.Add(NameStrings.DataEVMPkSubcarIdx, 0);				
			
			m_Variables.Add(NameStrings.NonUniquePrbsSeed, false);				
			m_Variables.Add(NameStrings.PrbsSeed, 0);				
			m_Variables.Add(NameStrings.PrbsSeedDetected, false);				
			m_Variables.Add(NameStrings.Rssi, (double)0);				
			m_Variables.Add(NameStrings.UnmodEVM, (double)0);				
			
			m_Variables.Add(NameStrings.IqEstimationPoints, 0);				
			m_Variables.Add(NameStrings.NumDataBursts, 0);				
			m_Variables.Add(NameStrings.PrbsMismatch, false);				
			m_Variables.Add(NameStrings.PulseSearchFailed, false);				
			m_Variables.Add(NameStrings.TruncSearchPoints, 0);					
			
			// One zero-length float array instance is shared as the default for all of these
			// vector results.
			float[] arr = { };
			m_Variables.Add(NameStrings.CPEV, arr);		
			m_Variables.Add(NameStrings.CarrTypeV, arr);		
			m_Variables.Add(NameStrings.EqChanFreqV, arr);		
			m_Variables.Add(NameStrings.EqImpV, arr);		
			m_Variables.Add(NameStrings.ErrVectV, arr);		
			m_Variables.Add(NameStrings.MeasV, arr);		
			m_Variables.Add(NameStrings.PmblFreqErrV, arr);		
			m_Variables.Add(NameStrings.RefV, arr);		
			m_Variables.Add(NameStrings.StatePosV, arr);		
			m_Variables.Add(NameStrings.SymBV, arr);		
			m_Variables.Add(NameStrings.DataEvmPerBurstV, arr);		
			m_Variables.Add(NameStrings.EqChanFreqDiffV, arr);		
			m_Variables.Add(NameStrings.DataBurstModFmtV, arr);		
			m_Variables.Add(NameStrings.DataBurstPowerInDBV, arr);		
			m_Variables.Add(NameStrings.DataBurstV, arr);		
			m_Variables.Add(NameStrings.EvmPerDataBurstV, arr);		

			m_Variables.Add(NameStrings.UnusedDataLocsV, arr);		
			m_Variables.Add(NameStrings.PwrBurstPilotV, arr);		
			m_Variables.Add(NameStrings.PwrBurstPilotPerScV, arr);		
			m_Variables.Add(NameStrings.PwrBurstDataV, arr);		
			m_Variables.Add(NameStrings.PwrBurstDataPerScV, arr);		

			// The assignment lists default to empty int arrays.
			m_Variables.Add(NameStrings.SubchList, new int[] {});
			m_Variables.Add(NameStrings.SymList, new int[] {});
			m_Variables.Add(NameStrings.BurstNumberList, new int[] {});

			m_Variables.Add(NameStrings.DataBurstLengthV, arr);
			m_Variables.Add(NameStrings.DataBurstManualModFmtV, arr);
			m_Variables.Add(NameStrings.BurstTypeV, arr);
			m_Variables.Add(NameStrings.DataBurstSymbolV, arr);
			m_Variables.Add(NameStrings.DataBurstSubchV, arr);

			// Debug vars
			m_Variables.Add(NameStrings.PmblCINR_R1, (double)0);						
			m_Variables.Add(NameStrings.PmblCINR_R3, (double)0);						
			m_Variables.Add(NameStrings.PmblEVM, (double)0);						
			m_Variables.Add(NameStrings.PmblBoosting, (double)0);						
			m_Variables.Add(NameStrings.PmblNumErrs, 0);						

			// DL/UL-MAP and FCH related variables ----
			// strings
			m_Variables.Add(NameStrings.DlMapString, "");						
			m_Variables.Add(NameStrings.UlMapString, "");						
			m_Variables.Add(NameStrings.AutoBurstNames, "");						
			// these are specific to analyzed zone
			m_Variables.Add(NameStrings.UsedAutoConfigZoneDef, true);						
			m_Variables.Add(NameStrings.AnalyzedZoneIndex, 0);						
			m_Variables.Add(NameStrings.UsedPermBase, 0);						
			m_Variables.Add(NameStrings.UsedPrbsId, 0);						
			m_Variables.Add(NameStrings.UsedPermType, 0);						
			m_Variables.Add(NameStrings.UsedAutoPermBase, 0);						
			m_Variables.Add(NameStrings.UsedZoneOffset, 0);						
			m_Variables.Add(NameStrings.UsedZoneLength, 0);						
			m_Variables.Add(NameStrings.UsedMeasInt, 0);						
			m_Variables.Add(NameStrings.UsedMeasOffset, 0);						
			//
			// FCH information
			m_Variables.Add(NameStrings.FchSubchGroupBitmap, 0);						
			m_Variables.Add(NameStrings.FchDlMapRepType, 0);						
			m_Variables.Add(NameStrings.FchDlMapCodingType, 0);						

			// FCH PDU bits
			m_Variables.Add(NameStrings.FchBitsV, new Boolean[0]);						
			//
			// decoded FCH PDU
			m_Variables.Add(NameStrings.FchIsValid, true);						
			m_Variables.Add(NameStrings.DecDlMapIsValid, true);						
			m_Variables.Add(NameStrings.DecDlMapHasAppendedUlMap, true);						
			m_Variables.Add(NameStrings.DecDlMapIsCompressed, true);						
			m_Variables.Add(NameStrings.DecDlMapCrcIsValid, true);						
			m_Variables.Add(NameStrings.DecDlMapCrc, 0);						
			m_Variables.Add(NameStrings.DecDlMapComputedCrc, 0);						
			// decoded DL-Map PDU
			m_Variables.Add(NameStrings.DecDlMapPduBitsV, new Boolean[0]);						
			// The decoded map defaults are frame number 1 and a frame duration of 5e-3 s, and the
			// validity flags start true.
			m_Variables.Add(NameStrings.DecDlMapFrameNumber, 1);						
			m_Variables.Add(NameStrings.DecDlMapFrameDuration, 5e-3);						
			m_Variables.Add(NameStrings.DecDlMapFrameDurationCode, 0);						
			m_Variables.Add(NameStrings.DecDlMapDcdCount, 0);						
			m_Variables.Add(NameStrings.DecDlMapBSID_M, 0);						
			m_Variables.Add(NameStrings.DecDlMapBSID_L, 0);						
			m_Variables.Add(NameStrings.DecDlMapDlSubframeNumSyms, 0);						
			m_Variables.Add(NameStrings.DecDlMapNumIes, 0);						
			m_Variables.Add(NameStrings.DecDlMapNumZones, 0);						
			// decoded DL-MAP Zone vectors
			m_Variables.Add(NameStrings.DecDlMapZoneTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneSymOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneSymIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneUseAllScBV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneStcTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneStcMatrixV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZonePermBaseV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZonePrbsIdV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneAmcTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapZoneDedicatedPilotsBV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecDlMapNumBurstIes, 0);						
			// decoded DL-MAP Burst vectors
			m_Variables.Add(NameStrings.DecDlMapBurstsPerZoneV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstDiucV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstRepCodingV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstSymOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstSymIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstSubchOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstSubchIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstBoostingV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstNumCidsPerBurstV, new Single[0]);						
			m_Variables.Add(NameStrings.DecDlMapBurstCidsV, new Single[0]);						
			// decoded UL-Map PDU
			m_Variables.Add(NameStrings.DecUlMapIsValid, true);						
			m_Variables.Add(NameStrings.DecUlMapHasAppendedUlMap, true);						
			m_Variables.Add(NameStrings.DecUlMapIsCompressed, true);						
			m_Variables.Add(NameStrings.DecUlMapCrcIsValid, true);						
			m_Variables.Add(NameStrings.DecUlMapCrc, 0);						
			m_Variables.Add(NameStrings.DecUlMapComputedCrc, 0);						
			m_Variables.Add(NameStrings.DecUlMapPduBitsV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecUlMapFrameNumber, 1);						
			m_Variables.Add(NameStrings.DecUlMapFrameDuration, 5e-3);						
			m_Variables.Add(NameStrings.DecUlMapFrameDurationCode, 0);						
			m_Variables.Add(NameStrings.DecUlMapDcdCount, 0);						
			m_Variables.Add(NameStrings.DecUlMapBSID_M, 0);						
			m_Variables.Add(NameStrings.DecUlMapBSID_L, 0);						
			m_Variables.Add(NameStrings.DecUlMapDlSubframeNumSyms, 0);						
			m_Variables.Add(NameStrings.DecUlMapNumIes, 0);						
			m_Variables.Add(NameStrings.DecUlMapNumZones, 0);						
			// decoded UL-MAP Zone vectors
			m_Variables.Add(NameStrings.DecUlMapZoneTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneSymOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneSymIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneUseAllScBV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneStcTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneStcMatrixV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZonePermBaseV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZonePrbsIdV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneAmcTypeV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneDecicatedPilotsBV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneSlotLenV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneNumRegionsV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapZoneDisableSubchRotionBV, new Boolean[0]);						
			m_Variables.Add(NameStrings.DecUlMapNumBurstIes, 0);						
			// decoded UL-MAP Burst vectors
			m_Variables.Add(NameStrings.DecUlMapBurstsPerZoneV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstUiucV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstRepCodingV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstSymOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstSymIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstSubchOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstSubchIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstBoostingV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstNumCidsPerBurstV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapBurstCidsV, new Single[0]);						
			//
			// Antenna and STC related, from C-Cd-Ct IE
			m_Variables.Add(NameStrings.UsedAntenna, 0);						// 0-7 automatically adjusted for PermBase
			m_Variables.Add(NameStrings.UsedAntennas, 1);						// 1-8
			m_Variables.Add(NameStrings.UsedBurstStcModeV, new Single[0]);						
			m_Variables.Add(NameStrings.UsedBurstStcPatternV, new Single[0]);						
			//
			// results from Bebop
			m_Variables.Add(NameStrings.DecUlMapRegionFirstBurstIndexV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionNumBurstsV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionSubchIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionSubchOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionSymIntervalV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionSymOffsetV, new Single[0]);						
			m_Variables.Add(NameStrings.DecUlMapRegionUiucV, new Single[0]);						
			//
			// end of --FCH and MAP related--------------------------
			//

			m_Variables.Add(NameStrings.BebopWorkCorrectly, true);

            // Power MEasurement Variables
			m_Variables.Add(NameStrings.WaveformTrace, new double[] { });
			m_Variables.Add(NameStrings.SpectrumTraceLog, new double[] { });
			m_Variables.Add(NameStrings.SpectrumTraceLin, new double[] { });
            m_Variables.Add(NameStrings.AveragedSpectrumTraceLog, new double[] { });
			m_Variables.Add(NameStrings.ChannelPower, 0.0);
            m_Variables.Add(NameStrings.OccupiedBW, 0.0);
			m_Variables.Add(NameStrings.TotalPower, 0.0);
			// Power-measurement defaults: a decimated sample time of 1e-8 s, which ProcessBebop
			// would turn into 1e8 Hz, and a region of one symbol at offset 0 lasting 10e-3 s.
			// SetupFFTParameters overwrites the region values on each run.
			m_Variables.Add(NameStrings.SampleTimeSwDecimated, 1e-8);
			m_Variables.Add(NameStrings.RegionOffsetInSymbol, 0);
			m_Variables.Add(NameStrings.RegionIntervalInSymbol, 1);
			m_Variables.Add(NameStrings.RegionOffsetInTime, 0.0);
			m_Variables.Add(NameStrings.RegionIntervalInTime, 10e-3);
			// The flatness variables start out holding the buffer objects themselves.
			// CalcAbsSpecFlatness and CalcDiffSpectralFlatness assign them again after each run.
			m_Variables.Add(NameStrings.AveragedAbsSpecFlatnessAmp, m_AveragedAbsSpecFlatnessAmp);
			m_Variables.Add(NameStrings.AveragedDiffSpecFlatnessAmp, m_AveragedDiffSpectralFlatness);
            float[] emptyFloat = { };

			// misc...
			m_Variables.Add(NameStrings.ZoneCollided, false);
			m_Variables.Add(NameStrings.ActiveBurstExist, false);

            // export diagnositic variables to debug bebop
			m_Variables.Add(NameStrings.BebopTestMode, false);
			m_Variables.Add(NameStrings.BebopTestSignalFile, "");
		}
        private object span_Setter(object newVal)
        {
            return newVal;
		}
        private object useBandFilter_Setter(object newVal)
        {
            return newVal;
		}
		/// <summary>
		/// Ties this MAC's variable table to each handler's table by key. Acquisition settings use
		/// the four-argument form, with the same name on both sides. Bebop settings pass this MAC's
		/// table first, and Bebop results pass Bebop's table first. A handler that is null is
		/// skipped entirely. A few keys, such as CellID, SegNum, SlotLen and fofdmMeasInt, appear
		/// in both argument orders.
		/// </summary>
		private void ConstructCouplingRelations()
		{
			if (m_IQAcqHandler != null)
			{

				Utilities.CoupleVariables(m_Variables, NameStrings.DataSourceLocation, m_IQAcqHandler.Variables, NameStrings.DataSourceLocation);
				Utilities.CoupleVariables(m_Variables, NameStrings.DataSourceLocationType, m_IQAcqHandler.Variables, NameStrings.DataSourceLocationType);
				Utilities.CoupleVariables(m_Variables, NameStrings.DataSourceSimulationType, m_IQAcqHandler.Variables, NameStrings.DataSourceSimulationType);
				Utilities.CoupleVariables(m_Variables, NameStrings.CenterFrequency, m_IQAcqHandler.Variables, NameStrings.CenterFrequency);
				Utilities.CoupleVariables(m_Variables, NameStrings.MechAttenuation, m_IQAcqHandler.Variables, NameStrings.MechAttenuation);
				Utilities.CoupleVariables(m_Variables, NameStrings.ElecAttenuation, m_IQAcqHandler.Variables, NameStrings.ElecAttenuation);
				Utilities.CoupleVariables(m_Variables, NameStrings.ElecAttBypass, m_IQAcqHandler.Variables, NameStrings.ElecAttBypass);
				Utilities.CoupleVariables(m_Variables, NameStrings.ExternalAtten, m_IQAcqHandler.Variables, NameStrings.ExternalAtten);
				Utilities.CoupleVariables(m_Variables, NameStrings.PreSelectorOffset, m_IQAcqHandler.Variables, NameStrings.PreSelectorOffset);
				Utilities.CoupleVariables(m_Variables, NameStrings.PreAmpMode, m_IQAcqHandler.Variables, NameStrings.PreAmpMode);
				Utilities.CoupleVariables(m_Variables, NameStrings.AdcPreFilterEnable, m_IQAcqHandler.Variables, NameStrings.AdcPreFilterEnable);
				Utilities.CoupleVariables(m_Variables, NameStrings.AdcPreFilterBW, m_IQAcqHandler.Variables, NameStrings.AdcPreFilterBW);
				Utilities.CoupleVariables(m_Variables, NameStrings.IFType, m_IQAcqHandler.Variables, NameStrings.IFType);
				Utilities.CoupleVariables(m_Variables, NameStrings.AcquisitionTime, m_IQAcqHandler.Variables, NameStrings.AcquisitionTime);
				Utilities.CoupleVariables(m_Variables, NameStrings.AcquisitionPoints, m_IQAcqHandler.Variables, NameStrings.AcquisitionPoints);
				Utilities.CoupleVariables(m_Variables, NameStrings.SampleTime, m_IQAcqHandler.Variables, NameStrings.SampleTime);
				Utilities.CoupleVariables(m_Variables, NameStrings.DataFormat, m_IQAcqHandler.Variables, NameStrings.DataFormat);
				Utilities.CoupleVariables(m_Variables, NameStrings.VideoDecimation, m_IQAcqHandler.Variables, NameStrings.VideoDecimation);
				Utilities.CoupleVariables(m_Variables, NameStrings.ADCDither, m_IQAcqHandler.Variables, NameStrings.ADCDither);

				Utilities.CoupleVariables(m_Variables, NameStrings.IFGain, m_IQAcqHandler.Variables, NameStrings.IFGain);
				Utilities.CoupleVariables(m_Variables, NameStrings.RFGain, m_IQAcqHandler.Variables, NameStrings.RFGain);

				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerSource, m_IQAcqHandler.Variables, NameStrings.TriggerSource);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerLevel, m_IQAcqHandler.Variables, NameStrings.TriggerLevel);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerDelay, m_IQAcqHandler.Variables, NameStrings.TriggerDelay);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerDelayState, m_IQAcqHandler.Variables, NameStrings.TriggerDelayState);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerDelayPoints, m_IQAcqHandler.Variables, NameStrings.TriggerDelayPoints);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerSlope, m_IQAcqHandler.Variables, NameStrings.TriggerSlope);
				Utilities.CoupleVariables(m_Variables, NameStrings.FrameTriggerPeriod, m_IQAcqHandler.Variables, NameStrings.FrameTriggerPeriod);
				Utilities.CoupleVariables(m_Variables, NameStrings.FrameTriggerSync, m_IQAcqHandler.Variables, NameStrings.FrameTriggerSync);
				Utilities.CoupleVariables(m_Variables, NameStrings.FrameTrigOffsetOnce, m_IQAcqHandler.Variables, NameStrings.FrameTrigOffsetOnce);
				Utilities.CoupleVariables(m_Variables, NameStrings.TriggerTimeout, m_IQAcqHandler.Variables, NameStrings.TriggerTimeout);
				Utilities.CoupleVariables(m_Variables, NameStrings.AutoTriggerTime, m_IQAcqHandler.Variables, NameStrings.AutoTriggerTime);
				Utilities.CoupleVariables(m_Variables, NameStrings.AutoTrigger, m_IQAcqHandler.Variables, NameStrings.AutoTrigger);

				Utilities.CoupleVariables(m_Variables, NameStrings.TimeCorrections, m_IQAcqHandler.Variables, NameStrings.TimeCorrections);
				Utilities.CoupleVariables(m_Variables, NameStrings.LOMode, m_IQAcqHandler.Variables, NameStrings.LOMode);
			}
			if (m_Bebop != null)
			{
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.EnableFastResampler);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.PreambleSyncLengthRatio);
				// Some keys are given as literal strings with no NameStrings constant; they must
				// match Bebop's key text exactly.
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "antiAliasFilterEn");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "resamplerFilterLength");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmDataModFmt);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmDataModSel);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmEqTraining);
				
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmGuardInt);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmMeasInt);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmMeasOffset);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmMirrorFreq);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.Normalized);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaPulsSearchEnabled);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmSymTimeAdj);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmTrkAmp);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmTrkPhase);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmTrkTiming);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmUseMcFilt);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanBW);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanBWRatio);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanDataMod256QAM);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaUseDataBurstAnalysis);

				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmDataModFmt);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmDataModSel);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.DownlinkRatio);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.EnforceStdBw);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaFFTLength);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.WMANOFDMAFrameLength);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaFrameNumber);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.CellID);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaEVMAllSubchan);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.Definition);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaPmblIndx);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaPmblAuto);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.SegNum);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSubcarrierInterval);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSubcarIndx);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmSubcarSel);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSubCarGroupBitMask);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaLinkType);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSyncSearchLengthInSamples);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSyncSearchOffsetInSamples);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaUseBlindSync);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaDataBurstUseBoosting);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaUsePreFreqEstimator);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaUseZoneBoosting);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanStd);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "WMANOFDMA Frame Offset");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ZoneNumber);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "Zone Map Info");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "Downlink Zone Info (WiMaxDownlinkZone class)");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "Uplink Zone Info (WiMaxUplinkZone class)");
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.MeasRegInterval);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.MeasRegOffset);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.SlotLen);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSubcarrierInterval);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.wmanOfdmaSubcarIndx);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.IsAutoDetectionActive);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ActiveBurstIndex);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaManualDcdBurstProfiles);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaManualUcdBurstProfiles);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmUseEqSmoothing);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.fofdmEqSmoothingAlpha);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaCompensateIqMismatch);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaStcDataEqAllow);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaZoneAntennaIndex);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaUseZoneAntennaIndex);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaMimoShowAllPaths);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaInputChannels);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaInputChanIndex);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaStcStreamIndex);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaUseMatrixDemod);
				Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, NameStrings.ofdmaZoneDedicatedPilots);

				// From here Bebop's table comes first. These are the results and decoded map data
				// that the getters, the flatness steps and SetupFFTParameters read from this MAC's
				// variables.
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.ZoneCollided);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.ActiveBurstExist);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.BitsPerSym);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.CPE);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.CPEV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.CarrTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EVM);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EVMPk);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EVMPkIdx);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EVMPkSubcarIdx);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EqChanFreqV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EqImpV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.ErrVectV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FreqErr);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.IQOffset);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.IQGainImb);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.IQQuadErr);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.IQTimingSkew);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.MeasV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.NormFactor);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PilotEVM);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblFreqErrV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PreDemodPts);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PreDemodStart);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.RefV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.StatePosV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SymBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SymClkErr);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SyncCorr);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataEVM);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataEVMPk);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataEVMPkIdx);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataEVMPkSubcarIdx);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataEvmPerBurstV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.NonUniquePrbsSeed);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PrbsSeed);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PrbsSeedDetected);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.Rssi);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UnmodEVM);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EqChanFreqDiffV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstModFmtV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstPowerInDBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.EvmPerDataBurstV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.IqEstimationPoints);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.NumDataBursts);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PrbsMismatch);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PulseSearchFailed);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.TruncSearchPoints);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UnusedDataLocsV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PwrBurstPilotV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PwrBurstPilotPerScV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PwrBurstDataV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PwrBurstDataPerScV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SymList);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SubchList);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.BurstNumberList);

				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstLengthV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstManualModFmtV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.BurstTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstSymbolV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DataBurstSubchV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "Zone Number of Subchannels");
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.CellID);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SegNum);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.MeasRegInterval);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.MeasRegOffset);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.SlotLen);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.wmanOfdmaSubcarrierInterval);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.wmanOfdmaSubcarIndx);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.fofdmMeasInt);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.fofdmMeasOffset);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.wmanOfdmaZoneCellID);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.ActiveBurstIndex);
				// Debug variables
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblCINR_R1);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblCINR_R3);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblEVM);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblBoosting);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.PmblNumErrs);
				//
				// Auto-detection - MAP-related info
				//
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DlMapString);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UlMapString);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.AutoBurstNames);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedAutoConfigZoneDef);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.AnalyzedZoneIndex);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedPermBase);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedPrbsId);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedPermType);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedAutoPermBase);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedZoneOffset);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedZoneLength);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedMeasInt);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedMeasOffset);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FchSubchGroupBitmap);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FchDlMapRepType);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FchDlMapCodingType);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FchBitsV);
				//
				// decoded FCH data
				//
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.FchIsValid);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapIsValid);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapHasAppendedUlMap);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapIsCompressed);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapCrcIsValid);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapCrc);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapComputedCrc);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapPduBitsV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapFrameNumber);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapFrameDuration);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapFrameDurationCode);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapDcdCount);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBSID_M);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBSID_L);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapDlSubframeNumSyms);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapNumIes);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapNumZones);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneSymOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneSymIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneUseAllScBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneStcTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneStcMatrixV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZonePermBaseV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZonePrbsIdV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneAmcTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapZoneDedicatedPilotsBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapNumBurstIes);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstsPerZoneV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstDiucV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstRepCodingV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstSymOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstSymIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstSubchOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstSubchIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstBoostingV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstNumCidsPerBurstV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecDlMapBurstCidsV);

				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapIsValid);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapHasAppendedUlMap);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapIsCompressed);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapCrcIsValid);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapCrc);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapComputedCrc);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapPduBitsV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapFrameNumber);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapFrameDuration);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapFrameDurationCode);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapDcdCount);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBSID_M);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBSID_L);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapDlSubframeNumSyms);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapNumIes);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapNumZones);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneSymOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneSymIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneUseAllScBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneStcTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneStcMatrixV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZonePermBaseV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZonePrbsIdV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneAmcTypeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneDecicatedPilotsBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneSlotLenV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneNumRegionsV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapZoneDisableSubchRotionBV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapNumBurstIes);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstsPerZoneV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstUiucV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstRepCodingV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstSymOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstSymIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstSubchOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstSubchIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstBoostingV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstNumCidsPerBurstV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapBurstCidsV);
				//
				// results from Bebop
				//
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedAntenna);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedAntennas);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedBurstStcModeV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.UsedBurstStcPatternV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionFirstBurstIndexV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionNumBurstsV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionSubchIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionSubchOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionSymIntervalV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionSymOffsetV);
				Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.DecUlMapRegionUiucV);
				// end: FCH and MAP-related
                Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, NameStrings.BebopWorkCorrectly);

			}
		}
		#endregion


		#region Spectrum Flatness
		/// <summary>
		/// Turns Bebop's equalizer channel response, stored as interleaved re/im floats, into one
		/// squared magnitude per subcarrier; for example, the pair (3, 4) gives 25. The subcarrier
		/// count comes from wmanOfdmaSubcarrierInterval and sizes the raw buffer. The averaged
		/// buffer then receives a plain copy or a max-hold, min-hold or running-mean update, and is
		/// published for CalcDiffSpectralFlatness.
		/// </summary>
		private void CalcAbsSpecFlatness()
		{
			var interval = (int)m_Variables[NameStrings.wmanOfdmaSubcarrierInterval].Value;
            
			if (m_RawAbsSpecFlatnessAmp.Length != interval)
			{
				m_RawAbsSpecFlatnessAmp.Resize(interval);
			}
            

			var spectralFlatness = (ArraySegmentEx<float>)m_Variables[NameStrings.EqChanFreqV].Value;
			
			// If the equalizer vector is missing or holds fewer than a re/im pair per subcarrier,
			// the raw values from the previous run are kept.
			if (spectralFlatness != null && spectralFlatness.Length >= 2 * interval)
			{
				for (var i = 0; i < interval; i++)
				{
					m_RawAbsSpecFlatnessAmp[i] = spectralFlatness[2 * i] * spectralFlatness[2 * i]
							  + spectralFlatness[2 * i + 1] * spectralFlatness[2 * i + 1];
				}
			}

			var enabled = (bool)m_Variables[NameStrings.AvgStateOn].Value;
			var count = (int)m_Variables[NameStrings.AvgHoldCount].Value;
			var avgType = (AverageEnums.AverageType)m_Variables[NameStrings.AverageType].Value;
			var termType = (AverageEnums.AverageTerm)m_Variables[NameStrings.AverageTermType].Value;

			// Every averaging type resizes the averaged buffer to the subcarrier count, which its
			// path then indexes up to.
			if (enabled)
			{
				m_AveragedAbsSpecFlatnessAmp.Resize(interval);
			}
            
			// With averaging off, the raw values are copied straight across, so the averaged
			// buffer follows the latest run.
			if (!enabled)
			{
				m_RawAbsSpecFlatnessAmp.CopyTo<float>(m_AveragedAbsSpecFlatnessAmp);
			}
			else
			{
				if (avgType == AverageEnums.AverageType.Maximum)
				{
					for (var i = 0; i < interval; i++)
					{
						// A count of 1 restarts the hold from the current run. After that, only
						// larger values replace the held ones: held 5 and raw 7 give 7, while held
						// 5 and raw 3 keep 5.
						if (count == 1 || m_RawAbsSpecFlatnessAmp[i] > m_AveragedAbsSpecFlatnessAmp[i])
							m_AveragedAbsSpecFlatnessAmp[i] = m_RawAbsSpecFlatnessAmp[i];
					}
				}
				else if (avgType == AverageEnums.AverageType.Minimum)
				{
					for (var i = 0; i < interval; i++)
					{
						// The mirror of max hold: a count of 1 takes the raw value, and after that
						// only smaller values replace the held ones.
						if (count == 1 || m_RawAbsSpecFlatnessAmp[i] < m_AveragedAbsSpecFlatnessAmp[i])
							m_AveragedAbsSpecFlatnessAmp[i] = m_RawAbsSpecFlatnessAmp[i];
					}
				}
				else
				{
					// Every averaging type other than Maximum and Minimum uses a running mean
					// weighted by count: ((count - 1) * held + raw) / count. With count 4, held 10
					// and raw 14 this is (30 + 14) / 4 = 11. A count of 1 gives the raw value.
					for (var i = 0; i < interval; i++)
					{
						var temp = m_AveragedAbsSpecFlatnessAmp[i];
						temp = ((count - 1) * temp + m_RawAbsSpecFlatnessAmp[i]) / count;
						m_AveragedAbsSpecFlatnessAmp[i] = temp;
					}
				}
			}
			m_Variables[NameStrings.AveragedAbsSpecFlatnessAmp].Value = m_AveragedAbsSpecFlatnessAmp;
		}

		/// <summary>
		/// Produces one value fewer than there are averaged amplitudes. Each entry is the next
		/// amplitude divided by the current one, or 0 when the current one is 0; amplitudes 2, 4, 4
		/// give 2 and 1. An empty input gives an empty result because the length is clamped at
		/// zero. Runs of flagged unused data locations are then overwritten before the result is
		/// published.
		/// </summary>
		private void CalcDiffSpectralFlatness()
		{
			var length = m_AveragedAbsSpecFlatnessAmp.Length - 1;
			if (length < 0) length = 0;
			//the elements in results is one element less than the spectrum.
			if (m_AveragedDiffSpectralFlatness.Length != length)
			{
				m_AveragedDiffSpectralFlatness.Resize(length);
			}
			// calcuate the difference between each element and its preceding one.
			for (var i = 0; i < length; i++)
			{
				var sf1 = m_AveragedAbsSpecFlatnessAmp[i];
				var sf2 = m_AveragedAbsSpecFlatnessAmp[i + 1];
				m_AveragedDiffSpectralFlatness[i] = (sf1 != 0) ? sf2 / sf1 : 0.0f;
			}
			
			// handle unused data locs, they can only be at the boundaries between nomial used data locs.
			var dataLocs = (ArraySegmentEx<float>)m_Variables[NameStrings.UnusedDataLocsV].Value; // TMV_Required
			// Each outer pass moves i forward by one, takes that index as start (clamped to the
			// last amplitude index), and extends end over the following entries of dataLocs that
			// equal 1. For flags 0, 0, 1, 1, 0, the first pass sets start to 1 with no extension.
			// The second pass sets start to 2 and end to 4 after consuming indices 2 and 3.
			if (dataLocs != null)
			{
				var number = dataLocs.Length;
				for (var i = 0; i < number;)
				{
					var start = ++i;
                    if (start >= m_AveragedAbsSpecFlatnessAmp.Length) start = m_AveragedAbsSpecFlatnessAmp.Length - 1;

					var end = start;
					while (i < number && (int)dataLocs[i] == 1)
					{
						++i;
                        
						++end;
					}
					if (end >= m_AveragedAbsSpecFlatnessAmp.Length) end = m_AveragedAbsSpecFlatnessAmp.Length - 1;
					AssertUtil.DebugAssert("", start >= 0 && end <= m_AveragedAbsSpecFlatnessAmp.Length - 1 && start <= end);
					// A run that touches either end of the amplitude array has no passband on that
					// side. Its differential entries, starting at start - 1, or at 0 when start is
					// 0, are set to 1.0 for end - start positions.
					if (start == 0 || end == m_AveragedAbsSpecFlatnessAmp.Length - 1)
					{
						var spectralFlatIndex = (start != 0) ? start - 1 : 0;
						
						for (int innerLoop = start; innerLoop < end; innerLoop++)
						{
							
							m_AveragedDiffSpectralFlatness[spectralFlatIndex] = 1.0f;
							spectralFlatIndex++;
						}
					}
					else
					{
						// An interior run is bridged geometrically between the amplitudes just
						// outside it. The ratio is amp[end + 1] / amp[start - 1], raised to 1 /
						// (end - start + 2), and it fills end - start entries from start - 1. With
						// start 4, end 5 and outer amplitudes 1 and 8, the result is 8^(1/3) = 2,
						// written to entry 3. A zero lower amplitude gives a ratio of 0, which
						// skips the logarithm and is written as is.
						var sf2 = m_AveragedAbsSpecFlatnessAmp[start - 1]; //pass band
						var sf1 = m_AveragedAbsSpecFlatnessAmp[end + 1];//pass band
						var ratio = (sf2 != 0) ? sf1 / sf2 : 0.0f;

						if (ratio > 0)
						{
							ratio = (float)Math.Exp(Math.Log(ratio) / (end - start + 2));
						}
						var spectralFlatIndex = start - 1;
						for (int innerLoop = start; innerLoop < end; innerLoop++)
						{
							m_AveragedDiffSpectralFlatness[spectralFlatIndex] = ratio;
							spectralFlatIndex++;
						}
					}
				}
			}
			m_Variables[NameStrings.AveragedDiffSpecFlatnessAmp].Value = m_AveragedDiffSpectralFlatness;
		}
		#endregion


		#region Variable name strings
		/// <summary>
		/// Constant names for variables, parameters and results
		/// </summary>
		public new class NameStrings : WiMaxSetupWMANOFDMA.NameStrings
		{
			//
			// IQ acq specific
			//
			// RFOmix specific
            
            public const String PhysicsServerLocation = "PhysicsServerLocation";
			/// <summary>
			/// The nested class hides the inherited NameStrings with new and derives from
			/// WiMaxSetupWMANOFDMA.NameStrings, so this MAC's code reaches both sets of keys
			/// through one name. Each value is the literal key in a variable table, and two
			/// constants with the same value name the same variable.
			/// </summary>
			public const String ExternalAtten = "ExternalAtten";
			public const String PreSelectorOffset = "PreSelectorOffset";
            
			public const String IFType = "IFType";
			public const String IFAutomation = "IFTypeAuto";
			public const String IFPathSelectionScheme = "IFPathSelectionScheme";
			public const String IFFilterShape = "FilterShape";
			/// <summary>
			/// Holds the same key as IFType, so both names address one variable.
			/// </summary>
			public const String NarrowBwOrWideBw = "IFType"; // Internal use depends on the perspective

			public const String AdcPreFilterEnable = "PreFilterEnable";
			public const String AdcPreFilterBW = "PreFilterBW";

			public const String SampleTimeSwDecimated = "SampleTimeSwDecimated"; // Same as BebopConstants.fofdmSmpFreq
			public const String VideoDecimation = "VideoDecimation";
			public const string ADCDither = "ADCDither";
			public const String TriggerSource = "TriggerSource";
			//Trigger Level for external trigger -0.8 - 1.5v  Gui limits +/- 2v
			//Trigger Level for RF trigger -120.10 - 1.00  Gui limits -130 - 10

			public const String TriggerLevel = "TriggerLevel";
			public const String TriggerDelay = "TriggerDelay";
			public const String TriggerDelayState = "TriggerDelayState";
			public const String TriggerDelayPoints = "TriggerDelayPoints";
			public const String TriggerSlope = "TriggerSlope";
			public const String FrameTrigOffsetOnce = "FrameTrigOffsetOnce";
			public const String FrameTriggerPeriod = "FrameTriggerPeriod";
			public const String FrameTriggerSync = "FrameTriggerSync";
			public const String TriggerTimeout = "TriggerTimeout";
			public const String TriggerHoldoff = "TriggerHoldoff";
			public const String TriggerHoldoffMode = "TriggerHoldoffMode";
			public const String AutoTriggerTime = "AutoTriggerTime";
			public const String AutoTrigger = "AutoTrigger";
			public const String TriggerInterpolatorTime = "TriggerInterpolatorTime";

			public const String TimeCorrections = "TimeCorrections";
			public const String LOMode = "LOMode";
			public const String SoftWareDecimation = "SoftWareDecimation";

			//
			// Power Meas specific
			//
			public const String Span = "Span";
            
			public const String AvgStateOn = "AvgStateOn";
			public const String AvgHoldCount = "AvgHoldCount";
			public const String AverageType = "AverageType";
			public const String AverageTermType = "AverageTermType";
			public const String UseBandFilter = "UseBandFilter";

            //
            // OFDMA specific
			//
			public const String WaveformTrace = "WiMAX-OFDMA WaveformTrace";
			/// <summary>
			/// Power-measurement result keys that ProcessPowerMeas and SetupFFTParameters write.
			/// </summary>
			public const String SpectrumTraceLog = "WiMAX-OFDMA SpectrumTrace dB";
			public const String SpectrumTraceLin = "WiMAX-OFDMA SpectrumTrace Lin";
			public const String ChannelPower = "WiMAX-OFDMA Channel Power";
			public const String OccupiedBW = "WiMAX-OFDMA Occupied BW";
			public const String TotalPower = "WiMAX-OFDMA Total Power";
			public const String AveragedSpectrumTraceLog = "WiMAX-OFDMA Averaged Spectrum Trace dB";
			public const String RegionOffsetInSymbol = "Region Offset In Symbol";
			public const String RegionIntervalInSymbol = "Region Interval In Symbol";
			public const String RegionOffsetInTime = "Region Offset In Time";
			public const String RegionIntervalInTime = "Region Interval In Time";

			public const String AveragedAbsSpecFlatnessAmp = "Averaged ABS Spectral Flatness Amplitude";
			public const String AveragedDiffSpecFlatnessAmp = "Averaged Amlitude Diff Spectral Flatness";
			public const String AveragedAbsSpecFlatnessPhase = "Averaged ABS Spectral Flatness Phase";
			public const String AveragedDiffSpecFlatnessPhase = "Averaged Amlitude Diff Spectral Phase";

            // Results
			public const String BitsPerSym = "fofdmBitsPerSym";
			public const String CPE = "fofdmCPE";
			public const String DataModFmtOut = "fofdmDataModFmtOut";
			public const String EVM = "fofdmEVM";
			public const String EVMPk = "fofdmEVMPk";
			public const String EVMPkIdx = "fofdmEVMPkIdx";
			public const String EVMPkSubcarIdx = "fofdmEVMPkSubcarIdx";
			public const String FreqErr = "fofdmFreqErr";

			/// <summary>
			/// Has the same value as fofdmGuardInt, which SetupFFTParameters reads from Bebop's
			/// table and adds to 1.0 to get symTime.
			/// </summary>
			public const String GuardIntOut = "fofdmGuardInt";
			public const String IQGainImb = "fofdmIQGainImb";
			public const String IQOffset = "fofdmIQOffset";
			public const String IQQuadErr = "fofdmIQQuadErr";
			public const String IQTimingSkew = "fofdmIQTimingSkew";
			public const String NormFactor = "fofdmNormFactor";
			public const String PilotEVM = "fofdmPilotEVM";
			public const String PmblChanEst = "fofdmPmblChanEst";
			public const String PmblSyms = "fofdmPmblSyms";
			public const String PmblSync = "fofdmPmblSync";
			public const String PreDemodPts = "fofdmPreDemodPts";
			public const String PreDemodStart = "fofdmPreDemodStart";
			public const String SymClkErr = "fofdmSymClkErr";
			public const String SyncCorr = "fofdmSyncCorr";
			public const String CellID = "wmanOfdmaCellID";
			public const String SegNum = "wmanOfdmaSegNum";
			public const String CPEV = "fofdmCPEV";
			public const String DataBurstModFmtV = "wmanOfdmaDataBurstModFmtV";
			public const String EqChanFreqV = "fofdmEqChanFreqV";
			public const String EqImpV = "fofdmEqImpV";
			public const String ErrVectV = "fofdmErrVectV";
			public const String MeasV = "fofdmMeasV";
			public const String MeasNonEqV = "fofdmMeasNonEqV";
			public const String PmblFreqErrV = "fofdmPmblFreqErrV";
			public const String RefV = "fofdmRefV";
			public const String StatePosV = "fofdmStatePosV";
			public const String SymBV = "fofdmSymBV";
			public const String EqChanFreqDiffV = "wmanEqChanFreqDiffV";
			public const String UnusedDataLocsV = "OFDMAunusedDataLocsV";
			public const String BebopWorkCorrectly = "BebopWorkCorrectly";
			public const String DataEvmPerBurstV = "ofdmaDataEvmPerBurstV";
			public const String DataEVM = "ofdmaDataEVM";
			public const String DataEVMPk = "ofdmaDataEVMPk";
			public const String DataEVMPkIdx = "ofdmaDataEVMPkIdx";
			public const String DataEVMPkSubcarIdx = "ofdmaDataEVMPkSubcarIdx";
			public const String MeasSubchPerBurstV = "ofdmaMeasSubchPerBurstV";
			public const String UnmodEVM = "ofdmaUnmodEVM";
			public const String PmblCINR_R1 = "ofdmaPmblCINR_R1";
			public const String PmblCINR_R3 = "ofdmaPmblCINR_R3";
			public const String PmblEVM = "ofdmaPmblEVM";
			public const String PmblBoosting = "ofdmaPmblBoosting";
			public const String PmblNumErrs = "ofdmaPmblNumErrs";
			public const String TruncSearchPoints = "wmanOfdmaTruncSearchPoints";
			public const String PulseSearchFailed = "wmanOfdmaPulseSearchFailed";
			public const String NumDataBursts = "wmanOfdmaNumDataBursts";
			public const String IqEstimationPoints = "wmanOfdmaIqEstimationPoints";
			public const String PrbsMismatch = "wmanOfdmaPrbsMismatch";
			public const String PrbsSeed = "ofdmaPrbsSeed";
			public const String PrbsSeedDetected = "ofdmaPrbsSeedDetected";
			public const String NonUniquePrbsSeed = "ofdmaNonUniquePrbsSeed";
			public const String Rssi = "ofdmaRssi";
			public const String ZoneCollided = "Zone Collided";
			public const String ActiveBurstExist = "ActiveBurstExist";
			public const String CarrTypeV = "fofdmCarrTypeV";
			public const String DataBurstV = "wmanOfdmaDataBurstV";
			public const String EvmPerDataBurstV = "wmanOfdmaEvmPerDataBurstV";
			public const String DataBurstPowerInDBV = "wmanOfdmaDataBurstPowerInDBV";

			public const String PwrBurstPilotV = "ofdmaPwrBurstPilotV";
			public const String PwrBurstPilotPerScV = "ofdmaPwrBurstPilotPerScV";
			public const String PwrBurstDataV = "ofdmaPwrBurstDataV";
			public const String PwrBurstDataPerScV = "ofdmaPwrBurstDataPerScV";

			public const String DataBurstLengthV = "wmanOfdmaDataBurstLengthV";
			public const String DataBurstSymbolV = "wmanOfdmaDataBurstSymbolV";
			public const String DataBurstSubchV = "wmanOfdmaDataBurstSubchV";
			public const String DataBurstManualModFmtV = "wmanOfdmaDataBurstManualModFmtV";	// Fixed to enum mechinisim in OfdmaConstants
			public const String BurstTypeV = "ofdmaBurstTypeV";

			public const String SubchList = "SubchList";
			public const String SymList = "SymList";
			public const String BurstNumberList = "BurstNumberList";

			/// <summary>
			/// Holds the same key as wmanOfdmaSubcarrierInterval.
			/// </summary>
			public const String NumSubcarriers = "wmanOfdmaSubcarrierInterval";
			public const String ActiveBurstIndex = "ActiveBurstIndex";

			// DL/UL-MAP and FCH related
			public const String DlMapString = "ofdmaDlMapString";
			public const String UlMapString = "ofdmaUlMapString";
			public const String AutoBurstNames = "ofdmaAutoBurstNames";
			public const String UsedAutoConfigZoneDef = "ofdmaUsedAutoConfigZoneDef";
			public const String AnalyzedZoneIndex = "ofdmaAnalyzedZoneIndex";
			public const String UsedPermBase = "ofdmaUsedPermBase";
			public const String UsedPrbsId = "ofmaUsedPrbsId";
			public const String UsedPermType = "ofdmaUsedPermType";
			public const String UsedAutoPermBase = "ofdmaUsedAutoPermBase";
			public const String UsedZoneOffset = "ofdmaUsedZoneOffset";
			public const String UsedZoneLength = "ofdmaUsedZoneLength";
			public const String UsedMeasInt = "ofdmaUsedMeasInt";
			public const String UsedMeasOffset = "ofdmaUsedMeasOffset";
			public const String FchSubchGroupBitmap = "ofdmaFchSubchGroupBitmap";
			public const String FchDlMapRepType = "ofdmaFchDlMapRepType";
			public const String FchDlMapCodingType = "ofdmaFchDlMapCodingType";
			public const String FchDlMapLengthInSlots = "ofdmaFchDlMapLengthInSlots";
			public const String FchBitsV = "ofdmaFchBitsV";
			public const String FchIsValid = "ofdmaFchIsValid";
			public const String DecDlMapIsValid = "ofdmaDecDlMapIsValid";
			public const String DecDlMapIes = "ofdmaDecDlMapIes";
			public const String DecDlMapHasAppendedUlMap = "ofdmaDecDlMapHasAppendedUlMap";
			public const String DecDlMapIsCompressed = "ofdmaDecDlMapIsCompressed";
			public const String DecDlMapCrcIsValid = "ofdmaDecDlMapCrcIsValid";
			public const String DecDlMapCrc = "ofdmaDecDlMapCrc";
			public const String DecDlMapComputedCrc = "ofdmaDecDlMapComputedCrc";
			public const String DecDlMapPduBitsV = "ofdmaDecDlMapPduBitsV";
			public const String DecDlMapFrameNumber = "ofdmaDecDlMapFrameNumber";
			public const String DecDlMapFrameDuration = "ofdmaDecDlMapFrameDuration";
			public const String DecDlMapFrameDurationCode = "ofdmaDecDlMapFrameDurationCode";
			public const String DecDlMapDcdCount = "ofdmaDecDlMapDcdCount";
			public const String DecDlMapBSID_M = "ofdmaDecDlMapBSID_M";
			public const String DecDlMapBSID_L = "ofdmaDecDlMapBSID_L";
			public const String DecDlMapDlSubframeNumSyms = "ofdmaDecDlMapDlSubframeNumSyms";
			public const String DecDlMapNumIes = "ofdmaDecDlMapNumIes";
			public const String DecDlMapNumZones = "ofdmaDecDlMapNumZones";
			public const String DecDlMapZoneTypeV = "ofdmaDecDlMapZoneTypeV";
			public const String DecDlMapZoneSymOffsetV = "ofdmaDecDlMapZoneSymOffsetV";
			public const String DecDlMapZoneSymIntervalV = "ofdmaDecDlMapZoneSymIntervalV";
			public const String DecDlMapZoneUseAllScBV = "ofdmaDecDlMapZoneUseAllScBV";
			public const String DecDlMapZoneStcTypeV = "ofdmaDecDlMapZoneStcTypeV";
			public const String DecDlMapZoneStcMatrixV = "ofdmaDecDlMapZoneStcMatrixV";
			public const String DecDlMapZonePermBaseV = "ofdmaDecDlMapZonePermBaseV";
			public const String DecDlMapZonePrbsIdV = "ofdmaDecDlMapZonePrbsIdV";
			public const String DecDlMapZoneAmcTypeV = "ofdmaDecDlMapZoneAmcTypeV";
			public const String DecDlMapZoneDedicatedPilotsBV = "ofdmaDecDlMapZoneDedicatedPilotsBV";
			public const String DecDlMapNumBurstIes = "ofdmaDecDlMapNumBurstIes";
			public const String DecDlMapBurstsPerZoneV = "ofdmaDecDlMapBurstsPerZoneV";
			public const String DecDlMapBurstDiucV = "ofdmaDecDlMapBurstDiucV";
			public const String DecDlMapBurstRepCodingV = "ofdmaDecDlMapBurstRepCodingV";
			public const String DecDlMapBurstSymOffsetV = "ofdmaDecDlMapBurstSymOffsetV";
			public const String DecDlMapBurstSymIntervalV = "ofdmaDecDlMapBurstSymIntervalV";
			public const String DecDlMapBurstSubchOffsetV = "ofdmaDecDlMapBurstSubchOffsetV";
			public const String DecDlMapBurstSubchIntervalV = "ofdmaDecDlMapBurstSubchIntervalV";
			public const String DecDlMapBurstBoostingV = "ofdmaDecDlMapBurstBoostingV";
			public const String DecDlMapBurstNumCidsPerBurstV = "ofdmaDecDlMapBurstNumCidsPerBurstV";
			public const String DecDlMapBurstCidsV = "ofdmaDecDlMapBurstCidsV";
			public const String DecUlMapIsValid = "ofdmaDecUlMapIsValid";
			public const String DecUlMapIes = "ofdmaDecUlMapIes";
			public const String DecUlMapHasAppendedUlMap = "ofdmaDecUlMapHasAppendedUlMap";
			public const String DecUlMapIsCompressed = "ofdmaDecUlMapIsCompressed";
			public const String DecUlMapCrcIsValid = "ofdmaDecUlMapCrcIsValid";
			public const String DecUlMapCrc = "ofdmaDecUlMapCrc";
			public const String DecUlMapComputedCrc = "ofdmaDecUlMapComputedCrc";
			public const String DecUlMapPduBitsV = "ofdmaDecUlMapPduBitsV";
			public const String DecUlMapFrameNumber = "ofdmaDecUlMapFrameNumber";
			public const String DecUlMapFrameDuration = "ofdmaDecUlMapFrameDuration";
			public const String DecUlMapFrameDurationCode = "ofdmaDecUlMapFrameDurationCode";
			public const String DecUlMapDcdCount = "ofdmaDecUlMapDcdCount";
			public const String DecUlMapBSID_M = "ofdmaDecUlMapBSID_M";
			public const String DecUlMapBSID_L = "ofdmaDecUlMapBSID_L";
			public const String DecUlMapDlSubframeNumSyms = "ofdmaDecUlMapDlSubframeNumSyms";
			public const String DecUlMapNumIes = "ofdmaDecUlMapNumIes";
			public const String DecUlMapNumZones = "ofdmaDecUlMapNumZones";
			public const String DecUlMapZoneTypeV = "ofdmaDecUlMapZoneTypeV";
			public const String DecUlMapZoneSymOffsetV = "ofdmaDecUlMapZoneSymOffsetV";
			public const String DecUlMapZoneSymIntervalV = "ofdmaDecUlMapZoneSymIntervalV";
			public const String DecUlMapZoneUseAllScBV = "ofdmaDecUlMapZoneUseAllScBV";
			public const String DecUlMapZoneStcTypeV = "ofdmaDecUlMapZoneStcTypeV";
			public const String DecUlMapZoneStcMatrixV = "ofdmaDecUlMapZoneStcMatrixV";
			public const String DecUlMapZonePermBaseV = "ofdmaDecUlMapZonePermBaseV";
			public const String DecUlMapZonePrbsIdV = "ofdmaDecUlMapZonePrbsIdV";
			public const String DecUlMapZoneAmcTypeV = "ofdmaDecUlMapZoneAmcTypeV";
			public const String DecUlMapZoneDecicatedPilotsBV = "ofdmaDecUlMapZoneDecicatedPilotsBV";
			public const String DecUlMapZoneSlotLenV = "ofdmaDecUlMapZoneSlotLenV";
			public const String DecUlMapZoneNumRegionsV = "ofdmaDecUlMapZoneNumRegionsV";
			public const String DecUlMapZoneDisableSubchRotionBV = "ofdmaDecUlMapZoneDisableSubchRotationBV";
			public const String DecUlMapNumBurstIes = "ofdmaDecUlMapNumBurstIes";
			public const String DecUlMapBurstsPerZoneV = "ofdmaDecUlMapBurstsPerZoneV";
			public const String DecUlMapBurstUiucV = "ofdmaDecUlMapBurstUiucV";
			public const String DecUlMapBurstRepCodingV = "ofdmaDecUlMapBurstRepCodingV";
			public const String DecUlMapBurstSymOffsetV = "ofdmaDecUlMapBurstSymOffsetV";
			public const String DecUlMapBurstSymIntervalV = "ofdmaDecUlMapBurstSymIntervalV";
			public const String DecUlMapBurstSubchOffsetV = "ofdmaDecUlMapBurstSubchOffsetV";
			public const String DecUlMapBurstSubchIntervalV = "ofdmaDecUlMapBurstSubchIntervalV";
			public const String DecUlMapBurstBoostingV = "ofdmaDecUlMapBurstBoostingV";
			public const String DecUlMapBurstNumCidsPerBurstV = "ofdmaDecUlMapBurstNumCidsPerBurstV";
			public const String DecUlMapBurstCidsV = "ofdmaDecUlMapBurstCidsV";
			public const String UsedAntenna = "ofdmaUsedAntenna";
			public const String UsedAntennas = "ofdmaUsedAntennas";
			public const String UsedBurstStcModeV = "ofdmaUsedBurstStcModeV";
			public const String UsedBurstStcPatternV = "ofdmaUsedBurstStcPatternV";
			public const String DecUlMapRegionUiucV = "ofdmaDecUlMapRegionUiucV";
			public const String DecUlMapRegionSymOffsetV = "ofdmaDecUlMapRegionSymOffsetV";
			public const String DecUlMapRegionSymIntervalV = "ofdmaDecUlMapRegionSymIntervalV";
			public const String DecUlMapRegionSubchOffsetV = "ofdmaDecUlMapRegionSubchOffsetV";
			public const String DecUlMapRegionSubchIntervalV = "ofdmaDecUlMapRegionSubchIntervalV";
			public const String DecUlMapRegionNumBurstsV = "ofdmaDecUlMapRegionNumBurstsV";
			public const String DecUlMapRegionFirstBurstIndexV = "ofdmaDecUlMapRegionFirstBurstIndexV";

			/// <summary>
			/// Bebop setting keys that are coupled in ConstructCouplingRelations and exposed
			/// through EnableFastResampler and PreambleSyncLengthRatio.
			/// </summary>
			public const string EnableFastResampler = "enableFastResampler";
			public const string PreambleSyncLengthRatio = "preambleSyncLengthUseRatio";

			/// <summary>
			/// These values equal the literal keys that the BebopTestMode and BebopTestSignalFile
			/// properties use.
			/// </summary>
			public const string BebopTestMode = "Bebop Test Mode";
			public const string BebopTestSignalFile = "Bebop Test Signal File";

			// Keys shared with the acquisition handler and the OFDMA Bebop handler (same strings as theirs)
			public const String AcquisitionPoints = "AcquisitionPoints";
			public const String AcquisitionTime = "AcquisitionTime";
			public const String BebopServer = "BebopServer";
			public const String CenterFrequency = "CenterFrequency";
			public const String DataFormat = "DataFormat";
			public const String DataSourceLocation = "DataSourceLocation";
			public const String DataSourceLocationType = "DataSourceLocationType";
			public const String DataSourceSimulationType = "DataSourceSimulationType";
			public const String Definition = "Definition";
			public const String ElecAttBypass = "ElecAttBypass";
			public const String ElecAttenuation = "ElecAttenuation";
			public const String EnforceStdBw = "EnforceStdBw";
			public const String IFBW = "IFBW";
			public const String IFGain = "IFGain";
			public const String MechAttenuation = "MechAttenuation";
			public const String PreAmpMode = "PreAmpMode";
			public const String RFGain = "RFGain";
			public const String SampleTime = "SampleTime";
			public const String StatusBits = "StatusBits";
			/// <summary>
			/// SetupFFTParameters reads this key from Bebop's table as the region offset in
			/// symbols.
			/// </summary>
			public const String TotalSymbolOffset = "TotalSymbolOffset";
			/// <summary>
			/// Unlike most keys here, this one contains spaces. It is coupled from this MAC to
			/// Bebop and read in SetupFFTParameters for the uplink search shift.
			/// </summary>
			public const String WMANOFDMAFrameLength = "WMANOFDMA Frame Length";
			public const String fofdmDataModFmt = "fofdmDataModFmt";
			public const String fofdmDataModSel = "fofdmDataModSel";
			public const String fofdmEqSmoothingAlpha = "fofdmEqSmoothingAlpha";
			public const String fofdmEqTraining = "fofdmEqTraining";
			public const String fofdmGuardInt = "fofdmGuardInt";
			public const String fofdmMeasInt = "fofdmMeasInt";
			public const String fofdmMeasOffset = "fofdmMeasOffset";
			public const String fofdmMirrorFreq = "fofdmMirrorFreq";
			public const String fofdmSmpFreq = "fofdmSmpFreq";
			public const String fofdmSubcarSel = "fofdmSubcarSel";
			public const String fofdmSymTimeAdj = "fofdmSymTimeAdj";
			public const String fofdmTrkAmp = "fofdmTrkAmp";
			public const String fofdmTrkPhase = "fofdmTrkPhase";
			public const String fofdmTrkTiming = "fofdmTrkTiming";
			public const String fofdmUseEqSmoothing = "fofdmUseEqSmoothing";
			public const String fofdmUseMcFilt = "fofdmUseMcFilt";
			public const String ofdmaCompensateIqMismatch = "ofdmaCompensateIqMismatch";
			public const String ofdmaInputChanIndex = "ofdmaInputChanIndex";
			public const String ofdmaInputChannels = "ofdmaInputChannels";
			public const String ofdmaManualDcdBurstProfiles = "ofdmaManualDcdBurstProfiles";
			public const String ofdmaManualUcdBurstProfiles = "ofdmaManualUcdBurstProfiles";
			public const String ofdmaMimoShowAllPaths = "ofdmaMimoShowAllPaths";
			public const String ofdmaStcDataEqAllow = "ofdmaStcDataEqAllow";
			public const String ofdmaStcStreamIndex = "ofdmaStcStreamIndex";
			public const String ofdmaUseMatrixDemod = "ofdmaUseMatrixDemod";
			public const String ofdmaUseZoneAntennaIndex = "ofdmaUseZoneAntennaIndex";
			public const String ofdmaUseZoneBoosting = "ofdmaUseZoneBoosting";
			public const String ofdmaZoneAntennaIndex = "ofdmaZoneAntennaIndex";
			public const String ofdmaZoneDedicatedPilots = "ofdmaZoneDedicatedPilots";
			public const String wmanBW = "wmanBW";
			public const String wmanBWRatio = "wmanBWRatio";
			public const String wmanDataMod256QAM = "wmanDataMod256QAM";
			public const String wmanOfdmaDataBurstUseBoosting = "wmanOfdmaDataBurstUseBoosting";
			public const String wmanOfdmaEVMAllSubchan = "wmanOfdmaEVMAllSubchan";
			public const String wmanOfdmaFFTLength = "wmanOfdmaFFTLength";
			public const String wmanOfdmaFrameNumber = "wmanOfdmaFrameNumber";
			public const String wmanOfdmaLinkType = "wmanOfdmaLinkType";
			public const String wmanOfdmaPmblAuto = "wmanOfdmaPmblAuto";
			public const String wmanOfdmaPmblIndx = "wmanOfdmaPmblIndx";
			public const String wmanOfdmaPulsSearchEnabled = "wmanOfdmaPulsSearchEnabled";
			public const String wmanOfdmaSubCarGroupBitMask = "wmanOfdmaSubCarGroupBitMask";
			public const String wmanOfdmaSubcarIndx = "wmanOfdmaSubcarIndx";
			public const String wmanOfdmaSubcarrierInterval = "wmanOfdmaSubcarrierInterval";
			public const String wmanOfdmaSyncSearchLengthInSamples = "wmanOfdmaSyncSearchLengthInSamples";
			public const String wmanOfdmaSyncSearchOffsetInSamples = "wmanOfdmaSyncSearchOffsetInSamples";
			public const String wmanOfdmaTruncSearchPoints = "wmanOfdmaTruncSearchPoints";
			public const String wmanOfdmaUseBlindSync = "wmanOfdmaUseBlindSync";
			public const String wmanOfdmaUseDataBurstAnalysis = "wmanOfdmaUseDataBurstAnalysis";
			public const String wmanOfdmaUsePreFreqEstimator = "wmanOfdmaUsePreFreqEstimator";
			public const String wmanOfdmaZoneCellID = "wmanOfdmaZoneCellID";
			public const String wmanStd = "wmanStd";
		}
		#endregion
	}
}
