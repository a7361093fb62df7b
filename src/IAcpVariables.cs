/*
 * Declares the settings, traces and results an ACP measurement shares, split across two
 * interfaces. IAcpVariables is a flat set of get/set properties covering averaging, frequency and
 * span, attenuation and gain, gating, triggering, bandwidths, traces and results; its only
 * read-only member is NeedSyncTrace. A block of Stored properties repeats the types of several
 * live settings. IAcpArraySegmentVariables holds the trace buffers, all read-only except
 * EngineInputTrace. It also has hooks to get or replace typed array managers and to add or remove
 * observers of a parent array manager.
 */
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.AclrEnum;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using Keysight.Physics;
using GateControl = Agilent.SA.MAC.PhysicsEnums.GateControl;
using GateMethod = Agilent.SA.MAC.PhysicsEnums.GateMethod;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
	public interface IAcpVariables
	{
		double AmplitudeAdjustment { get; set; }
		int AverageCounter { get; set; }
		/// <summary>
		/// Aclr.AverageModeSelection and Aclr.AverageTypeSelection are separate types from
		/// AverageModeEnum and AverageTypeEnum. AverageType is an array, not a single value.
		/// </summary>
		Aclr.AverageModeSelection AverageMode { get; set; }
		int AverageNumber { get; set; }
		bool AverageState { get; set; }
		Aclr.AverageTypeSelection [] AverageType { get; set; }
		double[] BoundaryFrequencyArray { get; set; }
		double CenterFrequency { get; set; }
		int DataAmount { get; set; }
		string DataSourceLocation { get; set; }
		PhysicsEnums.LocationType DataSourceLocationType { get; set; }
		SimulationType DataSourceSimulationType { get; set; }
		PhysicsEnums.DetectorMode DetectorMode { get; set; }
		double ElectricalAttenuation { get; set; }
		bool ElectricalAttenuationBypass { get; set; }
		double ExternalAtten { get; set; }
		double FeGain { get; set; }
		ManualAutoOff FeGainMode { get; set; }
		IRFInputPowerRange RFInputPowerRange { get; set; }
        double FrameTriggerOffsetOnce { get; set; }
		double FrameTriggerPeriod { get; set; }
		PeriodTrigSyncSource FrameTriggerSyncSource { get; set; }
		double FrameTrigSyncHoldoff { get; set; }
		GateControl GateControl { get; set; }
		double GateDelay { get; set; }
		PhysicsGateDelayCompensation GateDelayCompensation { get; set; }
		double GateHoldoff { get; set; }
		bool GateHoldoffAuto { get; set; }
		double GateLength { get; set; }
		double GateLevel { get; set; }
		GatePolarity GatePolarity { get; set; }
		GateSource GateSource { get; set; }
		bool GateState { get; set; }
		GateMethod GateMethod { get; set; }
		bool IFGain { get; set; }
		bool IFGainAuto { get; set; }
		int IFGainOffset { get; set; }
		LOMode LOMode { get; set; }
		bool LowBandSwitchBypass { get; set; }
		double MechanicalAttenuation { get; set; }
		bool NeedGateSupport { get; set; }
		bool NeedSyncTrace { get; }
		bool NeedZeroSpanTrace { get; set; }
		double NoiseBandwidth { get; set; }
		bool NoiseCorrection { get; set; }
		/// <summary>
		/// NoiseCorrection, NoiseCorrections and NoiseCorrectionsAdaptive are three separate bool
		/// properties, and an implementer must provide each one.
		/// </summary>
		bool NoiseCorrections { get; set; }
		bool NoiseCorrectionsAdaptive { get; set; }
		bool NoisePowAcqNeeded { get; set; }
		int NumberOfValidPoints { get; set; }
		int PhaseNoiseOpt { get; set; }
		string PhysicsServerLocation { get; set; }
		Hashtable PlatformDatabase { get; set; }
		double PowerReference { get; set; }
	    PreAmpMode PreAmpMode { get; set; }
		double PreSelectorOffset { get; set; }
		double PsdReference { get; set; }
		bool ReferenceAutoMode { get; set; }
		double ReferenceLevel { get; set; }
		double ResolutionBW { get; set; }
		double ResolutionBw_IbwSpeed { get; set; }
		/// <summary>
		/// ResolutionBWType (string) and ResolutionBwType differ only in letter case. C# treats
		/// them as two members. AclrEnum.FilterType is written qualified because the bare name
		/// would resolve to the FilterType enum in this namespace.
		/// </summary>
		string ResolutionBWType { get; set; }
		AclrEnum.FilterType ResolutionBwType { get; set; }
		Agilent.Physics.PowerResolutionBandwidthMode FpowRbwMode { get; set; }
		System.Guid ResourceLock { get; set; }
		RfBurstTriggerBandwidth RFBurstTriggerBandwidth { get; set; }
		RfBurstTriggerLevelType RFBurstTriggerLevelType { get; set; }
		double ScalePerDiv { get; set; }
		double SecondInputAttenuation { get; set; }
		bool SignalIdActive { get; set; }
        ImageProtectMode ImageProtect { get; set; }
		TraceType[] ActiveTraceType { get; set; }
		double Span { get; set; }
		/// <summary>
		/// Three float spectrum traces sit side by side, while SyncTrace and ZeroSpanTrace use
		/// double segments.
		/// </summary>
		ArraySegmentEx<float> SpectrumTrace { get; set; }
		ArraySegmentEx<float> SpectrumTrace2 { get; set; }
		ArraySegmentEx<float> SpectrumTrace3 { get; set; }
		Hashtable StatusBits { get; set; }
		double SweepTime { get; set; }
		bool IfDithering { get;set; }
	    bool ImageProtection { get; set; }
		SweepTimeAutoRule SweepTimeAutoRule { get; set; }
		double FftOverlapRatio { get; set; }
		ArraySegmentEx<double> SyncTrace { get; set; }
		bool[] TraceUpdateOn { get; set; }
		bool TriggerAutoState { get; set; }
		double TriggerAutoTime { get; set; }
		double TriggerDelay { get; set; }
		bool TriggerDelayState { get; set; }
		double TriggerHoldoff { get; set; }
		bool TriggerHoldoffMode { get; set; }
		double TriggerLevel { get; set; }
		TriggerSlope TriggerSlope { get; set; }
		TriggerSource TriggerSource { get; set; }
		TVTriggerField TvTriggerField { get; set; }
		int TvTriggerLine { get; set; }
		TVTriggerStandard TvTriggerStandard { get; set; }
		bool UseAcpPath { get; set; }
		bool UsePreselector { get; set; }
		double VideoBw_IbwSpeed { get; set; }
		double ZeroSpanStartTime { get; set; }
		double ZeroSpanSweepTime { get; set; }
		ArraySegmentEx<double> ZeroSpanTrace { get; set; }

		/// <summary>
		/// Each Stored member has the same type as a live one. For example,
		/// StoredResolutionBandwidthType matches ResolutionBwType rather than the string
		/// ResolutionBWType, and StoredAverageType is an array like AverageType.
		/// </summary>
		Aclr.AverageTypeSelection[] StoredAverageType { get; set; }
		double StoredCenterFrequency { get; set; }
		int StoredDataAmount { get; set; }
		bool StoredNoiseCorrectionState { get; set; }
		int StoredNumberOfValidPoints { get; set; }
		double StoredPowerReference { get; set; }
		double StoredPsdReference { get; set; }
		bool StoredReferenceAutoMode { get; set; }
		double StoredResolutionBandwidthForIbwSpeed { get; set; }
		AclrEnum.FilterType StoredResolutionBandwidthType { get; set; }
		double StoredSpan { get; set; }
		bool[] StoredTraceUpdateOn { get; set; }
		double StoredVideoBandwidthForIbwSpeed { get; set; }

		bool BandLimitExtension { get; set; }
		/// <summary>
		/// Same name and type as IAclrCalcEngine.ChannelResultsTable. Because it is an untyped
		/// ArrayList, readers must cast each element.
		/// </summary>
		ArrayList ChannelResultsTable { get; set; }

		/// <summary>
		/// ChannelPowerRaw and ChannelPower are two separate double arrays.
		/// </summary>
		double[] ChannelPowerRaw { get; set; }
		double[] ChannelPower { get; set; }
	}

    /// <summary>
    /// Every trace here is a float IArraySegmentExWrapper. The Lin-prefixed members,
    /// AveragedTraces, RawDataTraces and StoredAveragedTraces are arrays of wrappers; the rest are
    /// single wrappers.
    /// </summary>
    public interface IAcpArraySegmentVariables
	{
		IArraySegmentExWrapper<float>[] LinAcquiredTraces { get; }
		IArraySegmentExWrapper<float>[] LinSummedTraces { get; }
		IArraySegmentExWrapper<float>[] LinAveragedTraces { get; }
		IArraySegmentExWrapper<float>[] AveragedTraces { get; }
		IArraySegmentExWrapper<float>[] RawDataTraces { get; }
		IArraySegmentExWrapper<float>[] StoredAveragedTraces { get;}

		IArraySegmentExWrapper<float> IqAcqData { get; }
		IArraySegmentExWrapper<float> IqPowerData { get; }
		IArraySegmentExWrapper<float> FilterInputTrace { get; }
		IArraySegmentExWrapper<float> EngineInputTrace { get; set; }
		IArraySegmentExWrapper<float> ActualAveragedTrace { get; }

		void AddParentArrayManagerObserver(IArrayManagerObserver arrMgrObserver);
		void RemoveParentArrayManagerObserver(IArrayManagerObserver arrMgrObserver);
		/// <summary>
		/// These are the same array-manager members found in IChannelPowerEngine, and the setter's
		/// parameter is likewise named localArrManWhenDisconnected.
		/// </summary>
		ArrayManager<T> GetArrayManager<T>();
		void SetArrayManager<T>(ArrayManager<T> localArrManWhenDisconnected);
	}
}
