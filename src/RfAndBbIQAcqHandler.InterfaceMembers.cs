/*
 * Coordinates three acquisition handlers: RF, baseband with per-channel array variables, and an
 * APD handler that is optional. Parameter writes and lifecycle calls (Setup, PreviewSettings,
 * Execute, Abort) go to whichever path is active, with APD first, then RF, then baseband. The
 * baseband helpers derive sample rate, channel filter fraction and block size from IFBW, sample
 * time or acquisition time, and then clamp the primary and aux rates to 100 MHz. Initialize
 * creates and wires the APD handler and its variables, so it must run before any APD path is used.
 * Completion callbacks copy results from the finished handler into this object and raise Completed
 * unless Abort has set m_Aborted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel.Design;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting;
using Agilent.Physics;
using Agilent.SAPhysics;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.SA.Instrument;
using static Agilent.SA.MAC.BBIQAcqHandler;

namespace Agilent.SA.MAC
{
	public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, INamedComponent, IMac, IDisposable, ISAInputOutput
	{
		/// <summary>
		/// Backing store for ActiveInput; it stays null until first read.
		/// </summary>
		private ActiveInputWrapper m_activeInput;

		/// <summary>The active input (RF or baseband); replaceable, e.g. by tests.</summary>
		public ActiveInputWrapper ActiveInput
		{
			// The first read creates a default wrapper. Setting null makes the next read create a
			// new one.
			get { return m_activeInput ?? (m_activeInput = new ActiveInputWrapper()); }
			set { m_activeInput = value; }
		}

		#region IQ parameter Default values etc

/// <summary>
/// Writes the APD copy when IsApd without returning, so APD and one of baseband or RF both receive
/// the value. Baseband gets channel A of its array; otherwise the RF scalar is set.
/// </summary>
private void SetIntForActiveInputChA(string parameterName, int value)
{
  if (this.IsApd)
  {
    this.m_ApdVariables[parameterName].Value = value;
  }
  if (this.ActiveInput.BasebandIsActive)
  {
    // Baseband values are per-channel arrays, with index 0 for channel A and index 1 for channel
    // B. The array is modified and then assigned back to Value, not only changed in place.
    int[] channelValues = (int[])this.m_BbVariables[parameterName].Value;
    channelValues[0] = value;
    this.m_BbVariables[parameterName].Value = channelValues;
    return;
  }
  this.m_RfVariables[parameterName].Value = value;
}

/// <summary>
/// Writes the same scalar to both sets, so the baseband variable here must hold a plain int rather
/// than a per-channel array.
/// </summary>
private void SetIntForBothRfAndBb(string parameterName, int value)
{
  this.m_BbVariables[parameterName].Value = value;
  this.m_RfVariables[parameterName].Value = value;
}

/// <summary>
/// Mixed form: baseband stores the value in channel A of its array, while RF stores it as a scalar.
/// </summary>
private void SetIntForBothRfAndBbChA(string parameterName, int value)
{
  int[] channelValues = (int[])this.m_BbVariables[parameterName].Value;
  channelValues[0] = value;
  this.m_BbVariables[parameterName].Value = channelValues;
  this.m_RfVariables[parameterName].Value = value;
}

private void SetIntForBbChA(string parameterName, int value)
{
  int[] channelValues = (int[])this.m_BbVariables[parameterName].Value;
  channelValues[0] = value;
  this.m_BbVariables[parameterName].Value = channelValues;
}

/// <summary>
/// Channel B is index 1, so the array must have at least two elements.
/// </summary>
private void SetIntForBbChB(string parameterName, int value)
{
  int[] channelValues = (int[])this.m_BbVariables[parameterName].Value;
  channelValues[1] = value;
  this.m_BbVariables[parameterName].Value = channelValues;
}

/// <summary>
/// Read precedence is APD, then baseband, then RF, and it matches SetIntForActiveInputChA.
/// </summary>
private string GetStringForActiveInput(string parameterName)
{
  if (this.IsApd)
  {
    return (string)this.m_ApdVariables[parameterName].Value;
  }
  if (this.ActiveInput.BasebandIsActive)
  {
    return (string)this.m_BbVariables[parameterName].Value;
  }
  return (string)this.m_RfVariables[parameterName].Value;
}

private void SetStringForBothRfAndBb(string parameterName, string value)
{
  // The APD write depends on an APD handler existing, not on IsApd, so it still happens while
  // another input is active.
  if (this.m_ApdAcqHandler != null)
    this.m_ApdVariables[parameterName].Value = value;
  this.m_BbVariables[parameterName].Value = value;
  this.m_RfVariables[parameterName].Value = value;
}

/// <summary>
/// Gaussian maps to Gaussian; None and every other shape map to FlatTop.
/// </summary>
private PhysicsEnums.RBWType ToRBWType(PhysicsEnums.ChannelFilterShapeEnum cfs)
{
  switch (cfs)
  {
    case PhysicsEnums.ChannelFilterShapeEnum.None:
      break;
    case PhysicsEnums.ChannelFilterShapeEnum.Gaussian:
      return PhysicsEnums.RBWType.Gaussian;
    default:
      return PhysicsEnums.RBWType.FlatTop;
  }
  return PhysicsEnums.RBWType.FlatTop;
}

/// <summary>
/// Only Gaussian survives the trip. Every other RBW type becomes None, so FlatTop maps to None and
/// None maps back to FlatTop.
/// </summary>
private PhysicsEnums.ChannelFilterShapeEnum ToChannelFilterShape(PhysicsEnums.RBWType rbw)
{
  if (rbw == PhysicsEnums.RBWType.Gaussian)
    return PhysicsEnums.ChannelFilterShapeEnum.Gaussian;
  return PhysicsEnums.ChannelFilterShapeEnum.None;
}

/// <summary>
/// Ceiling division, so blocks × size is never less than acqPts. Example: 1001 points in 4 blocks
/// gives 250, and 4×250=1000&lt;1001 raises it to 251. A zero block count throws
/// DivideByZeroException.
/// </summary>
private static int ComputeBbBlockSizeForAcqPts(int acqPts, int blocksPerCapture)
{
  int blockSize = acqPts / blocksPerCapture;
  if (blocksPerCapture * blockSize < acqPts)
  {
    blockSize += 1;
  }
  return blockSize;
}

private void SetBbAcqPointsFromTime(double bbAcqTime)
{
  int[] blocks = (int[])this.m_BbVariables["BlocksPerCapture"].Value;
  int[] blockSizes = (int[])this.m_BbVariables["BlockSize"].Value;
  double[] sampleRate = (double[])this.m_BbVariables["SampleRate"].Value;
  // Counts both ends of the interval: 1 + ceil(time × rate). Example: 1 ms at 1e6 samples/s gives
  // 1001 points, or 251 per block with 4 blocks. Only channel A's block size changes.
  double samplePoints = 1 + (Math.Ceiling(bbAcqTime * sampleRate[0]));
  blockSizes[0] = ComputeBbBlockSizeForAcqPts((int)samplePoints, blocks[0]);
  this.m_BbVariables["BlockSize"].Value = blockSizes;
}

/// <summary>
/// The aux clamp reads channel A's SampleRate, so it must run after either mode has stored that
/// value.
/// </summary>
private void SetBbChBwAndSampleRate()
{
  if (this.m_BbIsAcqTimeMode)
  {
    this.SetBbChBwAndSampleRateByTime();
  }
  else
  {
    this.SetBbChBwAndSampleRateByPoints();
  }
  this.ComputeAuxChannelBandwidth();
}

/// <summary>
/// Time mode. With zero IFBW the rate comes from the sample time, or 1 MHz when that is also zero,
/// with a filter fraction of 1 and a factor of 1. Otherwise rate = factor × IFBW / fraction, where
/// the factor is 1 for IQ input and 2 otherwise. Example: IFBW 10e6, non-IQ input, fraction 0.8
/// gives 25e6.
/// </summary>
private void SetBbChBwAndSampleRateByTime()
{
  double sampleRate = 0.0;
  double chanFilterBW = 1.0;
  if (m_BbIFBW == 0.0f)
  {
    if (m_BbSampleTime != 0.0f)
    {
      sampleRate = 1/this.m_BbSampleTime;
    }
    else
    {
      sampleRate = 1E6;
    }
    chanFilterBW = 1.0;
    //we want if IfBw == 0 to set the factor to 1
    m_BbIfbwToSampleRateFactor = 1;
  }
  else
  {
    m_BbIfbwToSampleRateFactor = IsDualChannelInput() ? 1:2;
    chanFilterBW = GetChFilterBwForFilterShape(this.m_BbAcqHandler.ChannelFilterShape[0]);
    sampleRate = m_BbIfbwToSampleRateFactor * m_BbIFBW / chanFilterBW;
  }
  this.ValidateAndSetBbSampleRateAndChanFilterBW(sampleRate, chanFilterBW);
  // Must follow the call above, because the block size is computed from the SampleRate just stored
  // in the baseband variables. Example: m_BbLastAcqTimeSet of 1 ms at 1e6 with 4 blocks gives
  // BlockSize 251 for channel A.
  this.SetBbAcqPointsFromTime(this.m_BbLastAcqTimeSet);
}

/// <summary>
/// Points mode. The factor is set before the IFBW branch, so it is 1 or 2 even when IFBW is zero,
/// unlike time mode. The fraction defaults to 0.8 and is replaced by the shape's value only when
/// IFBW is nonzero and precalculated points are not in use. Block size is left unchanged.
/// </summary>
private void SetBbChBwAndSampleRateByPoints()
{
  m_BbIfbwToSampleRateFactor = IsDualChannelInput() ? 1:2;
  double chanFilterBW = 0.8;
  double sampleRate = 0.0;
  if (m_BbIFBW == 0.0f)
  {
    if (m_BbSampleTime != 0.0f)
    {
      sampleRate = 1/this.m_BbSampleTime;
    }
    else
    {
      sampleRate = 1E6;
    }
  }
  else
  {
    if (!this.m_BbUsePrecalculatedPointsToSampleRate)
    {
      chanFilterBW = GetChFilterBwForFilterShape(this.m_BbAcqHandler.ChannelFilterShape[0]);
    }
    sampleRate = m_BbIfbwToSampleRateFactor * m_BbIFBW / chanFilterBW;
  }
  this.ValidateAndSetBbSampleRateAndChanFilterBW(sampleRate, chanFilterBW);
}

/// <summary>
/// Does nothing unless baseband is active, so both rate modes store nothing for RF or APD. Above
/// 100 MHz the rate is pinned to 1e8, and the fraction is scaled to keep rate × fraction constant.
/// Example: 2e8 at 0.4 gives 1e8 at 0.8. A product above 1e8 trips the debug assert and leaves the
/// fraction above 1.
/// </summary>
private void ValidateAndSetBbSampleRateAndChanFilterBW(double sampleRate, double chanFilterBW)
{

  if (!this.ActiveInput.BasebandIsActive)
  {
    return;
  }
  if (sampleRate > 1e8)
  {
    double max = sampleRate * chanFilterBW;
    AssertUtil.DebugAssert("RfAndBbIQAcqHandler", max <= 1e8, "Requested IFBW or SampleRate exceeds limits");
    chanFilterBW = max / 1e8;
    sampleRate = 1e8;
  }
  AssertUtil.DebugAssert("RfAndBbIQAcqHandler", sampleRate <= 1e8, "Requested IFBW or SampleRate exceeds limits");
  SetDoubleForBbChA("ChannelFilterBandwidth", chanFilterBW);
  SetDoubleForBbChA("SampleRate", sampleRate);
}

private void ComputeAuxChannelBandwidth()
{
  // The aux channel always uses the None shape's fraction, whatever shape channel A uses.
  double chanFilterBW = GetChFilterBwForFilterShape(PhysicsEnums.ChannelFilterShapeEnum.None);
  double auxBW = m_BbIfbwToSampleRateFactor * m_BbAuxIFBW / chanFilterBW;
  // Converts the aux IFBW to a rate with the same factor as channel A, then clamps the sum to 100
  // MHz. Example: a primary of 8e7 plus an aux of 3e7 reduces the aux to 2e7. If the primary is
  // already at 1e8, the aux becomes zero.
  double primaryPlusAux = GetDoubleForBbChA("SampleRate") + auxBW;
  // Limit Aux channel SampleRate to 100 MHz, maximum allowed HW limit
  if (primaryPlusAux > 1e8)
  {
    auxBW = 1e8 - GetDoubleForBbChA("SampleRate");
  }
  // Converts the clamped rate back into m_BbAuxIFBW, so an unclamped value comes back unchanged
  // apart from rounding.
  m_BbAuxIFBW = auxBW / m_BbIfbwToSampleRateFactor * chanFilterBW;
}

private bool IsDualChannelInput()
{
		// Reads the system-wide current BBIQ input, not a per-handler setting. Only IQ counts as
		// dual channel.
		if (BbiqInputCurrentProxy.SystemCurrentPropertyValues.BbiqSignalInput == Agilent.SA.Types.BbiqSignalInput.IQ)
		{
			return true;
		}
		return false;
}

private double ComputeActualBbIFBW(double bbActSampleRate)
{
  // Inverse of the rate formula, using channel A's filter bandwidth as reported by the baseband
  // handler. Example: 25e6 / 2 × 0.8 = 10e6.
  return bbActSampleRate / m_BbIfbwToSampleRateFactor * this.m_BbAcqHandler.ChannelFilterBandwidth[0];
}

private void SetBBAuxChannelCfAndBw()
{
  // A ReceiverBMagnitude trigger turns channel B into the aux receiver. Its center is m_BbAuxCF,
  // its rate is the clamped aux IFBW × factor, its input mode is copied from channel A, and its
  // block count and size are zeroed. Any other source disables channel B and restores its default
  // center, rate and block settings.
  if ((PhysicsEnums.TriggerSource)this.GetTriggerSource() == PhysicsEnums.TriggerSource.ReceiverBMagnitude)
  {
    this.SetDoubleForBbChB("CenterFrequency", this.m_BbAuxCF);
    this.SetDoubleForBbChB("SampleRate", this.m_BbAuxIFBW * m_BbIfbwToSampleRateFactor);
    BBIQAcqHandler.InputModeEnum[] value = (BBIQAcqHandler.InputModeEnum[])m_BbVariables["InputMode"].Value;
    value[1] = value[0];
    m_BbVariables["InputMode"].Value = value;
    int[] blocksPerCapture = (int[])m_BbVariables["BlocksPerCapture"].Value;
    blocksPerCapture[1] = 0;
    m_BbVariables["BlocksPerCapture"].Value = blocksPerCapture;
    int[] blockSize = (int[])m_BbVariables["BlockSize"].Value;
    blockSize[1] = 0;
    m_BbVariables["BlockSize"].Value = blockSize;
  }
  else
  {
    this.SetDoubleForBbChB("CenterFrequency", this.m_DefaultAuxCF);
    this.SetDoubleForBbChB("SampleRate", this.m_DefaultAuxSampleRate);
    BBIQAcqHandler.InputModeEnum[] value = (BBIQAcqHandler.InputModeEnum[])m_BbVariables["InputMode"].Value;
    value[1] = BBIQAcqHandler.InputModeEnum.InputDisabled;
    m_BbVariables["InputMode"].Value = value;
    int[] blocksPerCapture = (int[])m_BbVariables["BlocksPerCapture"].Value;
    blocksPerCapture[1] = this.m_DefaultAuxBlockCount;
    m_BbVariables["BlocksPerCapture"].Value = blocksPerCapture;
    int[] blockSize = (int[])m_BbVariables["BlockSize"].Value;
    blockSize[1] = this.m_DefaultAuxBlockSize;
    m_BbVariables["BlockSize"].Value = blockSize;
  }
}

/// <summary>
/// return channel filter bandwidth for given channel filter shape.
/// </summary>
/// <param name="cfs">channel filter shape</param>
/// <returns>channel filter bandwidth</returns>
protected virtual double GetChFilterBwForFilterShape(PhysicsEnums.ChannelFilterShapeEnum cfs)
{
  // Both rate modes, the aux clamp and the inverse IFBW rely on this mapping through different
  // paths, so an override changes all of the shape-based fractions.
  return BBIQAcqHandler.GetDefaultChFilterBwForFilterShape(cfs);
}
		#endregion

		#region INamedComponent Members

		public int ID
		{
			get
			{
				return this.m_ID;
			}
			set
			{
				this.m_ID = value;
			}
		}

		public string Name
		{
			get
			{
				return this.m_Name;
			}
			set
			{
				this.m_Name = value;
			}
		}

		#endregion

		#region IMacEngine Members

		public bool IsSynchronized
		{
			get
			{
				// Always false, whatever state the handler is in.
				return false;
			}
		}

		public IVariables Variables
		{
			get
			{
				return this.m_Variables;
			}
			set
			{
				// Casts to the concrete Variables type. Any other IVariables implementation throws
				// InvalidCastException, while null is stored as is.
				this.m_Variables = (Variables)value;
			}
		}

		public void Initialize(IMac acqHandler)
		{
			// The RF handler is given the platform database on every call, whatever the active
			// input is.
			m_RfAcqHandler.PlatformDatabase = this.PlatformDatabase;
			if (this.IsApd && (this.m_ApdAcqHandler == null || m_ApdAcqHandler == null))
			{
				// An APD handler is created only when IsApd is set, none exists yet, and a
				// platform database is available. Otherwise APD stays unwired.
				if (this.PlatformDatabase != null)
				{
					this.m_ApdAcqHandler = new ApdAcqHandler(m_hostName);
					m_ApdAcqHandler.AddParentArrayManagerObserver(this._arrayMgrObserver);
				}
			}
			// Runs for an APD handler created here or earlier. It routes the APD-specific
			// variables through this object's getters and setters and forwards all seven APD
			// events to this object's handlers.
			if (m_ApdAcqHandler != null)
			{
				// register the maclevel setters and getter for APD
				m_Variables["Offset"].Getter += this.GetOffset;
				m_Variables["Shift"].Getter += this.GetShift;
				m_Variables["MeasurementTime"].Getter += this.GetMeasurementTime;
				m_Variables["CenterAmptd"].Getter += this.GetCenterAmptd;
				m_Variables["SingleCapture"].Getter += this.GetSingleCapture;
				m_Variables["SetupOnly"].Getter += this.GetSetupOnly;

				m_Variables["Offset"].Setter += this.SetOffset;
				m_Variables["Shift"].Setter += this.SetShift;
				m_Variables["MeasurementTime"].Setter += this.SetMeasurementTime;
				m_Variables["CenterAmptd"].Setter += this.SetCenterAmptd;
				m_Variables["SingleCapture"].Setter += this.SetSingleCapture;
				m_Variables["SetupOnly"].Setter += this.SetSetupOnly;

				// Event Handler
				this.m_ApdAcqHandlerCompletedEventHandler = EventHandlerFactory.Create(this.OnGaplessAcqDone, true);
				this.m_ApdAcqHandlerNewDataEventHandler = EventHandlerFactory.Create(this.OnGaplessAcqNewData, true);
				this.m_ApdAcqHandlerAbortedEventHandler = EventHandlerFactory.Create(this.OnAcqAborted, true);
				this.m_ApdAcqHandlerTriggeredEventHandler = EventHandlerFactory.Create(this.OnTriggered, true);
				this.m_ApdAcqHandlerWaitForTriggerEventHandler = EventHandlerFactory.Create(this.OnWaitForTrigger, true);
				this.m_ApdAcqHandlerADCOverloadEventHandler = EventHandlerFactory.Create(this.OnADCOverload, true);
				this.m_ApdAcqHandlerRFPreselOverloadEventHandler = EventHandlerFactory.Create(this.OnRFPreselOverload, true);
				m_ApdAcqHandler.Completed += m_ApdAcqHandlerCompletedEventHandler;
				m_ApdAcqHandler.NewData += m_ApdAcqHandlerNewDataEventHandler;
				m_ApdAcqHandler.Aborted += m_ApdAcqHandlerAbortedEventHandler;
				m_ApdAcqHandler.Triggered += m_ApdAcqHandlerTriggeredEventHandler;
				m_ApdAcqHandler.WaitForTrigger += m_ApdAcqHandlerWaitForTriggerEventHandler;
				m_ApdAcqHandler.ADCOverload += m_ApdAcqHandlerADCOverloadEventHandler;
				m_ApdAcqHandler.RFPreselOverload += m_ApdAcqHandlerRFPreselOverloadEventHandler;

				// The APD helpers above index m_ApdVariables, so they depend on this assignment.
				m_ApdVariables = m_ApdAcqHandler.Variables;
			}
		}
		#endregion //IMacEngine Members


		#region IDisposable Members

		/// <summary>
		/// Managed cleanup runs only when disposing: it unsubscribes the stored delegates before
		/// disposing each sub-handler. References are cleared in both cases.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._arrayMgrObserver != null)
				{
					this._arrayMgrObserver.Dispose();
				}
				if (this.m_RfAcqHandler != null)
				{
					this.m_RfAcqHandler.Completed -= this.m_RfAcqHandlerCompletedEventHandler;
					this.m_RfAcqHandler.Aborted -= this.m_RfAcqHandlerAbortedEventHandler;
					this.m_RfAcqHandler.Triggered -= this.m_RfAcqHandlerTriggeredEventHandler;
					this.m_RfAcqHandler.WaitForTrigger -= this.m_RfAcqHandlerWaitForTriggerEventHandler;
					this.m_RfAcqHandler.Dispose();
				}
				if (this.m_BbAcqHandler != null)
				{
					this.m_BbAcqHandler.Completed -= this.m_BbAcqHandlerCompletedEventHandler;
					this.m_BbAcqHandler.Aborted -= this.m_BbAcqHandlerAbortedEventHandler;
					this.m_BbAcqHandler.Triggered -= this.m_BbAcqHandlerTriggeredEventHandler;
					this.m_BbAcqHandler.WaitForTrigger -= this.m_BbAcqHandlerWaitForTriggerEventHandler;
					this.m_BbAcqHandler.Dispose();
				}
				if (this.m_ApdAcqHandler != null)
				{
					this.m_ApdAcqHandler.Completed -= this.m_ApdAcqHandlerCompletedEventHandler;
					this.m_ApdAcqHandler.NewData -= this.m_ApdAcqHandlerNewDataEventHandler;
					this.m_ApdAcqHandler.Aborted -= this.m_ApdAcqHandlerAbortedEventHandler;
					this.m_ApdAcqHandler.Triggered -= this.m_ApdAcqHandlerTriggeredEventHandler;
					this.m_ApdAcqHandler.WaitForTrigger -= this.m_ApdAcqHandlerWaitForTriggerEventHandler;
					this.m_ApdAcqHandler.ADCOverload -= this.m_ApdAcqHandlerADCOverloadEventHandler;
					this.m_ApdAcqHandler.RFPreselOverload -= this.m_ApdAcqHandlerRFPreselOverloadEventHandler;
					this.m_ApdAcqHandler.Dispose();
				}
			}
			this._arrayMgrObserver = null;

			m_RfAcqHandler = null;
			m_BbAcqHandler = null;
			m_ApdAcqHandler = null;
		}

		~RfAndBbIQAcqHandler()
		{
			// The finalizer path neither unsubscribes nor disposes the sub-handlers; it only drops
			// the references.
			this.Dispose(false);
		}

		public void Dispose()
		{
			// Suppressing finalization after full cleanup stops the finalizer from running
			// Dispose(false) again.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region IAcqHandler Members


		public bool Enabled
		{
			get
			{
				return this.m_Enabled;
			}
			set
			{
				this.m_Enabled = value;

				// RF and baseband handlers are dereferenced unconditionally, while APD is checked
				// for null. Disabling also drops the last data and clears the remote file lists.
				m_RfAcqHandler.Enabled = this.m_Enabled;
				m_BbAcqHandler.Enabled = this.m_Enabled;

				if (m_ApdAcqHandler != null)
				{
					m_ApdAcqHandler.Enabled = this.m_Enabled;
				}

				if (!this.m_Enabled)
				{
					DataFloat = null;
					ExDataFloat = null;
					DataRemoteList.Clear();
					DataFloatRemoteList.Clear();
				}
			}
		}

		/// <summary>
		/// Applies pending input/output settings first, then clears the abort flag so that
		/// completion events can fire again. The baseband handler is set up before RF, and APD is
		/// set up only while IsApd.
		/// </summary>
		public void Setup()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "RfAndBbIQAcqHandler");

			// Updating settings after observer registered
			if (this.m_IoSettings.Dirty)
			{
				this.ApplySAInputOutputSettings();
			}

			this.m_Aborted = false;

			m_BbAcqHandler.Setup();
			m_RfAcqHandler.Setup();

			if (m_ApdAcqHandler != null && this.IsApd)
			{
				m_ApdAcqHandler.Setup();
			}

		  BBIQAcqHandler.OutputDataTypeEnum[] value = (BBIQAcqHandler.OutputDataTypeEnum[])m_BbVariables["OutputDataType"].Value;
		  // Every output type except VIDEOinLIN on channel A is forced back to the IQ constant.
		  if (value[0] != BBIQAcqHandler.OutputDataTypeEnum.VIDEOinLIN)
		  {
				this.m_BbVariables["OutputDataType"].Value = Constants.OutputDataTypeIQ;
			}


			if (this.m_DoAutoInputOutputIQSettings)
			{
				this.ApplyInputOutputIQSettings(); // should be done after getting sample time
			}

		}

		public void UpdateRFPowerRange(IRFInputPowerRange rfInputPowerRange)
		{
			// This method is required for MeasurementGroup
			this.RFInputPowerRange = rfInputPowerRange;

			m_RfAcqHandler.SetupRFInputPowerRange();
		}


		public double GetNoiseFloor()
		{
			// Always comes from the RF handler, even while baseband or APD is active.
			return this.m_RfAcqHandler.NoiseFloor;
		}
		public void PreviewSettings()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", "RfAndBbIQAcqHandler");

			// Updating settings after observer registered
			if (this.m_IoSettings.Dirty)
			{
				this.ApplySAInputOutputSettings();
			}

			// Uses the same priority as Execute, and copies the predicted values from the chosen
			// handler without acquiring. If no path is active, nothing is updated.
			if (this.IsApd)
			{
				// Abort reads this flag to choose between the RF and baseband handlers.
				this.m_wasBbLastExecuted = false;
				this.m_ApdAcqHandler.PreviewSettings();
				this.ActualAcquisitionPoints = this.m_ApdAcqHandler.ActualAcquisitionPoints;
				this.ActualAcqTime = this.m_ApdAcqHandler.ActualAcqTime;
				this.ActualIFBw = this.m_ApdAcqHandler.ActualIFBw;
				this.SampleInterval = this.m_ApdAcqHandler.SampleInterval;
				this.ErrorsAndWarnings = this.m_ApdAcqHandler.ErrorsAndWarnings;
			}
			else if (this.ActiveInput.RfIsActive)
			{
				this.m_wasBbLastExecuted = false;
				this.m_RfAcqHandler.PreviewSettings();
				this.ActualAcquisitionPoints = this.m_RfAcqHandler.ActualAcquisitionPoints;
				this.ActualAcqTime = this.m_RfAcqHandler.ActualAcqTime;
				this.ActualIFBw = this.m_RfAcqHandler.ActualIFBw;
				this.SampleInterval = this.m_RfAcqHandler.SampleInterval;
				this.ErrorsAndWarnings = this.m_RfAcqHandler.ErrorsAndWarnings;
			}
			else if (this.ActiveInput.BasebandIsActive)
			{
				this.m_wasBbLastExecuted = true;
				if (this.m_DoAutoInputOutputIQSettings)
				{
					this.ApplyInputOutputIQSettings(); // should be done after getting sample time
				}

				this.m_BbAcqHandler.PreviewSettings();
				// A zero actual rate falls back to the requested rate. Points are block size ×
				// block count, and time spans points − 1 intervals. Example: 4×251 points at 1e6
				// gives 1004 points and 1.003 ms.
				double actSampleRate = this.m_BbAcqHandler.ActualSampleRate[0];
				if (actSampleRate == 0.0)
				{
					actSampleRate = this.m_BbAcqHandler.SampleRate[0];
				}
				double sampleTime = 1.0 / actSampleRate;
				int acqPoints = this.m_BbAcqHandler.BlockSize[0] * this.m_BbAcqHandler.BlocksPerCapture[0];
				double acqTime = sampleTime * (acqPoints - 1);
				double ifBW = this.ComputeActualBbIFBW(actSampleRate);

				this.ActualAcquisitionPoints = acqPoints;
				this.ActualAcqTime = acqTime;
				this.ActualIFBw = ifBW;
				this.SampleInterval = sampleTime;
				this.ErrorsAndWarnings = this.m_BbAcqHandler.ErrorsAndWarnings;
			}
		}

		public virtual void Abort()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Abort", "RfAndBbIQAcqHandler");
			// The flag is set before the handler is aborted. The completion handlers check it and
			// then skip Completed.
			this.m_Aborted = true;
			// IsApd wins. Otherwise the path recorded by the last Execute or PreviewSettings
			// decides between RF and baseband.
			if (this.IsApd)
			{
				this.m_ApdAcqHandler.Abort();
			}
			else if (!this.m_wasBbLastExecuted)
			{
				this.m_RfAcqHandler.Abort();
			}
			else
			{
				this.m_BbAcqHandler.Abort();
			}

			this.SafeInvokeAbortEvent();
		}

		protected void SafeInvokeAbortEvent()
		{
			// The Aborted event is raised under m_AbortLockValue with null event args.
			lock (m_AbortLockValue)
			{
				EventHelper.SafeInvokeEvent(this.Aborted, this, null);
			}
		}

		public virtual void Execute()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "RfAndBbIQAcqHandler");
			// Status bits are cleared before every acquisition, whichever path runs.
			this.StatusBits.Clear();
			if (this.IsApd)
			{
				// Marks the last run as non-RF for APD too, although Abort checks IsApd first.
				this.m_wasBbLastExecuted = true;
				if (this.m_DoAutoIQSettingsOnExecute)
				{
					this.ApplyInputOutputIQSettings(); // should be done after getting sample time
				}
				this.m_ApdAcqHandler.Execute();
			}
			else if (this.ActiveInput.RfIsActive)
			{
				this.m_wasBbLastExecuted = false;
				this.m_RfAcqHandler.Execute();
			}
			else if (this.ActiveInput.BasebandIsActive)
			{
				this.m_wasBbLastExecuted = true;
				// IQ settings are reapplied only in the APD and baseband paths, before the handler
				// executes.
				if (this.m_DoAutoIQSettingsOnExecute)
				{
					this.ApplyInputOutputIQSettings(); // should be done after getting sample time
				}
				this.m_BbAcqHandler.Execute();
			}
		}


		public virtual void ExecuteSetupOnly()
		{
			// Always throws, as do all the IMIMO members below.
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ExecuteSetupOnly()");
		}
		#endregion //IMac Members

		#region IMIMO Members

		public virtual void ConfigRemoteRfAndBbIQAcqHandlers(bool isAdd = true)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ConfigRemoteRfAndBbIQAcqHandlers()");
		}

		public virtual void AbortState(bool doAbort = true)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.AbortState()");
		}

		public virtual void ConfigLocalSpecificParameters(Dictionary<string, object> dic = null)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ConfigLocalSpecificParameters()");
		}

		public virtual void ConfigLocalSyncRoute(Agilent.Physics.SyncConfig sc)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ConfigLocalSyncRoute(SyncConfig)");
		}

		public virtual void ConfigLocalRemoteList(string ipAddr)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ConfigLocalRemoteList(string)");
		}
		public virtual void ConfigRemoteSpecificParameters(Dictionary<string, object> dic = null)
		{
			throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.ConfigRemoteSpecificParameters()");
		}

		#endregion //IMIMO Members

		#region IPhysicsRequester Members

		public void GetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName = null)
		{
			// Only the RF path is supported. Any other active input, APD included when RF is not
			// active, throws.
			if (this.ActiveInput.RfIsActive)
			{
				this.m_RfAcqHandler.GetPhysicsRequestParameterValue(dicPar, parName);
			}
			else
			{
				throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.GetPhysicsRequestParameterValue(string) for BBIQ");
			}
		}

		public void SetPhysicsRequestParameterValue(Dictionary<string, object> dicPar, string parName = null)
		{
			if (this.ActiveInput.RfIsActive)
			{
				this.m_RfAcqHandler.SetPhysicsRequestParameterValue(dicPar, parName);
			}
			else
			{
				throw new InvalidOperationException("Cannot call RfAndBbIQAcqHandler.SetPhysicsRequestParameterValue(Dictionary<string, object>, string) for BBIQ");
			}
		}
		#endregion // IPhysicsRequester Members

		#region Event Handlers

		protected virtual void OnRfAcqDone(object source, System.EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnRfAcqDone", this.ToString());

			// Copies every result and the remote file lists from the RF handler. Completed is not
			// raised after an abort.
			this.ActualAcquisitionPoints = m_RfAcqHandler.ActualAcquisitionPoints;

			this.ActualAcqTime = m_RfAcqHandler.ActualAcqTime;
			this.DataFloat = this.m_RfAcqHandler.DataFloat;
			this.ExDataFloat = this.m_RfAcqHandler.ExDataFloat;
			this.ActualIFBw = m_RfAcqHandler.ActualIFBw;
			this.SampleInterval = m_RfAcqHandler.SampleInterval;
			this.ErrorsAndWarnings = m_RfAcqHandler.ErrorsAndWarnings;
			this.TriggerInterpolatorTime = m_RfAcqHandler.TriggerInterpolatorTime;

			this.ClippingLevel = m_RfAcqHandler.ClippingLevel;
			this.DBFS = m_RfAcqHandler.DBFS;

			// get the data filenames
			this.DataRemoteList = m_RfAcqHandler.DataRemoteList;
			this.DataFloatRemoteList = m_RfAcqHandler.DataFloatRemoteList;
			this.ExDataRemoteList = m_RfAcqHandler.ExDataRemoteList;


			if (!this.m_Aborted)
			{
				EventHelper.SafeInvokeEvent(this.Completed, this, EventArgs.Empty);
			}
		}

		protected virtual void OnBbAcqDone(object source, System.EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBbAcqDone", this.ToString());

			// Results come from channel A only. Time uses the actual point count, not the block
			// product. ClippingLevel, DBFS and the remote lists keep their earlier values.
			double actSampleRate = this.m_BbAcqHandler.ActualSampleRate[0];
			if (actSampleRate == 0.0)
			{
				actSampleRate = this.m_BbAcqHandler.SampleRate[0];
			}

			double sampleTime = 1.0 / actSampleRate;
			double acqTime = sampleTime * (this.m_BbAcqHandler.ActualAcquisitionPoints[0] - 1);
			double ifBW = this.ComputeActualBbIFBW(actSampleRate);

			this.ActualAcquisitionPoints = this.m_BbAcqHandler.ActualAcquisitionPoints[0];

			this.ActualAcqTime = acqTime;
			// Channel B data is not forwarded.
			this.DataFloat = this.m_BbAcqHandler.ReceiverDataChAFloat;
			this.ExDataFloat = this.m_BbAcqHandler.ExReceiverDataChAFloat;

			this.ActualIFBw = ifBW;
			this.SampleInterval = sampleTime;
			this.ErrorsAndWarnings = this.m_BbAcqHandler.ErrorsAndWarnings;
			this.TriggerInterpolatorTime = this.m_BbAcqHandler.TriggerInterpolatorTime[0];

			if (!this.m_Aborted)
			{
				EventHelper.SafeInvokeEvent(this.Completed, this, EventArgs.Empty);
			}
		}

		protected virtual void OnGaplessAcqDone(object source, System.EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnGaplessAcqDone", this.ToString());

			// Mirrors OnRfAcqDone but reads from the APD handler.
			this.ActualAcquisitionPoints = this.m_ApdAcqHandler.ActualAcquisitionPoints;

			this.ActualAcqTime = this.m_ApdAcqHandler.ActualAcqTime;
			this.DataFloat = this.m_ApdAcqHandler.DataFloat;
			this.ExDataFloat = this.m_ApdAcqHandler.ExDataFloat;
			this.ActualIFBw = this.m_ApdAcqHandler.ActualIFBw;
			this.SampleInterval = this.m_ApdAcqHandler.SampleInterval;
			this.ErrorsAndWarnings = this.m_ApdAcqHandler.ErrorsAndWarnings;
			this.TriggerInterpolatorTime = this.m_ApdAcqHandler.TriggerInterpolatorTime;

			this.ClippingLevel = this.m_ApdAcqHandler.ClippingLevel;
			this.DBFS = this.m_ApdAcqHandler.DBFS;

			// get remote file names
			this.DataRemoteList = this.m_ApdAcqHandler.DataRemoteList;
			this.DataFloatRemoteList = this.m_ApdAcqHandler.DataFloatRemoteList;
			this.ExDataRemoteList = this.m_ApdAcqHandler.ExDataRemoteList;

			// Send completed event
			if (!this.m_Aborted)
			{
				EventHelper.SafeInvokeEvent(this.Completed, this, EventArgs.Empty);
			}
		}

		protected virtual void OnGaplessAcqNewData(object source, System.EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnGaplessAcqNewData", this.ToString());
			// Intermediate APD data: the histogram and clipping value are refreshed before NewData
			// is raised. NewData is raised only if no abort has been requested.
			this.Histogram = this.m_ApdAcqHandler.Histogram;
			this.InputClippingValue = this.m_ApdAcqHandler.InputClippingValue;

			this.DataRemoteList = this.m_ApdAcqHandler.DataRemoteList;
			this.DataFloatRemoteList = this.m_ApdAcqHandler.DataFloatRemoteList;
			this.ExDataRemoteList = this.m_ApdAcqHandler.ExDataRemoteList;

			// send newData event
			if (!this.m_Aborted)
			{
				EventHelper.SafeInvokeEvent(this.NewData, this, EventArgs.Empty);
			}
		}

		protected virtual void OnAcqAborted(object source, System.EventArgs args)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqAborted", this.ToString());
			// Forwards the sub-handler's original args. The other forwarders below pass null
			// instead.
			EventHelper.SafeInvokeEvent(this.Aborted, this, args);
		}

		protected virtual void OnTriggered(object sender, System.EventArgs msvc)
		{
			EventHelper.SafeInvokeEvent(this.Triggered, this, null);
		}

		protected virtual void OnWaitForTrigger(object sender, System.EventArgs msvc)
		{
			EventHelper.SafeInvokeEvent(this.WaitForTrigger, this, null);
		}

		protected virtual void OnADCOverload(object sender, System.EventArgs msvc)
		{
			EventHelper.SafeInvokeEvent(this.ADCOverload, this, null);
		}

		protected virtual void OnRFPreselOverload(object sender, System.EventArgs msvc)
		{
			EventHelper.SafeInvokeEvent(this.RFPreselOverload, this, null);
		}

		#endregion

	}
}
