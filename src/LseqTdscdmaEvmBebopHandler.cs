using System;
using System.Collections;
using System.Diagnostics;
using Agilent.SA.Physics.Traces;
using Bebop;
using Agilent.SA.Physics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
//*****************************************************************************
/// <summary>
/// The LseqTdscdmaEvmBebopHandler class is an implimentation of the IBebopHandler interface.
/// The LseqTdscdmaEvmBebopHandler class inherits from the <c>LseqTdscdmaBebopHandler</c> abstract class, which handles
/// basic calls to the TDSCDMA bebop routines.
/// </summary>
//*****************************************************************************
public class LseqTdscdmaEvmBebopHandler : LseqTdscdmaBebopHandler
{
	#region constants

	private const int RESAMPLE_RATE					= 4;
	private const int NUM_CHIPS_PER_SLOT			= 848;
	// interpolated
	private const int NUM_SAMPLES_PER_SLOT			= 3392; 
	private const int NUM_SAMPLES_PER_SLOT_IQ		= 6784; 
	private const int NUM_MAX_SLOTS					= 20;
	private const int NUM_MAX_CHIPS					= 16960;
	private const int NUM_MAX_SAMPLES				= 67840;
	private const int NUM_GAP_SAMPLES				= 1000;
	// interpolated, in complex samples
	private const int NUM_BURST_SAMPLES				= 4392;
	private const int NUM_BURST_SAMPLES_IQ			= 8784;

	#endregion constants

	#region Parameters

	[System.ComponentModel.Category("Evm Handler Parameters")]
	public bool	ContinuousBurstMode{ get; set;}
	#endregion Parameters

	#region Results

	///<summary>the only channel EVM value</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalRho				{ get { return (double) m_Variables["GlobalRho"].Value; } }

	/// <summary> the only channel RMS EVM value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalRmsEVM			{ get { return (double) m_Variables["GlobalRmsEVM"].Value; } }

	/// <summary> the only channel Peak EVM value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalPeakEVM			{ get { return (double) m_Variables["GlobalPeakEVM"].Value; } }

	/// <summary> the only channel Peak EVM Slot Average value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalPeakEVMSlotAvg	{ get { return (double) m_Variables["GlobalPeakEVMSlotAvg"].Value; } }

	/// <summary> the only channel RMS Magnitude Error value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalRmsMagnitudeError	{ get { return (double) m_Variables["GlobalRmsMagnitudeError"].Value; } }

	/// <summary> the only channel Peak Magnitude Error value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalPeakMagnitudeError	{ get { return (double) m_Variables["GlobalPeakMagnitudeError"].Value; } }

	///<summary> the only channel RMS Phase Error value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalRmsPhaseError	{ get { return (double) m_Variables["GlobalRmsPhaseError"].Value; } }

	/// <summary> the only channel Peak Phase Error value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalPeakPhaseError	{ get { return (double) m_Variables["GlobalPeakPhaseError"].Value; } }

	/// <summary> the only channel RMS Frequency Error value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalRmsFrequencyError { get { return (double) m_Variables["GlobalRmsFrequencyError"].Value; } }

	/// <summary> the only channel IQ Offset value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalIQOffset { get { return (double) m_Variables["GlobalIQOffset"].Value; } }

	/// <summary> the only channel IQ Quadrature Skew value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalIqQuadratureSkewInDegs { get { return (double) m_Variables["GlobalIqQuadratureSkewInDegs"].Value; } }

	/// <summary> the only channel IQ Gain Imbalance value </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double GlobalIqGainImbalanceInDb { get { return (double) m_Variables["GlobalIqGainImbalanceInDb"].Value; } }
	
	/// <summary> peak power of any non pilot code in frame under test</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double PeakCdeValue			{ get { return (double) m_Variables["PeakCdeValue"].Value; } }

	/// <summary> The code level of peak power of any non pilot code in frame under test</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public int PeakCdeCodeLevel			{ get { return (int) m_Variables["PeakCdeCodeLevel"].Value; } }

	/// <summary> The code index of peak power of any non pilot code in frame under test</summary>

	[System.ComponentModel.Category("Evm Handler Results")]
	public int PeakCdeCodeIndex			{ get { return (int) m_Variables["PeakCdeCodeIndex"].Value; } }

	/// <summary> the peak power of an active code in the frame under test</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public double PeakActiveCdeValue	{ get { return (double) m_Variables["PeakActiveCdeValue"].Value; } }

	/// <summary> the code level of peak power of an active code in the frame under test</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public int PeakActiveCdeCodeLevel	{ get { return (int) m_Variables["PeakActiveCdeCodeLevel"].Value; } }

	/// <summary> the code index of peak power of an active code in the frame under test</summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public int PeakActiveCdeCodeIndex	{ get { return (int) m_Variables["PeakActiveCdeCodeIndex"].Value; } }

	/// <summary> rough timing of subframe relative to beginning of capture </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public float[] TdscdmaSubFrameRoughTimingV 		{ get { return (float[]) m_Variables["TdscdmaSubFrameRoughTimingV"].Value; } }

	[System.ComponentModel.Category("Evm Handler Results")]
	public float[] TdscdmaAbsSubFrameRoughTimingV 	{ get { return (float[]) m_Variables["TdscdmaAbsSubFrameRoughTimingV"].Value; } }

	/// <summary> indicator of active users sorted by decreasing power </summary>
	[System.ComponentModel.Category("Evm Handler Results")]
	public float[] ActiveSlotIndicatorV 			{ get { return (float[])m_Variables["ActiveSlotIndicatorV"].Value; } }

	#endregion Results

	private Hashtable m_parameterDataMBDtct = new Hashtable();
	private Hashtable m_outputDataMBDtct = new Hashtable();
	protected Agilent.Common.MemoryManager.ArraySegmentEx<float> m_resampledMeasV;
	protected Agilent.Common.MemoryManager.ArraySegmentEx<float> m_resampledSlotV;
	#region Constructor
	public LseqTdscdmaEvmBebopHandler(IBebopServer bebopServer) :
					  base(bebopServer)
	{
		Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "LseqTdEvmBebopHandler", "LseqTdEvmBebopHandler");
		m_resampledMeasV = new ArraySegmentEx<float>();
		m_resampledSlotV = new ArraySegmentEx<float>();
	}
	#endregion Constructor

	#region Tools

	protected override void ConstructVariables()
	{
		float[] tempArray = new float[1];
		int[]	dummyIntArry = new int[1];

		base.ConstructVariables();

		// results
		m_Variables.Add("GlobalRho", double.PositiveInfinity);
		m_Variables.Add("GlobalRmsEVM", double.PositiveInfinity);
		m_Variables.Add("GlobalPeakEVM", double.PositiveInfinity);
		m_Variables.Add("GlobalPeakEVMSlotAvg", double.PositiveInfinity);
		m_Variables.Add("GlobalRmsMagnitudeError", double.PositiveInfinity);
		m_Variables.Add("GlobalPeakMagnitudeError", double.PositiveInfinity);
		m_Variables.Add("GlobalRmsPhaseError", double.PositiveInfinity);
		m_Variables.Add("GlobalPeakPhaseError", double.PositiveInfinity);
		m_Variables.Add("GlobalRmsFrequencyError", double.PositiveInfinity);
		m_Variables.Add("GlobalIQOffset", double.PositiveInfinity);
		m_Variables.Add("GlobalIqQuadratureSkewInDegs", double.PositiveInfinity);
		m_Variables.Add("GlobalIqGainImbalanceInDb", double.PositiveInfinity);
		m_Variables.Add("PeakCdeValue", double.PositiveInfinity);
		m_Variables.Add("PeakCdeCodeLevel", int.MaxValue);
		m_Variables.Add("PeakCdeCodeIndex", int.MaxValue);
		m_Variables.Add("PeakActiveCdeValue", double.PositiveInfinity);
		m_Variables.Add("PeakActiveCdeCodeLevel", int.MaxValue);
		m_Variables.Add("PeakActiveCdeCodeIndex", int.MaxValue);
		m_Variables.Add("TdscdmaSubFrameRoughTimingV", tempArray);
		m_Variables.Add("TdscdmaAbsSubFrameRoughTimingV", tempArray);
		m_Variables.Add("ActiveSlotIndicatorV",	tempArray);
	}

	/// <summary>
	/// Invalidate task information and clear result observers if we are aborted.
	/// </summary>
	protected override void ClearCDEResults()
	{
		base.ClearCDEResults();
		// results
		m_Variables["GlobalRho"].Value = double.PositiveInfinity;
		m_Variables["GlobalRmsEVM"].Value = double.PositiveInfinity;
		m_Variables["GlobalPeakEVM"].Value = double.PositiveInfinity;
		m_Variables["GlobalPeakEVMSlotAvg"].Value = double.PositiveInfinity;
		m_Variables["GlobalRmsMagnitudeError"].Value = double.PositiveInfinity;
		m_Variables["GlobalPeakMagnitudeError"].Value = double.PositiveInfinity;
		m_Variables["GlobalRmsPhaseError"].Value = double.PositiveInfinity;
		m_Variables["GlobalPeakPhaseError"].Value = double.PositiveInfinity;
		m_Variables["GlobalRmsFrequencyError"].Value = double.PositiveInfinity;
		m_Variables["GlobalIQOffset"].Value = double.PositiveInfinity;
		m_Variables["GlobalIqQuadratureSkewInDegs"].Value = double.PositiveInfinity;
		m_Variables["GlobalIqGainImbalanceInDb"].Value = double.PositiveInfinity;
		m_Variables["PeakCdeValue"].Value = double.PositiveInfinity;
		m_Variables["PeakCdeCodeLevel"].Value = int.MaxValue;
		m_Variables["PeakCdeCodeIndex"].Value = int.MaxValue;
		m_Variables["PeakActiveCdeValue"].Value = double.PositiveInfinity;
		m_Variables["PeakActiveCdeCodeLevel"].Value = int.MaxValue;
		m_Variables["PeakActiveCdeCodeIndex"].Value = int.MaxValue;		
	}
	
	protected override void  ClearSOAResults()
	{
		base.ClearSOAResults();
		// vector should be empty
		float[] tempArray = new float[0];

		m_Variables["TdscdmaSubFrameRoughTimingV"].Value = tempArray;
		m_Variables["TdscdmaAbsSubFrameRoughTimingV"].Value = tempArray;
		m_Variables["ActiveSlotIndicatorV"].Value = tempArray;
	}

	#endregion Tools

	#region bebop parameter/results/measuerment interface

	/// <summary>
	/// Assert: m_Variables must not be null and semantically valid.
	/// Assert: m_parameters must not be null.
	/// </summary>
	protected override void SetBebopParameterHashtable()
	{
		m_parameterData["phaseRotateEstimateFlag"]= m_Variables["phaseRotateEstimateFlag"].Value;
		m_parameterData["tdscdmaSubFrameUnderTest"]= m_Variables["TdscdmaSubFrameUnderTest"].Value;
		m_parameterData["tdscdmaMaxUserNum2"]= m_Variables["TdscdmaMaxUserNum2"].Value;
		// When phase-rotate estimation is on, the engine receives an all-zero entry vector of the
		// same length as the user's vector instead of the user's values.
		if(((bool)m_parameterData["phaseRotateEstimateFlag"]) == true)
		{
			Bebop.ManagedVector phaseRotateCodeChannelEntry = (Bebop.ManagedVector)m_parameterData["phaseRotateCodeChannelEntryV"];
			float[] srcData = (float[])m_Variables["PhaseRotateCodeChannelEntryV"].Value;
			float[] destData = new float[srcData.Length];
			for(int zero = 0; zero < destData.Length; zero++)
			{
				destData[zero]=0;
			}
			phaseRotateCodeChannelEntry.Data = destData;
			phaseRotateCodeChannelEntry.Length = destData.Length;
			phaseRotateCodeChannelEntry.DataStartIndex = 0;
		}
		else
		{
			PutVariableIntoBebopVector("PhaseRotateCodeChannelEntryV","phaseRotateCodeChannelEntryV");
		}
		m_parameterData["tdscdmaMaxUserNum6"]= m_Variables["TdscdmaMaxUserNum6"].Value;
		// The optional per-entry vectors are sent only in the modes that use them. In other modes
		// the engine keeps whatever it already holds.
		if (MidambleShiftPowerMode == 1)
		{
			PutVariableIntoBebopVector("MidambleShiftsCodeChannelEntryV","midambleShiftsCodeChannelEntryV");
		}
		m_parameterData["disableFilterDelayTruncation"]= m_Variables["DisableFilterDelayTruncation"].Value;
		m_parameterData["activeIDMode"]= m_Variables["ActiveIDMode"].Value;
		if (MidambleShiftMode == 1)
		{
			PutVariableIntoBebopVector("MidambleShiftsUserEntryV","midambleShiftsUserEntryV");
		}
		m_parameterData["tdscdmaSubFrameBoundaryStart"]= m_Variables["TdscdmaSubFrameBoundaryStart"].Value;
		if (ActiveIDMode == 1)
		{
			PutVariableIntoBebopVector("ActiveStatusV","activeFlagUserEntryV");
		}
		m_parameterData["enable8PSKFeatures"]= m_Variables["Enable8PSKFeatures"].Value;
		if (EnableHSDPAFeatures)
		{
			m_parameterData["modFormatIDMode"]= m_Variables["ModFormatIDMode"].Value;
			if (ModFormatIDMode == 9)
			{
				PutVariableIntoBebopVector("ModFormatUserEntryV","modFormatUserEntryV");
			}
		}
		m_parameterData["midambleShiftMode"]= m_Variables["MidambleShiftMode"].Value;
		m_parameterData["carrierFreqOffset"]= m_Variables["CarrierFreqOffset"].Value;
		m_parameterData["tdscdmaSubFrameNumberUnderTest"]= m_Variables["TdscdmaSubFrameNumberUnderTest"].Value;
		m_parameterData["tdscdmaMaxUserNum"]= m_Variables["TdscdmaMaxUserNum"].Value;
		m_parameterData["tdscdmaULPilotID"]= m_Variables["TdscdmaULPilotID"].Value;
		m_parameterData["activeIDPowerThreshold"]= m_Variables["ActiveIDPowerThreshold"].Value;
		m_parameterData["tdscdmaScrambleCodeID"]= m_Variables["TdscdmaScrambleCodeID"].Value;
		m_parameterData["tdscdmaMaxUserNum1"]= m_Variables["TdscdmaMaxUserNum1"].Value;
		m_parameterData["tdscdmaRelativeTimingReference"]= m_Variables["TdscdmaRelativeTimingReference"].Value;
		m_parameterData["tdscdmaMaxUserNum5"]= m_Variables["TdscdmaMaxUserNum5"].Value;
		m_parameterData["tdscdmaMidAmbleDerivationDirection"]= m_Variables["TdscdmaMidAmbleDerivationDirection"].Value;
		m_parameterData["tdscdmaSubFrameOffset"]= m_Variables["TdscdmaSubFrameOffset"].Value;
		m_parameterData["frequencyReference"]= m_Variables["FrequencyReference"].Value;
		m_parameterData["midambleShiftPowerMode"]= m_Variables["MidambleShiftPowerMode"].Value;
		m_parameterData["tdscdmaMaxUserNum3"]= m_Variables["TdscdmaMaxUserNum3"].Value;
		m_parameterData["carrierFreqShiftFlag"]= m_Variables["CarrierFreqShiftFlag"].Value;
		m_parameterData["useMultiChannelEstimator"]= m_Variables["UseMultiChannelEstimator"].Value;
		m_parameterData["tdscdmaDLPilotID"]= m_Variables["TdscdmaDLPilotID"].Value;
		m_parameterData["enableHSDPAFeatures"]= m_Variables["EnableHSDPAFeatures"].Value;
		m_parameterData["noPilot"]= m_Variables["NoPilot"].Value;
		m_parameterData["signalChipRate"]= m_Variables["SignalChipRate"].Value;
		m_parameterData["frameTriggerDelayInSeconds"]= m_Variables["FrameTriggerDelayInSeconds"].Value;
		m_parameterData["doPreFreqEstimation"]= m_Variables["PreFrequencyFlag"].Value;
		m_parameterData["frameTriggerOn"]= m_Variables["FrameTriggerOn"].Value;
		m_parameterData["tdscdmaSlotUnderTest"]= m_Variables["TdscdmaSlotUnderTest"].Value;
		m_parameterData["activeIDThresholdSettingMode"]= m_Variables["ActiveIDThresholdSettingMode"].Value;
		m_parameterData["UpDnSwitchPoint"]= m_Variables["UpDnSwitchPoint"].Value;
		m_parameterData["spectralInversion"]= m_Variables["SpectralInversion"].Value;
		m_parameterData["samplingFrequency"]= m_Variables["SamplingFrequencyLocal"].Value;
		m_parameterData["tdscdmaBaseMidAmbleID"]= m_Variables["TdscdmaBaseMidAmbleID"].Value;
		m_parameterData["activeSlotThresholdIndB"]= m_Variables["ActiveSlotThresholdIndB"].Value;
		m_parameterData["tdscdmaMaxUserNum0"]= m_Variables["TdscdmaMaxUserNum0"].Value;
		m_parameterData["tdscdmaMaxUserNum4"]= m_Variables["TdscdmaMaxUserNum4"].Value;
		m_parameterData["TDSCDMAMultiCarrierFilterOn"]= m_Variables["TdscdmaMultiCarrierFilterOn"].Value;
		m_parameterData["evmIncludingIQOffset"] = m_Variables["EvmIncludingIQOffset"].Value;
		m_parameterData["MBDFlag"] = m_Variables["MBDFlag"].Value;
		// Multi-burst data carry no frame trigger, so pilot use and frame triggering are forced
		// off, overriding the values copied above.
		if(MBDFlag)
		{
			m_parameterData["noPilot"] = true;
			m_parameterData["frameTriggerOn"] = false;
		}
	}

	protected override void PrepareOutputData()
	{
		base.PrepareOutputData();

		m_outputData.Add("globalRho", double.PositiveInfinity);
		m_outputData.Add("globalRmsEVM", double.PositiveInfinity);
		m_outputData.Add("globalPeakEVM", double.PositiveInfinity);
		m_outputData.Add("globalRmsMagnitudeError", double.PositiveInfinity);
		m_outputData.Add("globalPeakMagnitudeError", double.PositiveInfinity);
		m_outputData.Add("globalRmsPhaseError", double.PositiveInfinity);
		m_outputData.Add("globalPeakPhaseError", double.PositiveInfinity);
		m_outputData.Add("globalRmsFrequencyError", double.PositiveInfinity);
		m_outputData.Add("globalIQOffset", double.PositiveInfinity);
		m_outputData.Add("globalIqQuadratureSkewInDegs", float.PositiveInfinity);
		m_outputData.Add("globalIqGainImbalanceInDb", float.PositiveInfinity);
		m_outputData.Add("peakCdeValue", float.PositiveInfinity);
		m_outputData.Add("peakCdeCodeLevel", 0);
		m_outputData.Add("peakCdeCodeIndex", 0);
		m_outputData.Add("peakActiveCdeValue",float.PositiveInfinity);
		m_outputData.Add("peakActiveCdeCodeLevel",0);
		m_outputData.Add("peakActiveCdeCodeIndex", 0);
		m_outputData.Add("numberOfActiveChannels",0);
		m_outputData.Add("tdscdmaSubFrameRoughTimingV", new ManagedVector());
		m_outputData.Add("tdscdmaAbsSubFrameRoughTimingV", new ManagedVector());
		m_outputData.Add("activeSlotIndicatorV",new ManagedVector());
	}
	
	/// <summary>
	/// Assert: m_Variables must not be null and semantically valid.
	/// </summary>
	protected override void GetBebopResultHashtable()
	{
		m_Variables["GlobalRho"].Value = GetDoubleFromBebop("globalRho");
		m_Variables["GlobalRmsEVM"].Value = GetDoubleFromBebop("globalRmsEVM");
		m_Variables["GlobalPeakEVM"].Value = GetDoubleFromBebop("globalPeakEVM");
		// In single-burst mode there is only one burst, so the slot-averaged peak EVM equals the
		// peak EVM.
		m_Variables["GlobalPeakEVMSlotAvg"].Value = GetDoubleFromBebop("globalPeakEVM");
		m_Variables["GlobalRmsMagnitudeError"].Value = GetDoubleFromBebop("globalRmsMagnitudeError");
		m_Variables["GlobalPeakMagnitudeError"].Value = GetDoubleFromBebop("globalPeakMagnitudeError");
		m_Variables["GlobalRmsPhaseError"].Value = GetDoubleFromBebop("globalRmsPhaseError");
		m_Variables["GlobalPeakPhaseError"].Value = GetDoubleFromBebop("globalPeakPhaseError");
		m_Variables["GlobalRmsFrequencyError"].Value = GetDoubleFromBebop("globalRmsFrequencyError");
		m_Variables["GlobalIQOffset"].Value = GetDoubleFromBebop("globalIQOffset");
		m_Variables["GlobalIqQuadratureSkewInDegs"].Value = (double) GetFloatFromBebop("globalIqQuadratureSkewInDegs");
		m_Variables["GlobalIqGainImbalanceInDb"].Value = (double) GetFloatFromBebop("globalIqGainImbalanceInDb");
		m_Variables["PeakCdeValue"].Value = (double) GetFloatFromBebop("peakCdeValue");
		m_Variables["PeakCdeCodeLevel"].Value = GetIntFromBebop("peakCdeCodeLevel");
		m_Variables["PeakCdeCodeIndex"].Value = GetIntFromBebop("peakCdeCodeIndex");
		m_Variables["PeakActiveCdeValue"].Value = (double) GetFloatFromBebop("peakActiveCdeValue");
		m_Variables["PeakActiveCdeCodeLevel"].Value = GetIntFromBebop("peakActiveCdeCodeLevel");
		m_Variables["PeakActiveCdeCodeIndex"].Value = GetIntFromBebop("peakActiveCdeCodeIndex");
		PutBebopVectorIntoVariable("TdscdmaSubFrameRoughTimingV","tdscdmaSubFrameRoughTimingV");
		PutBebopVectorIntoVariable("TdscdmaAbsSubFrameRoughTimingV","tdscdmaAbsSubFrameRoughTimingV");
		PutBebopVectorIntoVariable("ActiveSlotIndicatorV","activeSlotIndicatorV");
	}
	#endregion bebop parameter/results/measuerment interface

	#region measurement procedures
	private void PrepareOutputDataMBDtct(Hashtable outputData)
	{
		outputData.Clear();
		// The resampled trace is sized to the acquisition length in floats. This assumes
		// resampling does not produce more complex samples than were acquired.
		int numSegmentPoints = AcquisitionPoints * 2;
		AllocSegment(m_resampledMeasV, numSegmentPoints);

		Bebop.ManagedVector resampledVector = new Bebop.ManagedVector();
		resampledVector.Data = m_resampledMeasV;

		outputData.Add("firstSlotStartIndex",0);
		outputData.Add("resampledMeasV",resampledVector);
	}


	/// <summary>
	/// run multi-burst detection routine once to find location of first burst and resampled acquistion
	///		procedure is called for each independent execute() call
	/// </summary>
	public void ExecuteMultiBurstDetect()
	{
		BebopInterface.setMeasurement("multiBurstDetect");

		// precess multiple output entries, such as Iq vector, matching query,...
		PrepareOutputDataMBDtct(m_outputDataMBDtct);

		ApplyMultiBurstDetect();
		MultiBurstDetectAnalysis();
		SetBebopMeasurement();
	}


	private void ApplyMultiBurstDetect()
	{
		Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyMultiBurstDetect", "LseqTdscdmaEvmBebopHandler");

		// Retrieve all the parameters used by the routine.
		m_noError = BebopInterface.getParameterData(m_parameterDataMBDtct, true);

		// The burst-detect routine gets the caller's sampling frequency, spectral inversion and
		// filter flag before they are forced off below. Each burst is later analysed on resampled
		// data, with these settings off.
		m_parameterDataMBDtct["samplingFrequency"] = (float) SamplingFrequency;
		m_parameterDataMBDtct["spectralInversion"] = SpectralInversion;
		m_parameterDataMBDtct["TDSCDMAMultiCarrierFilterOn"] = TDSCDMAMultiCarrierFilterOn;

		// force false for single burst
		SpectralInversion = false;
		TDSCDMAMultiCarrierFilterOn = false;

		// user enters the necessary(not all) parameters/results to the corresponding data structures
		SetInputData();

		// and the the parameters to the tools.
		m_noError = BebopInterface.setParameterData(m_parameterDataMBDtct);

		// Call bebop setUp routine.
		m_noError = BebopInterface.init();
	}


	private void MultiBurstDetectAnalysis()
	{
		// Check first to see if we have been aborted 
		if (m_Aborted)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Multi Burst Detect Aborted", "LseqTdscdmaEvmBebopHandler");
			OnCompleted();
			return;
		}

		// Call bebop analysis routine.
		BebopInterface.go();

		// Call get output date function.
		m_noError = BebopInterface.getOutputData(m_outputDataMBDtct,false);

		// After burst detection the data are resampled to this rate. The per-burst analysis and
		// the sampling frequency check in Execute read this value.
		m_Variables["SamplingFrequencyLocal"].Value = 5.12e6F;
	}
	#endregion


	public override void Execute()
	{
		// When continuous burst mode is off, the base single-burst flow handles everything. The
		// rest of this method splits the capture into slots and runs the analysis once per slot.
		if(ContinuousBurstMode == false)
		{
			// EVM handler.  single burst mode, do nothing different
			base.Execute();
			return;
		}

		if (!m_Enabled)
		{
			// canceled?
			return;
		}

		if( !m_Aborted )
		{
			// This must run before the slot loop, because it fills m_resampledMeasV and
			// firstSlotStartIndex and sets the resampled sampling frequency.
			ExecuteMultiBurstDetect();

			int i;
			if (m_applyBebopParamsNeeded == true || m_needInit)
			{
				// The first run after a parameter change or a failed run does a full Apply and
				// rebuilds the output table. Later runs only refresh the sampling frequency.
				Apply();
				PrepareOutputData();
				m_applyBebopParamsNeeded = false;
			}
			else
			{
				// The band width or resample ratio of resampledIqTraceData may change according to the CF or span,
				// since it may use a different analysis bandwidth setting.  So prepareApply certainly.
				float oldSamplingFrequency = (float)m_parameterData["samplingFrequency"];
				// After the burst-detect step, SamplingFrequencyLocal is the resampled rate,
				// 5.12e6. This differs from the stored parameter whenever the last Apply used
				// another rate, and only then is the rate pushed again.
				float newSamplingFrequency = Convert.ToSingle(m_Variables["SamplingFrequencyLocal"].Value);

				if (newSamplingFrequency != oldSamplingFrequency)
				{
					// fix rst-p-2928: only update specific member variables, not all of them!!! The complete update will lead to
					// strange problems and it's not necessary.
					ApplySamplingFrequency();
				}
			}

			// find start index of first active slot found
			int firstSlot = (int) m_outputDataMBDtct["firstSlotStartIndex"];

			int traceLength = m_resampledMeasV.Length;
			int numSlotsHere = (traceLength/2-firstSlot)/NUM_SAMPLES_PER_SLOT;
			if (numSlotsHere>NUM_MAX_SLOTS)
				numSlotsHere = NUM_MAX_SLOTS;

			double[] allRho = new double[numSlotsHere];
			double[] allRmsEVM = new double[numSlotsHere];
			double[] allPeakEVM = new double[numSlotsHere];
			double[] allRmsMagnitudeError = new double[numSlotsHere];
			double[] allPeakMagnitudeError = new double[numSlotsHere];
			double[] allRmsPhaseError = new double[numSlotsHere];
			double[] allPeakPhaseError = new double[numSlotsHere];
			double[] allRmsFrequencyError = new double[numSlotsHere];
			double[] allIQOffset = new double[numSlotsHere];
			double[] allIqQuadratureSkewInDegs = new double[numSlotsHere];
			double[] allIqGainImbalanceInDb = new double[numSlotsHere];
			double[] allPeakCdeValue = new double[numSlotsHere];
			int[] allPeakCdeCodeLevel = new int[numSlotsHere];
			int[] allPeakCdeCodeIndex = new int[numSlotsHere];
			double[] allPeakActiveCdeValue = new double[numSlotsHere];
			int[] allPeakActiveCdeCodeLevel = new int[numSlotsHere];
			int[] allPeakActiveCdeCodeIndex = new int[numSlotsHere];
			
			// Each burst buffer holds one slot of NUM_SAMPLES_PER_SLOT_IQ floats with
			// NUM_GAP_SAMPLES floats of zeros on each side: 1000 + 6784 + 1000 = 8784 floats,
			// which is 4392 complex samples.
			AllocSegment(m_resampledSlotV,NUM_BURST_SAMPLES_IQ);

			// fill initial gap (1000 IQ = NUM_GAP_SAMPLES//2 complex samples)
			for(i=0;i<NUM_GAP_SAMPLES;i += 2)
			{
				m_resampledSlotV[i] = 0.0F;
				m_resampledSlotV[i+1] = 0.0F;
				// fill final gap
				m_resampledSlotV[NUM_BURST_SAMPLES_IQ-i-1] = 0.0F;
				m_resampledSlotV[NUM_BURST_SAMPLES_IQ-i-2] = 0.0F;
			}

			// for each slot
			for(int sln=0; sln<numSlotsHere; sln++)
			{
				// load into resampledSlotV, leaving first and last 1000 IQ
				// complex index runs from secondgap to (FS-2NG), times numsam+2 (i.e. first and second gap)
				m_resampledSlotV.CopyFrom(m_resampledMeasV,
					firstSlot*2+sln*NUM_SAMPLES_PER_SLOT_IQ,
					NUM_GAP_SAMPLES,
					NUM_SAMPLES_PER_SLOT_IQ);

				// From here on the base analysis sees one padded burst rather than the whole
				// capture, so AcquisitionPoints must match the buffer length set just above.
				Data = m_resampledSlotV;
				AcquisitionPoints = NUM_BURST_SAMPLES;

				if (sln > 0 || m_noError)
				{
					SetInputData();
				}

				m_passFlag = true;
				
				Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "LseqTdBebopHandler");

				// Check first to see if we have been aborted 
				if (m_Aborted)
				{
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
					ClearAllResults();
					OnCompleted();
					return;
				}

				// m_noError carries the status of the setup on the first slot, and of the input
				// just set on later ones. If it failed, the whole run ends here with results
				// cleared, and no aggregation happens.
				if (!m_noError)
				{
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask find error", "LseqTdBebopHandler");
					m_needInit = true;
					m_Variables["PassFail"].Value = false;
					ClearAllResults();
					OnCompleted();
					return;
				}
				
				if(m_noError == true)
				{
					m_noError = BebopInterface.go();

					if (!m_noError)
					{
						Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask go cdei error", "LseqTdBebopHandler");

						int reportErr = BebopInterface.reportError();
						if(reportErr > 0)
						{
							m_Variables["Bebop Error ID"].Value = reportErr;
						}
						m_Variables["PassFail"].Value = false;
						ClearAllResults();
						m_passFlag = false;
					}
					else
					{
						m_Variables["PassFail"].Value = true;
						m_Variables["Bebop Error ID"].Value = 0;
					}

					// If go failed, outputs are still read, but m_passFlag is false, so this
					// slot's arrays are not filled.
					m_noError = BebopInterface.getOutputData(m_outputData,false);

					// Check first to see if we have been aborted 
					if (m_Aborted)
					{
						Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
						// Do not update results in this case
						ClearAllResults();
					}
					else if (!m_noError)
					{
						Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask failed in CDE", "LseqTdBebopHandler");
						// This code stands for a failure while reading outputs, since the engine
						// gives no ID for it.
						m_Variables["Bebop Error ID"].Value = 10005; //make up an error code to represent "Bebop CDE fail" since there's no ID for this error.
						int reportErr = BebopInterface.reportError();
						m_Variables["PassFail"].Value = false;
						ClearAllResults();
						m_needInit = true;
					}
					else
					{
						m_needInit = false;
						// put bebop results into hashtable observable variables
						lock(m_lock)
						{
							m_Variables["TdscdmaFailedFlowId"].Value = GetIntFromBebop("tdscdmaFailedFlowID");

							// fill only success results, so that zero's may be left in global results.. they are probably correct
							if (m_passFlag)
							{
								allRho[sln] = GetDoubleFromBebop("globalRho");
								allRmsEVM[sln] = GetDoubleFromBebop("globalRmsEVM");
								allPeakEVM[sln] = GetDoubleFromBebop("globalPeakEVM");
								allRmsMagnitudeError[sln] = GetDoubleFromBebop("globalRmsMagnitudeError");
								allPeakMagnitudeError[sln] = GetDoubleFromBebop("globalPeakMagnitudeError");
								allRmsPhaseError[sln] = GetDoubleFromBebop("globalRmsPhaseError");
								allPeakPhaseError[sln] = GetDoubleFromBebop("globalPeakPhaseError");
								allRmsFrequencyError[sln] = GetDoubleFromBebop("globalRmsFrequencyError");
								allIQOffset[sln] = GetDoubleFromBebop("globalIQOffset");
								allIqQuadratureSkewInDegs[sln] = GetFloatFromBebop("globalIqQuadratureSkewInDegs");
								allIqGainImbalanceInDb[sln] = GetFloatFromBebop("globalIqGainImbalanceInDb");
								allPeakCdeValue[sln] = GetFloatFromBebop("peakCdeValue");
								allPeakCdeCodeLevel[sln] = GetIntFromBebop("peakCdeCodeLevel");
								allPeakCdeCodeIndex[sln] = GetIntFromBebop("peakCdeCodeIndex");
								allPeakActiveCdeValue[sln] = GetFloatFromBebop("peakActiveCdeValue");
								allPeakActiveCdeCodeLevel[sln] = GetIntFromBebop("peakActiveCdeCodeLevel");
								allPeakActiveCdeCodeIndex[sln] = GetIntFromBebop("peakActiveCdeCodeIndex");
							} // only successful
						} // lock
					} // no errors
				} // if execute succeeded
		
				if (m_Aborted)
				{
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "LseqTdBebopHandler");
				}
				else
				{
					// OnCompleted is raised after every slot, not once per run, so observers see
					// intermediate states before the aggregates below are written.
					OnCompleted();
					Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "LseqTdBebopHandler");
				}

			}// for each slot
				
			// RMS-style results are averaged over the slots and peak results take the largest slot
			// value. GlobalPeakEVMSlotAvg is the mean of the per-slot peaks.
			m_Variables["GlobalRho"].Value = ArrayMean(allRho);
			m_Variables["GlobalRmsEVM"].Value = ArrayMean(allRmsEVM);
			m_Variables["GlobalPeakEVM"].Value = ArrayMax(allPeakEVM);
			m_Variables["GlobalPeakEVMSlotAvg"].Value = ArrayMean(allPeakEVM);
			m_Variables["GlobalRmsMagnitudeError"].Value = ArrayMean(allRmsMagnitudeError);
			m_Variables["GlobalPeakMagnitudeError"].Value = ArrayMax(allPeakMagnitudeError);
			m_Variables["GlobalRmsPhaseError"].Value = ArrayMean(allRmsPhaseError);
			m_Variables["GlobalPeakPhaseError"].Value = ArrayMax(allPeakPhaseError);
			m_Variables["GlobalRmsFrequencyError"].Value = ArrayMean(allRmsFrequencyError);
			// These dB values are averaged as linear amplitudes and then converted back to dB, not
			// averaged directly in dB.
			m_Variables["GlobalIQOffset"].Value = ArrayMeanDb(allIQOffset);
			m_Variables["GlobalIqQuadratureSkewInDegs"].Value = ArrayMean(allIqQuadratureSkewInDegs);
			m_Variables["GlobalIqGainImbalanceInDb"].Value = ArrayMeanDb(allIqGainImbalanceInDb);

			// wherePeak picks which slot supplies the code level and index, so each pair comes
			// from the same slot as its peak value. wherePeak is reused for the active-code peak.
			int wherePeak = 0;
			// When numSlotsHere is zero, the arrays are empty and these results are not updated.
			if (numSlotsHere > 0)
			{
				m_Variables["PeakCdeValue"].Value = ArrayMax(allPeakCdeValue, ref wherePeak);
				m_Variables["PeakCdeCodeLevel"].Value = allPeakCdeCodeLevel[wherePeak];
				m_Variables["PeakCdeCodeIndex"].Value = allPeakCdeCodeIndex[wherePeak];
				m_Variables["PeakActiveCdeValue"].Value = ArrayMax(allPeakActiveCdeValue, ref wherePeak);
				m_Variables["PeakActiveCdeCodeLevel"].Value = allPeakActiveCdeCodeLevel[wherePeak];
				m_Variables["PeakActiveCdeCodeIndex"].Value = allPeakActiveCdeCodeIndex[wherePeak];
			}

		}// if not abort
	}
	private double ArrayMax(double[] srcArray)
	{
		int numElement = srcArray.Length;
		double maxValue = double.MinValue;
		for (int i = 0; i < numElement; i++)
		{
			// Because of >=, a tie goes to the last slot with the maximum. With an empty array the
			// result is double.MinValue.
			if(srcArray[i] >= maxValue)
				maxValue = srcArray[i];
		}
		return maxValue;
	}
	private double ArrayMax(double[] srcArray, ref int maxIndex)
	{
		int numElement = srcArray.Length;
		double maxValue = double.MinValue;
		for (int i = 0; i < numElement; i++)
		{
			// Ties select the last matching index. maxIndex is left unchanged when the array is
			// empty.
			if(srcArray[i] >= maxValue)
			{
				maxValue = srcArray[i];
				maxIndex = i;
			}
		}
		return maxValue;
	}
	private double ArrayMean(double[] srcArray)
	{
		int numElement = 0;
		double sum = 0;
		int numElementnNan = srcArray.Length;
		for (int i = 0; i < numElementnNan; i++)
		{
			sum += srcArray[i];
			numElement++;
		}
		// An empty array gives 0, not NaN. No elements are skipped, so numElement always equals
		// the array length.
		if(numElement != 0)
			return sum/numElement;
		else
			return 0;
	}
	private double ArrayMeanDb(double[] srcArray)
	{
		int numElement = 0;
		double sum = 0;
		int numElementnNan = srcArray.Length;
		for (int i = 0; i < numElementnNan; i++)
		{
			// This converts dB to a linear amplitude ratio: 10^(x/20). Example: -20 dB and -40 dB
			// become 0.1 and 0.01, with a mean of 0.055, which gives about -25.2 dB.
			sum += Math.Pow(10, srcArray[i]/20);
			numElement++;
		}
		if(numElement != 0)
			return 20*Math.Log10(sum/numElement);
		else
			return 0;
	}
	/// <summary>
	/// Clears the burst-detect outputs, which hold a vector over m_resampledMeasV, before the base
	/// class releases its resources.
	/// </summary>
	public override void ReleaseResources()
	{
		m_outputDataMBDtct.Clear();
		base.ReleaseResources();
	}

	#region NameStrings
	public new class EvmNameStrings : LseqTdscdmaBebopHandler.NameStrings
	{
		public const string GlobalRho						= "GlobalRho";
		public const string GlobalRmsEVM					= "GlobalRmsEVM";
		public const string GlobalPeakEVM					= "GlobalPeakEVM";
		public const string GlobalPeakEVMSlotAvg			= "GlobalPeakEVMSlotAvg";
		public const string GlobalRmsMagnitudeError			= "GlobalRmsMagnitudeError";
		public const string GlobalPeakMagnitudeError		= "GlobalPeakMagnitudeError";
		public const string GlobalRmsPhaseError				= "GlobalRmsPhaseError";
		public const string GlobalPeakPhaseError			= "GlobalPeakPhaseError";
		public const string GlobalRmsFrequencyError			= "GlobalRmsFrequencyError";
		public const string GlobalIQOffset					= "GlobalIQOffset";
		public const string GlobalIqQuadratureSkewInDegs	= "GlobalIqQuadratureSkewInDegs";
		public const string GlobalIqGainImbalanceInDb		= "GlobalIqGainImbalanceInDb";
		public const string PeakCdeValue					= "PeakCdeValue";
		public const string PeakCdeCodeLevel				= "PeakCdeCodeLevel";
		public const string PeakCdeCodeIndex				= "PeakCdeCodeIndex";
		public const string PeakActiveCdeValue				= "PeakActiveCdeValue";
		public const string PeakActiveCdeCodeLevel			= "PeakActiveCdeCodeLevel";
		public const string PeakActiveCdeCodeIndex			= "PeakActiveCdeCodeIndex";
		public const string GlobalDecisionPointV			= "GlobalDecisionPointV";
		public const string GlobalReferenceV				= "GlobalReferenceV";
		public const string GlobalMagnitudeErrorV			= "GlobalMagnitudeErrorV";
		public const string GlobalPhaseErrorV				= "GlobalPhaseErrorV";
		public const string GlobalEVMV						= "GlobalEVMV";
		public const string TdscdmaSubFrameRoughTimingV		= "TdscdmaSubFrameRoughTimingV";
		public const string TdscdmaAbsSubFrameRoughTimingV	= "TdscdmaAbsSubFrameRoughTimingV";
		public const string ActiveSlotIndicatorV			= "ActiveSlotIndicatorV";
	}
	#endregion NameStrings
}
}
