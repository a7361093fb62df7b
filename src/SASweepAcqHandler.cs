namespace Agilent.SA.MAC
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Threading;
	using Physics = Agilent.SA.GPSA;
	using AverageType = Agilent.SA.GPSA.AverageType;
	using Agilent.SA.Diagnostics;

	using Agilent.SA.Instrument.Shared;
	using Agilent.SA.InstInterfaces;
	using Agilent.SA.Types;
	using TriggerSource = Agilent.SA.Types.TriggerSource;
	using Agilent.SA.Utils;
	using Agilent.Physics;
	using Keysight.NativeMemory.Arrays;
	using System.Reflection;
	// using Diagnostics = Agilent.SA.Utils.Diagnostics; (Diagnostics is Agilent.SA.MAC.Diagnostics; an alias of that name conflicts with it)
	using Agilent.SAPhysics.Power;
	using Agilent.Common.MemoryManager;
	using Keysight.SA.Data;


	//*******************************************************************
	// SASweepAcqHandler MAC
	//
	/// <summary>
	/// Provides MAC-level acquisition and processing capabilities for SA swept measurements.
	/// </summary>
	public class SASweepAcqHandler : MacEngineBase, ISASweepAcqHandler
	{
		private SingleArray _dataDbm;
		private SingleArray _data2Dbm;
		private SingleArray _data3Dbm;

		double[] m_channelPower;
		bool m_invalidStepSize;
		bool m_useFastPower;

		private Physics.SweepEngine m_SweepEngine;
		private EventHandler m_sweepChangedEventHandler;
		private EventHandler m_sweepCompletedEventHandler;
		private EventHandler m_sweepTriggeredEventHandler;
		private Physics.AcquisitionErrorHandler m_sweepAcquisitionErrorHandler;
		private EventHandler m_sweepOverloadEventHandler;
		private EventHandler m_sweepRFPreselOverloadEventHandler;
		private EventHandler m_sweepUsbPreampOverloadEventHandler;
		private EventHandler m_sweepWaitForTriggerEventHandler;
		/// <summary>
		/// Reused across sweeps through the TraceAdjustment ref overload and published by reference
		/// as Data, Data2 and Data3.
		/// </summary>
		private double[] m_trace;
		private double[] m_trace2;
		private double[] m_trace3;
		private bool m_disposed;

		/// <summary>
		/// Gets or sets the A/D Dither setting.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool ADCDither { get => (OnOffHighAuto)m_Variables["ADCDither"].Value != OnOffHighAuto.Off;
			set => m_Variables["ADCDither"].Value = value ? OnOffHighAuto.On : OnOffHighAuto.Off; }

		/// <summary>
		/// Gets or sets the A/D Dither setting - three state version.
		/// </summary>
		public OnOffHighAuto ADCDitherLevel
		{
			get { return (OnOffHighAuto)m_Variables["ADCDither"].Value; }
			set { m_Variables["ADCDither"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the center frequency.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double CenterFrequency
		{
			get
			{
				return (double) m_Variables["CenterFrequency"].Value;
			}
			// Also updates element 0 of the RF input power range's center frequencies, so set this
			// before assigning RFInputPowerRange if the range is to follow the new frequency.
			set
			{
				m_Variables["CenterFrequency"].Value = value;
				IRFInputPowerRange range = (IRFInputPowerRange)m_Variables["RFInputPowerRange"].Value;
				range.CenterFrequency[0] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value that indicates whether to use the IF MIX ACP filter
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool IFMixACPFilter
		{
			get { return (bool) m_Variables["IFMixACPFilter"].Value; }
			set { m_Variables["IFMixACPFilter"].Value = value; }
		}

		/// <summary>
		/// Gets or sets teh offset of the preselector center.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double PreSelectorOffset
		{
			get { return (double) m_Variables["PreSelectorOffset"].Value; }
			set	{ m_Variables["PreSelectorOffset"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the value that indicates whether preselector should be used.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool UsePreSelector
		{
			get { return (bool) m_Variables["UsePreSelector"].Value; }
			set
			{
				m_Variables["UsePreSelector"].Value = value;
			}
		}

		[Category("SASweepAcqHandler Parameters")]
		public bool RfPreselStepMode
		{
			get { return (bool)m_Variables["RfPreselStepMode"].Value; }
			set { m_Variables["RfPreselStepMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the value of the RFPreselector Calibration Path.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public RFPresel_CalPathEnum RfPresel_CalPath
		{
			get { return (RFPresel_CalPathEnum) (m_Variables["RFPreselCalPath"].Value); }
			set	{m_Variables["RFPreselCalPath"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the value of the RFPreselector Band Lock.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public RFPreselBandLock RfPresel_BandLock
		{
			get { return (RFPreselBandLock)(m_Variables["RFPreselBandLock"].Value); }
			set { m_Variables["RFPreselBandLock"].Value = value; }
		}


		/// <summary>
		/// Gets or sets the value of the RFPreselector Diagnostic DDS frequency setting.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double RFPresel_DDSFrequency
		{
			get { return (double)(m_Variables["RFPreselDDSFrequency"].Value); }
			set { m_Variables["RFPreselDDSFrequency"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the value of the RFPreselector Filter Tuning Frequency setting.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double RFPresel_FilterTuningFrequency
		{
			get { return (double)(m_Variables["RFPreselTuningFrequency"].Value); }
			set { m_Variables["RFPreselTuningFrequency"].Value = value; }
		}

		// Does not include the overage, only the number of buckets we will report
		/// <summary>
		/// Gets or sets the display point count.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int DataAmount
		{
			get { return (int) m_Variables["DataAmount"].Value; }
			set
			{
				m_Variables["DataAmount"].Value = value;
			}
		}

		[Category("SASweepAcqHandler Parameters")]
		public int SimultaneousTraces
		{
			get { return (int) m_Variables["SimultaneousTraces"].Value; }
			set { m_Variables["SimultaneousTraces"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the Detector Mode (RMS, etc.) for the Physics parameter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.DetectorMode DetectorMode
		{
			get { return (PhysicsEnums.DetectorMode) m_Variables["DetectorMode"].Value; }
			set
			{
				m_Variables["DetectorMode"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the Second Detector Mode for the Physics parameter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.DetectorMode Detector2Mode
		{
			get { return (PhysicsEnums.DetectorMode) m_Variables["Detector2Mode"].Value; }
			set
			{
				m_Variables["Detector2Mode"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the Third detector mode for the Physics parameter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.DetectorMode Detector3Mode
		{
			get { return (PhysicsEnums.DetectorMode)m_Variables["Detector3Mode"].Value; }
			set
			{
				m_Variables["Detector3Mode"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the IFFFT Detector Mode (RMS, etc.) for the Physics parameter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.DetectorMode IFFFTDetectorMode
		{
			get { return (PhysicsEnums.DetectorMode) m_Variables["IFFFTDetectorMode"].Value; }
			set
			{
				m_Variables["IFFFTDetectorMode"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of detectors for the Physics parameter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int NumDetectors
		{
			get { return (int) m_Variables["NumDetectors"].Value; }
			set
			{
				m_Variables["NumDetectors"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the averaging type used for ResolutionBW.VideoBWNoiseLimit
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public AverageType VbwAvgType
		{
			get { return (AverageType) m_Variables["VbwAvgType"].Value; }
			set { m_Variables["VbwAvgType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the averaging type used for ResolutionBW.VideoBWNoiseLimit #2
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public AverageType VbwAvgType2
		{
			get { return (AverageType) m_Variables["VbwAvgType2"].Value; }
			set { m_Variables["VbwAvgType2"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the averaging type used for ResolutionBW.VideoBWNoiseLimit #3
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public AverageType VbwAvgType3
		{
			get { return (AverageType)m_Variables["VbwAvgType3"].Value; }
			set { m_Variables["VbwAvgType3"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not to use auto mode for averaging type used for ResolutionBW.VideoBWNoiseLimit
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool VbwAvgTypeAuto
		{
			get { return (bool)m_Variables["VbwAvgTypeAuto"].Value; }
			set { m_Variables["VbwAvgTypeAuto"].Value = value; }
		}

		/// <summary>
		/// Gets or sets Data Source (file or URL)
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public string DataSourceLocation
		{
			get { return (string) m_Variables["DataSourceLocation"].Value; }
			set { m_Variables["DataSourceLocation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets Data Source Type .
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.LocationType DataSourceLocationType
		{
			get { return (PhysicsEnums.LocationType) m_Variables["DataSourceLocationType"].Value; }
			set { m_Variables["DataSourceLocationType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets Data Source Stimulus (pulse, noise, etc.) .
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.SimulationType DataSourceSimulationType
		{
			get { return (PhysicsEnums.SimulationType) m_Variables["DataSourceSimulationType"].Value; }
			set { m_Variables["DataSourceSimulationType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the span width.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double Span
		{
			get { return (double) m_Variables["Span"].Value; }
			set {m_Variables["Span"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the resolution bandwidth
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double ResolutionBW
		{
			get { return (double) m_Variables["ResolutionBW"].Value; }
			set { m_Variables["ResolutionBW"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the types of resolution bandwidth.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public string ResolutionBWType
		{
			get { return (string) m_Variables["ResolutionBWType"].Value; }
			set { m_Variables["ResolutionBWType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the Measured RBW, Nominal -3dB point.
		/// </summary>
		/// <value>Normally computed by the RBW optimization routines rather than
		/// set by the user.</value>
		[Category("SASweepAcqHandler Parameters")]
		public double MeterRBW
		{
			get { return m_SweepEngine.Inputs.MeterRBW; }
			set { m_SweepEngine.Inputs.MeterRBW = value; }
		}

		/// <summary>
		/// Gets or sets the Measured RBW, 3dB passband width.
		/// </summary>
		/// <value>Normally computed by the RBW optimization routines rather than
		/// set by the user.</value>
		[Category("SASweepAcqHandler Parameters")]
		public double MeterRBW3dB
		{
			get { return m_SweepEngine.Inputs.MeterRBW3dB; }
			set { m_SweepEngine.Inputs.MeterRBW3dB = value; }
		}

		/// <summary>
		/// Gets or sets the Number of measurments (samples) per (or subdivision of)
		/// a bucket.
		/// </summary>
		/// <value>Normally computed by the RBW optimization routines rather than
		/// set by the user.</value>
		[Category("SASweepAcqHandler Parameters")]
		public int MeterMeasCount
		{
			get { return m_SweepEngine.Inputs.MeterMeasCount; }
			set { m_SweepEngine.Inputs.MeterMeasCount = value; }
		}

		/// <summary>
		/// Gets or sets the value of UsePrefilter.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool UsePrefilter
		{
			get { return m_SweepEngine.Inputs.UsePrefilter; }
			set {  m_SweepEngine.Inputs.UsePrefilter = value; }
		}

		/// <summary>
		/// Gets or sets the first video bandwidth
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double VideoBW
		{
			get { return (double) m_Variables["VideoBW"].Value; }
			set { m_Variables["VideoBW"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the second video bandwidth
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double VideoBW2
		{
			get { return (double) m_Variables["VideoBW2"].Value; }
			set { m_Variables["VideoBW2"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the third video bandwidth
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double VideoBW3
		{
			get { return (double) m_Variables["VideoBW3"].Value; }
			set { m_Variables["VideoBW3"].Value = value; }
		}

		/// <summary>
		/// gets and sets whether or not FFT mode is allowed
		/// </summary>
		/// <remarks>
		/// Set true if you may use FFT. Set false if you never use FFT. Setting
		/// to false saves a lot of memory. You can only change this property
		/// before the first Setup() when the FFT provider is created. 
		/// </remarks>
		[Category("SASweepAcqHandler Parameters"),
		Description("gets and sets whether or not FFT mode is allowed. Set true if you may use FFT. Set false if you never use FFT. Setting to false saves a lot of memory. You can only change this property before the first Setup() when the FFT provider is created.")]
		public bool SweepAllowFft
		{
			get { return (bool) m_Variables["SweepAllowFft"].Value; }
			set { m_Variables["SweepAllowFft"].Value = value; }
		}

		/// <summary>
		/// gets and sets FFT configuration type (profile)
		/// </summary>
		/// <remarks>
		/// Choose a type that meets your measurement requirement and also
		/// requires the least memory. You can only change this property
		/// before the first Setup() when the FFT provider is created. 
		/// This property is meaningful only when SweepAllowFft if true. 
		/// </remarks>
		[Category("SASweepAcqHandler Parameters"),
		Description("gets and sets FFT configuration type (profile). Choose a type that meets your measurement requirement and also requires the least memory. This property is meaningful only when SweepAllowFft if true. You can only change this property before the first Setup() when the FFT provider is created.")]
		public FftConfigType SweepFftConfigType
		{
			get { return (FftConfigType) m_Variables["SweepFftConfigType"].Value; }
			set { m_Variables["SweepFftConfigType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the mode that will be used to acquire data for each sweep.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.SweepMode SweepMode
		{
			get { return (PhysicsEnums.SweepMode) m_Variables["SweepMode"].Value; }
			set { m_Variables["SweepMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not swept mode should be automatically chosen. True if
		/// automatically chosen.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool SweepModeAuto
		{
			get { return (bool) m_Variables["SweepModeAuto"].Value; }
			set
			{
				m_Variables["SweepModeAuto"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the criteria used to select a mode automatically.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.SweepModeAutoRule SweepModeAutoRule
		{
			get { return (PhysicsEnums.SweepModeAutoRule) m_Variables["SweepModeAutoRule"].Value; }
			set { m_Variables["SweepModeAutoRule"].Value = value; }
		}
		/// <summary>
		/// Gets or sets the sweep time, in seconds.
		/// NaN for auto.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double SweepTime
		{
			get { return (double) m_Variables["SweepTime"].Value; }
			set { m_Variables["SweepTime"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the autorule that sets sweep time.
		/// </summary>
		/// <value>Defaults to Normal. Normal: compromise speed & accuracy; 
		/// Accuracy: produces maximal accuracy; StimulusResponse: produces
		/// maximal speed. </value>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
		{
			get { return (PhysicsEnums.SweepTimeAutoRule) m_Variables["SweepTimeAutoRule"].Value; }
			set { m_Variables["SweepTimeAutoRule"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the width of an FFT measurement that's part of a sweep.
		/// </summary>
		/// <remarks>
		/// You might set the value, you might set the result of ResolutionBW.Min, or
		/// you might let the system auto-select one. On some platforms the value chosen
		/// will make a difference.
		/// </remarks>
		[Category("SASweepAcqHandler Parameters")]
		public double FftWidth
		{
			get { return (double) m_Variables["FftWidth"].Value; }
			set { m_Variables["FftWidth"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the sweep update period.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double UpdateInterval
		{
			get { return (double) m_Variables["UpdateInterval"].Value; }
			set { m_Variables["UpdateInterval"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the FFT overlap percentage.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double FftOverlapRatio
		{
			get { return (double) m_Variables["FftOverlapRatio"].Value; }
			set { m_Variables["FftOverlapRatio"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the phase noise absolute value.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int PhaseNoiseOpt
		{
			get { return (int) m_Variables["PhaseNoiseOpt"].Value; }
			set { m_Variables["PhaseNoiseOpt"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not amplitude corrections should be used
		/// during acquisitions.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool ApplyAmplCorrections
		{
			get { return (bool) m_Variables["ApplyAmplCorrections"].Value; }
			set { m_Variables["ApplyAmplCorrections"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not amplitude corrections should be used for MPA Adapter
		/// </summary>
		public bool ApplyMPAdapterAmplCorrections
		{
			get { return (bool)m_Variables["ApplyMPAdapterAmplCorrections"].Value; }
			set { m_Variables["ApplyMPAdapterAmplCorrections"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not noise diode corrections should be used during
		/// noise diode calibration.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool NoiseCorrections
		{
			get { return (bool) m_Variables["Noise Corrections"].Value; }
			set { m_Variables["Noise Corrections"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not noise diode corrections should be used during
		/// noise diode measurement acquisitions.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool NoiseCorrectionsAdaptive
		{
			get { return (bool) m_Variables["NoiseCorrectionsAdaptive"].Value; }
			set { m_Variables["NoiseCorrectionsAdaptive"].Value = value; }
		}

		/// <summary>
		/// Gets or sets noise factors
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public ArraySegmentEx<float> NoiseFactors
		{
			get { return (ArraySegmentEx<float>) m_Variables["NoiseFactors"].Value; }
			set { m_Variables["NoiseFactors"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether averaging is turned On or Off
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AverageState
		{
			get { return (bool) m_Variables["Average State"].Value; }
			set { m_Variables["Average State"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the number of averages to apply to acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int AverageCount
		{
			get { return (int) m_Variables["Average Counter"].Value; }
			set { m_Variables["Average Counter"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the platform should automatically generate
		/// an internal software trigger if no other trigger source arrives within
		/// a specified amount of time.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AutoTrigger
		{
			get { return (bool) m_Variables["AutoTrigger"].Value; }
			set { m_Variables["AutoTrigger"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the timing of the internal software trigger, in seconds,
		/// if it's used.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double AutoTriggerTime
		{
			get { return (double) m_Variables["AutoTriggerTime"].Value; }
			set { m_Variables["AutoTriggerTime"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the electronic attenuation should be
		/// bypassed. No effect if the attenuator isn't present.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool BypassElecAttenuation
		{
			get { return (bool) m_Variables["ElecAttBypass"].Value; }
			set { m_Variables["ElecAttBypass"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the amount of electronic attenuation to add to the
		/// front-end gain. Note that the actual attenuator setting may be clamped
		/// by the RF input power and/or noise diode limits.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double ElecAttenuation
		{
			get { return (double) m_Variables["ElecAttenuation"].Value; }
			set { m_Variables["ElecAttenuation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the amount of pre-mixer attenuation to add to the platform measured and displayed signal levels.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double SecondInputAttenuation
		{
			get { return (double)m_Variables["SecondInputAttenuation"].Value; }
			set { m_Variables["SecondInputAttenuation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the gain preamp in the IF chain is on,
		/// provided an AutoIFGain isn't being used.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool IfHighGain
		{
			get { return (bool) m_Variables["IfHighGain"].Value; }
			set { m_Variables["IfHighGain"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the platform automatically chooses whether or
		/// not to use the gain preamp in the IF chain.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool IfGainAuto
		{
			get { return (bool) m_Variables["IfGainAuto"].Value; }
			set { m_Variables["IfGainAuto"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the offset applied to the platform AUTO choice of whether
		/// or not to use the IF chain gain preamp. 
		/// </summary>
		/// <remarks>The amplifier is used 
		/// when the IF input power estimate is greater than (KneePower minus the
		/// Hysteresis) plus the Offset.</remarks>
		[Category("SASweepAcqHandler Parameters")]
		public int IFGainOffset
		{
			get { return (int) m_Variables["IFGainOffset"].Value; }
			set { m_Variables["IFGainOffset"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the form of the LO when selecting between different LO types.
		/// </summary>
		/// <remarks>
		/// Some platforms will allow you 
		/// to use different methods of generating a Local Oscillator (LO) since other methods may offer
		/// advantages, for example lower phase noise. 
		/// </remarks>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.LOMode LoMode
		{
			get
			{
				// return value can not be 'Auto' so that LoMode Setting Status is Autorange-Setting Correctly.
				PhysicsEnums.LOMode result = (PhysicsEnums.LOMode)(m_Variables["LOMode"].Value);
				AssertUtil.DebugAssert("LoMode", result != PhysicsEnums.LOMode.Auto, "should not return 'Auto' because 'Auto' should be mapped on an actual value.");
				return result;
			}
            set {
                m_Variables["LOMode"].Value = value;
            }
        }

		/// <summary>
		/// Gets or sets whether or not the lowband switch should be bypassed.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool LowBandSwitchBypass
		{
			get { return (bool) m_Variables["LowBandSwitchBypass"].Value; }
			set { m_Variables["LowBandSwitchBypass"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether, if using the YTF LO for a swept measurement, to set the
		/// tracking generator required settings for optimum low noise YTF performance.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public OnOffAuto LowNoiseTuning
		{
			get { return (OnOffAuto)m_Variables["LowNoiseTuning"].Value; }
			set { m_Variables["LowNoiseTuning"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the SweepEngine will terminate a measurement as soon
		/// as UpdateRfGain detects an ADC overload.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool SkipPhysicsCompleteADCOverload
		{
			get { return (bool) m_Variables["SkipPhysicsCompleteADCOverload"].Value; }
			set { m_Variables["SkipPhysicsCompleteADCOverload"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the front-end gain... unless Auto is used, in which case it
		/// may be overruled.
		/// </summary>
		/// <value>Gain, in dB, to apply to the RF signal in the preamplifier path.</value>
		[Category("SASweepAcqHandler Parameters")]
		public double FeGain
		{
			get { return (double) m_Variables["FrontEndGain"].Value; }
			set { m_Variables["FrontEndGain"].Value = value; }
		}

        /// <summary>
        /// Gets or sets Fe Gain mode.
        /// </summary>
        /// <value> The mode indicting whether (Fe Gain[dB]) is enabled as Manual or Auto. </value>
        [Category("SASweepAcqHandler Parameters")]
        public ManualAutoOff FeGainMode
        {
            get { return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
            set { m_Variables["FrontEndGainMode"].Value = value; }
        }

        /// <summary>
        /// Gets or sets signal path optimization mode.
        /// </summary>
        [Category("SASweepAcqHandler Parameters")]
		public SignalPathOptimizationMode SignalPathOptimizationMode
		{
			get { return (SignalPathOptimizationMode)m_Variables["SignalPathOptimizationMode"].Value; }
			set { m_Variables["SignalPathOptimizationMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the mechanical attenuation added to the front-end gain,
		/// unless auto-RF inversion or auto-mechanical attenuation turns this
		/// request into a no-op.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double MechAttenuation
		{
			get { return (double) m_Variables["MechAttenuation"].Value; }
			set { m_Variables["MechAttenuation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the mechanical attenuation should be
		/// bypassed. No effect if the attenuator isn't present.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool BypassMechAttenuation
		{
			get { return (bool) m_Variables["MechAttenBypass"].Value; }
			set { m_Variables["MechAttenBypass"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not to update the Mechanical Attenuator in the External Mixing mode.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool UpdateMechAttenInExtMixing
		{
			get { return (bool)m_Variables["UpdateMechAttenInExtMixing"].Value; }
			set { m_Variables["UpdateMechAttenInExtMixing"].Value = value; }
		}

		/// <summary> 
		/// Gets or sets anticipated maximum level of RF signal at the input of the quasi-peak mixer 
		/// </summary> 
		[Category("SASweepAcqHandler Parameters")] 
		public double MaxMixerLevel 
		{ 
			get { return (double)m_Variables["MaxMixerLevel"].Value; } 
			set { m_Variables["MaxMixerLevel"].Value = value; } 
		} 

		/// <summary>
		/// Gets or sets the Amp Preamp Mode
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.PreAmpMode PreAmpMode
		{
			get { return (PhysicsEnums.PreAmpMode) m_Variables["PreAmpMode"].Value; }
			set { m_Variables["PreAmpMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the range over which the RF input will be measured 
		/// </summary>
		/// <remarks> Please set this SA MAC parameter before the sweep-acquisition; after setting the CenterFrequency 
		/// </remarks>
		[Category("SASweepAcqHandler Parameters")]
        public IRFInputPowerRange RFInputPowerRange
        {
            get { return m_Variables.SafeGetValue<IRFInputPowerRange>("RFInputPowerRange"); }
            set { m_Variables["RFInputPowerRange"].Value = value; }
        }

		/// <summary>
		/// Gets or sets an offset added to the position of the time gate compared
		/// its default position. This delay may be positive or negative. In the case
		/// of a GateSource of LineTv, there are several methods used to compute the
		/// default gate position delay. See the applicable physics for more information.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double TriggerDelay
		{
			get { return (double) m_Variables["TriggerDelay"].Value; }
			set { m_Variables["TriggerDelay"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the TriggerDelay parameter has any
		/// effect.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool TriggerDelayState
		{
			get { return (bool) m_Variables["TriggerDelayState"].Value; }
			set { m_Variables["TriggerDelayState"].Value = value; }
		}

		public bool TraceTimeUsesTriggerDelay
		{
			get { return (bool) m_Variables["TraceTimeUsesTriggerDelay"].Value; }
			set { m_Variables["TraceTimeUsesTriggerDelay"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the positive or negative level the input signal has to reach
		/// before triggering occurs if a non-zero SweepTime or a ZeroSpanSettling Mode
		/// is selected.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double TriggerLevel
		{
			get { return (double) m_Variables["TriggerLevel"].Value; }
			set { m_Variables["TriggerLevel"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the hardware will compensate for the delay between the 
		/// video trigger event and the appearance of that event in the data being acquired.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool ZeroSpanTrigDelayCompensation
		{
			get { return (bool)m_Variables["ZeroSpanTrigDelayCompensation"].Value; }
			set { m_Variables["ZeroSpanTrigDelayCompensation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether the video trigger should use an absolute level or relative (percent) value
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public RfBurstTriggerLevelType RfBurstTriggerLevelType
		{
			get { return (RfBurstTriggerLevelType) m_Variables["RfBurstTriggerLevelType"].Value; }
			set { m_Variables["RfBurstTriggerLevelType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the video trigger bandwidth to be used if VideoTrigger.RfBurst is used.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public RfBurstTriggerBandwidth RFBurstTriggerBandwidth
		{
			get { return (RfBurstTriggerBandwidth) m_Variables["RfBurstTriggerBandwidth"].Value; }
			set { m_Variables["RfBurstTriggerBandwidth"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the trigger signal's slope (transition) used to decide
		/// whether or not to trigger at the beginning of a measurement.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.TriggerSlope TriggerSlope
		{
			get { return (PhysicsEnums.TriggerSlope) m_Variables["TriggerSlope"].Value; }
			set { m_Variables["TriggerSlope"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the signal source past which the signal must pass before a
		/// measurement should be triggered.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public TriggerSource TriggerType
		{
			get { return (TriggerSource) m_Variables["TriggerSource"].Value; }
			set { m_Variables["TriggerSource"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the amount of time between multiple triggers.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double TriggerHoldoff
		{
			get { return (double) m_Variables["TriggerHoldoff"].Value; }
			set { m_Variables["TriggerHoldoff"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not to require the triggering signal be
		/// non-active during the trigger holdoff time.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool TriggerHoldoffMode
		{
			get { return (bool) m_Variables["TriggerHoldoffMode"].Value; }
			set { m_Variables["TriggerHoldoffMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the type of trigger holdoff.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public TriggerHoldoffType TriggerHoldoffType
		{
			get { return (TriggerHoldoffType) m_Variables["TriggerHoldoffType"].Value; }
			set { m_Variables["TriggerHoldoffType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not to enable synchronizing and extending the triggering
		/// source such that triggering will only occur within frames.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool ForceFrameTrigSync
		{
			get { return (bool) m_Variables["ForceFrameTrigSync"].Value; }
			set { m_Variables["ForceFrameTrigSync"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the period for an artificial periodic pulse to use for
		/// gate and trigger purposes.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double FrameTriggerPeriod
		{
			get { return (double) m_Variables["FrameTriggerPeriod"].Value; }
			set { m_Variables["FrameTriggerPeriod"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the time offset from the edge of the periodic pulse to
		/// use if only one pulse is desired.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double FrameTrigOffsetOnce
		{
			get { return (double) m_Variables["FrameTrigOffsetOnce"].Value; }
			set { m_Variables["FrameTrigOffsetOnce"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not and how to automatically generate an artificial
		/// periodic pulse to use for gate and trigger purposes.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.PeriodTrigSyncSource FrameTriggerSync
		{
			get { return (PhysicsEnums.PeriodTrigSyncSource) m_Variables["FrameTriggerSync"].Value; }
			set { m_Variables["FrameTriggerSync"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the supelength of glitches to remove from the first digital
		/// pulse before resynchronization. Not supported on all platforms.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double FrameTriggerSyncGlichMaskHi
		{
			get { return (double) m_Variables["FrameTrigSyncGlichMaskHi"].Value; }
			set { m_Variables["FrameTrigSyncGlichMaskHi"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the supelength of glitches to remove from the second digital
		/// pulse before resynchronization. Not supported on all platforms.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double FrameTriggerSyncGlichMaskLo
		{
			get { return (double) m_Variables["FrameTrigSyncGlichMaskLo"].Value; }
			set { m_Variables["FrameTrigSyncGlichMaskLo"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the PXI Backplane trigger input line on which to acquire data.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int PxiBackplaneTriggerLine
		{
			get { return (int) m_Variables["PxiBackplaneTriggerLine"].Value; }
			set { m_Variables["PxiBackplaneTriggerLine"].Value = value; }
		}

		/// <summary>
		/// Gets or sets Band Limit Extension Mode setting.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool BandLimitExtension
		{
			get { return (bool)m_Variables["BandLimitExtension"].Value; }
			set { m_Variables["BandLimitExtension"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not to reuse the glitch mask value for the
		/// resynchroniziing pulse.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool TrigGlitchMaskToFrameTrigSyncGlitchMask
		{
			get { return (bool) m_Variables["TrigGlitchMaskToFrameTrigSyncGlitchMask"].Value; }
			set { m_Variables["TrigGlitchMaskToFrameTrigSyncGlitchMask"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the line to trigger on for TV triggering.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public int TvTriggerLine
		{
			get { return (int) m_Variables["TV Trigger Line"].Value; }
			set { m_Variables["TV Trigger Line"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the field to trigger on (when not First or Last of None) for TV triggering.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public TVTriggerField TvTriggerField
		{
			get { return (TVTriggerField) m_Variables["TV Trigger Field"].Value; }
			set { m_Variables["TV Trigger Field"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the TV Trigger standard (NTSC or PAL).
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public Agilent.SA.Types.TVTriggerStandard TvTriggerStandard
		{
			get { return (Agilent.SA.Types.TVTriggerStandard) m_Variables["TV Trigger Standard"].Value; }
			set { m_Variables["TV Trigger Standard"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the time Gate state.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool GateState
		{
			get { return (bool) m_Variables["GateState"].Value; }
			set { m_Variables["GateState"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the time gate duration may be automatically adjusted 
		/// to be a multiple of the FFT period.
		/// </summary>
		/// <value></value>
		[Category("SASweepAcqHandler Parameters")]
		public bool GateLengthFftForced
		{
			get { return (bool)m_Variables["GateLengthFftForced"].Value; }
			set { m_Variables["GateLengthFftForced"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the time gate's control method.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.GateMethod GateMethod
		{
			get { return (PhysicsEnums.GateMethod) m_Variables["GateMethod"].Value; }
			set { m_Variables["GateMethod"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the type of trigger (or external signal to trigger on) for the time gate
		/// if the time gate is in Level or Edge control mode.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.GateSource GateSource
		{
			get { return (PhysicsEnums.GateSource) m_Variables["GateSource"].Value; }
			set { m_Variables["GateSource"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether the time gate is level or edge controlled (only applies
		/// if the GateMethod is Video).
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.GateControl GateControl
		{
			get { return (PhysicsEnums.GateControl) m_Variables["GateControl"].Value; }
			set { m_Variables["GateControl"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether the time gate should use the signal of the desired polarity or its opposite.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public PhysicsEnums.GatePolarity GatePolarity
		{
			get { return (PhysicsEnums.GatePolarity) m_Variables["GatePolarity"].Value; }
			set { m_Variables["GatePolarity"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the (potentially negative) delay between when the trigger analyzer senses
		/// the gating condition and the time the gate goes active.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double GateDelay
		{
			get { return (double) m_Variables["GateDelay"].Value; }
			set { m_Variables["GateDelay"].Value = value; }
		}

		[Category("SASweepAcqHandler Parameters")]
		public GateDelayCompensation GateDelayCompensation
		{
			get { return (GateDelayCompensation)(m_Variables["GateDelayCompensation"].Value); }
			set { m_Variables["GateDelayCompensation"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the length of the time gate.
		/// </summary>
		/// <value></value>
		/// <value>Desired length of the gated portion of the measurement in seconds.</value>
		///<remarks>
		///Some platforms will actually use a slightly larger or smaller value 
		///for the actual gate width. If the time gate mode is set to FFT, the
		///duration set using the GateDuration property may be adjusted to exactly match 
		///or be very closely match an FFT width. See the platform physics for precise 
		///information on how GateDuration is used by a given platform.
		///</remarks>		
		[Category("SASweepAcqHandler Parameters")]
		public double GateDuration
		{
			get { return (double) m_Variables["GateDuration"].Value; }
			set { m_Variables["GateDuration"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the signal level which must be surpassed in order for the
		///gate voltage to be driven to its active state.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double GateLevel
		{
			get { return (double) m_Variables["GateLevel"].Value; }
			set { m_Variables["GateLevel"].Value = value; }
		}

		/// <summary>
		/// Gets or sets when the gate stops looking for its trigger signal.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double GateHoldoff
		{
			get { return (double) m_Variables["GateHoldoff"].Value; }
			set
			{
				m_Variables["GateHoldoff"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the platform should attempt to find a reasonable 
		/// value to use for the gate holdoff.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool GateHoldoffAuto
		{
			get { return (bool) m_Variables["GateHoldoffAuto"].Value; }
			set { m_Variables["GateHoldoffAuto"].Value = value; }
		}


		/// <summary>
		/// Gets or sets the GUID value that is used to identify a user requesting
		/// the use of a particular resource. 
		/// </summary>
		/// <remarks>If you will be requesting use of a particular resource in the
		/// open the measurement object, you can set this property to a pre-defined
		/// value. After setting this property to your GUID, close and then re-open
		/// the measurement object. The new measurement object will request use of
		/// the resource using your GUID. You can use the following C# cod3 to 
		/// generate a GUID for use with this property
		/// <code lang="cs">
		///    GUID g = System.Guid.NewGUID();
		///    string s = g.ToString();
		/// </code>
		/// You will also usually want to put the string s into some manner (file) so
		/// that you may use the same GUID after later power-cycles.</remarks>
		[Category("SASweepAcqHandler Parameters")]
		public Guid ResourceLock
		{
			get { return (Guid) m_Variables["ResourceLock"].Value; }
			set { m_Variables["ResourceLock"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the reference level for UI.
		/// </summary>
		/// <remarks>
		/// Normally named RefLevel, the ReferenceLevel property here exists
		/// to match the corresponding settings name
		/// </remarks>
		[Category ("SASweepAcqHandler Parameters")]
		public double ReferenceLevel
		{
			get
			{
				return (double) m_Variables["ReferenceLevel"].Value;
			}
			set
			{
				m_Variables["ReferenceLevel"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the scale per division of the UI.
		/// </summary>
		[Category ("SASweepAcqHandler Parameters")]
		public double ScalePerDiv
		{
			get
			{
				return (double) m_Variables["ScalePerDiv"].Value;
			}
			set
			{
				m_Variables["ScalePerDiv"].Value = value;
			}
		}


		/// <summary>
		/// Gets or sets whether or not signal id is on.
		/// </summary>
		[Category ("SASweepAcqHandler Parameters")]
		public bool SignalIdActive
		{
			get
			{
				return (bool) m_Variables["SignalIdActive"].Value;
			}
			set
			{
				m_Variables["SignalIdActive"].Value = value;
			}
		}

		/// <summary>
		/// Gets or sets Image Protect state.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public Keysight.Physics.ImageProtectMode ImageProtect
		{
			get { return (Keysight.Physics.ImageProtectMode)m_Variables["ImageProtect"].Value; }
			set { m_Variables["ImageProtect"].Value = value; }
		}

		/// <summary>
		/// Gets or sets active trace type.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public Agilent.SA.GPSA.TraceType[] ActiveTraceTypes
		{
			get { return (Agilent.SA.GPSA.TraceType[])m_Variables["ActiveTraceType"].Value; }
			set { m_Variables["ActiveTraceType"].Value = value; }
		}

		/// <summary>
		/// Gets or sets ampllitude adjustment to Data and 2 array.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public double AmplitudeAdjustment
		{
			get { return (double) m_Variables["AmplitudeAdjustment"].Value; }
			set { m_Variables["AmplitudeAdjustment"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the results are delivered as array segments.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool UseArraySegmentEx
		{
			get { return (bool) m_Variables["UseArraySegmentEx"].Value; }
			set { m_Variables["UseArraySegmentEx"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not pipelined acquisitions are enabled for platforms that
		/// support them. If true, which is the default, pipelining is always enabled.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool PipelinedAcqEnabled
		{
			get { return (bool) m_Variables["PipelinedAcqEnabled"].Value; }
			set { m_Variables["PipelinedAcqEnabled"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not the user can change the sweep time with FFT
		/// as the LO acquisition tech.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AllowFftManualSweepTime
		{
			get { return (bool) m_Variables["AllowFftManualSweepTime"].Value; }
			set { m_Variables["AllowFftManualSweepTime"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not data should be refreshed as it's acquired.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool UpdateSweepingState
		{
			get { return (bool) m_Variables["UpdateSweepState"].Value; }
			set { m_Variables["UpdateSweepState"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not only the Setup() should be done; no hardware data will be received.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool SetupOnly
		{
			get { return (bool) m_Variables["SetupOnly"].Value; }
			set { m_Variables["SetupOnly"].Value = value; }
		}

		/// <summary>
		/// Gets the actual sweep time used for data acquisition.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double ActualSweepTime
		{
			get { return (double) m_Variables["ActualSweepTime"].Value; }
			set { m_Variables["ActualSweepTime"].Value = value; }
		}

		/// <summary>
		/// Returns the acquired data. For dBm.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public SingleArray DataDbm {
			// Allocated on first read as a native copy of DataFloatEx and kept from then on.
			// OnNewdataAcquisited refreshes it in place only while it exists, so a reader that
			// never asks pays no copy cost.
			get
			{
				if (_dataDbm == null)
				{
					// The length is fixed by the first read. Later refreshes throw if a trace
					// length differs.
					_dataDbm = new SingleArray(DataFloatEx.Length);
					NativeArray.CopyFrom(_dataDbm, DataFloatEx.InnerArray(), DataFloatEx.InnerLowerBound, 0, DataFloatEx.Length);
				}
				return _dataDbm;
			}
		}

		/// <summary>
		/// Returns the acquired data. For dBm.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public SingleArray Data2Dbm
		{
			get
			{
				if (_data2Dbm == null)
				{
					_data2Dbm = new SingleArray(Data2FloatEx.Length);
					NativeArray.CopyFrom(_data2Dbm, Data2FloatEx.InnerArray(), Data2FloatEx.InnerLowerBound, 0, Data2FloatEx.Length);
				}
				return _data2Dbm;
			}
		}

		/// <summary>
		/// Returns the acquired data. For dBm.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public SingleArray Data3Dbm
		{
			get
			{
				if (_data3Dbm == null)
				{
					_data3Dbm = new SingleArray(Data3FloatEx.Length);
					NativeArray.CopyFrom(_data3Dbm, Data3FloatEx.InnerArray(), Data3FloatEx.InnerLowerBound, 0, Data3FloatEx.Length);
				}
				return _data3Dbm;
			}
		}

		/// <summary>
		/// Gets or sets the acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<float> DataFloatEx
		{
			get { return (IArraySegmentExWrapper<float>)m_Variables["DataFloatEx"].Value; }
			private set { m_Variables["DataFloatEx"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the second trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<float> Data2FloatEx
		{
			get { return (IArraySegmentExWrapper<float>) (m_Variables["Data2FloatEx"].Value); }
			private set { m_Variables["Data2FloatEx"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the third trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<float> Data3FloatEx
		{
			get { return (IArraySegmentExWrapper<float>)(m_Variables["Data3FloatEx"].Value); }
			private set { m_Variables["Data3FloatEx"].Value = value; }
		}
		/// <summary>
		/// Gets or sets the acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<double> ExData
		{
			get { return (IArraySegmentExWrapper<double>)m_Variables["ExData"].Value; }
			private set { m_Variables["ExData"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the second trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<double> ExData2
		{
			get { return (IArraySegmentExWrapper<double>)(m_Variables["ExData2"].Value); }
			private set { m_Variables["ExData2"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the third trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public IArraySegmentExWrapper<double> ExData3
		{
			get { return (IArraySegmentExWrapper<double>)(m_Variables["ExData3"].Value); }
			private set { m_Variables["ExData3"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double[] Data
		{
			get { return (double[]) m_Variables["Data"].Value; }
			set { m_Variables["Data"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the second trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double[] Data2
		{
			get { return (double[]) m_Variables["Data2"].Value; }
			set { m_Variables["Data2"].Value = value; }
		}


		/// <summary>
		/// Gets or sets the third trace acquired data.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double[] Data3
		{
			get { return (double[])m_Variables["Data3"].Value; }
			set { m_Variables["Data3"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the number of valid buckets in a measurement.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public int NumValidBuckets
		{
			get { return (int) m_Variables["NumValidBuckets"].Value; }
			set { m_Variables["NumValidBuckets"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the selected scan mode after sweeping.
		/// this value need to be set because it would be given from Physics1 only.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public string SelectedAutorangeMode
		{
			get { return (string) m_Variables["SelectedAutorangeMode"].Value; }
			set { m_Variables["SelectedAutorangeMode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the selected dither state.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public bool SelectedDitherState
		{
			get { return (bool) m_Variables["SelectedDitherState"].Value; }
			set { m_Variables["SelectedDitherState"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the maximum sweep rate in hertz per second. updated at sweeping.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double MaximumSweepRateInHzPerSec
		{
			get { return (double) m_Variables["MaximumSweepRateInHzPerSec"].Value; }
			set { m_Variables["MaximumSweepRateInHzPerSec"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the automatically chosen sweep time. updated at sweeping.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double AutoSweepTimeSec
		{
			get { return (double) m_Variables["AutoSweepTimeSec"].Value; }
			set { m_Variables["AutoSweepTimeSec"].Value = value; }
		}

		[Category("SASweepAcqHandler Results")]
		public string TriggerTime
		{
			get { return (string) m_Variables["TriggerTime"].Value; }
			set { m_Variables["TriggerTime"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the table of error numbers and descriptions generated by this MAC.
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public Hashtable ErrorsAndWarnings
		{
			get { return (Hashtable) m_Variables["ErrorsAndWarnings"].Value; }
			set { m_Variables["ErrorsAndWarnings"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the Status Bit Table
		/// </summary>
		/// <remarks>Holds current bit values.</remarks>
		[Category("SASweepAcqHandler Results")]
		public Hashtable StatusBits
		{
			get { return (Hashtable) m_Variables["StatusBits"].Value; }
			set { m_Variables["StatusBits"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether to use continuous time strip acquisition.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool StripChartMode
		{
			get { return (bool) m_Variables["StripChartMode"].Value; }
			set { m_Variables["StripChartMode"].Value = value; }
		}
		/// <summary>
		/// Enables or disables the "Settling" sequence in EMI detector measurements.
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool EMIDetInitialSettlingMode
		{
			get { return (bool)m_Variables["EMIDetInitialSettlingMode"].Value; }
			set { m_Variables["EMIDetInitialSettlingMode"].Value = value;}
		}

		[Category("SASweepAcqHandler Parameters")]
		public bool IncludeSpectrumTrace
		{
			get { return (bool)m_Variables["IncludeSpectrumTrace"].Value; }
			set { m_Variables["IncludeSpectrumTrace"].Value = value; }
		}

		[Category("SASweepAcqHandler Parameters")]
		public PowerResolutionBandwidthMode RbwMode
		{
			get { return (PowerResolutionBandwidthMode)m_Variables["RbwMode"].Value; }
			set { m_Variables["RbwMode"].Value = value; }
		}

		[Category("SASweepAcqHandler Parameters")]
		public PowerMeasurementMethod MeasurementMethod
		{
			get { return (PowerMeasurementMethod)m_Variables["MeasurementMethod"].Value; }
			set { m_Variables["MeasurementMethod"].Value = value; }
		}

		[Category("SASweepAcqHandler Parameters")]
		public ChannelInfo[] ChannelInfo
		{
			get { return (ChannelInfo[])m_Variables["ChannelInfo"].Value; }
			set { m_Variables["ChannelInfo"].Value = value; }
		}

		[Category("SASweepAcqHandler Results")]
		public double[] ChannelPower
		{
			// Set by OnAcqCompleted only in fast power mode. Otherwise it keeps whatever it last
			// held.
			get { return m_channelPower; }
			set { m_channelPower = value; }
		}

		[Category("SASweepAcqHandler Parameters")]
		/// <summary>
		/// Gets or sets whether or not the stepsize is too wide for a show
		/// </summary>
		public bool InvalidStepSize
        {
			get { return m_invalidStepSize; }
			set { m_invalidStepSize = value; }
        }

		public bool UseFastPower
        {
			get { return m_useFastPower; }
			set { m_useFastPower = value; }
        }

		/// <summary>
		/// Gets or sets whether or not audio is enabled. [Analog Demod].
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AD_AudioEnable
		{
			get { return (bool)m_Variables["Analog Demod Audio Enable"].Value; }
			set { m_Variables["Analog Demod Audio Enable"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the 3dB rbw. [Analog Demod].
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double AD_RBW3dB
		{
			get { return (double)m_Variables["Analog Demod 3dB RBW"].Value; }
			// Stored for Analog Demod. It is pushed to the engine like any other parameter,
			// although it is listed under results.
			set { m_Variables["Analog Demod 3dB RBW"].Value = value; }
		}

		/// <summary>
		/// Gets or sets the Type of demodulation. [Analog Demod].
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public Agilent.SA.Types.DemodType AD_DemodType
		{
			get { return (DemodType)m_Variables["Analog Demod Demod Type"].Value; }
			set { m_Variables["Analog Demod Demod Type"].Value = value; }
		}

		/// <summary>
		/// Gets or sets Continuous mode setting. [Analog Demod].
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AD_Continuous
		{
			get { return (bool)m_Variables["Analog Demod Continuous Mode"].Value; }
			set { m_Variables["Analog Demod Continuous Mode"].Value = value; }
		}

		/// <summary>
		/// Gets or sets whether or not de-emphasis is enabled. [Analog Demod].
		/// </summary>
		[Category("SASweepAcqHandler Parameters")]
		public bool AD_DeEmphasisEnable
		{
			get { return (bool)m_Variables["Analog Demod DeEmphasis Enable"].Value; }
			set { m_Variables["Analog Demod DeEmphasis Enable"].Value = value; }
		}

		/// <summary>
		/// Gets or sets De-Emphasis value. [Analog Demod]
		/// </summary>
		[Category("SASweepAcqHandler Results")]
		public double AD_DeEmphasis
		{
			get { return (double)m_Variables["Analog Demod DeEmphasis"].Value; }
			set { m_Variables["Analog Demod DeEmphasis"].Value = value; }
		}

        /// <summary>
        /// Gets or sets the ifdithering.
        /// </summary>
        /// <value>
        /// The ifdithering.
        /// </value>
        [Category("SASweepAcqHandler Parameters")]
        public bool IfDithering
        {
            get { return (bool)m_Variables["IfDithering"].Value; }
            set { m_Variables["IfDithering"].Value = value; }
        }

        /// <summary>
        /// Gets or sets the image protection.
        /// </summary>
        /// <value>
        /// The image protection.
        /// </value>
        [Category("SASweepAcqHandler Parameters")]
        public bool ImageProtection
        {
            get { return (bool)m_Variables["ImageProtection"].Value; }
            set { m_Variables["ImageProtection"].Value = value; }
        }

        #region public Members
        /// <summary>
        /// Gets the SweepEngine.
        /// </summary>
        public Physics.ISweepEngine SweepEngine
		{
			get { return m_SweepEngine; }
		}

		/// <summary>
		/// Gets or sets the Platform Database.
		/// </summary>
		public virtual Hashtable PlatformDatabase
		{
			get
			{
                return (Hashtable)(m_Variables["PlatformDatabase"].Value);
			}

			// A null value leaves the stored database unchanged and only asserts in debug builds,
			// so OnOverload's null check normally does not fire.
			set
			{
				if (value != null)
				{
                    m_Variables["PlatformDatabase"].Value = value;
				}
				else
				{
					AssertUtil.DebugAssert("SASweepAcqHandler.PlatformDatabase", false, "Given PlatformDatabase is invalid(null).");
				}
			}
		}
		#endregion

		#region Properties Setter implementation

		private object SetADCDither(object nval)
		{
			m_SweepEngine.Inputs.AdcDither = (OnOffHighAuto)nval;
			return m_SweepEngine.Inputs.AdcDither;
		}

		private object SetCenterFrequency(object nval)
		{
			m_SweepEngine.Inputs.CenterFrequency = (double) nval;
			return m_SweepEngine.Inputs.CenterFrequency;
		}

		private object SetIFMixACPFilter(object nval)
		{
			m_SweepEngine.Inputs.IFMixACPFilter = (bool)nval;
			return m_SweepEngine.Inputs.IFMixACPFilter;
		}

		private object SetPreSelectorOffset(object nval)
		{
			m_SweepEngine.Inputs.PreselectorOffset = (double) nval;
			return m_SweepEngine.Inputs.PreselectorOffset;
		}

		private object SetUsePreSelector(object nval)
		{
			m_SweepEngine.Inputs.UsePreselector = (bool) nval;
			return m_SweepEngine.Inputs.UsePreselector;
		}

		private object SetUseRfPreselStepMode(object nval)
		{
		     m_SweepEngine.Inputs.RFPreselStepMode = (bool)nval;
		     return m_SweepEngine.Inputs.RFPreselStepMode;
		}

		private object SetRfPreselBandLock(object nval)
		{
			m_SweepEngine.Inputs.RFPresel_BandLock = (RFPreselBandLock)nval;
			return m_SweepEngine.Inputs.RFPresel_BandLock;
		}


		private object SetRfPreselCalPath(object nval)
		{
		     m_SweepEngine.Inputs.RFPresel_CalPath = (RFPresel_CalPathEnum)nval;
		     return m_SweepEngine.Inputs.RFPresel_CalPath;
		}

		private object SetRfPreselFilterTuningFrequency(object nval)
		{
		     m_SweepEngine.Inputs.RFPresel_FilterTuningFrequency = (double)nval;
		     return m_SweepEngine.Inputs.RFPresel_FilterTuningFrequency;
		}

		private object SetRfPreselDDSFrequency(object nval)
		{
		     m_SweepEngine.Inputs.RFPresel_DDSFrequency = (double) nval;
		     return m_SweepEngine.Inputs.RFPresel_DDSFrequency;
		}

		private object SetDataAmount(object nval)
		{
			m_SweepEngine.Inputs.DataAmount = (int) nval;
			return m_SweepEngine.Inputs.DataAmount;
		}

		private object SetSimultaneousTraces(object nval)
		{
			m_SweepEngine.Inputs.SimultaneousTraces = (int) nval;
			return m_SweepEngine.Inputs.SimultaneousTraces;
		}

		private object SetDataSourceLocation(object nval)
		{
			m_SweepEngine.Inputs.DataSourceParam = (string) nval;
			return m_SweepEngine.Inputs.DataSourceParam;
		}

		/// <summary>
		/// File playback turns off automatic sweep mode before the source type is switched.
		/// </summary>
		private object SetDataSourceLocationType(object nval)
		{
			switch ((PhysicsEnums.LocationType) nval)
			{
				case PhysicsEnums.LocationType.Simulation:
					m_SweepEngine.Inputs.DataSourceType = Physics.SweepSpec.DataSourceType.Simulation;
					break;

				case PhysicsEnums.LocationType.Local:
					m_SweepEngine.Inputs.DataSourceType = Physics.SweepSpec.DataSourceType.Local;
					break;

				case PhysicsEnums.LocationType.LAN:
					m_SweepEngine.Inputs.DataSourceType = Physics.SweepSpec.DataSourceType.LAN;
					break;

				case PhysicsEnums.LocationType.File:
					this.SweepModeAuto = false;
					m_SweepEngine.Inputs.DataSourceType = Physics.SweepSpec.DataSourceType.File;
					break;
			}

			return nval;
		}

		/// <summary>
		/// ADS and Normal set only the physics simulation type, so the sweep-spec simulation type
		/// keeps its previous value.
		/// </summary>
		private object SetDataSourceSimulationType(object nval)
		{
			switch ((PhysicsEnums.SimulationType) nval)
			{
				case PhysicsEnums.SimulationType.ADS:
					m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.CalTone;
					break;
					
				case PhysicsEnums.SimulationType.CW:
					m_SweepEngine.Inputs.SimulationType = Physics.SweepSpec.SimulationType.SingleToneCw;
                    m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.SingleToneCw;
					break;

				case PhysicsEnums.SimulationType.Noise:
					m_SweepEngine.Inputs.SimulationType = Physics.SweepSpec.SimulationType.Noise;
                    m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.Noise;
					break;
					
				case PhysicsEnums.SimulationType.Normal:
					m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.Normal;
					break;

				case PhysicsEnums.SimulationType.Pulse:
					m_SweepEngine.Inputs.SimulationType = Physics.SweepSpec.SimulationType.Pulse;
                    m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.Pulse;
					break;

				default:
					m_SweepEngine.Inputs.PhysicsSimType = Agilent.Physics.DataSource.SimulationType.Normal;
					break;
			}

			return nval;
		}

		/// <summary>
		/// The VBW averaging type is pushed with the detector, so changing VbwAvgType alone does
		/// not reach the engine until a detector is set again.
		/// </summary>
		private object SetDetectorMode(object nval)
		{
			PhysicsEnums.DetectorMode mode = (PhysicsEnums.DetectorMode) nval;

			if (VbwAvgTypeAuto)
			{
				m_SweepEngine.Inputs.VbwAvgType1 = AverageType.Auto;
			}
			else
			{
				m_SweepEngine.Inputs.VbwAvgType1 = VbwAvgType;
			}

			switch (mode)
			{
				case PhysicsEnums.DetectorMode.Peak:
					m_SweepEngine.Inputs.Detector1 = Detector.Peak;
					break;

				case PhysicsEnums.DetectorMode.Average:
					m_SweepEngine.Inputs.Detector1 = Detector.Average;
					break;

				case PhysicsEnums.DetectorMode.NegativePeak:
					m_SweepEngine.Inputs.Detector1 = Detector.NegativePeak;
					break;

				// RosenFell maps to the engine's Sample, and Sample maps to Sample2. These two
				// pairings are easy to swap by mistake.
				case PhysicsEnums.DetectorMode.RosenFell:
					m_SweepEngine.Inputs.Detector1 = Detector.Sample;
					break;

				case PhysicsEnums.DetectorMode.Sample:
					m_SweepEngine.Inputs.Detector1 = Detector.Sample2;
					break;

				case PhysicsEnums.DetectorMode.QuasiPeak:
					m_SweepEngine.Inputs.Detector1 = Detector.QuasiPeak;
					break;

				case PhysicsEnums.DetectorMode.EmiAverage:
					m_SweepEngine.Inputs.Detector1 = Detector.EmiAverage;
					break;

				case PhysicsEnums.DetectorMode.RmsAverage:
                    m_SweepEngine.Inputs.Detector1 = Detector.RmsAverage;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPeak:
                    m_SweepEngine.Inputs.Detector1 = Detector.CcEmiPeak;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPit:
                    m_SweepEngine.Inputs.Detector1 = Detector.CcEmiPit;
					break;

				case PhysicsEnums.DetectorMode.CcEmiAverage:
                    m_SweepEngine.Inputs.Detector1 = Detector.CcEmiAverage;
					break;
			}

			return nval;
		}

		private object SetDetector2Mode(object nval)
		{
			PhysicsEnums.DetectorMode mode = (PhysicsEnums.DetectorMode) nval;
			if (VbwAvgTypeAuto)
			{
				m_SweepEngine.Inputs.VbwAvgType2 = AverageType.Auto;
			}
			else
			{
				m_SweepEngine.Inputs.VbwAvgType2 = VbwAvgType2;
			}
			switch (mode)
			{
				case PhysicsEnums.DetectorMode.Peak:
					m_SweepEngine.Inputs.Detector2 = Detector.Peak;
					break;

				case PhysicsEnums.DetectorMode.Average:
					m_SweepEngine.Inputs.Detector2 = Detector.Average;
					break;

				case PhysicsEnums.DetectorMode.NegativePeak:
					m_SweepEngine.Inputs.Detector2 = Detector.NegativePeak;
					break;

				case PhysicsEnums.DetectorMode.RosenFell:
					m_SweepEngine.Inputs.Detector2 = Detector.Sample;
					break;

				case PhysicsEnums.DetectorMode.Sample:
					m_SweepEngine.Inputs.Detector2 = Detector.Sample2;
					break;

				case PhysicsEnums.DetectorMode.QuasiPeak:
					m_SweepEngine.Inputs.Detector2 = Detector.QuasiPeak;
					break;

				case PhysicsEnums.DetectorMode.EmiAverage:
					m_SweepEngine.Inputs.Detector2 = Detector.EmiAverage;
					break;

				case PhysicsEnums.DetectorMode.RmsAverage:
					m_SweepEngine.Inputs.Detector2 = Detector.RmsAverage;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPeak:
					m_SweepEngine.Inputs.Detector2 = Detector.CcEmiPeak;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPit:
					m_SweepEngine.Inputs.Detector2 = Detector.CcEmiPit;
					break;

				case PhysicsEnums.DetectorMode.CcEmiAverage:
					m_SweepEngine.Inputs.Detector2 = Detector.CcEmiAverage;
					break;
			}

			return nval;
		}

		/// <summary>
		/// Unlike detectors 1 and 2, the third uses averaging Off in auto mode, and Auto only when
		/// its detector is Average.
		/// </summary>
		private object SetDetector3Mode(object nval)
		{
			PhysicsEnums.DetectorMode mode = (PhysicsEnums.DetectorMode)nval;
			if (VbwAvgTypeAuto)
			{
				m_SweepEngine.Inputs.VbwAvgType3 = AverageType.Off;
			}
			else
			{
				m_SweepEngine.Inputs.VbwAvgType3 = VbwAvgType3;
			}
			switch (mode)
			{
				case PhysicsEnums.DetectorMode.Peak:
					m_SweepEngine.Inputs.Detector3 = Detector.Peak;
					break;

				case PhysicsEnums.DetectorMode.Average:
					m_SweepEngine.Inputs.Detector3 = Detector.Average;
					if (VbwAvgTypeAuto)
					{
						m_SweepEngine.Inputs.VbwAvgType3 = AverageType.Auto;
					}
					break;

				case PhysicsEnums.DetectorMode.NegativePeak:
					m_SweepEngine.Inputs.Detector3 = Detector.NegativePeak;
					break;

				case PhysicsEnums.DetectorMode.RosenFell:
					m_SweepEngine.Inputs.Detector3 = Detector.Sample;
					break;

				case PhysicsEnums.DetectorMode.Sample:
					m_SweepEngine.Inputs.Detector3 = Detector.Sample2;
					break;

				case PhysicsEnums.DetectorMode.QuasiPeak:
					m_SweepEngine.Inputs.Detector3 = Detector.QuasiPeak;
					break;

				case PhysicsEnums.DetectorMode.EmiAverage:
					m_SweepEngine.Inputs.Detector3 = Detector.EmiAverage;
					break;

				case PhysicsEnums.DetectorMode.RmsAverage:
					m_SweepEngine.Inputs.Detector3 = Detector.RmsAverage;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPeak:
					m_SweepEngine.Inputs.Detector3 = Detector.CcEmiPeak;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPit:
					m_SweepEngine.Inputs.Detector3 = Detector.CcEmiPit;
					break;

				case PhysicsEnums.DetectorMode.CcEmiAverage:
					m_SweepEngine.Inputs.Detector3 = Detector.CcEmiAverage;
					break;
			}

			return nval;
		}

		/// <summary>
		/// CcEmiAverage has no case here, so that value leaves the IF FFT detector unchanged.
		/// </summary>
		private object SetIFFFTDetectorMode(object nval)
		{
			switch ((PhysicsEnums.DetectorMode) nval)
			{
				case PhysicsEnums.DetectorMode.Peak:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.Peak;
					break;

				case PhysicsEnums.DetectorMode.Average:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.Average;
					break;

				case PhysicsEnums.DetectorMode.NegativePeak:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.NegativePeak;
					break;

				case PhysicsEnums.DetectorMode.RosenFell:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.Sample;
					break;

				case PhysicsEnums.DetectorMode.Sample:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.Sample2;
					break;

				case PhysicsEnums.DetectorMode.QuasiPeak:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.QuasiPeak;
					break;

				case PhysicsEnums.DetectorMode.EmiAverage:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.EmiAverage;
					break;

				case PhysicsEnums.DetectorMode.RmsAverage:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.RmsAverage;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPeak:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.CcEmiPeak;
					break;

				case PhysicsEnums.DetectorMode.CcEmiPit:
					m_SweepEngine.Inputs.IFFFTDetector = Detector.CcEmiPit;
					break;
			}

			return nval;
		}

		private object SetNumDetectors(object nval)
		{
			m_SweepEngine.Inputs.NumDetectors = (int) nval;
			return m_SweepEngine.Inputs.NumDetectors;
		}

		/// <summary>
		/// FftPerSpan is recomputed from the new span and the current FFT width. Example: span 10
		/// MHz with width 3 MHz gives Ceiling(3.33) = 4. A width of zero gives 1 and avoids
		/// dividing by zero.
		/// </summary>
		private object SetSpan(object nval)
		{
			m_SweepEngine.Inputs.Span = (double) nval;

			if (m_SweepEngine.Inputs.FftWidth != 0)
			{
				m_SweepEngine.Inputs.FftPerSpan =
					(int) Math.Ceiling(m_SweepEngine.Inputs.Span /
					m_SweepEngine.Inputs.FftWidth);
			}
			else
			{
				m_SweepEngine.Inputs.FftPerSpan = 1;
			}

			return m_SweepEngine.Inputs.Span;
		}

		private object SetResolutionBW(object nval)
		{
			m_SweepEngine.Inputs.ResolutionBW = (double) nval;
			return m_SweepEngine.Inputs.ResolutionBW;
		}

		/// <summary>
		/// Maps the shape name to the engine enum by exact string match. An unmatched name only
		/// asserts in debug builds, and the stored variable keeps the unmatched string.
		/// </summary>
		private object SetResolutionBWType(object nval)
		{
			string type = (string) nval;

			if (type == Physics.RbwShape.Gaussian.ToString() == true)
			{
				m_SweepEngine.Inputs.RbwShape = Physics.RbwShape.Gaussian;
			}
			else if (type == Physics.RbwShape.Flat.ToString() == true)
			{
				m_SweepEngine.Inputs.RbwShape = Physics.RbwShape.Flat; 
			}
			else if (type ==  Physics.RbwShape.Normal.ToString()== true)
			{
				m_SweepEngine.Inputs.RbwShape = Physics.RbwShape.Normal;
			}

			else
			{
				AssertUtil.DebugAssert("SASweepAcqHandler.SetResolutionBWType()", false,
					"t(" + type + ") out of range");
			}

			return nval;
		}

		private object SetVideoBW(object nval)
		{
			m_SweepEngine.Inputs.VideoBW1 = (double) nval;
			return m_SweepEngine.Inputs.VideoBW1;
		}

		private object SetVideoBW2(object nval)
		{
			m_SweepEngine.Inputs.VideoBW2 = (double) nval;
			return m_SweepEngine.Inputs.VideoBW2;
		}

		private object SetVideoBW3(object nval)
		{
			m_SweepEngine.Inputs.VideoBW3 = (double) nval;
			return m_SweepEngine.Inputs.VideoBW3;
		}

		private object SetSweepAllowFft(object nval)
		{
			m_SweepEngine.AllowFft = (bool) nval;
			return m_SweepEngine.AllowFft;
		}

		private object SetSweepFftConfigType(object nval)
		{
			m_SweepEngine.FftConfigType = (FftConfigType) nval;
			return m_SweepEngine.FftConfigType;
		}

		private object SetUpdateSweepingState(object nval)
		{
			m_SweepEngine.UpdateSweepingState = (bool) nval;
			return m_SweepEngine.UpdateSweepingState;
		}

		private object SetSweepMode(object nval)
		{
			m_SweepEngine.Inputs.AcquisitionTech = (AcquisitionTech) nval;
			return m_SweepEngine.Inputs.AcquisitionTech;
		}

		private object SetSweepModeAuto(object nval)
		{
			m_SweepEngine.Inputs.AutoTech = (bool) nval;
			return m_SweepEngine.Inputs.AutoTech;
		}

		private object SetSweepModeAutoRule(object nval)
		{
			m_SweepEngine.Inputs.AutoTechRule = (PhysicsEnums.SweepModeAutoRule) nval == PhysicsEnums.SweepModeAutoRule.Speed ? Physics.SwpTypeAutoRule.Speed : Physics.SwpTypeAutoRule.DynamicRange;
			return nval;
		}

		/// <summary>
		/// Same calculation as SetSpan, with the width changing instead. Both setters must keep
		/// FftPerSpan in step.
		/// </summary>
		private object SetFftWidth(object nval)
		{
			m_SweepEngine.Inputs.FftWidth = (double) nval;

			if (m_SweepEngine.Inputs.FftWidth != 0)
			{
				m_SweepEngine.Inputs.FftPerSpan =
					(int) Math.Ceiling(m_SweepEngine.Inputs.Span /
					m_SweepEngine.Inputs.FftWidth);
			}
			else
			{
				m_SweepEngine.Inputs.FftPerSpan = 1;
			}

			return m_SweepEngine.Inputs.FftWidth;
		}

		private object SetSweepTime(object nval)
		{
			m_SweepEngine.Inputs.SweepTime = (double) nval;
			return m_SweepEngine.Inputs.SweepTime;
		}

		private object SetSweepTimeAutoRule(object nval)
		{
			switch ((PhysicsEnums.SweepTimeAutoRule) nval)
			{
				case PhysicsEnums.SweepTimeAutoRule.Normal:
					m_SweepEngine.Inputs.SweepTimeRule = Physics.SwpTimeAutoRule.Normal;
					break;

				case PhysicsEnums.SweepTimeAutoRule.Accuracy:
					m_SweepEngine.Inputs.SweepTimeRule = Physics.SwpTimeAutoRule.Accuracy;
					break;

				case PhysicsEnums.SweepTimeAutoRule.StimulusResponse:
					m_SweepEngine.Inputs.SweepTimeRule = Physics.SwpTimeAutoRule.StimulusResponse;
					break;
			}

			return nval;
		}

		private object SetFftOverlapRatio(object nval)
		{
			m_SweepEngine.Inputs.FftOverlapRatio = (double) nval;
			return m_SweepEngine.Inputs.FftOverlapRatio;
		}

		private object SetPhaseNoiseOpt(object nval)
		{
			m_SweepEngine.Inputs.PhaseNoiseOpt = (PhaseNoiseOpt) nval;
			return m_SweepEngine.Inputs.PhaseNoiseOpt;
		}

		private object SetApplyAmplCorrections(object nval)
		{
			m_SweepEngine.Inputs.ApplyAmplCorrections = (bool) nval;
			return m_SweepEngine.Inputs.ApplyAmplCorrections;
		}

		private object SetApplyMPAdapterAmplCorrections(object nval)
		{
			m_SweepEngine.Inputs.ApplyMPAdapterAmplCorrections = (bool)nval;
			return m_SweepEngine.Inputs.ApplyMPAdapterAmplCorrections;
		}

		private object SetNoiseCorrections(object nval)
		{
			m_SweepEngine.Inputs.NoiseCorrections = (bool) nval;
			return m_SweepEngine.Inputs.NoiseCorrections;
		}
		
		private object SetNoiseCorrectionsAdaptive(object nval)
		{
			m_SweepEngine.Inputs.NoiseCorrectionsAdaptive = (bool) nval;
			return m_SweepEngine.Inputs.NoiseCorrectionsAdaptive;
		}

		private object SetAverageCount(object nval)
		{
			m_SweepEngine.Inputs.AverageCountNoLimit = (int) nval;
			return m_SweepEngine.Inputs.AverageCountNoLimit;
		}

		private object SetAverageState(object nval)
		{
			m_SweepEngine.Inputs.AverageState = (bool) nval;
			return m_SweepEngine.Inputs.AverageState;
		}

		private object SetAmplitudeAdjustment(object nval)
		{
			m_SweepEngine.Inputs.ExtAmpGain = (double)nval;
			return m_SweepEngine.Inputs.ExtAmpGain;
		}

		private object SetUpdateInterval(object nval)
		{
			m_SweepEngine.Inputs.UpdateInterval = (double) nval;
			return m_SweepEngine.Inputs.UpdateInterval;
		}

		private object SetSkipPhysicsCompleteADCOverload(object nval)
		{
			m_SweepEngine.SkipPhysicsCompleteADCOverload = (bool) nval;
			return m_SweepEngine.SkipPhysicsCompleteADCOverload;
		}

		private object SetAutoTrigger(object nval)
		{
			m_SweepEngine.Inputs.AutoTrigger = (bool) nval;
			return m_SweepEngine.Inputs.AutoTrigger;
		}

		private object SetAutoTriggerTime(object nval)
		{
			m_SweepEngine.Inputs.AutoTriggerTime = (double) nval;
			return m_SweepEngine.Inputs.AutoTriggerTime;
		}

		private object SetBypassElecAttenuation(object nval)
		{
			m_SweepEngine.Inputs.BypassElecAttenuation = (bool) nval;
			return m_SweepEngine.Inputs.BypassElecAttenuation;
		}

		/// <summary>
		/// A value of exactly zero turns on the electronic bypass; any other value, negative
		/// included, turns it off. Bypass is set through its property so the engine receives it
		/// too.
		/// </summary>
		private object SetElecAttenuation(object nval)
		{
			double amount = (double) nval;
			if (amount == 0)
			{
				BypassElecAttenuation = true;
			}
			else
			{
				BypassElecAttenuation = false;
			}
			m_SweepEngine.Inputs.ElecAttenuation = (double) nval;
			return m_SweepEngine.Inputs.ElecAttenuation;
		}

		private object SetIfHighGain(object nval)
		{
			m_SweepEngine.Inputs.IfHighGain = (bool) nval;
			return m_SweepEngine.Inputs.IfHighGain;
		}

		private object SetIfGainAuto(object nval)
		{
			m_SweepEngine.Inputs.IfGainAuto = (bool) nval;
			return m_SweepEngine.Inputs.IfGainAuto;
		}

		private object SetIFGainOffset(object nval)
		{
			m_SweepEngine.Inputs.IFGainOffset = (int) nval;
			return m_SweepEngine.Inputs.IFGainOffset;
		}

		/// <summary>
		/// Resolves Auto to an actual LO mode from frequency, span and RBW. YTF and stepped bucket
		/// pass their own tech; every other tech is evaluated as FftOptimized.
		/// </summary>
		private object SetLoMode(object nval)
		{
			PhysicsEnums.LOMode result;
            if (m_SweepEngine.Inputs.AcquisitionTech == AcquisitionTech.Ytf ||
                m_SweepEngine.Inputs.AcquisitionTech == AcquisitionTech.SteppedBucket)
            {
                result = Utilities.GetLoMode((PhysicsEnums.LOMode)nval, m_SweepEngine.Inputs.CenterFrequency,
                        m_SweepEngine.Inputs.Span, m_SweepEngine.Inputs.ResolutionBW,
                        m_SweepEngine.Inputs.AcquisitionTech, PlatformDatabase, false);
            }
            else
            {
                result = Utilities.GetLoMode((PhysicsEnums.LOMode)nval, m_SweepEngine.Inputs.CenterFrequency,
                    m_SweepEngine.Inputs.Span, m_SweepEngine.Inputs.ResolutionBW,
                    AcquisitionTech.FftOptimized, PlatformDatabase, false);
            }

            m_SweepEngine.Inputs.LoMode = MacEnumConverter.ToPhysicsEnum(result);
			// The resolved value, never Auto, is what gets stored. This is why the LoMode getter
			// asserts against Auto.
			return result;
		}

		private object SetLowBandSwitchBypass(object nval)
		{
			m_SweepEngine.Inputs.BypassLowbandSwitch = (bool) nval;
			return nval;
		}

		private object SetMechAttenuation(object nval)
		{
			m_SweepEngine.Inputs.MechAttenuation = (double) nval;
			return m_SweepEngine.Inputs.MechAttenuation;
		}

		private object SetSecondInputAttenuation(object nval)
		{
			m_SweepEngine.Inputs.SecondInputAttenuation = (double)nval;
			return m_SweepEngine.Inputs.SecondInputAttenuation;
		}

		private object SetFeGain(object nval)
		{
			m_SweepEngine.Inputs.FeGain = (double)nval;
			return m_SweepEngine.Inputs.FeGain;
		}

		private object SetFeGainMode(object nval)
		{
			m_SweepEngine.Inputs.FeGainMode = (ManualAutoOff)nval;
			return m_SweepEngine.Inputs.FeGainMode;
		}
		private object SetSignalPathOptimizationMode(object nval)
		{
			m_SweepEngine.Inputs.SignalPathOptimizationMode = (SignalPathOptimizationMode)nval;
			return m_SweepEngine.Inputs.SignalPathOptimizationMode;
		}

		private object SetMechAttBypass(object nval)
		{
			m_SweepEngine.Inputs.BypassMechAttenuation = (bool) nval;
			return nval;
		}
		private object SetUpdateMechAttenInExtMixing(object nval)
		{
			m_SweepEngine.Inputs.UpdateMechAttenInExtMixing = (bool)nval;
			return nval;
		}
		private object SetMaxMixerLevel(object nval)
		{
			m_SweepEngine.Inputs.MaxMixerLevel = (double)nval;
			return nval;
		}

		/// <summary>
		/// The engine's range object is kept and the new values are copied into it, so any holder
		/// of the engine's reference sees the update.
		/// </summary>
		private object SetRFInputPowerRange(object nval)
		{
            m_SweepEngine.Inputs.RFInputPowerRange.CopyFrom((IRFInputPowerRange)nval);
			return m_SweepEngine.Inputs.RFInputPowerRange;
		}

        /// <summary>
        /// A delay change also changes the effective masks and holdoff, so the whole set is
        /// recomputed. The stored MAC value stays the caller's raw delay, not the adjusted one.
        /// </summary>
        private object SetTriggerDelay(object nval)
		{
			double triggerHoldoff = (double)(m_Variables["TriggerHoldoff"].Value);
			TriggerHoldoffType triggerHoldoffType = (TriggerHoldoffType)(m_Variables["TriggerHoldoffType"].Value);
			PhysicsEnums.TriggerSlope triggerSlope = (PhysicsEnums.TriggerSlope)(m_Variables["TriggerSlope"].Value);
			double triggerDelayMac = (double)nval;

			SetTriggerHoldoffValues(triggerHoldoff, triggerHoldoffType, triggerSlope, triggerDelayMac);

			return triggerDelayMac;

		}

		private object SetTriggerDelayState(object nval)
		{
			m_SweepEngine.Inputs.TriggerDelayState = (bool) nval;
			return m_SweepEngine.Inputs.TriggerDelayState;
		}

		private object SetTraceTimeUsesTriggerDelay(object nval)
		{
			m_SweepEngine.Inputs.TraceTimeUsesTriggerDelay = (bool) nval;
			return m_SweepEngine.Inputs.TraceTimeUsesTriggerDelay;
		}

		private object SetTriggerLevel(object nval)
		{
			m_SweepEngine.Inputs.TriggerLevel = (double) nval;
			return m_SweepEngine.Inputs.TriggerLevel;
		}

		private object SetZeroSpanTrigDelayCompensation(object nval)
		{
			m_SweepEngine.Inputs.ZeroSpanTrigDelayCompensation = (bool)nval;
			return m_SweepEngine.Inputs.ZeroSpanTrigDelayCompensation;
		}

		private object SetRfBurstTriggerLevelType(object nval)
		{
			m_SweepEngine.Inputs.RfBurstTriggerLevelType = (RfBurstTriggerLevelType)nval;
			return m_SweepEngine.Inputs.RfBurstTriggerLevelType;
		}

		/// <summary>
		/// The RF burst bandwidth chooses whether the 200 ns mask floor applies, so the holdoff
		/// values are rebuilt after it changes.
		/// </summary>
		private object SetRfBurstTriggerBandwidth(object nval)
		{
			m_SweepEngine.Inputs.RfBurstTriggerBandwidth = (RfBurstTriggerBandwidth)nval;
			UpdateTriggerHoldoffValues(null, nval);
			return m_SweepEngine.Inputs.RfBurstTriggerBandwidth;
		}

		/// <summary>
		/// The holdoff values are recomputed before the slope is written to the engine. The
		/// recompute reads the slope from its argument, not from the engine, so the order does not
		/// change the result.
		/// </summary>
		private object SetTriggerSlope(object nval)
		{
			PhysicsEnums.TriggerSlope triggerSlopeMac = (PhysicsEnums.TriggerSlope)nval;
			double triggerHoldoff = (double)(m_Variables["TriggerHoldoff"].Value);
			TriggerHoldoffType triggerHoldoffType = (TriggerHoldoffType)(m_Variables["TriggerHoldoffType"].Value);
			double triggerDelayMac = (double)(m_Variables["TriggerDelay"].Value);
			
			SetTriggerHoldoffValues( triggerHoldoff, triggerHoldoffType, triggerSlopeMac, triggerDelayMac);

			// Slope values other than Positive and Negative leave the engine slope untouched.
			switch (triggerSlopeMac)
			{
				case PhysicsEnums.TriggerSlope.Positive:
					m_SweepEngine.Inputs.TriggerSlope = Types.Slope.Positive;
					break;

				case PhysicsEnums.TriggerSlope.Negative:
					m_SweepEngine.Inputs.TriggerSlope = Types.Slope.Negative;
					break;
			}

			return nval;
		}

		/// <summary>
		/// The trigger source decides both the glitch-mask floor and whether masks are cleared, so
		/// the holdoff values are rebuilt after the source is written to the engine.
		/// </summary>
		private object SetTriggerType(object nval)
		{
			m_SweepEngine.Inputs.TriggerType = (TriggerSource) nval;
			UpdateTriggerHoldoffValues(nval);
			return m_SweepEngine.Inputs.TriggerType;
		}

		private object SetPxiBackplaneTriggerLine(object nval)
		{
			int val = (int)nval;
			m_SweepEngine.Inputs.PxiBackplaneTrigInLine = val;
			return val;
		}

		private object SetBandLimitExtension(object nval)
		{
			m_SweepEngine.Inputs.BandLimitExtension = (bool)nval;
			return m_SweepEngine.Inputs.BandLimitExtension;
		}

		/// <summary>
		/// The holdoff is stored as given. What reaches the engine may be zero, with the value
		/// moved into a glitch mask.
		/// </summary>
		private object SetTriggerHoldoff(object nval)
		{
			double triggerHoldoff = (double)nval;
			TriggerHoldoffType triggerHoldoffType = (TriggerHoldoffType)(m_Variables["TriggerHoldoffType"].Value);
			PhysicsEnums.TriggerSlope triggerSlope = (PhysicsEnums.TriggerSlope)(m_Variables["TriggerSlope"].Value);
			double triggerDelayMac = (double)(m_Variables["TriggerDelay"].Value);

			SetTriggerHoldoffValues( triggerHoldoff, triggerHoldoffType, triggerSlope, triggerDelayMac);

			return triggerHoldoff;
		}

		private object SetTriggerHoldoffType(object nval)
		{
			double triggerHoldoff = (double)(m_Variables["TriggerHoldoff"].Value);
			TriggerHoldoffType triggerHoldoffType = (TriggerHoldoffType)nval;
			PhysicsEnums.TriggerSlope triggerSlope = (PhysicsEnums.TriggerSlope)(m_Variables["TriggerSlope"].Value);
			double triggerDelayMac = (double)(m_Variables["TriggerDelay"].Value);

			SetTriggerHoldoffValues( triggerHoldoff, triggerHoldoffType, triggerSlope, triggerDelayMac);

			return triggerHoldoffType;
		}

		/// <summary>
		/// Rebuilds the holdoff values purely from the stored MAC variables, for setters whose own
		/// value is not one of the four inputs.
		/// </summary>
		private void UpdateTriggerHoldoffValues(object triggerSourceValue = null, object triggerBandwidthValue = null)
		{

			double triggerHoldoff = (double)(m_Variables["TriggerHoldoff"].Value);
			TriggerHoldoffType triggerHoldoffType = (TriggerHoldoffType)(m_Variables["TriggerHoldoffType"].Value);
			double triggerDelayMac = (double)(m_Variables["TriggerDelay"].Value);
			PhysicsEnums.TriggerSlope triggerSlopeMac = (PhysicsEnums.TriggerSlope)(m_Variables["TriggerSlope"].Value);

			SetTriggerHoldoffValues(triggerHoldoff, triggerHoldoffType, triggerSlopeMac, triggerDelayMac, triggerSourceValue, triggerBandwidthValue);
		}

		/// <summary>
		/// Works out the trigger delay, trigger holdoff and glitch-mask times that go to the sweep
		/// engine from the current holdoff, holdoff type, slope and delay. Source, RF burst
		/// bandwidth and frame sync are read from the stored variables (the source and bandwidth
		/// setters pass their new values), so every trigger setter routes through here to keep
		/// these six engine inputs consistent with each other.
		/// </summary>
		private void SetTriggerHoldoffValues(double holdoff, TriggerHoldoffType triggerType, 
			PhysicsEnums.TriggerSlope triggerSlope,
			double delay, object triggerSourceValue = null, object triggerBandwidthValue = null)
		{ 
			TriggerSource triggerSource = (TriggerSource)(triggerSourceValue ?? m_Variables["TriggerSource"].Value);
			RfBurstTriggerBandwidth triggerBandwidth = (RfBurstTriggerBandwidth)(triggerBandwidthValue ?? m_Variables["RfBurstTriggerBandwidth"].Value);
			PhysicsEnums.PeriodTrigSyncSource frameTriggerSync = (PhysicsEnums.PeriodTrigSyncSource)(m_Variables["FrameTriggerSync"].Value);
			double triggerOutGlitchMaskHighTime = 0;
			double triggerOutGlitchMaskLowTime = 0;
			double frameTrigSyncGlichMaskHiTime = 0;
			double frameTrigSyncGlichMaskLoTime = 0;

			// RF burst triggering on Band1 starts both trigger-out glitch masks at 200 ns. The
			// holdoff step below can only widen them, because it uses Math.Max.
			if (triggerSource == TriggerSource.RFBurst && triggerBandwidth == RfBurstTriggerBandwidth.Band1)
			{
				triggerOutGlitchMaskHighTime = 200e-9;
				triggerOutGlitchMaskLowTime = 200e-9;
			}
			else if (triggerSource == TriggerSource.Period && triggerBandwidth == RfBurstTriggerBandwidth.Band1)
			{
				// A period trigger synced to an RF or wideband burst on Band1 gets the same 200 ns
				// floor, but on the frame-sync masks rather than the trigger-out masks.
				if (frameTriggerSync == PhysicsEnums.PeriodTrigSyncSource.RFBurst || frameTriggerSync == PhysicsEnums.PeriodTrigSyncSource.WBBurst)
				{
					frameTrigSyncGlichMaskHiTime = 200e-9;
					frameTrigSyncGlichMaskLoTime = 200e-9;
				}
			}

			// An Internal or External holdoff is folded into the high or low glitch mask, and the
			// holdoff itself goes to the engine as zero. A Period holdoff passes through
			// unchanged.
			switch (triggerType)
			{
				case TriggerHoldoffType.Internal:
					// Example: holdoff 1 µs with a 200 ns floor gives a 1 µs mask. Holdoff 50 ns
					// with the same floor keeps the mask at 200 ns.
					triggerOutGlitchMaskHighTime = Math.Max(triggerOutGlitchMaskHighTime, holdoff);
					frameTrigSyncGlichMaskHiTime = Math.Max(frameTrigSyncGlichMaskHiTime, holdoff);
					// Zeroed here so the engine never sees the holdoff twice, once as holdoff and
					// again as mask time.
					holdoff = 0;

					// Fill in trigger holdoff. Note that R2 firmware incorrectly uses wet trigger level
					// for dry triggers. TriggerDelay ueses the "correct" trigger holdoff values for
					// delay, and the firmware bug balances out the minor difference (because R2 firmware
					// deletes 0-delay holdoff buckets, thus R2 ignores the glitch mask in one case).
					if (triggerSlope == PhysicsEnums.TriggerSlope.Positive)
					{
						// Only a positive slope subtracts the high mask from the delay. For a
						// Period source the trigger-out mask is used; for any other source the
						// frame-sync mask is used.
						if (triggerSource == TriggerSource.Period)
						{
							// Example: delay 5 µs with a 1 µs high mask sends 4 µs to the engine.
							// The delay can go negative when the mask is larger than the delay.
							delay -= triggerOutGlitchMaskHighTime;
						}
						else
						{
							delay -= frameTrigSyncGlichMaskHiTime;
						}
					}
					break;

				case TriggerHoldoffType.External:
					triggerOutGlitchMaskLowTime = Math.Max(triggerOutGlitchMaskLowTime, holdoff);
					frameTrigSyncGlichMaskLoTime = Math.Max(frameTrigSyncGlichMaskLoTime, holdoff);
					holdoff = 0;

					// Fill in trigger holdoff. Note that R2 firmware incorrectly uses wet trigger level
					// for dry triggers. TriggerDelay ueses the "correct" trigger holdoff values for
					// delay, and the firmware bug balances out the minor difference (because R2 firmware
					// deletes 0-delay holdoff buckets, thus R2 ignores the glitch mask in one case).
					if (triggerSlope == PhysicsEnums.TriggerSlope.Negative)
					{
						if (triggerSource == TriggerSource.Period)
						{
							delay -= triggerOutGlitchMaskLowTime;
						}
						else
						{
							delay -= frameTrigSyncGlichMaskLoTime;
						}
					}
					break;

				case TriggerHoldoffType.Period:
					break;
			}
			// External, PXI and free-run sources, and a period trigger synced to an external
			// input, send no glitch masks at all. Any floor or holdoff folded in above is
			// discarded here. The delay has already been reduced by the mask, and that reduction
			// is not undone.
			if (triggerSource == TriggerSource.Pxi ||
				triggerSource == TriggerSource.Free ||
				triggerSource == TriggerSource.ExtRear ||
				triggerSource == TriggerSource.ExtFront ||
				(triggerSource == TriggerSource.Period && (frameTriggerSync == PhysicsEnums.PeriodTrigSyncSource.ExtRear || frameTriggerSync == PhysicsEnums.PeriodTrigSyncSource.ExtFront)))
			{
				triggerOutGlitchMaskHighTime = 0;
				triggerOutGlitchMaskLowTime = 0;
				frameTrigSyncGlichMaskHiTime = 0;
				frameTrigSyncGlichMaskLoTime = 0;
			}
			// All six engine inputs are written together on every call, so a later setter cannot
			// leave a stale mask or delay behind.
			m_SweepEngine.Inputs.TriggerDelay = delay;
			m_SweepEngine.Inputs.TriggerHoldoff = holdoff;
			m_SweepEngine.Inputs.TriggerGlitchMaskHigh = triggerOutGlitchMaskHighTime;
			m_SweepEngine.Inputs.TriggerGlitchMaskLow = triggerOutGlitchMaskLowTime;
			m_SweepEngine.Inputs.FrameTrigSyncGlichMaskHi = frameTrigSyncGlichMaskHiTime;
			m_SweepEngine.Inputs.FrameTrigSyncGlichMaskLo = frameTrigSyncGlichMaskLoTime;
		}

		private object SetTriggerHoldoffMode(object nval)
		{
			m_SweepEngine.Inputs.TriggerHoldoffState = (bool) nval;
			return m_SweepEngine.Inputs.TriggerHoldoffState;
		}

		private object SetForceFrameTrigSync(object nval)
		{
			m_SweepEngine.Inputs.ForceFrameTrigSync = (bool) nval;
			return m_SweepEngine.Inputs.ForceFrameTrigSync;
		}

		private object SetFrameTriggerPeriod(object nval)
		{
			m_SweepEngine.Inputs.TriggerTimerPeriod = (double) nval;
			return m_SweepEngine.Inputs.FrameTrigPeriod;
		}

		private object SetFrameTrigOffsetOnce(object nval)
		{
			m_SweepEngine.Inputs.TriggerTimerOffset = (double) nval;
			return m_SweepEngine.Inputs.FrameTrigOffsetOnce;
		}

		/// <summary>
		/// Each PXI sync source also selects the backplane line, overwriting any line set through
		/// PxiBackplaneTriggerLine. The last setter called wins.
		/// </summary>
		private object SetFrameTriggerSync(object nval)
		{
			switch ((PhysicsEnums.PeriodTrigSyncSource) nval)
			{
				case PhysicsEnums.PeriodTrigSyncSource.None:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.None;
					break;

				case PhysicsEnums.PeriodTrigSyncSource.ExtRear:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.ExtRear;
					break;

				case PhysicsEnums.PeriodTrigSyncSource.ExtFront:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.ExtFront;
					break;

				case PhysicsEnums.PeriodTrigSyncSource.RFBurst:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.RFBurst;
					break;

				case PhysicsEnums.PeriodTrigSyncSource.Pxi0:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 0;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi1:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 1;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi2:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 2;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi3:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 3;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi4:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 4;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi5:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 5;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi6:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 6;
					break;
				case PhysicsEnums.PeriodTrigSyncSource.Pxi7:
					m_SweepEngine.Inputs.TriggerTimerSyncSource = Types.PeriodTrigSyncSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 7;
					break;
			}

			return nval;
		}

		private object SetFrameTriggerSyncGlichMaskHi(object nval)
		{
			m_SweepEngine.Inputs.FrameTrigSyncGlichMaskHi = (double) nval;
			return m_SweepEngine.Inputs.FrameTrigSyncGlichMaskHi;
		}

		private object SetFrameTriggerSyncGlichMaskLo(object nval)
		{
			m_SweepEngine.Inputs.FrameTrigSyncGlichMaskLo = (double) nval;
			return m_SweepEngine.Inputs.FrameTrigSyncGlichMaskLo;
		}

		private object SetTvTriggerLine(object nval)
		{
			m_SweepEngine.Inputs.TvTriggerLine = (int) nval;
			return m_SweepEngine.Inputs.TvTriggerLine;
		}

		private object SetTvTriggerField(object nval)
		{
			m_SweepEngine.Inputs.TvTriggerField = (TVTriggerField) nval;
			return m_SweepEngine.Inputs.TvTriggerField;
		}

		private object SetTvTriggerStandard(object nval)
		{
			m_SweepEngine.Inputs.TvTriggerStandard = (Agilent.SA.Types.TVTriggerStandard)nval;
			return m_SweepEngine.Inputs.TvTriggerStandard;
		}

		private object SetPreAmpMode(object nval)
		{
			m_SweepEngine.Inputs.PreampMode = (Agilent.Physics.PreAmpMode) nval;
			return m_SweepEngine.Inputs.PreampMode;
		}

		private object SetGateState(object nval)
		{
			m_SweepEngine.Inputs.GateState = (bool) nval;
			return m_SweepEngine.Inputs.GateState;
		}

		private object SetGateLengthFftForced(object nval)
		{
			m_SweepEngine.Inputs.GateLengthFftForced = (bool)nval;
			return m_SweepEngine.Inputs.GateLengthFftForced;
		}

		private object SetGateMethod(object nval)
		{
			switch ((PhysicsEnums.GateMethod) nval)
			{
				case PhysicsEnums.GateMethod.LO:
					m_SweepEngine.Inputs.GateMethod = Types.GateMethod.Lo;
					break;

				case PhysicsEnums.GateMethod.Video:
					m_SweepEngine.Inputs.GateMethod = Types.GateMethod.Video;
					break;

				case PhysicsEnums.GateMethod.Fft:
					m_SweepEngine.Inputs.GateMethod = Types.GateMethod.Fft;
					break;
			}

			return nval;
		}

		/// <summary>
		/// The PXI gate sources also write the shared backplane line, as in SetFrameTriggerSync.
		/// </summary>
		private object SetGateSource(object nval)
		{
			switch ((PhysicsEnums.GateSource) nval)
			{
				case PhysicsEnums.GateSource.ExtFront:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.ExtFront;
					break;

				case PhysicsEnums.GateSource.ExtRear:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.ExtRear;
					break;

				case PhysicsEnums.GateSource.Line:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Line;
					break;

				case PhysicsEnums.GateSource.Period:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Period;
					break;

				case PhysicsEnums.GateSource.ProtEvt:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.ProtEvt;
					break;

				case PhysicsEnums.GateSource.ProtChDetEvt:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.ProtChDet;
					break;

				case PhysicsEnums.GateSource.ProtFrameEvt:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.ProtFrameEvt;
					break;

				case PhysicsEnums.GateSource.RFBurst:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.RFBurst;
					break;

				case PhysicsEnums.GateSource.Video:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Video;
					break;

				case PhysicsEnums.GateSource.Pxi0:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 0;
					break;

				case PhysicsEnums.GateSource.Pxi1:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 1;
					break;

				case PhysicsEnums.GateSource.Pxi2:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 2;
					break;

				case PhysicsEnums.GateSource.Pxi3:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 3;
					break;

				case PhysicsEnums.GateSource.Pxi4:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 4;
					break;

				case PhysicsEnums.GateSource.Pxi5:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 5;
					break;

				case PhysicsEnums.GateSource.Pxi6:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 6;
					break;

				case PhysicsEnums.GateSource.Pxi7:
					m_SweepEngine.Inputs.GateSource = Types.TriggerSource.Pxi;
					m_SweepEngine.Inputs.PxiBackplaneTrigInLine = 7;
					break;
			}

			return nval;
		}

		private object SetGateControl(object nval)
		{
			switch ((PhysicsEnums.GateControl) nval)
			{
				case PhysicsEnums.GateControl.Edge:
					m_SweepEngine.Inputs.GateControl = Types.GateControl.Edge;
					break;

				case PhysicsEnums.GateControl.Level:
					m_SweepEngine.Inputs.GateControl = Types.GateControl.Level;
					break;
			}

			return nval;
		}

		private object SetGatePolarity(object nval)
		{
			switch ((PhysicsEnums.GatePolarity) nval)
			{
				case PhysicsEnums.GatePolarity.Positive:
					m_SweepEngine.Inputs.GatePolarity = Types.Slope.Positive;
					break;

				case PhysicsEnums.GatePolarity.Negative:
					m_SweepEngine.Inputs.GatePolarity = Types.Slope.Negative;
					break;
			}

			return nval;
		}

		private object SetGateDelay(object nval)
		{
			m_SweepEngine.Inputs.GateDelay = (double) nval;
			return m_SweepEngine.Inputs.GateDelay;
		}
		
		private object SetGateDelayCompensation(object nval)
		{
			m_SweepEngine.Inputs.GateDelayCompensation = (GateDelayCompensation)nval;
			return m_SweepEngine.Inputs.GateDelayCompensation;
		}

		private object SetGateDuration(object nval)
		{
			m_SweepEngine.Inputs.GateLength = (double) nval;
			return m_SweepEngine.Inputs.GateLength;
		}

		private object SetGateLevel(object nval)
		{
			m_SweepEngine.Inputs.GateLevel = (double) nval;
			return m_SweepEngine.Inputs.GateLevel;
		}

		private object SetGateHoldoff(object nval)
		{
			m_SweepEngine.Inputs.GateHoldoff = (double) nval;
			return m_SweepEngine.Inputs.GateHoldoff;
		}

		private object SetGateHoldoffAuto(object nval)
		{
			m_SweepEngine.Inputs.GateHoldoffAuto = (bool) nval;
			return m_SweepEngine.Inputs.GateHoldoffAuto;
		}

		private object SetResourceLock(object nval)
		{
			m_SweepEngine.Inputs.ResourceLock = (Guid) nval;
			return m_SweepEngine.Inputs.ResourceLock;
		}

		private object SetReferenceLevel(object nval)
		{
			m_SweepEngine.Inputs.RefLevel = (double) nval;
			return nval;
		}

		private object SetScalePerDiv(object nval)
		{
			m_SweepEngine.Inputs.ScalePerDiv = (double) nval;
			return nval;
		}

		private object SetPipelinedAcqEnabled(object nval)
		{
			m_SweepEngine.PipelinedAcqEnabled = (bool) nval;
			return nval;
		}

		private object SetAllowFftManualSweepTime(object nval)
		{
			m_SweepEngine.AllowFftManualSweepTime = (bool) nval;
			return nval;
		}

		private object SetStripChartMode(object nval)
		{
			m_SweepEngine.Inputs.StripChartMode = (bool) nval;
			return m_SweepEngine.Inputs.StripChartMode;
		}

		private object SetSignalIdActive(object nval)
		{
			m_SweepEngine.Inputs.SignalIdActive = (bool) nval;
			return m_SweepEngine.Inputs.SignalIdActive;
		}

		private object SetImageProtect(object nval)
		{
			m_SweepEngine.Inputs.ImageProtect = (Keysight.Physics.ImageProtectMode)nval;
			return m_SweepEngine.Inputs.ImageProtect;
		}

		private object SetActiveTraceTypes(object nval)
		{
			m_SweepEngine.Inputs.ActiveTraceTypes = (Agilent.SA.GPSA.TraceType[])nval;
			return m_SweepEngine.Inputs.ActiveTraceTypes;
		}

		private object SetLowNoiseTuning(object nval)
		{
			m_SweepEngine.Inputs.YtfLowNoise = (OnOffAuto)nval;
			return m_SweepEngine.Inputs.YtfLowNoise;
		}

		private object SetChannelInfo(object nval)
		{
			m_SweepEngine.Inputs.Channels = (ChannelInfo[])nval;
			return m_SweepEngine.Inputs.Channels;
		}

		private object SetIncludeSpectrumTrace(object nval)
		{
			m_SweepEngine.Inputs.IncludeSpectrum = (bool)nval;
			return m_SweepEngine.Inputs.IncludeSpectrum;
		}

		private object SetMeasurementMethod(object nval)
		{
			m_SweepEngine.Inputs.MeasurementMethod = (PowerMeasurementMethod)nval;
			return m_SweepEngine.Inputs.MeasurementMethod;
		}

		private object SetRbwMode(object nval)
		{
			m_SweepEngine.Inputs.ResolutionBandwidthMode = (PowerResolutionBandwidthMode)nval;
			return m_SweepEngine.Inputs.ResolutionBandwidthMode;
		}

		private object SetEMIDetInitialSettlingMode(object nval)
		{
			m_SweepEngine.Inputs.EMIDetInitialSettlingMode = (bool)nval;
			return m_SweepEngine.Inputs.EMIDetInitialSettlingMode;
		}

		private object SetMaxDataAmount(object nval)
		{
			m_SweepEngine.MaxDataAmount = (int) nval;
			return m_SweepEngine.MaxDataAmount;
		}

		private object SetSetupOnly(object nval)
		{
			m_SweepEngine.Inputs.SetupOnly = (bool) nval;
			return m_SweepEngine.Inputs.SetupOnly;
		}

        private object SetIfDithering(object nval)
        {
            bool result = (bool)nval;
            m_SweepEngine.Inputs.IfDithering = result;
            return result;
        }

        private object SetImageProtection(object nval)
        {
            bool result = (bool)nval;
            m_SweepEngine.Inputs.ImageProtection = result;
            return result;
        }

        private object SetAudioEnable_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_AudioEnable = (bool)nval;
            return m_SweepEngine.Inputs.AD_AudioEnable;
        }

        private object SetRBW3dB_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_RBW3dB = (double)nval;
            return m_SweepEngine.Inputs.AD_RBW3dB;
        }

        private object SetDemodType_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_DemodType = (DemodType)nval;
            return m_SweepEngine.Inputs.AD_DemodType;
        }

       private object SetContinuous_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_Continuous = (bool)nval;
            return m_SweepEngine.Inputs.AD_Continuous;
        }

        private object SetDeEmphasisEnable_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_DeEmphasisEnable = (bool)nval;
            return m_SweepEngine.Inputs.AD_DeEmphasisEnable;
        }

        private object SetDeEmphasis_AD(object nval)
        {
            m_SweepEngine.Inputs.AD_DeEmphasis = (double)nval;
            return m_SweepEngine.Inputs.AD_DeEmphasis;
        }
        #endregion

        #region Events
        /// <summary>
        /// Indicates that new data is available for retrieval.
        /// </summary>
        public event EventHandler Newdata;

		/// <summary>
		/// Indicates an ADC overload occurred.
		/// </summary>
		public event EventHandler ADCOverload;

		/// <summary>
		/// Indicates an RF preselector Overload occurred.
		/// </summary>
		public event EventHandler RFPreselOverload;

		/// <summary>
		/// Indicates an USB preamp Overload occurred.
		/// </summary>
		public event EventHandler UsbPreampOverload;
		#endregion

		//
		//***************************************************************
		// SASweepAcqHandler::SASweepAcqHandler [constructor]
		private AutoResetEvent m_AbortWaitResetEvent = new AutoResetEvent(false);
		/// <summary>
		/// The segments are created empty and get their storage in OnAllocateArraySegments. Only
		/// the family that matches _dataFormatSwept is ever filled.
		/// </summary>
		private ArraySegmentEx<double> m_exTrace = new ArraySegmentEx<double>();
		private ArraySegmentEx<double> m_exTrace2 = new ArraySegmentEx<double>();
		private ArraySegmentEx<double> m_exTrace3 = new ArraySegmentEx<double>();

		private ArraySegmentEx<float> m_exTraceFloat = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_exTrace2Float = new ArraySegmentEx<float>();
		private ArraySegmentEx<float> m_exTrace3Float = new ArraySegmentEx<float>();
		int m_maxDataAmount;
		bool m_supportSteppedBucket;
		/// <summary>
		/// Default upper bound on trace points. It sizes the engine buffers and every segment
		/// allocation.
		/// </summary>
		public const int MAX_DATA_AMOUNT = 40001;
		PhysicsEnums.DataFormatSwept _dataFormatSwept;
		public SASweepAcqHandler() :
			this("localhost", MAX_DATA_AMOUNT, PhysicsEnums.DataFormatSwept.Double)
		{
		}
		/// <summary>
		/// The host name is needed before anything else, because the sweep engine is built from it
		/// and every variable default below is read back from that engine.
		/// </summary>
		public SASweepAcqHandler(
			string hostName,
			int maxDataAmount = MAX_DATA_AMOUNT,
			PhysicsEnums.DataFormatSwept dataFormat = PhysicsEnums.DataFormatSwept.Double,
			bool supportSteppedBucket = false)
		{
			m_maxDataAmount = maxDataAmount;
			_dataFormatSwept = dataFormat;
			m_supportSteppedBucket = supportSteppedBucket;
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			PhysicsErrorInfo physicsErrorInfo = new PhysicsErrorInfo(myAssembly.GetName().Version);
			ErrorsAndWarningsTable errorsAndWarningsTable = ErrorsAndWarningsTable.GetInstance();
			errorsAndWarningsTable.AddItemsToReferenceTable(physicsErrorInfo, Category.Physics);
			// The engine must exist before AddParameters, which reads its current inputs as the
			// initial variable values.
			GetPhysicsInterface(hostName); // unlike most MACs, we need to know Host before we can construct

			AddParameters();
			// The setters are hooked up only after every variable exists, because some setters
			// read other variables.
			ConstructRelations();

			// The SA I/O settings share this MAC's variable table. It has to be complete at this
			// point.
			m_SweepEngine.Inputs.SAInputOutputs.SetupVariables(m_Variables);

			// This assignment goes through the setter, so it reaches the engine, not only the
			// variable.
			UsePreSelector = true; // default setting that seems to work for all platforms

		}

		//*******************************************************************
		// SASweepAcqHandler::GetPhysicsInterface
		private void GetPhysicsInterface(string hostName)
		{
			Agilent.Physics.PhysicsRequestFactory factory = null;
			IPhysicsServer service = InstrumentServiceProvider.GetService<IPhysicsServer>();
			if (service == null)
			{
				factory = new Agilent.Physics.PhysicsRequestFactory(hostName);
			}
			else
			{
				factory = new Agilent.Physics.PhysicsRequestFactory(service);
			}
			// The array manager observer and the maximum data amount set the engine's buffer
			// limit. This must come after m_maxDataAmount is assigned in the constructor.
			m_SweepEngine = new Physics.SweepEngine(factory, null, m_arrManObserver, null, m_maxDataAmount);

			m_sweepChangedEventHandler = new EventHandler(OnNewdataAcquisited);
			m_sweepCompletedEventHandler = new EventHandler(OnAcqCompleted);
			m_sweepTriggeredEventHandler = new EventHandler(OnTriggered);
			m_sweepAcquisitionErrorHandler = new Physics.AcquisitionErrorHandler(OnAcqError);
			m_sweepOverloadEventHandler = new EventHandler(OnOverload);
			m_sweepRFPreselOverloadEventHandler = new EventHandler(OnRFPreselOverload);
			m_sweepUsbPreampOverloadEventHandler = new EventHandler(OnUsbPreampOverload);
			m_sweepWaitForTriggerEventHandler = new EventHandler(OnWaitForTrigger);

			m_SweepEngine.Changed += m_sweepChangedEventHandler;
			m_SweepEngine.Completed += m_sweepCompletedEventHandler;
			m_SweepEngine.Triggered += m_sweepTriggeredEventHandler;
			m_SweepEngine.AcquisitionError += m_sweepAcquisitionErrorHandler;
			m_SweepEngine.Overload += m_sweepOverloadEventHandler;
			m_SweepEngine.RFPreselOverload += m_sweepRFPreselOverloadEventHandler;
			m_SweepEngine.UsbPreampOverload += m_sweepUsbPreampOverloadEventHandler;
			m_SweepEngine.WaitForTrigger += m_sweepWaitForTriggerEventHandler;

			m_SweepEngine.Inputs.SAInputOutputs.DebugName = "SASweepAcq";

			// add some of MAC params to m_parameters
			m_SweepEngine.Inputs.AutoTech = true;
			m_SweepEngine.Inputs.UpdateInterval = 0.3;
			m_SweepEngine.Inputs.StripChartMode = false;
			m_SweepEngine.Inputs.EMIDetInitialSettlingMode = true;
			m_SweepEngine.Inputs.AutoTechRule = Physics.SwpTypeAutoRule.DynamicRange;
			m_SweepEngine.AllowFft = true;
			m_SweepEngine.UpdateSweepingState = true;
			m_SweepEngine.FftConfigType = FftConfigType.Normal;

			// Stepped bucket is enabled only on request. Otherwise the engine keeps its own
			// default for it.
			if (m_supportSteppedBucket)
			{
				m_SweepEngine.Inputs.SteppedBucketEnable = OnOffAuto.Auto;
			}
		}

		protected override void ConstructVariables()
		{
		}

		//*******************************************************************
		// SASweepAcqHandler::AddParameters
		// A parameter is created here for each settable input this MAC 
		// supports.
		
		private void AddParameters()
		{
			m_Variables.Add("ADCDither", m_SweepEngine.Inputs.AdcDither);
			m_Variables.Add("ReferenceLevel", m_SweepEngine.Inputs.RefLevel);
			m_Variables.Add("ScalePerDiv", m_SweepEngine.Inputs.ScalePerDiv);
			m_Variables.Add("CenterFrequency", m_SweepEngine.Inputs.CenterFrequency);
			m_Variables.Add("DataAmount", m_SweepEngine.Inputs.DataAmount);
			m_Variables.Add("SimultaneousTraces", m_SweepEngine.Inputs.SimultaneousTraces);
			// The detector variables start as RosenFell, which the setter maps to the engine's
			// Sample. These defaults are only stored; they are not pushed to the engine until set.
			m_Variables.Add("DetectorMode", PhysicsEnums.DetectorMode.RosenFell);
			m_Variables.Add("Detector2Mode", PhysicsEnums.DetectorMode.RosenFell);
			m_Variables.Add("Detector3Mode", PhysicsEnums.DetectorMode.RosenFell);
			m_Variables.Add("IFFFTDetectorMode", PhysicsEnums.DetectorMode.Sample);
			m_Variables.Add("NumDetectors", m_SweepEngine.Inputs.NumDetectors);
			m_Variables.Add("VbwAvgType", Physics.AverageType.Off);
			m_Variables.Add("VbwAvgType2", Physics.AverageType.Off);
			m_Variables.Add("VbwAvgType3", Physics.AverageType.Off);
			m_Variables.Add("VbwAvgTypeAuto", true);
			m_Variables.Add("ResolutionBW", m_SweepEngine.Inputs.ResolutionBW);
			// This string must match an RbwShape name exactly, because SetResolutionBWType
			// compares against ToString().
			m_Variables.Add("ResolutionBWType", "Gaussian");
			m_Variables.Add("VideoBW", m_SweepEngine.Inputs.VideoBW1);
			m_Variables.Add("VideoBW2", m_SweepEngine.Inputs.VideoBW2);
			m_Variables.Add("VideoBW3", m_SweepEngine.Inputs.VideoBW3);
			m_Variables.Add("IFMixACPFilter", m_SweepEngine.Inputs.IFMixACPFilter);
			m_Variables.Add("PreSelectorOffset", m_SweepEngine.Inputs.PreselectorOffset);
			m_Variables.Add("UsePreSelector", m_SweepEngine.Inputs.UsePreselector);            
			m_Variables.Add("RfPreselStepMode", m_SweepEngine.Inputs.RFPreselStepMode);
			m_Variables.Add("Span", m_SweepEngine.Inputs.Span);
			m_Variables.Add("SweepAllowFft", m_SweepEngine.AllowFft);
			m_Variables.Add("SweepFftConfigType", m_SweepEngine.FftConfigType);
			m_Variables.Add("SweepMode", PhysicsEnums.SweepMode.Swept);
			m_Variables.Add("SweepModeAuto", m_SweepEngine.Inputs.AutoTech);
			m_Variables.Add("SweepModeAutoRule", ConvertSwpTypeAutoRuleToPhysicsEnum(m_SweepEngine.Inputs.AutoTechRule));
			m_Variables.Add("SweepTime", m_SweepEngine.Inputs.SweepTime);
			m_Variables.Add("SweepTimeAutoRule", m_SweepEngine.Inputs.SweepTimeRule);
			m_Variables.Add("FftWidth", m_SweepEngine.Inputs.FftWidth);
			m_Variables.Add("UpdateSweepState", m_SweepEngine.UpdateSweepingState);
			m_Variables.Add("UpdateInterval", m_SweepEngine.Inputs.UpdateInterval);
			m_Variables.Add("FftOverlapRatio", m_SweepEngine.Inputs.FftOverlapRatio);
			m_Variables.Add("PhaseNoiseOpt", m_SweepEngine.Inputs.PhaseNoiseOpt);
			m_Variables.Add("ApplyAmplCorrections", m_SweepEngine.Inputs.ApplyAmplCorrections);
			m_Variables.Add("ApplyMPAdapterAmplCorrections", m_SweepEngine.Inputs.ApplyMPAdapterAmplCorrections);
			m_Variables.Add("Noise Corrections", m_SweepEngine.Inputs.NoiseCorrections);
			m_Variables.Add("NoiseCorrectionsAdaptive", m_SweepEngine.Inputs.NoiseCorrectionsAdaptive);
			m_Variables.Add("Average State", m_SweepEngine.Inputs.AverageState);
			m_Variables.Add("Average Counter", m_SweepEngine.Inputs.AverageCountNoLimit);
			m_Variables.Add("SkipPhysicsCompleteADCOverload", m_SweepEngine.SkipPhysicsCompleteADCOverload);
			m_Variables.Add("AutoTrigger", m_SweepEngine.Inputs.AutoTrigger);
			m_Variables.Add("AutoTriggerTime", m_SweepEngine.Inputs.AutoTriggerTime);
			m_Variables.Add("ElecAttBypass", m_SweepEngine.Inputs.BypassElecAttenuation);
			m_Variables.Add("ElecAttenuation", m_SweepEngine.Inputs.ElecAttenuation);
			m_Variables.Add("SecondInputAttenuation", m_SweepEngine.Inputs.SecondInputAttenuation);
			m_Variables.Add("IfHighGain", m_SweepEngine.Inputs.IfHighGain);
			m_Variables.Add("IfGainAuto", m_SweepEngine.Inputs.IfGainAuto);
			m_Variables.Add("IFGainOffset", m_SweepEngine.Inputs.IFGainOffset);
			m_Variables.Add("LOMode", m_SweepEngine.Inputs.LoMode);
			m_Variables.Add("LowBandSwitchBypass", m_SweepEngine.Inputs.BypassLowbandSwitch);
			m_Variables.Add("FrontEndGain", m_SweepEngine.Inputs.FeGain);
			m_Variables.Add("FrontEndGainMode", m_SweepEngine.Inputs.FeGainMode);
			m_Variables.Add("SignalPathOptimizationMode", m_SweepEngine.Inputs.SignalPathOptimizationMode);
			m_Variables.Add("MechAttenuation", m_SweepEngine.Inputs.MechAttenuation);
			m_Variables.Add("MechAttenBypass", m_SweepEngine.Inputs.BypassMechAttenuation);
			m_Variables.Add("UpdateMechAttenInExtMixing", m_SweepEngine.Inputs.UpdateMechAttenInExtMixing);
			m_Variables.Add("MaxMixerLevel", m_SweepEngine.Inputs.MaxMixerLevel);
			m_Variables.Add("RFInputPowerRange", m_SweepEngine.Inputs.RFInputPowerRange);
			m_Variables.Add("TriggerDelay", m_SweepEngine.Inputs.TriggerDelay);
			m_Variables.Add("TriggerDelayState", m_SweepEngine.Inputs.TriggerDelayState);
			m_Variables.Add("TraceTimeUsesTriggerDelay", m_SweepEngine.Inputs.TraceTimeUsesTriggerDelay);
			m_Variables.Add("TriggerLevel", m_SweepEngine.Inputs.TriggerLevel);
			m_Variables.Add("ZeroSpanTrigDelayCompensation", m_SweepEngine.Inputs.ZeroSpanTrigDelayCompensation);
			m_Variables.Add("RfBurstTriggerLevelType", m_SweepEngine.Inputs.RfBurstTriggerLevelType);
			m_Variables.Add("RfBurstTriggerBandwidth", m_SweepEngine.Inputs.RfBurstTriggerBandwidth);
			m_Variables.Add("TriggerSlope", m_SweepEngine.Inputs.TriggerSlope);
			m_Variables.Add("TriggerSource", m_SweepEngine.Inputs.TriggerType);
			m_Variables.Add("TriggerHoldoff", m_SweepEngine.Inputs.TriggerHoldoff);
			m_Variables.Add("TriggerHoldoffMode", m_SweepEngine.Inputs.TriggerHoldoffState);
			// The holdoff type starts as Period, the case in which SetTriggerHoldoffValues passes
			// the holdoff through unchanged.
			m_Variables.Add("TriggerHoldoffType", TriggerHoldoffType.Period);
			m_Variables.Add("ForceFrameTrigSync", m_SweepEngine.Inputs.ForceFrameTrigSync);
			m_Variables.Add("FrameTriggerPeriod", m_SweepEngine.Inputs.FrameTrigPeriod);
			m_Variables.Add("FrameTrigOffsetOnce", m_SweepEngine.Inputs.FrameTrigOffsetOnce);
			m_Variables.Add("FrameTriggerSync", m_SweepEngine.Inputs.FrameTrigSync);
			m_Variables.Add("FrameTrigSyncGlichMaskHi", m_SweepEngine.Inputs.FrameTrigSyncGlichMaskHi);
			m_Variables.Add("FrameTrigSyncGlichMaskLo", m_SweepEngine.Inputs.FrameTrigSyncGlichMaskLo);
			m_Variables.Add("TV Trigger Line", m_SweepEngine.Inputs.TvTriggerLine);
			m_Variables.Add("TV Trigger Field", m_SweepEngine.Inputs.TvTriggerField);
			m_Variables.Add("TV Trigger Standard", m_SweepEngine.Inputs.TvTriggerStandard);
			m_Variables.Add("TrigGlitchMaskToFrameTrigSyncGlitchMask", false);
			m_Variables.Add("PreAmpMode", m_SweepEngine.Inputs.PreampMode);
			m_Variables.Add("GateState", m_SweepEngine.Inputs.GateState);
			m_Variables.Add("GateLengthFftForced", m_SweepEngine.Inputs.GateLengthFftForced);
			m_Variables.Add("GateMethod", m_SweepEngine.Inputs.GateMethod);
			m_Variables.Add("GateSource", m_SweepEngine.Inputs.GateSource);
			m_Variables.Add("GateControl", m_SweepEngine.Inputs.GateControl);
			m_Variables.Add("GatePolarity", m_SweepEngine.Inputs.GatePolarity);
			m_Variables.Add("GateDelay", m_SweepEngine.Inputs.GateDelay);
			m_Variables.Add("GateDelayCompensation", m_SweepEngine.Inputs.GateDelayCompensation);
			m_Variables.Add("GateDuration", m_SweepEngine.Inputs.GateLength);
			m_Variables.Add("GateLevel", m_SweepEngine.Inputs.GateLevel);
			m_Variables.Add("GateHoldoff", m_SweepEngine.Inputs.GateHoldoff);
			m_Variables.Add("GateHoldoffAuto", m_SweepEngine.Inputs.GateHoldoffAuto);
			m_Variables.Add("ResourceLock", m_SweepEngine.Inputs.ResourceLock);
			m_Variables.Add("PipelinedAcqEnabled", m_SweepEngine.PipelinedAcqEnabled);
			m_Variables.Add("AllowFftManualSweepTime", m_SweepEngine.AllowFftManualSweepTime);
			m_Variables.Add("StripChartMode", m_SweepEngine.Inputs.StripChartMode);
			m_Variables.Add("EMIDetInitialSettlingMode", m_SweepEngine.Inputs.EMIDetInitialSettlingMode);
			m_Variables.Add("SignalIdActive", m_SweepEngine.Inputs.SignalIdActive);
			m_Variables.Add("ImageProtect", m_SweepEngine.Inputs.ImageProtect);
			m_Variables.Add("ActiveTraceType", m_SweepEngine.Inputs.ActiveTraceTypes);
			m_Variables.Add("LowNoiseTuning", m_SweepEngine.Inputs.YtfLowNoise);
			m_Variables.Add("MaxDataAmount", m_SweepEngine.MaxDataAmount);
			m_Variables.Add("SetupOnly", m_SweepEngine.Inputs.SetupOnly);
			m_Variables.Add("RbwMode", m_SweepEngine.Inputs.ResolutionBandwidthMode);
			m_Variables.Add("MeasurementMethod", m_SweepEngine.Inputs.MeasurementMethod);
			m_Variables.Add("ChannelInfo", m_SweepEngine.Inputs.Channels);
			m_Variables.Add("IncludeSpectrumTrace", m_SweepEngine.Inputs.IncludeSpectrum);
			m_Variables.Add("PxiBackplaneTriggerLine", m_SweepEngine.Inputs.PxiBackplaneTrigInLine);
			m_Variables.Add("BandLimitExtension", m_SweepEngine.Inputs.BandLimitExtension);
			m_Variables.Add("Analog Demod Audio Enable", m_SweepEngine.Inputs.AD_AudioEnable);
			m_Variables.Add("Analog Demod 3dB RBW", m_SweepEngine.Inputs.AD_RBW3dB);
			m_Variables.Add("Analog Demod Demod Type", m_SweepEngine.Inputs.AD_DemodType);
			m_Variables.Add("Analog Demod Continuous Mode", m_SweepEngine.Inputs.AD_Continuous);
			m_Variables.Add("Analog Demod DeEmphasis Enable", m_SweepEngine.Inputs.AD_DeEmphasisEnable);
			m_Variables.Add("Analog Demod DeEmphasis", m_SweepEngine.Inputs.AD_DeEmphasis);
			m_Variables.Add("RFPreselTuningFrequency", m_SweepEngine.Inputs.RFPresel_FilterTuningFrequency);
			m_Variables.Add("RFPreselDDSFrequency", m_SweepEngine.Inputs.RFPresel_DDSFrequency);
			m_Variables.Add("RFPreselCalPath", m_SweepEngine.Inputs.RFPresel_CalPath);
			m_Variables.Add("RFPreselBandLock", m_SweepEngine.Inputs.RFPresel_BandLock);
			m_Variables.Add("DataSourceLocation", m_SweepEngine.Inputs.DataSourceParam);
			m_Variables.Add("DataSourceLocationType", ConvertDataSourceTypeToPhysicsEnum(m_SweepEngine.Inputs.DataSourceType));
			m_Variables.Add("DataSourceSimulationType", PhysicsEnums.SimulationType.Noise);
			m_Variables.Add("ActualSweepTime", 0.0);
			// The result variables start as null or empty wrappers. Readers of Data, ExData and
			// the float variants before the first sweep get these values.
			m_Variables.Add("Data", null);
			m_Variables.Add("Data2", null);
			m_Variables.Add("Data3", null);
			m_Variables.Add("ExData", new ArraySegmentExWrapper<double>(null));
			m_Variables.Add("ExData2", new ArraySegmentExWrapper<double>(null));
			m_Variables.Add("ExData3", new ArraySegmentExWrapper<double>(null));
			m_Variables.Add("DataFloatEx", new ArraySegmentExWrapper<float>(null));
			m_Variables.Add("Data2FloatEx", new ArraySegmentExWrapper<float>(null));
			m_Variables.Add("Data3FloatEx", new ArraySegmentExWrapper<float>(null));
			m_Variables.Add("NumValidBuckets", 0);
			m_Variables.Add("SelectedAutorangeMode", null);
			m_Variables.Add("SelectedDitherState", false);
			m_Variables.Add("TriggerTime", null);
			m_Variables.Add("NoiseFactors", null);
			// NaN means no sweep-rate or auto sweep-time result is available yet. PreviewSettings
			// writes NaN again for the sweep rate when the engine returns no results.
			m_Variables.Add("MaximumSweepRateInHzPerSec", Double.NaN);
			m_Variables.Add("AutoSweepTimeSec", Double.NaN);
			m_Variables.Add("AmplitudeAdjustment", m_SweepEngine.Inputs.ExtAmpGain);
			m_Variables.Add("UseArraySegmentEx", false);
			m_Variables.Add("DataFormatSwept", PhysicsEnums.DataFormatSwept.Double);
			m_Variables.Add("ErrorsAndWarnings", new Hashtable());
			m_Variables.Add("StatusBits", new Hashtable());
			m_Variables.Add("PlatformDatabase", IoUtils.SystemPlatformDatabase);
            m_Variables.Add("IfDithering", m_SweepEngine.Inputs.IfDithering);
            m_Variables.Add("ImageProtection", m_SweepEngine.Inputs.ImageProtection);
        }

		//*******************************************************************
		// SASweepAcqHandler::ConstructRelations
		// Creates all the set methods for the variables.
		private void ConstructRelations()
		{
			m_Variables["ADCDither"].Setter += new SetValueHandler(SetADCDither);
			m_Variables["ReferenceLevel"].Setter += new SetValueHandler(SetReferenceLevel);
			m_Variables["ScalePerDiv"].Setter += new SetValueHandler(SetScalePerDiv);
			m_Variables["CenterFrequency"].Setter += new SetValueHandler(SetCenterFrequency);
			m_Variables["DataAmount"].Setter += new SetValueHandler(SetDataAmount);
			m_Variables["SimultaneousTraces"].Setter += new SetValueHandler(SetSimultaneousTraces);
			m_Variables["DetectorMode"].Setter += new SetValueHandler(SetDetectorMode);
			m_Variables["Detector2Mode"].Setter += new SetValueHandler(SetDetector2Mode);
			m_Variables["Detector3Mode"].Setter += new SetValueHandler(SetDetector3Mode);
			m_Variables["IFFFTDetectorMode"].Setter += new SetValueHandler(SetIFFFTDetectorMode);
			m_Variables["NumDetectors"].Setter += new SetValueHandler(SetNumDetectors);
			m_Variables["ResolutionBW"].Setter += new SetValueHandler(SetResolutionBW);
			m_Variables["ResolutionBWType"].Setter += new SetValueHandler(SetResolutionBWType);
			m_Variables["VideoBW"].Setter += new SetValueHandler(SetVideoBW);
			m_Variables["VideoBW2"].Setter += new SetValueHandler(SetVideoBW2);
			m_Variables["VideoBW3"].Setter += new SetValueHandler(SetVideoBW3);
			m_Variables["IFMixACPFilter"].Setter += new SetValueHandler(SetIFMixACPFilter);
			m_Variables["PreSelectorOffset"].Setter += new SetValueHandler(SetPreSelectorOffset);
			m_Variables["UsePreSelector"].Setter += new SetValueHandler(SetUsePreSelector);
			m_Variables["RfPreselStepMode"].Setter += new SetValueHandler(SetUseRfPreselStepMode);
			m_Variables["RFPreselBandLock"].Setter += new SetValueHandler(SetRfPreselBandLock); 
			m_Variables["RFPreselCalPath"].Setter += new SetValueHandler(SetRfPreselCalPath);
			m_Variables["RFPreselDDSFrequency"].Setter += new SetValueHandler(SetRfPreselDDSFrequency);
			m_Variables["RFPreselTuningFrequency"].Setter += new SetValueHandler(SetRfPreselFilterTuningFrequency);
			m_Variables["Span"].Setter += new SetValueHandler(SetSpan);
			m_Variables["SweepAllowFft"].Setter += new SetValueHandler(SetSweepAllowFft);
			m_Variables["SweepFftConfigType"].Setter += new SetValueHandler(SetSweepFftConfigType);
			m_Variables["UpdateSweepState"].Setter += new SetValueHandler(SetUpdateSweepingState);		
			m_Variables["SweepMode"].Setter += new SetValueHandler(SetSweepMode);
			m_Variables["SweepModeAuto"].Setter += new SetValueHandler(SetSweepModeAuto);
			m_Variables["SweepModeAutoRule"].Setter += new SetValueHandler(SetSweepModeAutoRule);
			m_Variables["FftWidth"].Setter += new SetValueHandler(SetFftWidth);
			m_Variables["SweepTime"].Setter += new SetValueHandler(SetSweepTime);
			m_Variables["SweepTimeAutoRule"].Setter += new SetValueHandler(SetSweepTimeAutoRule);
			m_Variables["UpdateInterval"].Setter += new SetValueHandler(SetUpdateInterval);
			m_Variables["FftOverlapRatio"].Setter += new SetValueHandler(SetFftOverlapRatio);
			m_Variables["PhaseNoiseOpt"].Setter += new SetValueHandler(SetPhaseNoiseOpt);
			m_Variables["ApplyAmplCorrections"].Setter += new SetValueHandler(SetApplyAmplCorrections);
			m_Variables["ApplyMPAdapterAmplCorrections"].Setter += new SetValueHandler(SetApplyMPAdapterAmplCorrections);
			m_Variables["Noise Corrections"].Setter += new SetValueHandler(SetNoiseCorrections);
			m_Variables["NoiseCorrectionsAdaptive"].Setter += new SetValueHandler(SetNoiseCorrectionsAdaptive);
			m_Variables["Average Counter"].Setter +=new SetValueHandler(SetAverageCount);
			m_Variables["Average State"].Setter += new SetValueHandler(SetAverageState);
			m_Variables["DataSourceLocation"].Setter += new SetValueHandler(SetDataSourceLocation);
			m_Variables["DataSourceLocationType"].Setter += new SetValueHandler(SetDataSourceLocationType);
			m_Variables["DataSourceSimulationType"].Setter += new SetValueHandler(SetDataSourceSimulationType);
			m_Variables["AutoTrigger"].Setter += new SetValueHandler(SetAutoTrigger);
			m_Variables["AutoTriggerTime"].Setter += new SetValueHandler(SetAutoTriggerTime);
			m_Variables["ElecAttBypass"].Setter += new SetValueHandler(SetBypassElecAttenuation);
			m_Variables["ElecAttenuation"].Setter += new SetValueHandler(SetElecAttenuation);
			m_Variables["IfHighGain"].Setter += new SetValueHandler(SetIfHighGain);
			m_Variables["IfGainAuto"].Setter += new SetValueHandler(SetIfGainAuto);
			m_Variables["IFGainOffset"].Setter += new SetValueHandler(SetIFGainOffset);
			m_Variables["LOMode"].Setter += new SetValueHandler(SetLoMode);
            m_Variables["LowBandSwitchBypass"].Setter += new SetValueHandler(SetLowBandSwitchBypass);
			m_Variables["FrontEndGain"].Setter += new SetValueHandler(SetFeGain);
			m_Variables["FrontEndGainMode"].Setter += new SetValueHandler(SetFeGainMode);
			m_Variables["SignalPathOptimizationMode"].Setter += new SetValueHandler(SetSignalPathOptimizationMode);
			m_Variables["MechAttenuation"].Setter += new SetValueHandler(SetMechAttenuation);
			m_Variables["SecondInputAttenuation"].Setter += new SetValueHandler(SetSecondInputAttenuation);
			m_Variables["MechAttenBypass"].Setter += new SetValueHandler(SetMechAttBypass);
			m_Variables["UpdateMechAttenInExtMixing"].Setter += new SetValueHandler(SetUpdateMechAttenInExtMixing);
			m_Variables["RFInputPowerRange"].Setter += new SetValueHandler(SetRFInputPowerRange);
			m_Variables["TriggerDelay"].Setter += new SetValueHandler(SetTriggerDelay);
			m_Variables["TriggerDelayState"].Setter += new SetValueHandler(SetTriggerDelayState);
			m_Variables["TraceTimeUsesTriggerDelay"].Setter += new SetValueHandler(SetTraceTimeUsesTriggerDelay);
			m_Variables["TriggerLevel"].Setter += new SetValueHandler(SetTriggerLevel);
			m_Variables["ZeroSpanTrigDelayCompensation"].Setter += new SetValueHandler(SetZeroSpanTrigDelayCompensation);
			m_Variables["RfBurstTriggerLevelType"].Setter += new SetValueHandler(SetRfBurstTriggerLevelType);
			m_Variables["RfBurstTriggerBandwidth"].Setter += new SetValueHandler(SetRfBurstTriggerBandwidth);
			m_Variables["TriggerSlope"].Setter += new SetValueHandler(SetTriggerSlope);
			m_Variables["TriggerSource"].Setter += new SetValueHandler(SetTriggerType);
			m_Variables["TriggerHoldoff"].Setter += new SetValueHandler(SetTriggerHoldoff);
			m_Variables["TriggerHoldoffMode"].Setter += new SetValueHandler(SetTriggerHoldoffMode);
			m_Variables["TriggerHoldoffType"].Setter += new SetValueHandler(SetTriggerHoldoffType);
			m_Variables["ForceFrameTrigSync"].Setter += new SetValueHandler(SetForceFrameTrigSync);
			m_Variables["SkipPhysicsCompleteADCOverload"].Setter += new SetValueHandler(SetSkipPhysicsCompleteADCOverload);
			m_Variables["FrameTriggerPeriod"].Setter += new SetValueHandler(SetFrameTriggerPeriod);
			m_Variables["FrameTrigOffsetOnce"].Setter += new SetValueHandler(SetFrameTrigOffsetOnce);			
			m_Variables["FrameTriggerSync"].Setter += new SetValueHandler(SetFrameTriggerSync);			
			m_Variables["FrameTrigSyncGlichMaskHi"].Setter += new SetValueHandler(SetFrameTriggerSyncGlichMaskHi);			
			m_Variables["FrameTrigSyncGlichMaskLo"].Setter += new SetValueHandler(SetFrameTriggerSyncGlichMaskLo);			
			m_Variables["TV Trigger Line"].Setter += new SetValueHandler(SetTvTriggerLine);			
			m_Variables["TV Trigger Field"].Setter += new SetValueHandler(SetTvTriggerField);			
			m_Variables["TV Trigger Standard"].Setter += new SetValueHandler(SetTvTriggerStandard);			
			m_Variables["PreAmpMode"].Setter += new SetValueHandler(SetPreAmpMode);
			m_Variables["GateState"].Setter += new SetValueHandler(SetGateState);
			m_Variables["GateLengthFftForced"].Setter += new SetValueHandler(SetGateLengthFftForced);
			m_Variables["GateMethod"].Setter += new SetValueHandler(SetGateMethod);
			m_Variables["GateSource"].Setter += new SetValueHandler(SetGateSource);
			m_Variables["GateControl"].Setter += new SetValueHandler(SetGateControl);
			m_Variables["GatePolarity"].Setter += new SetValueHandler(SetGatePolarity);
			m_Variables["GateDelay"].Setter += new SetValueHandler(SetGateDelay);
			m_Variables["GateDelayCompensation"].Setter += new SetValueHandler(SetGateDelayCompensation);
			m_Variables["GateDuration"].Setter += new SetValueHandler(SetGateDuration);
			m_Variables["GateLevel"].Setter += new SetValueHandler(SetGateLevel);
			m_Variables["GateHoldoff"].Setter += new SetValueHandler(SetGateHoldoff);
			m_Variables["GateHoldoffAuto"].Setter += new SetValueHandler(SetGateHoldoffAuto);
			m_Variables["ResourceLock"].Setter += new SetValueHandler(SetResourceLock);
			m_Variables["PipelinedAcqEnabled"].Setter += new SetValueHandler(SetPipelinedAcqEnabled);
			m_Variables["AllowFftManualSweepTime"].Setter += new SetValueHandler(SetAllowFftManualSweepTime);
			m_Variables["StripChartMode"].Setter += new SetValueHandler(SetStripChartMode);
			m_Variables["EMIDetInitialSettlingMode"].Setter += new SetValueHandler(SetEMIDetInitialSettlingMode);
			m_Variables["SignalIdActive"].Setter += new SetValueHandler(SetSignalIdActive);
			m_Variables["ImageProtect"].Setter += new SetValueHandler(SetImageProtect);
			m_Variables["ActiveTraceType"].Setter += new SetValueHandler(SetActiveTraceTypes);
			m_Variables["LowNoiseTuning"].Setter += new SetValueHandler(SetLowNoiseTuning);
			m_Variables["MaxDataAmount"].Setter += new SetValueHandler(SetMaxDataAmount);
			m_Variables["SetupOnly"].Setter += new SetValueHandler(SetSetupOnly);
			m_Variables["RbwMode"].Setter += new SetValueHandler(SetRbwMode);
			m_Variables["MeasurementMethod"].Setter += new SetValueHandler(SetMeasurementMethod);
			m_Variables["ChannelInfo"].Setter += new SetValueHandler(SetChannelInfo);
			m_Variables["IncludeSpectrumTrace"].Setter += new SetValueHandler(SetIncludeSpectrumTrace);
			m_Variables["PxiBackplaneTriggerLine"].Setter += new SetValueHandler(SetPxiBackplaneTriggerLine);
			m_Variables["BandLimitExtension"].Setter += new SetValueHandler(SetBandLimitExtension);
			m_Variables["Analog Demod Audio Enable"].Setter += new SetValueHandler(SetAudioEnable_AD);
			m_Variables["Analog Demod 3dB RBW"].Setter += new SetValueHandler(SetRBW3dB_AD);
			m_Variables["Analog Demod Demod Type"].Setter += new SetValueHandler(SetDemodType_AD);
			m_Variables["Analog Demod Continuous Mode"].Setter += new SetValueHandler(SetContinuous_AD);
			m_Variables["Analog Demod DeEmphasis Enable"].Setter += new SetValueHandler(SetDeEmphasisEnable_AD);
			m_Variables["Analog Demod DeEmphasis"].Setter += new SetValueHandler(SetDeEmphasis_AD);
			m_Variables["AmplitudeAdjustment"].Setter += new SetValueHandler(SetAmplitudeAdjustment);
            m_Variables["ImageProtection"].Setter += new SetValueHandler(SetImageProtection);
            m_Variables["IfDithering"].Setter += new SetValueHandler(SetIfDithering);
        }

		//***************************************************************
		// SASweepAcqHandler::PrepareResources
		public override void PrepareResources()
		{
			// nothing special to do
		}

		//***************************************************************
		// SASweepAcqHandler::ReleaseResources
		public override void ReleaseResources()
		{
			// nothing special to do
		}

		/// <summary>
		/// Gets or sets enabled.
		/// </summary>
		/// <remarks>
		/// Here, additionally we need to set m_SweepEngine.Enabled
		/// </remarks>
		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			// Disabling aborts any running sweep before the engine itself is disabled, then drops
			// the published arrays and frees the native dBm buffers.
			set
			{
				base.Enabled = value;

				if (!base.Enabled)
				{
					m_SweepEngine.Abort();
				}

				m_SweepEngine.Enabled = base.Enabled;
				if (!base.Enabled)
				{
					Data = null;
					Data2 = null;
					Data3 = null;
					// The native buffers are disposed explicitly. They are also nulled so that the
					// Dbm getters allocate fresh ones on their next read.
					_dataDbm?.Dispose();
					_data2Dbm?.Dispose();
					_data3Dbm?.Dispose();
					_dataDbm = null;
					_data2Dbm = null;
					_data3Dbm = null;
				}
			}
		}

		//***************************************************************
		// SASweepAcqHandler::Initialize
		public override void Initialize(IMac obj)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "SASweepAcqHandler");
		}

		//***************************************************************
		// SASweepAcqHandler::Setup
		public override void Setup()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "SASweepAcqHandler");
			if (SignalIdActive)
			{
				m_SweepEngine.Inputs.AutoTech = false; //m_SweepEngine has it's own auto mode and that should be disabled if signal ID is in use
				m_SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.FftOptimized;
			}
			else
			{
				m_SweepEngine.Inputs.AutoTech = this.SweepModeAuto;
				m_SweepEngine.PipelinedAcqEnabled = PipelinedAcqEnabled;
			}
			m_SweepEngine.AllowFftManualSweepTime = AllowFftManualSweepTime;

			// LoMode is pushed on every Setup because the engine can skip its own setup when the
			// sweep time has not changed.
			m_SweepEngine.Inputs.LoMode = MacEnumConverter.ToPhysicsEnum(LoMode); //we do this here now because the setup gets skipped if the sweep time hasn't changed.

			if (UseFastPower)
            {
				m_SweepEngine.UseFastPower = true;
				// Fast power overrides whatever acquisition tech was chosen above, including the
				// signal-ID choice.
				m_SweepEngine.Inputs.AcquisitionTech = AcquisitionTech.FastPower;
			}
            else
            {
				m_SweepEngine.UseFastPower = false;
			}
			m_SweepEngine.Setup();
			// The abort flag is cleared only after a successful Setup, so an exception in the
			// engine setup leaves an earlier abort in effect.
			m_Aborted = false;
		}

		/// <summary>
		/// Runs the engine's preview without sweeping, to get the sweep-rate and auto sweep-time
		/// estimates and to detect an invalid LO step size.
		/// </summary>
		public void PreviewSettings()
		{
			// Cleared first, so the flag reflects only this preview.
			InvalidStepSize = false;
			Agilent.SAPhysics.SweptBuckets.CompleteEventArgs results = m_SweepEngine.PreviewSettings() as Agilent.SAPhysics.SweptBuckets.CompleteEventArgs;
			if (results != null)
			{
				MaximumSweepRateInHzPerSec = results.MaximumSweepRateInHzPerSec;
				AutoSweepTimeSec = results.AutoSweepTimeSec;

				Agilent.Physics.PhysicsInformation[] physicsInformation = results.ResultInformation;
				foreach (Agilent.Physics.PhysicsInformation info in physicsInformation)
				{
					// Detection depends on this exact information text from the physics layer.
					if (info.Text == "Invalid LO Step Size")
					{
						InvalidStepSize = true;
					}
				}
			}
			else
			{
				// AutoSweepTimeSec is not reset on this path, so it keeps the last estimate.
				MaximumSweepRateInHzPerSec = Double.NaN;
			}
		}

		//***************************************************************
		// SASweepAcqHandler::Execute
		// this API cannot be called within SPA systems.
		public override void Execute()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "SASweepAcqHandler");
			ScpiDiagLogger.SegmentStart(this, "Execute", null, "SASweepAcqHandler.Execute");

			// The error and status tables are cleared at the start of each sweep; the overload and
			// error handlers add to them during it.
			ErrorsAndWarnings.Clear();
			StatusBits.Clear();

			if (SignalIdActive)
			{
				m_SweepEngine.PipelinedAcqEnabled = false; //this MAC expects to do data first and then shut down rather than pipelined.
			}

			// This check runs only when the RESOURCELOCK feature is enabled, and then only as an
			// assertion.
			if (UnsupportedFeature.Enabled("RESOURCELOCK"))
			{
				if (m_SweepEngine.Inputs.ResourceLock == Guid.Empty)
				{
					Trace.Assert(m_SweepEngine.Inputs.ResourceLock != Guid.Empty);
				}
			}
			// Reads every public property through reflection for the logger. A getter that throws,
			// for example on a variable that is not set yet, is skipped, so logging can never stop
			// the sweep.
			if (InstrumentEventLogger.IsRecording)
			{
				Dictionary<string, object> properties = new Dictionary<string, object>();
				PropertyInfo[] pi = this.GetType().GetProperties();

				foreach (PropertyInfo p in pi)
				{
					object val = null;

					try
					{
						val = p.GetValue(this, null);
					}
					catch { }

					if (val != null)
					{
						properties[p.Name] = val.ToString();
					}
				}

				InstrumentEventLogger.SendXRayInformation("SASweepAcqHandler:Execute", properties);
			}
			m_SweepEngine.Execute();
		}

		/// <summary>
		/// Overrides AbortTask() via MacEngineBase.
		/// </summary>
		protected override void AbortTask()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "SASweepAcqHandler");
			ScpiDiagLogger.Mark(this, "Execute", "Aborting");
			base.AbortTask();
			m_SweepEngine.Abort();
			// notify event to which upper layer has subscribed
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Overrides the MacEngineBase version.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (this.m_disposed)
			{
				// nothing to do. Return here to eliminate the danger that we call
				// Dispose() repeatedly which can happen depending on how the MAC
				// engine uses other helper objects
				return;
			}

			if (disposing)
			{
				if (this.m_SweepEngine != null)
				{
					this.m_SweepEngine.Changed -= this.m_sweepChangedEventHandler;
					this.m_SweepEngine.Completed -= this.m_sweepCompletedEventHandler;
					this.m_SweepEngine.Triggered -= this.m_sweepTriggeredEventHandler;
					this.m_SweepEngine.AcquisitionError -= this.m_sweepAcquisitionErrorHandler;
					this.m_SweepEngine.Overload -= this.m_sweepOverloadEventHandler;
					this.m_SweepEngine.RFPreselOverload -= this.m_sweepRFPreselOverloadEventHandler;
					this.m_SweepEngine.UsbPreampOverload -= this.m_sweepUsbPreampOverloadEventHandler;
					this.m_SweepEngine.WaitForTrigger -= this.m_sweepWaitForTriggerEventHandler;

					this.m_SweepEngine.Dispose();

				}
				if (m_AbortWaitResetEvent != null)
				{
					this.m_AbortWaitResetEvent.Close();
				}
				_dataDbm?.Dispose();
				_data2Dbm?.Dispose();
				_data3Dbm?.Dispose();
			}
			// The references are nulled even on the finalizer path, where the managed objects are
			// not touched.
			this.m_SweepEngine = null;
			this.m_AbortWaitResetEvent = null;
			_dataDbm = null;
			_data2Dbm = null;
			_data3Dbm = null;
			base.Dispose(disposing);
			this.m_disposed = true;
		}

		/// <summary>
		/// The segment family matching the data format is allocated at full capacity, so later
		/// traces of any length up to the maximum fit without reallocation.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);
			if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
            {
				// this assert applies during debug builds only
				Debug.Assert((m_arrManObserver != null) && m_arrManObserver.IsValid, "The array manager is not valid for allocating array segments!");

				AllocSegment(m_exTrace, m_maxDataAmount);
				AllocSegment(m_exTrace2, m_maxDataAmount);
				AllocSegment(m_exTrace3, m_maxDataAmount);
			}
			else
			{
				// this assert applies during debug builds only
				Debug.Assert((m_arrManObserver != null) && m_arrManObserver.IsValid, "The array manager is not valid for allocating array segments!");

				AllocSegment(m_exTraceFloat, m_maxDataAmount);
				AllocSegment(m_exTrace2Float, m_maxDataAmount);
				AllocSegment(m_exTrace3Float, m_maxDataAmount);
			}
		}

		/// <summary>
		/// Handler for the engine's Changed event, which delivers partial data during a sweep.
		/// Newdata is raised only when trace 0 has fewer valid points than DataAmount, so this path
		/// never reports a complete trace; OnAcqCompleted does that.
		/// </summary>
		private void OnNewdataAcquisited(object sender, EventArgs e)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnNewdataAcquisited", "SASweepAcqHandler");
			NoiseFactors = m_SweepEngine.NoiseFactors;
			SweepMode = (PhysicsEnums.SweepMode)m_SweepEngine.Inputs.AcquisitionTech;

			if (UseArraySegmentEx == false)
			{
				// Traces 2 and 3 are refreshed on every Changed event, whether or not Newdata is
				// raised below.
				if (SimultaneousTraces > 1)
				{
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace2, AmplitudeAdjustment);
					Data2 = m_trace2;
				}

				if (SimultaneousTraces > 2)
				{
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace3, AmplitudeAdjustment);
					Data3 = m_trace3;
				}

				// test num valid points for sufficient amount. we do not want to send data to Trace Mac that is less than the mac engine state machine expects.
				if (m_SweepEngine.Data[0].NumValidPoints < DataAmount)
				{
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace, AmplitudeAdjustment);
					Data = m_trace;
					ActualSweepTime = m_SweepEngine.Data[0].SweepTime;
					NumValidBuckets = m_SweepEngine.Data[0].NumValidPoints;
					// Data is still copied after an abort, but listeners are not told about it.
					if (!m_Aborted)
					{
						EventHelper.SafeInvokeEvent(Newdata, this, null);
					}
				}
			}
			else
			{
				if (SimultaneousTraces > 1)
				{
					// In float format the Double segments are never allocated (see
					// OnAllocateArraySegments), so the format decides which segment family may be
					// touched.
					if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
                    {
						Utilities.TraceAdjustment<double>(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace2, this.AmplitudeAdjustment);
						ExData2 = new ArraySegmentExWrapper<double>(m_exTrace2);
					}
					else
                    {
						Utilities.TraceAdjustment(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace2Float, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
						Data2FloatEx = new ArraySegmentExWrapper<float>(m_exTrace2Float);
						// The dBm native copy exists only once someone has read the Data2Dbm
						// property. It is refreshed in place so that readers keep the same object.
						// doThrow makes a length mismatch throw instead of copying silently.
						if (_data2Dbm != null)
						{
							// The copy is a temporary hack until the UI can work against floats
							NativeArray.CopyFrom(_data2Dbm, m_exTrace2Float.InnerArray(), m_exTrace2Float.InnerLowerBound, 0, m_exTrace2Float.Length, doThrow : true);
						}
					}
				}

				if (SimultaneousTraces > 2)
				{
					if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
					{
						Utilities.TraceAdjustment<double>(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace3, this.AmplitudeAdjustment);
						ExData3 = new ArraySegmentExWrapper<double>(m_exTrace3);
					}
					else
                    {
						Utilities.TraceAdjustment(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace3Float, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
						Data3FloatEx = new ArraySegmentExWrapper<float>(m_exTrace3Float);
						if (_data3Dbm != null)
						{
							// The copy is a temporary hack until the UI can work against floats
							NativeArray.CopyFrom(_data3Dbm, m_exTrace3Float.InnerArray(), m_exTrace3Float.InnerLowerBound, 0, m_exTrace3Float.Length, doThrow : true);
						}
					}
				}

				// test num valid points for sufficient amount. we do not want to send data to Trace Mac that is less than the mac engine state machine expects.
				if (m_SweepEngine.Data[0].NumValidPoints < DataAmount)
				{
					if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
					{
						Utilities.TraceAdjustment<double>(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace, this.AmplitudeAdjustment);
						ExData = new ArraySegmentExWrapper<double>(m_exTrace);
					}
					else
                    {
						Utilities.TraceAdjustment(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, m_exTraceFloat, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
						DataFloatEx = new ArraySegmentExWrapper<float>(m_exTraceFloat);
						if (_dataDbm != null)
						{
							// The copy is a temporary hack until the UI can work against floats
							NativeArray.CopyFrom(_dataDbm, m_exTraceFloat.InnerArray(), m_exTraceFloat.InnerLowerBound, 0, m_exTraceFloat.Length, doThrow : true);
						}

					}

					ActualSweepTime = m_SweepEngine.Data[0].SweepTime;
					NumValidBuckets = m_SweepEngine.Data[0].NumValidPoints;
					if (!m_Aborted)
					{
						EventHelper.SafeInvokeEvent(Newdata, this, null);
					}
				}
			}
		}

		//***************************************************************
		// SASweepAcqHandler::OnAcqCompleted
		// Callback to indicate that the acquisition is complete and we have new
		// data to process
		private void OnAcqCompleted(object sender, EventArgs e)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqCompleted", "SASweepAcqHandler");

			if (InstrumentEventLogger.IsRecording)
			{
				Dictionary<string, object> properties = new Dictionary<string, object>();
				// Prepare property dictionary
				properties.Add("ActualSweepTime", m_SweepEngine.Data[0].SweepTime);
				properties.Add("Data", m_SweepEngine.Data[0].Y);
				properties.Add("NumValidPoints", m_SweepEngine.Data[0].NumValidPoints);
				properties.Add("SweepTime", m_SweepEngine.Data[0].SweepTime);
				// Send information to logger
				InstrumentEventLogger.SendXRayInformation("SASweepAcqHandler:AcqComplete", properties);
			}

			ActualSweepTime = m_SweepEngine.Data[0].SweepTime;
			NumValidBuckets = m_SweepEngine.Data[0].NumValidPoints;
			NoiseFactors = m_SweepEngine.NoiseFactors;
			SweepMode = (PhysicsEnums.SweepMode)m_SweepEngine.Inputs.AcquisitionTech;

			// Fast power results are adjusted in place into ChannelPower. The array is reused
			// while its length matches and replaced only when the channel count changes.
			if(UseFastPower && m_SweepEngine.ChannelPower != null)
            {
				if (this.ChannelPower == null || this.ChannelPower.Length != m_SweepEngine.ChannelPower.Length)
                {
					this.ChannelPower = new double[m_SweepEngine.ChannelPower.Length];
				}
				// A local copy is needed because a property cannot be passed by ref. The same
				// array instance stays in ChannelPower, so the adjustment lands there.
				double[] tempChannelPower = this.ChannelPower;
				Utilities.TraceAdjustment(m_SweepEngine.ChannelPower, m_SweepEngine.ChannelPower.Length, ref tempChannelPower, AmplitudeAdjustment);

			}

			// Unlike the Changed path, trace 0 is always republished here, with no valid-point
			// test. The Dbm native arrays are not refreshed on this path.
			if (UseArraySegmentEx == true)
			{
				if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
                {
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace, this.AmplitudeAdjustment);
					ExData = new ArraySegmentExWrapper<double>(m_exTrace);
				}
                else
                {
					Utilities.TraceAdjustment(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, m_exTraceFloat, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
					DataFloatEx = new ArraySegmentExWrapper<float>(m_exTraceFloat);
				}
			}
			else
			{
				Utilities.TraceAdjustment<double>(m_SweepEngine.Data[0].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace, AmplitudeAdjustment);
				Data = m_trace;
			}

			if (SimultaneousTraces > 1)
			{
				if (UseArraySegmentEx == true)
				{
					if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
                    { 
						Utilities.TraceAdjustment<double>(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace2, this.AmplitudeAdjustment);
						ExData2 = new ArraySegmentExWrapper<double>(m_exTrace2);
					}
					else
					{
						Utilities.TraceAdjustment(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace2Float, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
						Data2FloatEx = new ArraySegmentExWrapper<float>(m_exTrace2Float);
					}
				}
				else
				{
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[1].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace2, AmplitudeAdjustment);
					Data2 = m_trace2;
				}
			}

			if (SimultaneousTraces > 2)
			{
				if (UseArraySegmentEx == true)
				{
					if (_dataFormatSwept == PhysicsEnums.DataFormatSwept.Double)
					{
						Utilities.TraceAdjustment<double>(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace3, this.AmplitudeAdjustment);
						ExData3 = new ArraySegmentExWrapper<double>(m_exTrace3);
					}
					else
					{
						Utilities.TraceAdjustment(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, m_exTrace3Float, 0, m_SweepEngine.Inputs.DataAmount - 1, AmplitudeAdjustment);
						Data3FloatEx = new ArraySegmentExWrapper<float>(m_exTrace3Float);
					}
				}
				else
				{
					Utilities.TraceAdjustment<double>(m_SweepEngine.Data[2].Y, m_SweepEngine.Inputs.DataAmount, ref m_trace3, AmplitudeAdjustment);
					Data3 = m_trace3;
				}
			}

			// The diagnostic segment opened in Execute is closed here, not in Execute, because the
			// sweep finishes asynchronously.
			ScpiDiagLogger.SegmentStop(this, "Execute",null, "SASweepAcqHandler.AcqComplete");
			// After an abort the results are still stored, but Completed is not raised, so
			// listeners see no finished sweep.
			if (!m_Aborted)
			{
				SafeInvokeCompletedEvent(null, EventArgs.Empty);
			}
		}

		/// <param name="arrayLength">length of array to examine</param>
		/// <param name="numValidBucketsToExamine">expected number of valid buckets</param>
		/// <param name="arrayName">name of array to report in assert message if a problem is found</param>
		[Conditional("DEBUG")]
		private void VerifyDataLength(int arrayLength, int numValidBucketsToExamine, string arrayName )
		{
		}

		//***************************************************************
		// SASweepAcqHandler::OnTriggered
		// Callback to indicate that the acquisition was triggered.
		private void OnTriggered(object sender, EventArgs e)
		{
			SafeInvokeTriggeredEvent(this, EventArgs.Empty);
		}

		//***************************************************************
		// SASweepAcqHandler::OnAcqError
		// Callback to indicate that the acquisition had an error.
		private void OnAcqError(object sender, Physics.AcquisitionErrorsEventArgs args)
		{
			foreach (Agilent.Physics.PhysicsInformation physicsInfo in args.Errors)
			{
				if (physicsInfo.Number == 7)
				{
					// if detection of out-of-range frequency is neccessary as part of the MAC engine state machine, do so
					if (StatusBits.ContainsKey(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange) == false)
					{
						StatusBits.Add(StatusQuestionableIntegrity.MeasInvalidFreqOutOfRange, "");
					}
				}
				else
				{
					// original default
					Diagnostics.ReportPhysicsErrors(args.Errors, "SASweepAcqHandler.OnAcqError", ErrorsAndWarnings);
				}
			}
		}

		//***************************************************************
		// SASweepAcqHandler::OnOverload
		// Callback to indicate that the acquisition resulted in the ADC Overloading
		//
		private void OnOverload(object sender, EventArgs e)
		{
			if (this.PlatformDatabase != null && this.PlatformDatabase.SafeGet<bool>("RFInputHighPowerProtectionBreakerExists"))
			{
				StatusBits[StatusQuestionableIntegrity.InputOverload] = string.Empty;
			}
			else
			{
                StatusBits[StatusQuestionableIntegrity.ADCOverRange] = "ADC Over Range";
			}
			// The indexer overwrites any entry already present, so repeated overloads keep a
			// single 1084 entry.
			ErrorsAndWarnings[1084] = "OverLoad ADC";
			EventHelper.SafeInvokeEvent(ADCOverload, this, null);
		}

		//***************************************************************
		// SASweepAcqHandler::OnRFPreselOverload
		// Callback to indicate that the acquisition resulted in the RF preselector Overloading
		//
		private void OnRFPreselOverload(object sender, EventArgs e)
		{
			StatusBits.Add(StatusQuestionableIntegrity.RFPreselectorOverRange, "RF Preselector Overload");
			ErrorsAndWarnings[1085] = "Overload RF Preselector";
			EventHelper.SafeInvokeEvent(RFPreselOverload, this, null);
		}
		//***************************************************************
		// SASweepAcqHandler::OnUsbPreampOverload
		// Callback to indicate that the acquisition resulted in the USB preamp Overloading
		//
		private void OnUsbPreampOverload(object sender, EventArgs e)
		{
			StatusBits.Add(StatusQuestionableIntegrity.UsbPreampOverload, "USB Preamp Overload");
			ErrorsAndWarnings[1086] = "Overload USB Preamp";
			EventHelper.SafeInvokeEvent(UsbPreampOverload, this, null);
		}
		private void OnWaitForTrigger(object sender, EventArgs e)
		{
		}

		//*******************************************************************
		// SASweepAcqHandler::CopyFromSystemOnSetup
		[Category("SA I/O Global Parameters")]
		public CopyFromSystemOnSetupType CopyFromSystemOnSetup
		{
			get
			{
				return m_SweepEngine.Inputs.CopyFromSystemOnSetup;
			}
			set
			{
				m_SweepEngine.Inputs.CopyFromSystemOnSetup = value;
			}
		}
		//*******************************************************************
		// SASweepAcqHandler::ApplySystemSettingsSettings
		public void ApplySAInputOutputSettings()
		{
			m_SweepEngine.Inputs.ApplySAInputOutputSettings();
		}                                                                                                                


		[Category("SA I/O Global Parameters")]
		public ISAInputOutputSettings SAInputOutputs
		{
			get
			{
				return m_SweepEngine.Inputs.SAInputOutputs;
			}
		}

		/// <summary>
		/// Maps a physics trigger source to this platform's sources. Frame maps to Period, receiver
		/// triggers fall back to free run, and any PXI line maps to the single Pxi source, without
		/// a line number.
		/// </summary>
		public static TriggerSource ConvertTriggerSourceEnum(PhysicsEnums.TriggerSource trigSource)
		{
			switch (trigSource)
			{
				case PhysicsEnums.TriggerSource.Free:
					return TriggerSource.Free;
				case PhysicsEnums.TriggerSource.Video:
					return TriggerSource.Video;
				case PhysicsEnums.TriggerSource.Line:
					return TriggerSource.Line;
				case PhysicsEnums.TriggerSource.ExtRear:
					return TriggerSource.ExtRear;
				case PhysicsEnums.TriggerSource.ExtFront:
					return TriggerSource.ExtFront;
				case PhysicsEnums.TriggerSource.Ext3:
					return TriggerSource.Ext3;
				case PhysicsEnums.TriggerSource.Ext4:
					return TriggerSource.Ext4;
				case PhysicsEnums.TriggerSource.RFBurst:
					return TriggerSource.RFBurst;
				case PhysicsEnums.TriggerSource.Period:
				case PhysicsEnums.TriggerSource.Frame:
					return TriggerSource.Period;
				case PhysicsEnums.TriggerSource.ReceiverAMagnitude:
				case PhysicsEnums.TriggerSource.ReceiverBMagnitude:
				case PhysicsEnums.TriggerSource.ReceiverARealLevel:
				case PhysicsEnums.TriggerSource.ReceiverAImagLevel:
				case PhysicsEnums.TriggerSource.ReceiverBRealLevel:
				case PhysicsEnums.TriggerSource.ReceiverBImagLevel:
					return (TriggerSource.Free); // No receiver on this platform
				case PhysicsEnums.TriggerSource.Pxi0:
				case PhysicsEnums.TriggerSource.Pxi1:
				case PhysicsEnums.TriggerSource.Pxi2:
				case PhysicsEnums.TriggerSource.Pxi3:
				case PhysicsEnums.TriggerSource.Pxi4:
				case PhysicsEnums.TriggerSource.Pxi5:
				case PhysicsEnums.TriggerSource.Pxi6:
				case PhysicsEnums.TriggerSource.Pxi7:
					return TriggerSource.Pxi;
				default:
					AssertUtil.DebugAssert("SASweepAcqHandler.ConvertTriggerSourceEnum: Unknown Trigger Srouce! -- " + trigSource, false); 
					return TriggerSource.Free;
			}
		}

		/// <summary>
		/// Sense maps to Auto. An unknown value asserts in debug builds and also falls back to
		/// Auto.
		/// </summary>
		public static Agilent.SA.Types.ReferenceOscillator ConvertFrequencyReferenceSource(PhysicsEnums.FrequencyReferenceType freqRefType)
		{
			switch (freqRefType)
			{
				case PhysicsEnums.FrequencyReferenceType.External:
					return Types.ReferenceOscillator.External;
				case PhysicsEnums.FrequencyReferenceType.Internal:
					return Types.ReferenceOscillator.Internal;
				case PhysicsEnums.FrequencyReferenceType.Pulse:
					return Types.ReferenceOscillator.PulseInput;
				case PhysicsEnums.FrequencyReferenceType.Sense:
					return Types.ReferenceOscillator.Auto;
				default:
					AssertUtil.DebugAssert("SASweepAcqHandler.ConvertFrequencyReferenceSource: Unknown Reference Type! -- " + freqRefType, false);
					return Types.ReferenceOscillator.Auto;
			}
		}

		#region Private members

		//***************************************************************
		// SASweepAcqHandler::ConvertDataSourceTypeToPhysicsEnum
		private PhysicsEnums.LocationType ConvertDataSourceTypeToPhysicsEnum(Physics.SweepSpec.DataSourceType ds)
		{
			PhysicsEnums.LocationType locationType;
			switch (ds)
			{
				case Physics.SweepSpec.DataSourceType.Simulation:
					locationType = PhysicsEnums.LocationType.Simulation;
					break;

				case Physics.SweepSpec.DataSourceType.Local:
					locationType = PhysicsEnums.LocationType.Local;
					break;

				case Physics.SweepSpec.DataSourceType.LAN:
					locationType = PhysicsEnums.LocationType.LAN;
					break;

				case Physics.SweepSpec.DataSourceType.File:
					locationType = PhysicsEnums.LocationType.File;
					break;

				default:
					AssertUtil.DebugAssert("SASweepAcqHandler.ConvertDataSourceTypeToPhysicsEnum()", false, "ds(" + ds + ") out of range");
					locationType = PhysicsEnums.LocationType.Local;
					break;
			}
			return locationType;
		}

		//***************************************************************
		// SASweepAcqHandler::ConvertSwpTypeAutoRuleToPhysicsEnum
		private PhysicsEnums.SweepModeAutoRule ConvertSwpTypeAutoRuleToPhysicsEnum(Physics.SwpTypeAutoRule rule)
		{
			PhysicsEnums.SweepModeAutoRule sweepTypeAutoRule;
			switch (rule)
			{
				case Physics.SwpTypeAutoRule.Speed:
					sweepTypeAutoRule = PhysicsEnums.SweepModeAutoRule.Speed;
					break;

				case Physics.SwpTypeAutoRule.DynamicRange:
					sweepTypeAutoRule = PhysicsEnums.SweepModeAutoRule.DynamicRange;
					break;

				default:
					AssertUtil.DebugAssert("SASweepAcqHandler.ConvertSwpTypeAutoRuleToPhysicsEnum()", false, "rule(" + rule + ") out of range");
					sweepTypeAutoRule = PhysicsEnums.SweepModeAutoRule.DynamicRange;
					break;
			}
			return sweepTypeAutoRule;
		} // ConvertSwpTypeAutoRuleToPhysicsEnum
		#endregion
	} // SASweepAcqHandler
} // namespace SA::MAC
