/*
 * Declares a channel power calculator. Trace input comes in two forms, a double array with its
 * length or a float array segment, alongside the frequency and bandwidth settings, and the results
 * are ChannelPower and PowerSpectralDensity. Callers drive it through Initialize, Setup and the
 * Execute overloads, and it reports back through four events. The last three methods match those
 * of MarshalByRefObject, so a remoting proxy exposes them through the interface.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	public interface IChannelPowerEngine : IDisposable
	{
		/// <summary>
		/// IsDone is settable here and is separate from IAclrCalcEngineUser.IsDone, which takes the
		/// engine as its argument.
		/// </summary>
		bool IsDone { get; set; }
		bool EnablePeakDensityPerMHz { get; set; }
		int FastPowerChannelIndex { get; set; }

		/// <summary>
		/// CategoryAttribute groups properties in a PropertyGrid, with inputs under Parameters and
		/// the two outputs under Results; both result properties still have setters.
		/// </summary>
		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double[] TraceData { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		int TraceDataLength { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		ArraySegmentEx<float> TraceDataArraySegmentFloat { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double TraceStartFrequency { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double TraceStopFrequency { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double IbwCenterFrequency { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double IntegrationBW { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double ResolutionBW { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double NoiseBW { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double PsdBW { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		double VoltsSqToDbmForIQData { get; set; }

		[CategoryAttribute("ChannelPowerEngine Parameters")]
		ChannelPowerEngine.AmpltdUnit TraceAmpltdUnit { get; set; }

		[CategoryAttribute("ChannelPowerEngine Results")]
		double ChannelPower { get; set; }

		[CategoryAttribute("ChannelPowerEngine Results")]
		double PowerSpectralDensity { get; set; }

		IVariables Variables { get; set; }
		int ID { get; set; }
		bool IsSynchronized { get; }
		string Name { get; set; }
		bool Enabled { get; set; }

		/// <summary>
		/// Initialize takes an IMac, and IAclrCalcEngine extends IMac, so an ACLR engine can be
		/// passed in.
		/// </summary>
		void Initialize(IMac handler);
		void Setup();
		void Execute();
		void Execute(bool fastPowerMethod);
		void Execute(Type dataType);
		/// <summary>
		/// One overload takes a start frequency and an index; the other takes a target frequency
		/// within a valid start-stop range.
		/// </summary>
		void CalculateBinPower(double startFrequency, int index);
		void CalculateBinPower(double targetFrequency, double validStartFrequency, double validStopFrequency);

		event EventHandler Completed;
		event EventHandler Aborted;
		event EventHandler Triggered;
		event EventHandler WaitForTrigger;

		void Abort();
		void PrepareResources();
		void ReleaseResources();

		ArrayManager<T> GetArrayManager<T>();
		void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);
		void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
		void RemoveParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver);
		ArrayManager<T> GetArrayManagerMac<T>();
		void SetArrayManagerMac<T>(ArrayManager<T> localArrManWhenDisconnected);

		object GetLifetimeService();
		object InitializeLifetimeService();
		ObjRef CreateObjRef(Type requestedType);
	}
}
