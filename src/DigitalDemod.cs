/*
 * Runs a digital demodulation measurement on captured IQ samples. It keeps a table of named
 * settings and results, couples most of them into a separate demodulation handler (_bebop) and its
 * results back, and exposes each entry as a typed property. Initialize must run after the table is
 * built and before any setup, because ConstructRelations reads the handler's table. Setup
 * configures the acquisition, asks the handler for its settling needs, widens the trigger delay
 * and acquisition time, then configures the acquisition again. ExecuteTask either takes the base
 * acquisition path, whose override ExecutePostAcqProcess copies the acquired IQ into a shared
 * float segment, or copies a client-supplied CaptureBuffer into that segment; both paths then
 * start the handler. When the handler reports completion, an optional decode engine runs, a
 * burst-not-found status may be added, and Completed is raised.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Keysight.NativeMemory.Arrays;
using Agilent.SA.MAC;
using Agilent.Common;
using Agilent.SA.SystemInternal;
using Agilent.SA.Types;
using Agilent.SA.Types.SpectrumAnalyzer;
using Agilent.SA.Types.StatusBits;
using Agilent.SA.Types.MultiDimensionTrace;
using Agilent.SA.Types.InstIQ;
using Agilent.Physics;
using Agilent.SA.MAC.CaptureBufferEnums;

namespace Agilent.SA.MAC
{
	using NameStrings = DigitalDemodCommon.NameStrings;

	/// <summary>
	/// Members used here but not declared here, such as m_Variables, m_IQAcqHandler, m_Thread,
	/// m_Enabled, m_Aborted, TriggerDelay and AcquisitionTime, come from the MacIQMeasBase base
	/// class.
	/// </summary>
	[MacEngineAttribute("DigitalDemod Measurement Class", "Measurement")]
	
	public class DigitalDemod : MacIQMeasBase
	{
		/// <summary>
		/// Shared by the Enabled setter, Setup and Execute, so resource preparation or release
		/// cannot interleave with setup or with signalling a run.
		/// </summary>
		private object _lock = new Object();
		
		/// <summary>
		/// The members are ordered by severity, and SetSettingsValidityStatus relies on that
		/// numeric order (Valid = 0, InsufficientMemory = 1) to decide whether a new status may
		/// replace the current one.
		/// </summary>
		public enum SettingsValidity
		{
			Valid = 0, InsufficientMemory,
		}
		
		/// <summary>
		/// One empty Hashtable instance serves both as the initial IQAcquisitionTable value and as
		/// the StatusBits value written before a capture-buffer run.
		/// </summary>
		private Hashtable _emptyTable =  new Hashtable();
        /// <summary>
        /// Counts complex points, and each point takes two floats in _iqRawDataV, so the full
        /// allocation is 4,000,000 × 2 = 8,000,000 floats. GetPhysicsResults rejects any
        /// acquisition longer than this, and SaveAcquistionDataAndStatus truncates to it.
        /// </summary>
        public const int MaxAcqPoints = 4000000;
		/// <summary>
		/// Size in floats of the _decodeBitsV segment allocated in PrepareResources.
		/// </summary>
		private const int MaxNumberOfDecodeBits = 800000;

		/// <summary>
		/// Working IQ buffer. PrepareResources allocates it at full capacity and hands the same
		/// segment object to the IqRawDataV variable and to _bebop.Data; each run then resizes it
		/// to the number of floats actually copied.
		/// </summary>
		private ArraySegmentEx<float> _iqRawDataV = new ArraySegmentEx<float>();
		
		private ArraySegmentEx<float> _demodBurstBitsV = new ArraySegmentEx<float>();

		/// <summary>
		/// Allocated in PrepareResources and published as the DecodeBitsBV variable, so readers of
		/// DecodeBitsV get this segment.
		/// </summary>
		private ArraySegmentEx<float> _decodeBitsV = new ArraySegmentEx<float>();
		
		/// <summary>
		/// Set in SetupBebopHandler from the handler's settling length in symbols divided by
		/// SymbolRate, in seconds; half of it is moved ahead of the trigger.
		/// </summary>
		public double HwSettlingTime { get; private set; }
		/// <summary>
		/// Settling length reported by the handler in samples, copied as-is during
		/// SetupBebopHandler.
		/// </summary>
		public int HwSettlingTimeInPoint { get; private set; }
		/// <summary>
		/// Settling length reported by the handler in symbols, copied as-is during
		/// SetupBebopHandler.
		/// </summary>
		public int HwSettlingTimeInSymbol { get; private set; }

		/// <summary>
		/// Shortest record the handler accepts, in samples; SetupBebopHandler converts it to
		/// seconds with the sample interval and raises AcquisitionTime to at least that value.
		/// </summary>
		public int HwMinimumRecordLengthInSamples  { get; private set; }

		/// <summary>
		/// Passed to the handler constructor only when the handler is first created in
		/// CreateAndInitBebopHandler; the shown code does not pass later values to the existing
		/// handler.
		/// </summary>
		public int MaxNumberOfSymbols;

	    /// <summary>
	    /// Created once in CreateAndInitBebopHandler. It receives coupled settings, the IQ segment
	    /// and the sampling frequency, and it reports back through its Completed and Aborted
	    /// events.
	    /// </summary>
	    private DigitalDemodBebopHandler _bebop;
        /// <summary>
        /// Created on the first decoding run from DecodingProfile and reused by later runs until
        /// Dispose releases it.
        /// </summary>
        private DecodeEngineBase _decodeEngine;
		/// <summary>
		/// Makes Dispose idempotent; a second call returns before touching the handler or the base
		/// class.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// The delegates are stored so Dispose can unsubscribe the exact instances that
		/// CreateAndInitBebopHandler added.
		/// </summary>
		private EventHandler _bebopCompletedEventHandler;
		private EventHandler _bebopAbortedEventHandler;

		/// <summary>
		/// Reset to Valid at the start of SetupTask and raised to InsufficientMemory when an
		/// acquisition returns more than MaxAcqPoints points.
		/// </summary>
		public SettingsValidity SettingsValidityStatus;
		
		/// <summary>
		/// Only lets the status rise in severity, except that Valid always resets it. For example,
		/// with the current status Valid, passing InsufficientMemory sets it (0 &lt; 1); with the
		/// current status InsufficientMemory, passing InsufficientMemory keeps it; passing Valid
		/// clears it.
		/// </summary>
		private void SetSettingsValidityStatus(SettingsValidity validity)
		{
			if(this.SettingsValidityStatus < validity || validity == SettingsValidity.Valid)
				this.SettingsValidityStatus  = validity;
		}
		/// <summary>
		/// Only traces; the variable table and the handler are built later by ConstructVariables
		/// and Initialize.
		/// </summary>
		public DigitalDemod()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor", "DigitalDemod");
		}

		/// <summary>
		/// Tears down in this order: unsubscribe from the handler, disable it, dispose it, dispose
		/// the decode engine, drop both references, then let the base class dispose and mark the
		/// object as disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				if (_bebop != null)
				{
					// Unsubscribing before Dispose keeps a late Completed or Aborted from the
					// handler from reaching OnBebopDone or OnBebopAborted on an object that is
					// being torn down.
					_bebop.Completed -= _bebopCompletedEventHandler;
					_bebop.Aborted -= _bebopAbortedEventHandler;
					// Disabled before disposal so the handler stops taking part in runs while it
					// is being released.
					_bebop.Enabled = false;
					_bebop.Dispose();
				}
				if (_decodeEngine != null)
				{
					_decodeEngine.Dispose();
				}
			}

			// The references are cleared even when disposing is false, so later code sees null
			// instead of a released handler or engine.
			_bebop = null;
			_decodeEngine = null;

			base.Dispose(disposing);
			// Set only after base.Dispose returns, so an exception there leaves the object
			// eligible for another Dispose attempt.
			_disposed = true;
		}

		/// <summary>
		/// Constructs the variables.
		/// </summary>
		protected override void ConstructVariables()
		{
			// Clearing first lets the table be rebuilt from scratch: the base entries are added
			// next, then every entry below.
			m_Variables.Clear();

			base.ConstructVariables();

			// Placeholder values for array-typed entries. The float array has one element, and the
			// float segment is a one-element segment taken from a local ArrayManager. Every result
			// vector below starts out as this same segment instance until the handler coupling or
			// PrepareResources replaces it.
			float[] initArrayF = new float[1];
			double[] initArraySegD = new double[1];
			bool[] initArraySegBool = new Boolean[1];
			ArraySegmentEx<float> initArraySegF = new ArraySegmentEx<float>();
			ArrayManager<float>  am = new ArrayManager<float>(initArrayF);
			am.AllocSegment(initArraySegF, initArrayF.Length);
			
			// The boxed type of each default matters: the properties unbox with exact casts, so an
			// entry stored as float must be read as float. For example, SymbolRate is 1e6f and is
			// read as (float); unboxing a boxed double to float would throw InvalidCastException.
			m_Variables.Add(NameStrings.FlexModulationFormat, "QPSK");
			m_Variables.Add(NameStrings.StandardSetup, "NONSTANDARD");
			m_Variables.Add(NameStrings.SymbolRate, 1e6f);
			m_Variables.Add(NameStrings.AntiAliasingFilteringFlag, false);
			m_Variables.Add(NameStrings.IfFilterBandwidth, 1e6f);
			m_Variables.Add(NameStrings.IfFilteringFlag, false);
			// SamplesPerSymbol and ResultLengthInSymbol start at 1 and reach the handler through
			// ConstructRelations.
			m_Variables.Add(NameStrings.SamplesPerSymbol, 1);
			m_Variables.Add(NameStrings.ResultLengthInSymbol, 1);
			m_Variables.Add(NameStrings.MeasFilterType, "NONFILTER");
			m_Variables.Add(NameStrings.RefFilterType,  "NONFILTER");
			m_Variables.Add(NameStrings.Alpha,  0.22f);
			m_Variables.Add(NameStrings.SpectralInversionFlag, false);
			// The IQ constellation computation starts switched on.
			m_Variables.Add(NameStrings.IQConstellationComputeFlag, true); // Yes
			
			// The entries from here to SettlingLengthInSymbol are a mix of settings sent to the
			// handler and flags kept only in this table; only the names listed in
			// ConstructRelations are coupled.
			m_Variables.Add(NameStrings.T0OnlyComputeFlag, false);
			m_Variables.Add(NameStrings.SyncMode, 0);
			m_Variables.Add(NameStrings.AutoSync, true);
			m_Variables.Add(NameStrings.BDifferential, false);
			m_Variables.Add(NameStrings.BurstAlignGSMHalfBitOffsetFlag, false);
			// Stored as a float because the BurstSearchThreshold property unboxes it with a float
			// cast.
			m_Variables.Add(NameStrings.BurstSearchThreshold,	-15f);			
			m_Variables.Add(NameStrings.CarrierMode, 0);
			m_Variables.Add(NameStrings.CodeWordLength, 1);
			m_Variables.Add(NameStrings.CompensateDroop, false);
			m_Variables.Add(NameStrings.CompensateIQOffset, true);
			m_Variables.Add(NameStrings.DemodBitsComputeFlag, true);
			m_Variables.Add(NameStrings.DerivedSpecFlag, false);
			m_Variables.Add(NameStrings.DerotateIqConstellation, false);
			m_Variables.Add(NameStrings.DoSpectrumCalculation, false);

			// Equalizer defaults: off, no reset or hold, 11 symbols long, adaptation constant 0.1.
			// All five are coupled into the handler.
			m_Variables.Add(NameStrings.EqualizerOn, false);
			m_Variables.Add(NameStrings.EqualizerReset, false);
			m_Variables.Add(NameStrings.EqualizerHold, false);
			m_Variables.Add(NameStrings.EqualizerLengthInSymbol,  11);
			m_Variables.Add(NameStrings.EqualizerAdaptationConstant,  0.1f);

			m_Variables.Add(NameStrings.ErrorVectorSpectrumWindow, "HANNING");
			m_Variables.Add(NameStrings.EvmRefPowerAsRMS, true); 
			m_Variables.Add(NameStrings.LowSNREnhancementOn, false); 
			m_Variables.Add(NameStrings.GatedAnalysisFlag, false);
			m_Variables.Add(NameStrings.IqVectorRatio, 1f);
			// Stored as a double (0.0) because IqRotationInRadians unboxes it as a double.
			m_Variables.Add(NameStrings.MAryModemPhaseOffset, 0.0);
			// Burst length limits, in symbols, coupled into the handler: bursts between 10 and
			// 100000 symbols by default.
			m_Variables.Add(NameStrings.MaxBurstLengthSymbols, 100000);
			m_Variables.Add(NameStrings.MinBurstLengthSymbols, 10);
			m_Variables.Add(NameStrings.MultiCarrierTolerantFilterOnFlag, false);
			m_Variables.Add(NameStrings.PreFrequencyEstimationFlag, false);
			m_Variables.Add(NameStrings.PreFrequencyEstimationMaxFreq, 0.0f); //the pre-estimation range in Hz
			m_Variables.Add(NameStrings.PreTriggerPoints, 0);
			m_Variables.Add(NameStrings.SyncSearchSymbolOffset, 0);
			// Stored as a double because ClockAdjustInSymbol unboxes it as a double.
			m_Variables.Add(NameStrings.SyncTimingAdjust, 0.0);
			m_Variables.Add(NameStrings.TimeSlotNo, 0);
			m_Variables.Add(NameStrings.TimeSlotOnFlag, false);
			m_Variables.Add(NameStrings.TimeSlotType, 0);
			m_Variables.Add(NameStrings.ClockErrorEstimationFlag, true);	//Whether we need to estimate the factoer or not
			m_Variables.Add(NameStrings.ClockErrorCompensationFlag, false);
			m_Variables.Add(NameStrings.SkipEvmCalculation, false);
			// Both user-defined filter entries start out holding the same one-element float array.
			m_Variables.Add(NameStrings.UdMeasFilterV, initArrayF);
			m_Variables.Add(NameStrings.UdRefFilterV, initArrayF);
			m_Variables.Add(NameStrings.UseDefaultGrayCodeWords, false);
			m_Variables.Add(NameStrings.CoupleSPStoGainImbQuadSkew, false);
			m_Variables.Add(NameStrings.UseClientCodeWords, false);
			m_Variables.Add(NameStrings.LeastSignificantBitFirst, false);
			// The code word and sync word bit vectors start out as the same one-element bool
			// array.
			m_Variables.Add(NameStrings.StateCodeWordBitV, initArraySegBool);
			m_Variables.Add(NameStrings.SyncWordBitV, initArraySegBool);
			m_Variables.Add(NameStrings.UseClientFMFreqDevFlag, false);
			m_Variables.Add(NameStrings.ClientFMFreqDev, 0.0);

			m_Variables.Add(NameStrings.CustomAPSKRelRingMagnitudesV, initArrayF);
			m_Variables.Add(NameStrings.CustomAPSKinitialPhasePerRingV, initArrayF);
			m_Variables.Add(NameStrings.CustomAPSKnumStatesPerRingV, initArrayF);
			// Stored as an int 0 while the three per-ring arrays above hold the one-element float
			// placeholder.
			m_Variables.Add(NameStrings.CustomAPSKnumRings, 0); 
			m_Variables.Add(NameStrings.OutputFMVectors, false);
			m_Variables.Add(NameStrings.CPM_autoDetect_H_Indices, false);
			m_Variables.Add(NameStrings.CPM_H_Indices, 0); 
			m_Variables.Add(NameStrings.ASKEncoding, "NONE");
			m_Variables.Add(NameStrings.RefModulationDepth, 100.0f); 
			m_Variables.Add(NameStrings.DecodingProfile, "NONE");
			m_Variables.Add(NameStrings.DecodingState, false);
			m_Variables.Add(NameStrings.RadioStandard, "NONE");
			m_Variables.Add(NameStrings.SpreadCode, "NONE");
            m_Variables.Add(NameStrings.DataRate, "NONE");
			m_Variables.Add(NameStrings.EnableBurstDemodBits, false);
			m_Variables.Add(NameStrings.CaptureSuccess, false);
			// These capture details hold -999 until SaveAcquistionDataAndStatus or
			// SaveCaptureResults writes measured values; the points entry is an int so that
			// ActualAcquisitedPoints can unbox it as an int.
			m_Variables.Add(NameStrings.Actual_IFBW, -999.0);
			m_Variables.Add(NameStrings.Actual_SamplingFrequency, -999.0);
			m_Variables.Add(NameStrings.Actual_SampleInterval, -999.0);
			m_Variables.Add(NameStrings.Actual_AcquisitionTime, -999.0);
			m_Variables.Add(NameStrings.Actual_AcquisitionPoints, -999);

			// Result entries from here on are written by the handler through the reverse couplings
			// in ConstructRelations, or by this class during a run.
			m_Variables.Add(NameStrings.IsDecodePacketFailed, false);
			m_Variables.Add(NameStrings.BurstFound, false);
			m_Variables.Add(NameStrings.SyncWordFound, false);
			m_Variables.Add(NameStrings.BurstStartIndex, 0);
			m_Variables.Add(NameStrings.BurstEndIndex, 0);
			m_Variables.Add(NameStrings.EvmCalcStartIndex, 0);
			m_Variables.Add(NameStrings.EvmCalcEndIndex, 0);
			// Coupled back from the handler, so the value read after a run is the handler's.
			m_Variables.Add(NameStrings.InsufficientInputData, false);			
			m_Variables.Add(NameStrings.SettlingLengthInSymbol, 0);
			m_Variables.Add(NameStrings.SymbolNormalizationV, initArraySegF);
			m_Variables.Add(NameStrings.ModulationSymbolMapV, initArraySegF);
			m_Variables.Add(NameStrings.ActualResultLengthInSymbol, 0);
			m_Variables.Add(NameStrings.SymbolDecisionPointV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolCompensatedMeasuredV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolReferenceV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolMagnitudeErrorV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolPhaseErrorV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolEVMV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolNormalizedMeasV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolNormalizedRefV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolErrorV, initArraySegF);
            m_Variables.Add(NameStrings.EqualizerV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelFrequencyResponseV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelResponseV, initArraySegF);
			m_Variables.Add(NameStrings.InstSpectrumV,	initArraySegF);
			m_Variables.Add(NameStrings.InstSpectrumRBW, 0.0f);
			m_Variables.Add(NameStrings.InstSpectrumENBW, 0.0f);
			m_Variables.Add(NameStrings.MeasuredSpectrumV, initArraySegF);
			m_Variables.Add(NameStrings.NormalizedMeasuredSpectrumV, initArraySegF);
			m_Variables.Add(NameStrings.ReferenceSpectrumV, initArraySegF);
			m_Variables.Add(NameStrings.NormalizedReferenceSpectrumV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolErrorVectorSpectrumV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolNormalizedErrorVectorSpectrumV, initArraySegF);
			// Stored as a double, while SymbolEvmSpectrumRbw reads it through Convert.ToSingle,
			// which accepts any numeric boxed type.
			m_Variables.Add(NameStrings.SymbolErrorVectorSpectrumRBW, 0.0);
			m_Variables.Add(NameStrings.DemodBitsBV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolRmsEVM, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakEVM, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakEVMIndex, 0);
			m_Variables.Add(NameStrings.SymbolRmsMagnitudeError, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakMagnitudeError, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakMagErrorIndex, 0);
			m_Variables.Add(NameStrings.SymbolRmsPhaseError, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakPhaseError, 0.0);
			m_Variables.Add(NameStrings.SymbolPeakPhaseErrorIndex, 0);
			m_Variables.Add(NameStrings.SymbolRmsFrequencyError, 0.0);
			m_Variables.Add(NameStrings.SymbolQuadError, 0.0);
			m_Variables.Add(NameStrings.SymbolDroopRate, 0.0);
			m_Variables.Add(NameStrings.SymbolSNR, 0.0);
			m_Variables.Add(NameStrings.SymbolRho, 0.0);
			m_Variables.Add(NameStrings.SymbolIQOffset, 0.0);
			m_Variables.Add(NameStrings.SymbolGainImbalance, 0.0);
			// Stored as a double; ClockErrorInHz reads it through Convert.ToSingle rather than a
			// float unbox.
			m_Variables.Add(NameStrings.ClkErrorInHz, 0.0);
			m_Variables.Add(NameStrings.ClkDrift, 0.0);
			m_Variables.Add(NameStrings.PreFrequencyEstimation, 0.0f);
			m_Variables.Add(NameStrings.SymbolOffsetDecisionPointV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolOffsetMagnitudeErrorV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolOffsetPhaseErrorV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolOffsetEVMV, initArraySegF);
			m_Variables.Add(NameStrings.SymbolOffsetRmsEVM, 0.0);
			m_Variables.Add(NameStrings.SymbolOffsetPeakEVM, 0.0);
			m_Variables.Add(NameStrings.SymbolOffsetPeakEVMIndex, 0);
			m_Variables.Add(NameStrings.CarrierFrequencyOffset, 0.0f);
			m_Variables.Add(NameStrings.FrequencyDeviation, 0.0f);
			m_Variables.Add(NameStrings.FskAveragedEnvelope, 0.0f);
			m_Variables.Add(NameStrings.FskZeroCrossErrorRms, 0.0f);
			m_Variables.Add(NameStrings.FskZeroCrossErrorPeak, 0.0f);
			m_Variables.Add(NameStrings.FskDevOffsetRms, 0.0f);
			m_Variables.Add(NameStrings.FskDevOffsetPeak, 0.0f);
			m_Variables.Add(NameStrings.Res_CPM_H_Indices, 0);
			m_Variables.Add(NameStrings.NinetyFifthPercentileEVM, 0.0);
			m_Variables.Add(NameStrings.EstimatedCarrierAmplitude, 0.0f);
			m_Variables.Add(NameStrings.ModulationDepth, 0.0f);
			m_Variables.Add(NameStrings.PilotLevel, 0.0f);

			// The placeholder is replaced by _iqRawDataV in PrepareResources.
			m_Variables.Add(NameStrings.IqRawDataV, initArraySegF);
			m_Variables.Add(NameStrings.BurstDemodBitsBV, initArraySegF);
			// The placeholder is replaced by _decodeBitsV in PrepareResources.
			m_Variables.Add(NameStrings.DecodeBitsBV, initArraySegF);


			// DigitalDemod Input/Output
			m_Variables.Add("BebopServer", null);
#pragma warning disable 612,618
			// 612 and 618 are the compiler's obsolete-member warnings, which DataSourceType
			// triggers. With Inputs selected, ExecuteTask acquires from the inputs; any other
			// value makes it use CaptureBuffer.
			m_Variables.Add("DataSource", DataSourceType.Inputs);
#pragma warning restore 612,618
			// The IQAcquisitionTable getter overwrites this initial value with the acquisition
			// handler's table on every read.
			m_Variables.Add("IQAcquisitionTable", _emptyTable);
		}

		/// <summary>
		/// The order matters: the base initialization runs first, then the handler is created and
		/// subscribed, and only then can ConstructRelations couple the two tables, since it reads
		/// _bebop.Variables.
		/// </summary>
		public override void Initialize(IMac handler)
		{
			base.Initialize(handler);
			CreateAndInitBebopHandler(handler);
			ConstructRelations();
		}

		/// <summary>
		/// Builds the handler on the first call only, passing the current BebopServer and
		/// MaxNumberOfSymbols, so BebopServer must already be set. Each call then initializes the
		/// handler and subscribes fresh Completed and Aborted delegates.
		/// </summary>
		private void CreateAndInitBebopHandler(IMac handler)
		{
			if(_bebop == null) _bebop = new DigitalDemodBebopHandler(BebopServer, MaxNumberOfSymbols);
			//add observer
			_bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

			_bebop.Initialize(handler);
            // The created delegates are kept in fields so that Dispose can remove the same
            // instances later.
            _bebopCompletedEventHandler = EventHandlerFactory.Create(OnBebopDone, true);
			_bebop.Completed += _bebopCompletedEventHandler;
			_bebopAbortedEventHandler = EventHandlerFactory.Create(OnBebopAborted, true);
			_bebop.Aborted += _bebopAbortedEventHandler;
		}

		/// <summary>
		/// Links this object's variable table to the handler's table by name. Settings pass with
		/// this object's table as the first argument, and results pass with the handler's table
		/// first, so a new name must be added to the group that matches its direction. Names that
		/// are not listed, such as AutoSync or TimeSlotNo, stay local to this table.
		/// </summary>
		private void ConstructRelations()
		{
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.IfFilteringFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.IfFilterBandwidth);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.AntiAliasingFilteringFlag);

			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.BurstSearchThreshold);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.MinBurstLengthSymbols);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.MaxBurstLengthSymbols);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.Alpha);			// Rx Filter paramter
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CodeWordLength);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.FlexModulationFormat);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.MeasFilterType);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.RefFilterType);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.ResultLengthInSymbol);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SamplesPerSymbol);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.StandardSetup);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SymbolRate);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SyncMode);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EqualizerOn);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EqualizerReset);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EqualizerHold);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EqualizerLengthInSymbol);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EqualizerAdaptationConstant);

			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EvmRefPowerAsRMS);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SpectralInversionFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SyncTimingAdjust);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.MAryModemPhaseOffset);		// Carrier phase offset, rotation angle in radians
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.IqVectorRatio);			// RHO factor to rotate i,q vectors.
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.ClockErrorEstimationFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.ClockErrorCompensationFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.LowSNREnhancementOn);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SkipEvmCalculation);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.DoSpectrumCalculation);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.ErrorVectorSpectrumWindow);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.PreFrequencyEstimationFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.PreFrequencyEstimationMaxFreq);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.UdMeasFilterV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.UdRefFilterV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.UseClientCodeWords);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.LeastSignificantBitFirst);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.StateCodeWordBitV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SyncSearchSymbolOffset);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.SyncWordBitV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CoupleSPStoGainImbQuadSkew);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.EnableBurstDemodBits);

			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.UseClientFMFreqDevFlag);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.ClientFMFreqDev);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CompensateIQOffset);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CompensateDroop);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.UseDefaultGrayCodeWords);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CustomAPSKRelRingMagnitudesV); 
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CustomAPSKinitialPhasePerRingV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.CustomAPSKnumStatesPerRingV);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables,NameStrings.CustomAPSKnumRings);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables, NameStrings.OutputFMVectors);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables,NameStrings.CPM_autoDetect_H_Indices);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables,NameStrings.CPM_H_Indices);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables,NameStrings.ASKEncoding);
			Utilities.CoupleVariables(m_Variables, _bebop.Variables,NameStrings.RefModulationDepth);

			// Result group: the handler's table comes first here, so values the handler produces
			// show up in m_Variables and in the read-only result properties.
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ActualResultLengthInSymbol);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SettlingLengthInSymbol);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.InsufficientInputData); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.BurstFound); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.BurstStartIndex); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.BurstEndIndex); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.EvmCalcStartIndex); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.EvmCalcEndIndex); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SyncWordFound); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolNormalizationV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ModulationSymbolMapV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolDecisionPointV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolMagnitudeErrorV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPhaseErrorV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolEVMV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolCompensatedMeasuredV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolReferenceV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolNormalizedMeasV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolNormalizedRefV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolErrorV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.EqualizerV); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ChannelFrequencyResponseV); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ChannelResponseV); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.InstSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.InstSpectrumRBW); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.InstSpectrumENBW); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.MeasuredSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.NormalizedMeasuredSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ReferenceSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.NormalizedReferenceSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolErrorVectorSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolNormalizedErrorVectorSpectrumV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolErrorVectorSpectrumRBW); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.DemodBitsBV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.BurstDemodBitsBV); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolRmsEVM); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakEVM); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakEVMIndex); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolRmsMagnitudeError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakMagnitudeError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakMagErrorIndex); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolRmsPhaseError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakPhaseError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolPeakPhaseErrorIndex); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolRmsFrequencyError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolIQOffset); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolQuadError); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolGainImbalance); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolSNR); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolRho); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolDroopRate);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ClkErrorInHz); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ClkDrift); 
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.PreFrequencyEstimation); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetDecisionPointV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetEVMV); 	
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetMagnitudeErrorV);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetPhaseErrorV);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetRmsEVM);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetPeakEVM);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.SymbolOffsetPeakEVMIndex);

			// FSK measurement results from Bebop
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.CarrierFrequencyOffset);
			// The FSK, CPM index, percentile EVM, carrier amplitude, modulation depth and pilot
			// level results are coupled the same way as the symbol results above.
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FrequencyDeviation);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FskAveragedEnvelope);			
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FskZeroCrossErrorRms);			
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FskZeroCrossErrorPeak);			
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FskDevOffsetRms);			
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.FskDevOffsetPeak);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.Res_CPM_H_Indices);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.NinetyFifthPercentileEVM);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.EstimatedCarrierAmplitude);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.ModulationDepth);
			Utilities.CoupleVariables(_bebop.Variables, m_Variables, NameStrings.PilotLevel);
		}

		#region SA Variables

		/// <summary>
		/// Selects the run path in ExecuteTask: Inputs acquires through the base class, and any
		/// other value processes CaptureBuffer instead.
		/// </summary>
		[Category("DigitalDemod Input/Output")]
		public Agilent.SA.MAC.CaptureBufferEnums.DataSourceType DataSource
		{
		    get { return (Agilent.SA.MAC.CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
			set { m_Variables["DataSource"].Value = value; }
		}


		/// <summary>
		/// Each read copies the acquisition handler's current variable table into the
		/// IQAcquisitionTable entry before returning it, so the getter has a side effect and always
		/// reflects m_IQAcqHandler.
		/// </summary>
		[Category("DigitalDemod Input/Output")]
		public Hashtable IQAcquisitionTable {
			get 
			{   
				m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
				return (Hashtable)m_Variables["IQAcquisitionTable"].Value; 
			}
		}

		/// <summary>
		/// A plain property outside the variable table. Its floats are copied into _iqRawDataV one
		/// to one, so its Length is the number of floats (two per IQ point), not the number of
		/// points.
		/// </summary>
		[Category("DigitalDemod Input/Output")]
		public Keysight.NativeMemory.Arrays.SingleArray CaptureBuffer { get; set; }

	    /// <summary>
	    /// Handed to the handler constructor in CreateAndInitBebopHandler, so setting it after the
	    /// first Initialize does not reach the existing handler.
	    /// </summary>
	    [Category("DigitalDemod BebopServer")]
		public IBebopServer BebopServer
		{
			get { return (IBebopServer)m_Variables["BebopServer"].Value; }
			set { m_Variables["BebopServer"].Value = value; }
		}

		#endregion

		#region Bebop Parameters
		
		/// <summary>
		/// The parameter properties below are thin wrappers over m_Variables entries; each cast
		/// must match the boxed type stored for that name, or the getter throws
		/// InvalidCastException.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public bool IsAntiAliasingFilterOn
		{
			get { return (bool) m_Variables[NameStrings.AntiAliasingFilteringFlag].Value; }
			set { m_Variables[NameStrings.AntiAliasingFilteringFlag].Value = value; }
		}
		
		[Category("DigitalDemod Parameters")]
		public float Alpha
		{
			get { return (float) m_Variables[NameStrings.Alpha].Value; }
			set { m_Variables[NameStrings.Alpha].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public string ASKEncoding
		{
			get { return (string) m_Variables[NameStrings.ASKEncoding].Value; }
			set { m_Variables[NameStrings.ASKEncoding].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool AutoSync
		{
			get { return (bool) m_Variables[NameStrings.AutoSync].Value; }
			set { m_Variables[NameStrings.AutoSync].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsDifferential
		{
			get { return (bool) m_Variables[NameStrings.BDifferential].Value; }
			set { m_Variables[NameStrings.BDifferential].Value = value; }
		}

		/// <summary>
		/// Coupled into the handler, together with MinBurstLengthSymbols and MaxBurstLengthSymbols.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public float BurstSearchThreshold
		{
			get { return (float) m_Variables[NameStrings.BurstSearchThreshold].Value; }
			set { m_Variables[NameStrings.BurstSearchThreshold].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public double BurstThresholdInDB
		{
			get { return (double) m_Variables[NameStrings.BurstThresholdInDB].Value; }
			set { m_Variables[NameStrings.BurstThresholdInDB].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int CarrierMode
		{
			get { return (int) m_Variables[NameStrings.CarrierMode].Value; }
			set { m_Variables[NameStrings.CarrierMode].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool ClockErrorCompensationFlag
		{
			get { return (bool) m_Variables[NameStrings.ClockErrorCompensationFlag].Value; }
			set { m_Variables[NameStrings.ClockErrorCompensationFlag].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public bool ClockErrorEstimationFlag
		{
			get { return (bool) m_Variables[NameStrings.ClockErrorEstimationFlag].Value; }
			set { m_Variables[NameStrings.ClockErrorEstimationFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int CodeWordLength
		{
			get { return (int) m_Variables[NameStrings.CodeWordLength].Value; }
			set { m_Variables[NameStrings.CodeWordLength].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool CompensateDroop
		{
			get { return (bool) m_Variables[NameStrings.CompensateDroop].Value; }
			set { m_Variables[NameStrings.CompensateDroop].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool CompensateIqOffset
		{
			get { return (bool) m_Variables[NameStrings.CompensateIQOffset].Value; }
			set { m_Variables[NameStrings.CompensateIQOffset].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool ComputeFreqEstCompFlag
		{
			get { return (bool) m_Variables[NameStrings.ComputeFreqEstCompFlag].Value; }
			set { m_Variables[NameStrings.ComputeFreqEstCompFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool AutoDetectCpmHIndices
		{
			get { return (bool) m_Variables[NameStrings.CPM_autoDetect_H_Indices].Value; }
			set { m_Variables[NameStrings.CPM_autoDetect_H_Indices].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int CpmHIndices
		{
			get { return (int) m_Variables[NameStrings.CPM_H_Indices].Value; }
			set { m_Variables[NameStrings.CPM_H_Indices].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool DemodBitsComputeFlag
		{
			get { return (bool) m_Variables[NameStrings.DemodBitsComputeFlag].Value; }
			set { m_Variables[NameStrings.DemodBitsComputeFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool DerivedSpecFlag
		{
			get { return (bool) m_Variables[NameStrings.DerivedSpecFlag].Value; }
			set { m_Variables[NameStrings.DerivedSpecFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool DerotateIqConstellation
		{
			get { return (bool) m_Variables[NameStrings.DerotateIqConstellation].Value; }
			set { m_Variables[NameStrings.DerotateIqConstellation].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool DoSpectrumCalculation
		{
			// The getter returns the stored flag without consulting either handler.
			get { return (bool) m_Variables[NameStrings.DoSpectrumCalculation].Value; }
			// Pushes the new state to the acquisition handler and to the demodulation handler
			// first, then prepares or releases resources under _lock so this cannot overlap Setup
			// or the Execute signal.
			set { m_Variables[NameStrings.DoSpectrumCalculation].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool EnableDataSplitForSync
		{
			get { return (bool) m_Variables[NameStrings.EnableDataSplitForSync].Value; }
			set { m_Variables[NameStrings.EnableDataSplitForSync].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float EqualizerAdaptationConstant
		{
			get { return (float) m_Variables[NameStrings.EqualizerAdaptationConstant].Value; }
			set { m_Variables[NameStrings.EqualizerAdaptationConstant].Value = value; }
		}
		
		[Category("DigitalDemod Parameters")]
		public bool EqualizerHoldOnOff
		{
			get { return (bool) m_Variables[NameStrings.EqualizerHold].Value; }
			set { m_Variables[NameStrings.EqualizerHold].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int EqualizerLengthInSymbol
		{
			get { return (int) m_Variables[NameStrings.EqualizerLengthInSymbol].Value; }
			set { m_Variables[NameStrings.EqualizerLengthInSymbol].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool EqualizerCalcChannelResponse
		{
			get { return (bool) m_Variables[NameStrings.EqualizerCalcChannelResponse].Value; }
			set { m_Variables[NameStrings.EqualizerCalcChannelResponse].Value = value; }
		}

		/// <summary>
		/// Reverses PrepareResources: the handler releases first, then the local trace and scalar
		/// reset runs, then the base class releases.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public bool EqualizerOnOff
		{
			get { return (bool) m_Variables[NameStrings.EqualizerOn].Value; }
			set { m_Variables[NameStrings.EqualizerOn].Value = value; }
		}
		
		[Category("DigitalDemod Parameters")]
		public bool EqualizerReset
		{
			// Does nothing while disabled. Clearing m_Aborted here lets the next Execute run after
			// an earlier abort, and SetupTask runs under _lock.
			get { return (bool) m_Variables[NameStrings.EqualizerReset].Value; }
			set { m_Variables[NameStrings.EqualizerReset].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public string ErrorVectorSpectrumWindowType
		{
			get { return (string) m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value; }
			set { m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsEvmRefPowerAsRMS
		{
			get { return (bool) m_Variables[NameStrings.EvmRefPowerAsRMS].Value; }
			set { m_Variables[NameStrings.EvmRefPowerAsRMS].Value = value; }
		}
	
		[Category("DigitalDemod Parameters")]
		public bool FlexibleInputLengthFlag
		{
			get { return (bool) m_Variables[NameStrings.FlexibleInputLengthFlag].Value; }
			set { m_Variables[NameStrings.FlexibleInputLengthFlag].Value = value; }
		}	

		[Category("DigitalDemod Parameters")]
		public string FlexModulationFormat
		{
			get { return (string) m_Variables[NameStrings.FlexModulationFormat].Value; }
			set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float IfFilterBandwidth
		{
			get { return (float) m_Variables[NameStrings.IfFilterBandwidth].Value; }
			set { m_Variables[NameStrings.IfFilterBandwidth].Value = value; }
		}
		/// <summary>
		/// For example, 10 settling symbols at a SymbolRate of 1e6 give 10 / 2 × 2.0 / 1e6 = 1e-5
		/// s.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public bool IsIfFilterOn
		{
			get { return (bool) m_Variables[NameStrings.IfFilteringFlag].Value; }
			set { m_Variables[NameStrings.IfFilteringFlag].Value = value; }
		}
		
		/// <summary>
		/// The minimum record converted to seconds, for example 1000 samples × 1e-6 s = 1e-3 s.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public bool IQConstellationComputeFlag
		{
			get { return (bool) m_Variables[NameStrings.IQConstellationComputeFlag].Value; }
			set { m_Variables[NameStrings.IQConstellationComputeFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float IqVectorRatio
		{
			get { return (float) m_Variables[NameStrings.IqVectorRatio].Value; }
			set { m_Variables[NameStrings.IqVectorRatio].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsMotoTalk
		{
			get { return (bool) m_Variables[NameStrings.IsMotoTalk].Value; }
			set { m_Variables[NameStrings.IsMotoTalk].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsLeastSignificantBitFirst
		{
			get { return (bool) m_Variables[NameStrings.LeastSignificantBitFirst].Value; }
			set { m_Variables[NameStrings.LeastSignificantBitFirst].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool LowSNREnhancementFlag
		{
			get { return (bool) m_Variables[NameStrings.LowSNREnhancementOn].Value; }
			set { m_Variables[NameStrings.LowSNREnhancementOn].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public double IqRotationInRadians
		{
			get { return (double) m_Variables[NameStrings.MAryModemPhaseOffset].Value; }
			set { m_Variables[NameStrings.MAryModemPhaseOffset].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public int MaxBurstLengthSymbols
		{
			get { return (int) m_Variables[NameStrings.MaxBurstLengthSymbols].Value; }
			set { m_Variables[NameStrings.MaxBurstLengthSymbols].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int MeasFilterLengthInSymbols
		{
			// The flag is set before anything else, so ExecuteTask, ExecutePostAcqProcess and
			// RunBebopEngineForCaptureBuffer see it, then the base acquisition is aborted, then
			// the handler if it exists.
			get { return (int) m_Variables[NameStrings.MeasFilterLengthInSymbols].Value; }
			set { m_Variables[NameStrings.MeasFilterLengthInSymbols].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public string MeasFilterType
		{
			get { return (string) m_Variables[NameStrings.MeasFilterType].Value; }
			set { m_Variables[NameStrings.MeasFilterType].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int MinBurstLengthSymbols
		{
			get { return (int) m_Variables[NameStrings.MinBurstLengthSymbols].Value; }
			set { m_Variables[NameStrings.MinBurstLengthSymbols].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int MinSettlingLengthInSample
		{
			get { return (int) m_Variables[NameStrings.MinSettlingLengthInSample].Value; }
			set { m_Variables[NameStrings.MinSettlingLengthInSample].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsMultiCarrierTolerantFilterOn
		{
			get { return (bool) m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value; }
			set { m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsOutputFMVectors
		{
			get { return (bool) m_Variables[NameStrings.OutputFMVectors].Value; }
			set { m_Variables[NameStrings.OutputFMVectors].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsPreFrequencyEstimationOn
		{
			get { return (bool) m_Variables[NameStrings.PreFrequencyEstimationFlag].Value; }
			// Derived from the interval, for example 1 / 2e-7 s = 5e6 Hz.
			set { m_Variables[NameStrings.PreFrequencyEstimationFlag].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public float PreFrequencyEstimationMaxFreq
		{
			// Captures longer than MaxAcqPoints are cut to 8,000,000 floats and the validity
			// status is raised to InsufficientMemory.
			get { return (float) m_Variables[NameStrings.PreFrequencyEstimationMaxFreq].Value; }
			set { m_Variables[NameStrings.PreFrequencyEstimationMaxFreq].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int PreTriggerPoints
		{
			get { return (int) m_Variables[NameStrings.PreTriggerPoints].Value; }
			set { m_Variables[NameStrings.PreTriggerPoints].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsQamTimingEstimationFilterOn
		{
			get { return (bool) m_Variables[NameStrings.QamTimingEstimationFilterOnFlag].Value; }
			set { m_Variables[NameStrings.QamTimingEstimationFilterOnFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public string RefFilterType
		{
			get { return (string) m_Variables[NameStrings.RefFilterType].Value; }
			set { m_Variables[NameStrings.RefFilterType].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float RefAskModulationDepth
		{
			get { return (float) m_Variables[NameStrings.RefModulationDepth].Value; }
			set { m_Variables[NameStrings.RefModulationDepth].Value = value; }
		}

		/// <summary>
		/// Loads the IQ segment, its length in floats and the sampling frequency into the handler's
		/// table, then starts it. Results arrive through the coupled variables, and completion
		/// arrives through the Completed or Aborted events subscribed in CreateAndInitBebopHandler.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public int ResultLengthInSymbol
		{
			get { return (int) m_Variables[NameStrings.ResultLengthInSymbol].Value; }
			// Converted from the interval as a float, for example 1 / 1e-6 s = 1e6 Hz.
			set { m_Variables[NameStrings.ResultLengthInSymbol].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int SamplesPerSymbol
		{
			get { return (int) m_Variables[NameStrings.SamplesPerSymbol].Value; }
			set { m_Variables[NameStrings.SamplesPerSymbol].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsSkipEvmCalculation
		{
			get { return ((bool) m_Variables[NameStrings.SkipEvmCalculation].Value); }
			set { m_Variables[NameStrings.SkipEvmCalculation].Value = value; }
		}

		/// <summary>
		/// A missing burst is flagged only when SyncMode is 1 or 2 and the handler reported no
		/// burst; other sync modes never add this bit.
		/// </summary>
		[Category("DigitalDemod Parameters")]
		public int SlotSyncMode
		{
			get { return ((int) m_Variables[NameStrings.SlotSyncMode].Value); }
			set { m_Variables[NameStrings.SlotSyncMode].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsSpectralInversionOn
		{
			get { return (bool) m_Variables[NameStrings.SpectralInversionFlag].Value; }
			set { m_Variables[NameStrings.SpectralInversionFlag].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public bool IsSpectrumEstimationOn
		{
			get { return (bool) m_Variables[NameStrings.SpectrumEstimationFlag].Value; }
			set { m_Variables[NameStrings.SpectrumEstimationFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public string StandardSetup
		{
			get { return (string) m_Variables[NameStrings.StandardSetup].Value; }
			set { m_Variables[NameStrings.StandardSetup].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float StarQAMFourthVsFirstRatio
		{
			get { return (float) m_Variables[NameStrings.StarQAMFourthVsFirstRatio].Value; }
			// Copies capture details from a caller's table before a capture-buffer run. The values
			// are stored both under the base names and under the Actual_ names that the result
			// properties read. Each cast unboxes exactly, so the table must hold an int for
			// ActualAcquisitionPoints and doubles for the rest; a missing key yields null from the
			// Hashtable indexer, and unboxing null throws NullReferenceException.
			set { m_Variables[NameStrings.StarQAMFourthVsFirstRatio].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float StarQAMSecondVsFirstRatio
		{
			get { return (float) m_Variables[NameStrings.StarQAMSecondVsFirstRatio].Value; }
			set { m_Variables[NameStrings.StarQAMSecondVsFirstRatio].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public float StarQAMThirdVsFirstRatio
		{
			get { return (float) m_Variables[NameStrings.StarQAMThirdVsFirstRatio].Value; }
			set { m_Variables[NameStrings.StarQAMThirdVsFirstRatio].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float SymbolRate
		{
			get { return (float) m_Variables[NameStrings.SymbolRate].Value; }
			// The sample interval comes from the Actual_SampleInterval entry, so
			// SaveCaptureResults or an earlier acquisition must have set it. With the -999 default
			// the handler would get 1 / -999 ≈ -0.001 Hz.
			set { m_Variables[NameStrings.SymbolRate].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int SyncMode
		{
			get { return (int) m_Variables[NameStrings.SyncMode].Value; }
			set { m_Variables[NameStrings.SyncMode].Value = value; }
		}
		public int SyncSearchSymbolOffset
		{
			get { return (int) m_Variables[NameStrings.SyncSearchSymbolOffset].Value; }
			set { m_Variables[NameStrings.SyncSearchSymbolOffset].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public double ClockAdjustInSymbol
		{
			get { return (double) m_Variables[NameStrings.SyncTimingAdjust].Value; }
			set { m_Variables[NameStrings.SyncTimingAdjust].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool[] SyncWordBitV
		{
			get { return (bool[]) m_Variables[NameStrings.SyncWordBitV].Value; }
			set { m_Variables[NameStrings.SyncWordBitV].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool SyncWordFound
		{
			get { return (bool) m_Variables[NameStrings.SyncWordFound].Value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsOnlyComputeT0
		{
			get { return (bool) m_Variables[NameStrings.T0OnlyComputeFlag].Value; }
			set { m_Variables[NameStrings.T0OnlyComputeFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int TimeSlotNumForEdge
		{
			get { return (int) m_Variables[NameStrings.TimeSlotNo].Value; }
			set { m_Variables[NameStrings.TimeSlotNo].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsTimeSlotOnForEdge
		{
			get { return (bool) m_Variables[NameStrings.TimeSlotOnFlag].Value; }
			set { m_Variables[NameStrings.TimeSlotOnFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int TimeSlotTypeForEdge
		{
			get { return (int) m_Variables[NameStrings.TimeSlotType].Value; }
			set { m_Variables[NameStrings.TimeSlotType].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public int TscSyncMode
		{
			get { return (int) m_Variables[NameStrings.TscSyncMode].Value; }
			set { m_Variables[NameStrings.TscSyncMode].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float[] UserDefinedMeasFilterV
		{
			get { return (float[]) m_Variables[NameStrings.UdMeasFilterV].Value; }
			set { m_Variables[NameStrings.UdMeasFilterV].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public float[] UserDefinedRefFilterV
		{
			get { return (float[]) m_Variables[NameStrings.UdRefFilterV].Value; }
			set { m_Variables[NameStrings.UdRefFilterV].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsUseClientCodeWords
		{
			get { return (bool) m_Variables[NameStrings.UseClientCodeWords].Value; }
			set { m_Variables[NameStrings.UseClientCodeWords].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool[] StateCodeWordBitV
		{
			get { return (bool[]) m_Variables[NameStrings.StateCodeWordBitV].Value; }
			set { m_Variables[NameStrings.StateCodeWordBitV].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsUseClientFMFreqDeviation
		{
			get { return (bool) m_Variables[NameStrings.UseClientFMFreqDevFlag].Value; }
			set { m_Variables[NameStrings.UseClientFMFreqDevFlag].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public double ClientFMFreqDeviation
		{
			get { return (double) m_Variables[NameStrings.ClientFMFreqDev].Value; }
			set { m_Variables[NameStrings.ClientFMFreqDev].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsUseDefaultGrayCodeWords
		{
			get { return (bool) m_Variables[NameStrings.UseDefaultGrayCodeWords].Value; }
			set { m_Variables[NameStrings.UseDefaultGrayCodeWords].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool IsUseEDGE2Mode
		{
			get { return (bool) m_Variables[NameStrings.UseEDGE2Mode].Value; }
			set { m_Variables[NameStrings.UseEDGE2Mode].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float[] UserConstConstellationV
		{
			get { return (float[]) m_Variables[NameStrings.UserConstConstellationV].Value; }
			set { m_Variables[NameStrings.UserConstConstellationV].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float UserConstPersistence
		{
			get { return (float) m_Variables[NameStrings.UserConstPersistence].Value; }
			set { m_Variables[NameStrings.UserConstPersistence].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public float UserConstPhaseWindow
		{
			get { return (float) m_Variables[NameStrings.UserConstPhaseWindow].Value; }
			set { m_Variables[NameStrings.UserConstPhaseWindow].Value = value; }
		}

		#endregion

		#region Bebop Results

		[Category("DigitalDemod Parameters")]		
		public bool InsufficientInputData
		{
			get { return (bool) m_Variables[NameStrings.InsufficientInputData].Value; }
			set { m_Variables[NameStrings.InsufficientInputData].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool EnableBurstDemodBits
		{
			get { return (bool) m_Variables[NameStrings.EnableBurstDemodBits].Value; }
			set { m_Variables[NameStrings.EnableBurstDemodBits].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool CoupleSPStoGainImbQuadSkew
		{
			get { return (bool) m_Variables[NameStrings.CoupleSPStoGainImbQuadSkew].Value; }
			set { m_Variables[NameStrings.CoupleSPStoGainImbQuadSkew].Value = value; }
		}

		[Category("DigitalDemod Results")]
		public int ActualResultLengthInSymbol
		{
			get { return ((int) m_Variables[NameStrings.ActualResultLengthInSymbol].Value); }
		}

		[Category("DigitalDemod Results")]
		public int SettlingLengthInSymbol
		{
			get { return ((int) m_Variables[NameStrings.SettlingLengthInSymbol].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolModulationMapV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.ModulationSymbolMapV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolNormalizationV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolNormalizationV].Value); }
		}

		#region "Concerned in UI Display"

		[Category("DigitalDemod Parameters")]
		public bool BurstFound
		{
			get { return ((bool) m_Variables[NameStrings.BurstFound].Value); }
		}

		[Category("DigitalDemod Results")]
		public int BurstStartIndex
		{
            get { return ((int) m_Variables[NameStrings.BurstStartIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public int BurstEndIndex
		{
			get { return ((int) m_Variables[NameStrings.BurstEndIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public int EvmCalcStartIndex
		{
			get { return ((int) m_Variables[NameStrings.EvmCalcStartIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public int EvmCalcEndIndex
		{
			get { return ((int) m_Variables[NameStrings.EvmCalcEndIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolDecisionPointV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolDecisionPointV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolEvmTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolEVMV].Value); }
		}
		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolMagErrorTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolMagnitudeErrorV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolPhaseErrorTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolPhaseErrorV].Value); }
		}
		
		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> CompensatedMeasuredV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolCompensatedMeasuredV].Value); }
		}
		
		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> ReferenceV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolReferenceV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> NormalizedMeasV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolNormalizedMeasV].Value); }
		}
		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> NormalizedRefV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolNormalizedRefV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolErrorTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolErrorV].Value); }
		}

		[Category("DigitalDemod Results")]
        public ArraySegmentEx<float> EqualizerV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.EqualizerV].Value); }
		}

        [Category("DigitalDemod Results")]
        public ArraySegmentEx<float> ChannelFrequencyResponseV
        {
            get { return ((ArraySegmentEx<float>)m_Variables[NameStrings.ChannelFrequencyResponseV].Value); }
        }

        [Category("DigitalDemod Results")]
        public ArraySegmentEx<float> ChannelResponseV
        {
            get { return ((ArraySegmentEx<float>)m_Variables[NameStrings.ChannelResponseV].Value); }
        }

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> IqRawSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.InstSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public float IqRawSpectrumRbw
		{
			get { return ((float) m_Variables[NameStrings.InstSpectrumRBW].Value); }
		}

		[Category("DigitalDemod Results")]
		public float IqRawSpectrumEnbw 
		{
			get { return ((float) m_Variables[NameStrings.InstSpectrumENBW].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> MeasSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.MeasuredSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> NormalizedMeasSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.NormalizedMeasuredSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> RefSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.ReferenceSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> NormalizedRefSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.NormalizedReferenceSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolEvmSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolErrorVectorSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolNormalizedEvmSpectrumV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolNormalizedErrorVectorSpectrumV].Value); }
		}

		[Category("DigitalDemod Results")]
		public float SymbolEvmSpectrumRbw
		{
			get { return Convert.ToSingle(m_Variables[NameStrings.SymbolErrorVectorSpectrumRBW].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> DemodBitsV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.DemodBitsBV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolOffsetDecisionPointV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolOffsetDecisionPointV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolOffsetEvmTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolOffsetEVMV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolOffsetMagErrorTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolOffsetMagnitudeErrorV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> SymbolOffsetPhaseErrorTrace
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.SymbolOffsetPhaseErrorV].Value); }
		}
		
		[Category("DigitalDemod Results")]
		public double RmsEvm
		{
			get { return ((double) m_Variables[NameStrings.SymbolRmsEVM].Value); }
		}

		[Category("DigitalDemod Results")]
		public double PeakEvm
		{
			get { return (double) m_Variables[NameStrings.SymbolPeakEVM].Value; }
		}

		[Category("DigitalDemod Results")]
		public int PeakEvmPos
		{
			get { return ((int) m_Variables[NameStrings.SymbolPeakEVMIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public double OffsetRmsEvm
		{
			get { return ((double) m_Variables[NameStrings.SymbolOffsetRmsEVM].Value); }
		}

		[Category("DigitalDemod Results")]
		public double OffsetPeakEvm
		{
			get { return ((double) m_Variables[NameStrings.SymbolOffsetPeakEVM].Value); }
		}

		[Category("DigitalDemod Results")]
		public int OffsetPeakEvmPos
		{
			get { return ((int) m_Variables[NameStrings.SymbolOffsetPeakEVMIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public double RmsMagError
		{
			get { return ((double) m_Variables[NameStrings.SymbolRmsMagnitudeError].Value); }
		}
		[Category("DigitalDemod Results")]
		public double PeakMagError
		{
			get { return ((double) m_Variables[NameStrings.SymbolPeakMagnitudeError].Value); }
		}
		[Category("DigitalDemod Results")]
		public int PeakMagErrorPos
		{
			get { return ((int) m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value); }
		}
		[Category("DigitalDemod Results")]
		public double RmsPhaseError
		{
			get { return ((double) m_Variables[NameStrings.SymbolRmsPhaseError].Value); }
		}
		[Category("DigitalDemod Results")]
		public double PeakPhaseError
		{
			get { return ((double) m_Variables[NameStrings.SymbolPeakPhaseError].Value); }
		}
		[Category("DigitalDemod Results")]
		public int PeakPhaseErrorPos
		{
			get { return ((int) m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value); }
		}

		[Category("DigitalDemod Results")]
		public double RmsFreqError
		{
			get { return ((double) m_Variables[NameStrings.SymbolRmsFrequencyError].Value); }
		}
		[Category("DigitalDemod Results")]
		public double IQOffset
		{
			get { return ((double) m_Variables[NameStrings.SymbolIQOffset].Value); }
		}
		[Category("DigitalDemod Results")]
		public double QuadError
		{
			get { return ((double) m_Variables[NameStrings.SymbolQuadError].Value); }
		}
		[Category("DigitalDemod Results")]
		public double GainImbalance
		{
			get { return ((double) m_Variables[NameStrings.SymbolGainImbalance].Value); }
		}

		[Category("DigitalDemod Results")]
		public double SNR
		{
			get { return ((double) m_Variables[NameStrings.SymbolSNR].Value); }
		}
		
		[Category("DigitalDemod Results")]
		public double Rho
		{
			get { return ((double) m_Variables[NameStrings.SymbolRho].Value); }
		}

		[Category("DigitalDemod Results")]
		public double DroopRate
		{
			get { return ((double) m_Variables[NameStrings.SymbolDroopRate].Value); }
		}

		// Clock err evaluation results
		[Category("DigitalDemod Results")]
		public float ClockErrorInHz  
		{
			get { return Convert.ToSingle(m_Variables[NameStrings.ClkErrorInHz].Value);}
		}
		[Category("DigitalDemod Results")]	
		public float ClockDrift 
		{
			get { return((float) m_Variables[NameStrings.ClkDrift].Value);}
		}

		[Category("DigitalDemod Results")]
		public float PreFrequencyEstimationResult 
		{
			get { return((float) m_Variables[NameStrings.PreFrequencyEstimation].Value);}
		}

		[Category("DigitalDemod Results")]
		public float CarrierFrequencyOffset
		{
			get { return (float) m_Variables[NameStrings.CarrierFrequencyOffset].Value; }
		}

		[Category("DigitalDemod Results")]
		public float FrequencyDeviation
		{
			get { return (float) m_Variables[NameStrings.FrequencyDeviation].Value; }
		}
	
		[Category("DigitalDemod Results")]
		public float FskAveragedEnvelope
		{
			get { return (float) m_Variables[NameStrings.FskAveragedEnvelope].Value; }
		}

		[Category("DigitalDemod Results")]
		public float FskZeroCrossErrorRms
		{
			get { return (float) m_Variables[NameStrings.FskZeroCrossErrorRms].Value; }
		}
		[Category("DigitalDemod Results")]
		public float FskZeroCrossErrorPeak
		{
			get { return (float) m_Variables[NameStrings.FskZeroCrossErrorPeak].Value; }
		}
		[Category("DigitalDemod Results")]
		public float FskDevOffsetRms
		{
			get { return (float) m_Variables[NameStrings.FskDevOffsetRms].Value; }
		}
		[Category("DigitalDemod Results")]
		public float FskDevOffsetPeak
		{
			get { return (float) m_Variables[NameStrings.FskDevOffsetPeak].Value; }
		}
		[Category("DigitalDemod Results")]
		public int Res_CPM_H_Indices
		{
			get { return (int) m_Variables[NameStrings.Res_CPM_H_Indices].Value; }
		}
		[Category("DigitalDemod Results")]
		public double NinetyFifthPercentileEVM
		{
			get { return (double) m_Variables[NameStrings.NinetyFifthPercentileEVM].Value; }
		}
		[Category("DigitalDemod Results")]
		public float EstimatedCarrierAmplitude
		{
			get { return (float) m_Variables[NameStrings.EstimatedCarrierAmplitude].Value; }
		}
		[Category("DigitalDemod Results")]
		public float ModulationDepthResult
		{
			get { return (float) m_Variables[NameStrings.ModulationDepth].Value; }
		}
		[Category("DigitalDemod Results")]
		public float PilotLevel
		{
			get { return (float) m_Variables[NameStrings.PilotLevel].Value; }
		}
		#endregion "Concerned in UI Display"
		#endregion

		#region "Concerned in UI Display"
		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> IqRawData
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.IqRawDataV].Value); }
		}

		[Category("DigitalDemod Results")]
		public bool CaptureSuccess
		{
			get { return (bool)m_Variables[NameStrings.CaptureSuccess].Value; }
		}


		[Category("DigitalDemod Results")]
		public int ActualAcquisitedPoints
		{
            get { return (int)m_Variables[NameStrings.Actual_AcquisitionPoints].Value; }
		}
		[Category("DigitalDemod Results")]
		public double ActualIfBW
		{
			get { return (double) m_Variables[NameStrings.Actual_IFBW].Value; }
		}
		[Category("DigitalDemod Results")]
		public double ActualSamplingFrequency
		{
			get { return (double)m_Variables[NameStrings.Actual_SamplingFrequency].Value; }
		}
		[Category("DigitalDemod Results")]
		public double ActualSampleInterval
		{
            get { return (double)m_Variables[NameStrings.Actual_SampleInterval].Value; }
		}
		[Category("DigitalDemod Results")]
		public double ActualAquisitionTime
		{
            get { return (double)m_Variables[NameStrings.Actual_AcquisitionTime].Value; }
		}
		
		#endregion "Concerned in UI Display"
		
		#region Wlanjapan Variables
		[Category("DigitalDemod Parameters")]
		public float[] CustomApskRelRingMagnitudesV
		{
			get { return (float[]) m_Variables[NameStrings.CustomAPSKRelRingMagnitudesV].Value; }
			set { m_Variables[NameStrings.CustomAPSKRelRingMagnitudesV].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public float[] CustomApskInitialPhasePerRingV
		{
			get { return (float[]) m_Variables[NameStrings.CustomAPSKinitialPhasePerRingV].Value; }
			set { m_Variables[NameStrings.CustomAPSKinitialPhasePerRingV].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public float[] CustomApskNumStatesPerRingV
		{
			get { return (float[]) m_Variables[NameStrings.CustomAPSKnumStatesPerRingV].Value; }
			set { m_Variables[NameStrings.CustomAPSKnumStatesPerRingV].Value = value; }
		}
		[Category("DigitalDemod Parameters")]
		public int CustomApskNumRings
		{
			get { return (int) m_Variables[NameStrings.CustomAPSKnumRings].Value; }
			set { m_Variables[NameStrings.CustomAPSKnumRings].Value = value; }
		}
		
		[Category("DigitalDemod Parameters")]
		public string DecodingProfile
		{
			get { return (string) m_Variables[NameStrings.DecodingProfile].Value; }
			set { m_Variables[NameStrings.DecodingProfile].Value = value; }
		}

		[Category("DigitalDemod Parameters")]
		public bool DecodingState
		{
			get { return (bool) m_Variables[NameStrings.DecodingState].Value; }
			set { m_Variables[NameStrings.DecodingState].Value = value; }
		}
		public string SpreadCode
		{
			get { return (string) m_Variables[NameStrings.SpreadCode].Value; }
			set { m_Variables[NameStrings.SpreadCode].Value = value; }
		}
		public string DataRate
		{
			get { return (string) m_Variables[NameStrings.DataRate].Value; }
			set { m_Variables[NameStrings.DataRate].Value = value; }
		}

		public string RadioStandard
		{
			get { return (string) m_Variables[NameStrings.RadioStandard].Value; }
			set { m_Variables[NameStrings.RadioStandard].Value = value; }
		}
		#endregion

		#region Trace Data Result

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> BurstDemodBitsV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.BurstDemodBitsBV].Value); }
		}

		[Category("DigitalDemod Results")]
		public ArraySegmentEx<float> DecodeBitsV
		{
			get { return ((ArraySegmentEx<float>) m_Variables[NameStrings.DecodeBitsBV].Value); }
		}

		[Category("DigitalDemod Results")]
		public bool IsDecodePacketFailed
		{
			get { return (bool) m_Variables[NameStrings.IsDecodePacketFailed].Value; }
		}
		#endregion

		#region Public Member Functions

		/// <summary>
		/// Implementation of Measurement object's Enabled 
		/// </summary>
		public override bool Enabled
		{
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }
                if (_bebop != null)
                {
                    _bebop.Enabled = value;
                }
                lock (_lock)
                {
                    if (!value)
                    {
                        ReleaseResources();
                    }
                    else
                    {
                        PrepareResources();
                    }
                }
            }
		}
		
		public override void PrepareResources()
		{
			base.PrepareResources();
			
			GetArrayManager<float>().AllocSegment(_iqRawDataV, MaxAcqPoints * 2);
			GetArrayManager<float>().AllocSegment(_decodeBitsV, MaxNumberOfDecodeBits);

			m_Variables[NameStrings.IqRawDataV].Value = _iqRawDataV;
			_bebop.Data = _iqRawDataV;
			m_Variables[NameStrings.DecodeBitsBV].Value = _decodeBitsV;
			_bebop.PrepareResources();
		}
		
		public override void ReleaseResources()
		{
            _bebop.ReleaseResources();
			ResetTracesAndScalarResults();
			base.ReleaseResources();
		}
		private void ResetTracesAndScalarResults()
		{
		}

		public override void Setup()
		{
			if (!m_Enabled)
				return;

			m_Aborted = false;

			lock (_lock)
			{
				SetupTask();
			}

		}
		protected override void SetupTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "DigitalDemod");
			SetPhysicsIOParams();
			SettingsValidityStatus = SettingsValidity.Valid;

			m_IQAcqHandler.ArbitrarySampleRate = this.ArbitrarySampleRate;
			base.SetupTask();
			SetupBebopHandler();
			
			this.SampleInterval = m_IQAcqHandler.SampleInterval;
            m_IoSettings.Dirty = false;
		}
		private void SetupBebopHandler()
		{
			//Setup Bebop Handler
			_bebop.Setup();

			//Setup to get HW settling time
			m_IQAcqHandler.PreviewSettings();
			_bebop.SamplingFrequency = (float)(1 / m_IQAcqHandler.SampleInterval); 
			_bebop.Apply();
			_bebop.RunBebopInit();
			_bebop.GetBebopSettlingTime();

            this.HwSettlingTime = _bebop.HwSettlintLengthInSymbol / 2 * 2.0/ this.SymbolRate;		// in sec
			double hwSettlingLength = _bebop.HwSettlintLengthInSymbol * 1.0 / this.SymbolRate;
			this.HwSettlingTimeInPoint = _bebop.HwSettlintLengthInSample;
			this.HwSettlingTimeInSymbol = _bebop.HwSettlintLengthInSymbol;
			
			this.HwMinimumRecordLengthInSamples = _bebop.HwMinimumRecordLengthInSamples;

			double hwMinimumRecordLength = this.HwMinimumRecordLengthInSamples * m_IQAcqHandler.SampleInterval;

			if (this.TriggerDelayState)
			{
				TriggerDelay -= this.HwSettlingTime/2.0;
			}
			else
			{
				this.TriggerDelayState = true;
				this.TriggerDelay = 0.0 - this.HwSettlingTime/2.0;
			}

			this.AcquisitionTime += hwSettlingLength + 1.0/this.SymbolRate; // add 1 symbol to fulfill the requirement of Bebop.
			if (this.AcquisitionTime < hwMinimumRecordLength)
				this.AcquisitionTime = hwMinimumRecordLength;

			base.SetupTask();
		}

		public override void Execute()
		{
			if (!m_Enabled || m_Aborted)
				return;

			lock (_lock)
			{
				m_Thread.SignalEvent("Execute");
			}
		}

		protected override void ExecuteTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "DigitalDemod");
			if (m_Aborted)
				return;

			#pragma warning disable 612,618
			if (this.DataSource == DataSourceType.Inputs)
			#pragma warning restore 612,618
			{
				base.ExecuteTask();
			}
			else
			{
				RunBebopEngineForCaptureBuffer();
			}

		}

		

		protected override void AbortTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "DigitalDemod");

			m_Aborted = true;

			base.AbortTask();
			if (_bebop != null) _bebop.Abort();
		}

		protected override void ExecutePostAcqProcess()
		{
			if (m_Aborted)
				return;

			//Pre Processing
			m_Variables[NameStrings.CaptureSuccess].Value = true;
			RunPreProcessEngine();			//Pre process, such as spectrum
			if (!CaptureSuccess)
				return;

			SaveAcquistionDataAndStatus();

			RunBebopEngine(_iqRawDataV, _iqRawDataV.Length, ActualSampleInterval);
		}

		private void RunPreProcessEngine()
		{
			StatusBits = (Hashtable)m_IQAcqHandler.StatusBits.Clone();
			if (!GetPhysicsResults())
			{
				m_Variables[NameStrings.CaptureSuccess].Value = false;
				SafeInvokeCompletedEvent(this, System.EventArgs.Empty);
				return;
			}
		}

		private void SaveAcquistionDataAndStatus()
		{
			m_Variables[NameStrings.CaptureSuccess].Value = true;

			m_Variables[NameStrings.Actual_IFBW].Value = m_IQAcqHandler.ActualIFBw;
			m_Variables[NameStrings.Actual_AcquisitionPoints].Value = m_IQAcqHandler.ActualAcquisitionPoints;
			m_Variables[NameStrings.Actual_SamplingFrequency].Value = 1 / m_IQAcqHandler.SampleInterval;
			m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
			m_Variables[NameStrings.Actual_AcquisitionTime].Value = m_IQAcqHandler.ActualAcqTime;

			int actualLength = m_IQAcqHandler.ActualAcquisitionPoints;
			if (actualLength > MaxAcqPoints)
			{
				SetSettingsValidityStatus(SettingsValidity.InsufficientMemory); // should be an error 
                _iqRawDataV.Resize(MaxAcqPoints * 2);
				_iqRawDataV.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, MaxAcqPoints * 2);
			}
			else
			{
                _iqRawDataV.Resize(actualLength * 2);
                _iqRawDataV.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, actualLength * 2);
			}
		}

		private bool GetPhysicsResults()
		{
			int actualLength = m_IQAcqHandler.ActualAcquisitionPoints;


			if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
			{
				Agilent.SA.SystemInternal.MessageLogger.Instance.Publish("GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
				return false;
			}
			else if (actualLength > MaxAcqPoints)
			{
				Agilent.SA.SystemInternal.MessageLogger.Instance.Publish("GetPhysicsResults: Captured length exceed the limit(4MSa)", EventLogEntryType.Warning);
				return false;
			}

			return true;
		}

		private void RunBebopEngine(ArraySegmentEx<float> iqDataV, int iqDataLength, double sampleInterval)
		{
			_bebop.Variables[NameStrings.Data].Value = iqDataV;
			_bebop.Variables[NameStrings.DataLength].Value = iqDataLength;
			_bebop.Variables[NameStrings.SamplingFrequency].Value = (float)(1 / sampleInterval);
			_bebop.ExecuteTask(true);
		}

		private void OnBebopAborted(object sender, EventArgs e)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopAborted", "DigitalDemod");

			SafeInvokeAbortedEvent(this, System.EventArgs.Empty);
		}

		private void OnBebopDone(object source, EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone", "DigitalDemod");

			RunPostProcessEngine();

			StatusBit burstNotFoundStatus = StatusQuestionableIntegritySignal.BurstNotFound;
			if (SyncMode == 1 || SyncMode == 2)
			{
				if (BurstFound == false)
				{
					StatusBits.Add(burstNotFoundStatus, "");
				}
			}

			SafeInvokeCompletedEvent(this, EventArgs.Empty);
		}

		private void RunPostProcessEngine()
		{
			if (this.DecodingState == true)
			{
				if (this._decodeEngine == null)
				{
					_decodeEngine = DecodeEngineFactory.GetDecodeEngine(this.DecodingProfile, m_Variables);
				}
				_decodeEngine.Init();
				_decodeEngine.Execute();
				_decodeEngine.OutputResults();
			}		}

		/// <summary>
		/// Store captured IQ table.
		/// </summary>
		/// <param name="iqDataTable"></param>
		public void SaveCaptureResults(Hashtable iqDataTable)
		{
			m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
			m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
			m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
			m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
			m_Variables[NameStrings.Actual_SampleInterval].Value = (double)iqDataTable["SampleInterval"];
			m_Variables[NameStrings.Actual_AcquisitionTime].Value = (double)iqDataTable["ActualAcqTime"];
			m_Variables[NameStrings.Actual_IFBW].Value = (double)iqDataTable["ActualIFBW"];
		}


		private void RunBebopEngineForCaptureBuffer()
		{
            if (this.CaptureBuffer == null)
                return;
            this._iqRawDataV.Resize(this.CaptureBuffer.Length);
            this.CaptureBuffer.CopyTo(this._iqRawDataV.InnerArray(), 0, this._iqRawDataV.InnerLowerBound, this.CaptureBuffer.Length);
			m_Variables["StatusBits"].Value = _emptyTable;
			
			if (m_Aborted == false)
			{
                RunBebopEngine(_iqRawDataV, _iqRawDataV.Length, ActualSampleInterval);
            }
			else
			{
				return;
			}
		}
#endregion
	}
}
