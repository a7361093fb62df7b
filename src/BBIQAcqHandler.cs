using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

using Keysight.NativeMemory.Arrays;

using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;

using Agilent.Physics;

using Agilent.SA.MAC;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SAPhysics.CapturePlayback;
using Agilent.SAPhysics.DataMarshalling;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This mac engine acquires BBIQ data.
	/// </summary>
	public class BBIQAcqHandler : MacEngineBase, ISAInputOutput
	{
		private static TraceSwitch m_Debug = new DiagTraceSwitch("BBIQAcqHandler", "BBIQAcqHandler");

		#region Constants and Enumerations and Name Strings

		/// <summary>
		/// Constants for dealing with BBIQAcqHandler.
		/// </summary>
		public class Constants
		{
			/// <summary>
			/// ReceiverA Param index
			/// </summary>
			public const int ReceiverA = 0;
			/// <summary>
			/// ReceiverB Param index
			/// </summary>
			public const int ReceiverB = 1;
			/// <summary>
			/// Input1 Param index
			/// </summary>
			public const int Input1 = 0;
			/// <summary>
			/// Input2 Param index
			/// </summary>
			public const int Input2 = 1;
			/// <summary>
			/// The maximium sample rate.
			/// </summary>
			public const double MaxSampleRate = 100e6;
			/// <summary>
			/// Constant to list all IQ data output types out.
			/// </summary>
			public static readonly OutputDataTypeEnum[] OutputDataTypeIQ =
				new OutputDataTypeEnum[2] { OutputDataTypeEnum.IQ, OutputDataTypeEnum.IQ };
		};

		/// <summary>
		/// Name strings that will be used to refer to the parameters as seen in the Type Browser
		/// and the to register the names of the Variables.
		/// </summary>
		public class NameStrings
		{
			/// <summary>
			/// Name of the ADCDither parameter
			/// </summary>
			public const string ADCDither = "ADCDither";
			/// <summary>
			/// Name of the AutoTrigger parameter
			/// </summary>
			public const string AutoTrigger = "AutoTrigger";
			/// <summary>
			/// Name of the AutoTriggerTime parameter.
			/// </summary>
			public const string AutoTriggerTime = "AutoTriggerTime";
			/// <summary>
			/// Measurement center frequency in Hz.
			/// </summary>
			public const string CenterFrequency = "CenterFrequency";
			/// <summary>
			/// Output data format
			/// </summary>
			public const string DataFormat = "DataFormat";
			/// <summary>
			/// Specifies where the Hardware will get the data from.
			/// </summary>
			public const string DataSourceLocation = "DataSourceLocation";
			/// <summary>
			/// Specifies the type of location of the DataSourceLocation.
			/// </summary>
			public const string DataSourceLocationType = "DataSourceLocationType";
			/// <summary>
			/// Specifies the type of simulation.
			/// </summary>
			public const string DataSourceSimulationType = "DataSourceSimulationType";

			/// <summary>
			/// Value used for selecting Output data type.
			/// </summary>
			public const string OutputDataType = "OutputDataType";
			/// <summary>
			/// Value used for selecting Recyle data value
			/// </summary>
			public const string RecycleData = "RecycleData";
			/// <summary>
			/// Pre/Post trigger timing to use.
			/// </summary>
			public const string TriggerDelay = "TriggerDelay";
			/// <summary>
			/// Enables or disables TriggerDelay
			/// </summary>
			public const string TriggerDelayState = "TriggerDelayState";
			/// <summary>
			/// Measure time interval between valid trigger events
			/// </summary>
			public const string TriggerHoldoff = "TriggerHoldoff";
			/// <summary>
			/// Trigger level only for external IF
			/// </summary>
			public const string TriggerLevel = "TriggerLevel";
			/// <summary>
			/// Specifies the wave form's slope for trigger events.
			/// </summary>
			public const string TriggerSlope = "TriggerSlope";
			/// <summary>
			/// Specifies the physics system in which to start a trigger
			/// </summary>
			public const string TriggerSource = "TriggerSource";
			/// <summary>
			/// Trigger timeout time
			/// </summary>
			public const string TriggerTimeout = "TriggerTimeout";
			/// <summary>
			/// Trigger Interpolation Time
			/// </summary>
			public const string TriggerInterpolatorTime = "TriggerInterpolatorTime";
			/// <summary>
			/// Resource Lock ID
			/// </summary>
			public const string ResourceLock = "ResourceLock";
			/// <summary>
			/// Indicates/Retreives if Pipelined Acq is enabled
			/// </summary>
			public const string PipelinedAcqEnabled = "PipelinedAcqEnabled";
			/// <summary>
			/// The size of the block(binsize)
			/// </summary>
			public const string BlockSize = "BlockSize";
			/// <summary>
			/// The Blocks per Capture per Input
			/// </summary>
			public const string BlocksPerCapture = "BlocksPerCapture";
			/// <summary>
			/// Alpha value of the channel filter
			/// </summary>
			public const string ChannelFilterAlpha = "ChannelFilterAlpha";
			/// <summary>
			/// ChannelFilter Bandwidth
			/// </summary>
			public const string ChannelFilterBandwidth = "ChannelFilterBandwidth";
			/// <summary>
			/// ChannelFilter Delay
			/// </summary>
			public const string ChannelFilterDelay = "ChannelFilterDelay";
			/// <summary>
			/// ChannelFilter Shape. None, RaisedCosine, RootCosine, ShortNyquist, RootShortNyquist, Gaussian, Custom
			/// </summary>
			public const string ChannelFilterShape = "ChannelFilterShape";
			/// <summary>
			/// Tap count in the filter
			/// </summary>
			public const string ChannelFilterTapCount = "ChannelFilterTapCount";
			/// <summary>
			/// Specifies the ChannelFilterTaps used by receiver A
			/// </summary>
			public const string ChannelFilterTapsRxChA = "ChannelFilterTapsRxChA";
			/// <summary>
			/// Specifies the ChannelFilterTaps used by receiver B
			/// </summary>
			public const string ChannelFilterTapsRxChB = "ChannelFilterTapsRxChB";
			/// <summary>
			/// Gain Range (1,2,4,8 times)
			/// </summary>
			public const string GainRange = "GainRange";
			/// <summary>
			/// Accumulation Mode. Optional.
			/// </summary>
			public const string AccumulationMode = "AccumulationMode";
			/// <summary>
			/// Accumulation Count. Optional.
			/// </summary>
			public const string AccumulationCount = "AccumulationCount";
			/// <summary>
			/// Accumulation Period. Optional.
			/// </summary>
			public const string AccumulationPeriod = "AccumulationPeriod";
			/// <summary>
			/// Input configuration. SingleEnded or Differential
			/// </summary>
			public const string InputConfig = "InputConfig";
			/// <summary>
			/// Input impedance. 50 Ohm or 1 MOhm
			/// </summary>
			public const string InputImpedance = "InputImpedance";
			/// <summary>
			/// Input Mode. Select the combination of inputs to acquire.  Inputs1And2, Input1,
			/// Input2
			/// </summary>
			public const string InputMode = "InputMode";
			/// <summary>
			/// Skew of Input
			/// </summary>
			public const string InputSkew = "InputSkew";
			/// <summary>
			/// I/Q External Attenuation
			/// </summary>
			public const string IQExternalAtten = "IQExternalAtten";
			/// <summary>
			/// Q External Attenuation Coupled with I
			/// </summary>
			public const string QExternalAttenCoupled = "QExternalAttenCoupled";
			/// <summary>
			/// PhaseShift parameter. Frequency shifting only.
			/// </summary>
			public const string PhaseShift = "PhaseShift";
			/// <summary>
			/// Live data sample rates for receiver A and receiver B in Samples/s
			/// </summary>
			public const string SampleRate = "SampleRate";
			/// <summary>
			/// TriggerLevel
			/// </summary>
			public const string TriggerLevelStable = "TriggerLevelStable";
			/// <summary>
			/// Held off period . Only used if trigger source is set to Period.
			/// </summary>
			public const string TriggerPeriod = "TriggerPeriod";
			/// <summary>
			/// Interpolator. How to get the resolution between clock ticks.
			/// </summary>
			public const string TriggerPeriodTimeShiftIncrement = "TriggerPeriodTimeShiftIncrement";

            /// <summary>
            /// Actual Acquisition Points
            /// </summary>
            public const string ActualAcquisitionPoints = "ActualAcquisitionPoints";
			/// <summary>
			/// Actual Sample Rate.
			/// </summary>
			public const string ActualSampleRate = "ActualSampleRate";
			/// <summary>
			/// The Receiver A Float Data
			/// </summary>
			public const string ReceiverDataChAFloat = "ReceiverDataChAFloat";
			/// <summary>
			/// The Receiver B Float Data
			/// </summary>
			public const string ReceiverDataChBFloat = "ReceiverDataChBFloat";
			/// <summary>
			/// Float arraysegmentex for receiver A
			/// </summary>
			public const string ExReceiverDataChAFloat = "ExReceiverDataChAFloat";
			/// <summary>
			/// Float arraysegmentex for receiver B
			/// </summary>
			public const string ExReceiverDataChBFloat = "ExReceiverDataChBFloat";

			/// <summary>
			/// Fast Capture Activation Key
			/// </summary>
			public const string FastCaptureActivated = "FastCaptureActivated";
			/// <summary>
			/// Fast Capture Length Key
			/// </summary>
			public const string FastCaptureLength = "FastCaptureLength";
			/// <summary>
			/// Fast Capture Data Format
			/// </summary>
			public const string FastCaptureDataFormat = "FastCaptureDataFormat";
		};

		/// <summary>
		/// Enum type that reflects the input connection configuration.
		/// </summary>
		public enum InputConfigEnum
		{
			///<summary>Single Ended inputs.</summary>
			SingleEnded = 0,
			///<summary>Differential inputs</summary>
			Differential = 1
		};

		/// <summary>
		/// Enum type that reflects the input impedance.
		/// </summary>
		public enum InputImpedanceEnum
		{
			///<summary>A tap into the 50 Ohm distribution system impedance.</summary>
			FiftyOhm = 0,
			/// <summary>A high input impedance('Bridged Tap').</summary>
			OneMOhm = 1
		};

		/// <summary>
		/// Enum type that reflects the input mode.
		/// </summary>
		public enum InputModeEnum
		{
			///<summary>Acquire both Input1 and Input2</summary>
			Inputs1And2,
			///<summary>Acquire only Input1</summary>
			Input1,
			///<summary>Acquire only Input2</summary>
			Input2,
			///<summary>Disable both inputs</summary>
			InputDisabled
		};

		/// <summary>
		/// Enum type that reflects output data types that can be returned.
		/// </summary>
		public enum OutputDataTypeEnum
		{
			///<summary>Both In-phase and Quadrature data at the output.</summary>
			IQ = 0,
			/// <summary>Polar data at the output.</summary>
			Polar = 1,
			/// <summary>Logarithmic conversion of the magnitude squared.</summary>
			Log = 2,
			/// <summary>Retrieves the Magnitude squared (Power * Resistance) of the data.</summary>
			MagSquared = 3,
			VIDEOinLIN = 4
		};

		#endregion // Constants and Enumerations and Name Strings

		#region Private Member Data

		// WARNING:	See SAIQAcqHandler.cs to make sure that the values being copied
		//			over are correct for the data.
		private Agilent.SAPhysics.BBIQ.BBIQRequest m_Inputs = null;
		private Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest m_CapturePlaybackReq = null;
		private SAInputOutputProperties m_IoSettings = null;
		private Agilent.SA.MAC.BbIQAcqBuffer m_AcqBuffer = null;

		private System.Guid m_ResourceHandle = System.Guid.Empty;
		private System.Guid m_FastCapureID = System.Guid.Empty;

		private Agilent.SA.MAC.AcqBufferBase.AcqBufferCompleteEventHandler m_CompleteEventHandler = null;
		private Agilent.Physics.AbortCompleteEventHandler m_AbortCompleteEventHandler = null;
		private System.EventHandler m_TriggeredEventHandler = null;
		private Agilent.SAPhysics.CapturePlayback.CompleteEventHandler m_CapturePlaybackEventHandler = null;
		private Agilent.SAPhysics.CapturePlayback.CompleteEventArgs m_lastPlayback = null;

		private CopyFromSystemOnSetupType m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.None;

		// Used to wait for events
		private AutoResetEvent m_physicsWait = new AutoResetEvent(false);
		private PhysicsEnums.AdcDither m_AdcDither = PhysicsEnums.AdcDither.Auto;

		#region Dispose

		private bool m_disposed = false;
		#endregion

		#endregion // Private Member Data

		#region Public Properties

		/// <summary>
		/// Indicates if a physics request has been created in this MAC engine object.
		/// </summary>
		[Category("BBIQAcqHandler Status")]
		public bool HasPhysicsRequest
		{
			get
			{
				return m_Inputs != null;
			}
		}

		/// <summary>
		/// When the Physics.BBIQ hardware gets an internal self test failure this flag may be set. To prevent
		/// this flag from sporadically being set depending on the widgets being displayed, the default behavior is to
		/// turn off the ADCDithering. If this flag is set then sometimes the attached device will not start
		/// the trigger correctly.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.AdcDither ADCDither
		{
			get { return (PhysicsEnums.AdcDither)m_Variables[NameStrings.ADCDither].Value; }
			set { m_Variables[NameStrings.ADCDither].Value = value; }
		}

		/// <summary>
		/// Sets the capture Block Size
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public int[] BlockSize
		{
			get { return (int[])m_Variables[NameStrings.BlockSize].Value; }
			set { m_Variables[NameStrings.BlockSize].Value = value; }
		}

		/// <summary>
		/// Sets Blocks Per Capture
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public int[] BlocksPerCapture
		{
			get { return (int[])m_Variables[NameStrings.BlocksPerCapture].Value; }
			set { m_Variables[NameStrings.BlocksPerCapture].Value = value; }
		}

		/// <summary>
		/// Measurement center frequency in Hz.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] CenterFrequency
		{
			get { return (double[])m_Variables[NameStrings.CenterFrequency].Value; }
			set { m_Variables[NameStrings.CenterFrequency].Value = value; }
		}

		/// <summary>
		/// Alpha of the channel s of the channel filter.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] ChannelFilterAlpha
		{
			get { return (double[])m_Variables[NameStrings.ChannelFilterAlpha].Value; }
			set { m_Variables[NameStrings.ChannelFilterAlpha].Value = value; }
		}

		/// <summary>
		/// Channel Filter Bandwidth is proportional to the half Nyquist frequency.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] ChannelFilterBandwidth
		{
			get { return (double[])m_Variables[NameStrings.ChannelFilterBandwidth].Value; }
			set { m_Variables[NameStrings.ChannelFilterBandwidth].Value = value; }
		}

		/// <summary>
		/// The Channel Filter Delay
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] ChannelFilterDelay
		{
			get { return (double[])m_Variables[NameStrings.ChannelFilterDelay].Value; }
			set { m_Variables[NameStrings.ChannelFilterDelay].Value = value; }
		}

		/// <summary>
		/// Specifies the Channel Filter Shape.  None, RaisedCosine, RootCosine, ShortNyquist, RootShortNyquist, Gaussian, Custom.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.ChannelFilterShapeEnum[] ChannelFilterShape
		{
			get { return (PhysicsEnums.ChannelFilterShapeEnum[])m_Variables[NameStrings.ChannelFilterShape].Value; }
			set { m_Variables[NameStrings.ChannelFilterShape].Value = value; }
		}

		/// <summary>
		/// Number of taps in the FIR filter used to filter the input samples.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public int[] ChannelFilterTapCount
		{
			get { return (int[])m_Variables[NameStrings.ChannelFilterTapCount].Value; }
			set { m_Variables[NameStrings.ChannelFilterTapCount].Value = value; }
		}

		/// <summary>
		/// Specifies the FIR filter tap coefficients to be used in the custom filter
		/// or high resolution custom filter if the ChannelFilterTapMode is set to Custom or HighRes Mode.
		/// For ReceiverA
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] ChannelFilterTapsRxChA
		{
			get { return (double[])m_Variables[NameStrings.ChannelFilterTapsRxChA].Value; }
			set { m_Variables[NameStrings.ChannelFilterTapsRxChA].Value = value; }
		}

		/// <summary>
		/// Specifies the FIR filter tap coefficients to be used in the custom filter
		/// or high resolution custom filter if the ChannelFilterTapMode is set to Custom or HighRes Mode.
		/// For ReceiverB
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] ChannelFilterTapsRxChB
		{
			get { return (double[])m_Variables[NameStrings.ChannelFilterTapsRxChB].Value; }
			set { m_Variables[NameStrings.ChannelFilterTapsRxChB].Value = value; }
		}

		/// <summary>
		/// The mode of tap filter defination.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.ChannelFilterTapMode[] ChannelFilterMode
		{
			get { return (PhysicsEnums.ChannelFilterTapMode[])m_Variables["ChannelFilterMode"].Value; }
			set { m_Variables["ChannelFilterMode"].Value = value; }
		}

		/// <summary>
		/// Output data format
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.DataFormat DataFormat
		{
			get { return (PhysicsEnums.DataFormat)m_Variables[NameStrings.DataFormat].Value; }
			set { m_Variables[NameStrings.DataFormat].Value = value; }
		}

		/// <summary>
		/// Physics data source location. For simulation, this is the IQ filename. 
		/// If DataSource location type is set to URL memory, 
		/// this property will be the URL pointer to the memory block.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public string DataSourceLocation
		{
			get { return (string)m_Variables[NameStrings.DataSourceLocation].Value; }
			set{m_Variables[NameStrings.DataSourceLocation].Value=value;}
		}

		/// <summary>
		/// Physics data source type, i.e. file, url or other
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.LocationType DataSourceLocationType
		{
			get { return (PhysicsEnums.LocationType)m_Variables[NameStrings.DataSourceLocationType].Value; }
			set { m_Variables[NameStrings.DataSourceLocationType].Value = value; }
		}

		/// <summary>
		/// Physics data source simulation type, i.e. real data, seed or mixtures of both
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.SimulationType DataSourceSimulationType
		{
			get { return (PhysicsEnums.SimulationType)m_Variables[NameStrings.DataSourceSimulationType].Value; }
			set { m_Variables[NameStrings.DataSourceSimulationType].Value = value; }
		}

		/// <summary>
		/// Specifies the gain range of the receivers in linear power
		/// All the gain ranges are multiples of 2.
		/// I.E. 1,2,4,8,16...
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] GainRange
		{
			get { return (double[])m_Variables[NameStrings.GainRange].Value; }
			set { m_Variables[NameStrings.GainRange].Value = value; }
		}

        /// <summary>
        /// Specifies the Accumulation mode. This can be
        /// AccumulationModeEnum.
        /// Acc_None = 0,
        /// Acc_Average = 1,
        /// Acc_Maximum = 2,
        /// Acc_Minimum = 3
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
        public PhysicsEnums.AccumulationMode AccumulationMode
        {
            get { return (PhysicsEnums.AccumulationMode)m_Variables[NameStrings.AccumulationMode].Value; }
            set { m_Variables[NameStrings.AccumulationMode].Value = value; }
        }

        /// <summary>
        /// Specifies the number of averages for accumulation mode - Average.
        /// Specifies the number of captures required for accumulation mode - Maximum and Minimum.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
        public int AccumulationCount
        {
            get { return (int)m_Variables[NameStrings.AccumulationCount].Value; }
            set { m_Variables[NameStrings.AccumulationCount].Value = value; }
        }

        /// <summary>
        /// Specifies the periodicity in seconds of measurement values placed in the accumulation buffer.
        /// This is used when the AccumulationMode is set to Maximum or average and 
        /// the AccumulationCount is set to 0.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
        public int AccumulationPeriod
        {
            get { return (int)m_Variables[NameStrings.AccumulationPeriod].Value; }
            set { m_Variables[NameStrings.AccumulationPeriod].Value = value; }
        }

		/// <summary>
		/// The input configuration.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public InputConfigEnum[] InputConfig
		{
			get { return (InputConfigEnum[])m_Variables[NameStrings.InputConfig].Value; }
			set { m_Variables[NameStrings.InputConfig].Value = value; }
		}

		/// <summary>
		/// After transmission over a 75 Ohm cabling system, there is an inherent impedance
		/// mismatch to the analyzer's 50 Ohm input impedance. This impedance mismatch causes
		/// the 1 V/m signal to produce a voltage greater than one volt at the analyzer RF connector.
		/// To allow measurement of this signal, the analyzer's input attenuator may be switched from
		/// its normal 50 Ohm input impedance to 1 MOhm. This results in a voltage at the analyzer's
		/// RF connector closer to or equal to one volt.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public InputImpedanceEnum[] InputImpedance
		{
			get { return (InputImpedanceEnum[])m_Variables[NameStrings.InputImpedance].Value; }
			set { m_Variables[NameStrings.InputImpedance].Value = value; }
		}

		/// <summary>
		/// The optional property that is used to select the hardware input mode to the analyzer.
		/// Primarily used when input mode dual (both are acquired) is selected.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public InputModeEnum[] InputMode
		{
			get { return (InputModeEnum[])m_Variables[NameStrings.InputMode].Value; }
			set { m_Variables[NameStrings.InputMode].Value = value; }
		}

		/// <summary>
		/// The skew of Input1
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] InputSkew
		{
			get { return (double[])m_Variables[NameStrings.InputSkew].Value; }
			set { m_Variables[NameStrings.InputSkew].Value = value; }
		}

		/// <summary>
		/// External attenuation.
		/// External coupling off: 0 to 99.9 dB, step 0.1 dB
		/// External coupling on: 0 to 99.9 +/- 0.1 dB
		/// Note: This property does not affect the measured power or any other measurements
		/// based on measured power. This property only affects the annunciated scale.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] IQExternalAtten
		{
			get { return (double[])m_Variables[NameStrings.IQExternalAtten].Value; }
			set { m_Variables[NameStrings.IQExternalAtten].Value = value; }
		}

		/// <summary>
		/// Lets you specify whether Q external atten is coupled with I (on) or uncoupled (off).
		/// When on (coupled), the Q attenuation value is set to the same value as I. 
		/// The Q path attenuation is variable (NOT fixed).  
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public bool QExternalAttenCoupled
		{
			get { return (bool)m_Variables[NameStrings.QExternalAttenCoupled].Value; }
			set { m_Variables[NameStrings.QExternalAttenCoupled].Value = value; }
		}

		/// <summary>
		/// Set/Get the Trace Data type
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public OutputDataTypeEnum[] OutputDataType
		{
			get { return (OutputDataTypeEnum[])m_Variables[NameStrings.OutputDataType].Value;}
			set { m_Variables[NameStrings.OutputDataType].Value = value;}
		}

		/// <summary>
		/// A phase shift to apply right before the frequency shift operation is done
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] PhaseShift
		{
			get { return (double[])m_Variables[NameStrings.PhaseShift].Value; }
			set { m_Variables[NameStrings.PhaseShift].Value = value; }
		}

		/// <summary>
		/// The sample rate of the acquisition. This value will be used on the next LiveSetup call.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double[] SampleRate
		{
			get { return (double[])m_Variables[NameStrings.SampleRate].Value; }
			set { m_Variables[NameStrings.SampleRate].Value = value; }
		}

		/// <summary>
		/// Pre/Post trigger (Negative for pre) timing to use.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double TriggerDelay
		{
			get { return (double)m_Variables[NameStrings.TriggerDelay].Value; }
			set { m_Variables[NameStrings.TriggerDelay].Value = value; }
		}

		/// <summary>
		/// Used to enable/disable TriggerDelay. When TriggerDelayState is disabled,
		/// Auto mode takes over.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public bool TriggerDelayState
		{
			get { return (bool)m_Variables[NameStrings.TriggerDelayState].Value; }
			set { m_Variables[NameStrings.TriggerDelayState].Value = value; }
		}

		/// <summary>
		/// The amount of time to ignore events on the 'other' channel to prevent false triggers
		/// Only valid on dual-input triggering events
		/// Values: 0.0 to 500e-6. Units: seconds (s). Resolution: 1/sampleRate
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double TriggerHoldoff
		{
			get { return (double)m_Variables[NameStrings.TriggerHoldoff].Value; }
			set { m_Variables[NameStrings.TriggerHoldoff].Value = value; }
		}

		/// <summary>
		/// Only Valid with external trigger source. See TriggerSource description.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double TriggerLevel
		{
			get { return (double)m_Variables[NameStrings.TriggerLevel].Value; }
			set { m_Variables[NameStrings.TriggerLevel].Value = value; }
		}

		/// <summary>
		/// See TriggerLevelStable for more info. Where the first sample comes before we,
		/// are stable (because they previously failed trigger) are required to be above this
		/// level/percentage.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double TriggerLevelStable
		{
			get { return (double)m_Variables[NameStrings.TriggerLevelStable].Value; }
			set { m_Variables[NameStrings.TriggerLevelStable].Value = value; }
		}

		/// <summary>
		/// The period between points in the returned trace. This property is valid only
		/// when trigger source is set to Period. Default: 0
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public int TriggerPeriod
		{
			get { return (int)m_Variables[NameStrings.TriggerPeriod].Value; }
			set { m_Variables[NameStrings.TriggerPeriod].Value = value; }
		}

		/// <summary>
		/// Interpolator. How to get the resolution between clock ticks. Default: 0
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double TriggerPeriodTimeShiftIncrement
		{
			get { return (double)m_Variables[NameStrings.TriggerPeriodTimeShiftIncrement].Value; }
			set { m_Variables[NameStrings.TriggerPeriodTimeShiftIncrement].Value = value; }
		}
        
        /// <summary>
        /// Specifies the wave form's slope for trigger events.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.TriggerSlope TriggerSlope
		{
			get { return (PhysicsEnums.TriggerSlope)m_Variables[NameStrings.TriggerSlope].Value; }
			set { m_Variables[NameStrings.TriggerSlope].Value = value; }
		}

		/// <summary>
		/// Specifies the physics system in which a trigger event is looked for to start a measure-
		/// ment data collection event (trigger).
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public PhysicsEnums.TriggerSource TriggerSource
		{
			get { return (PhysicsEnums.TriggerSource)m_Variables[NameStrings.TriggerSource].Value; }
			set { m_Variables[NameStrings.TriggerSource].Value = value; }
		}


		/// <summary>
		/// TimeOut for waiting for a trigger to happen.
        /// Only valid if AutoTrigger is set.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
        public double TriggerTimeout
		{
			// TriggerTimeout and AutoTriggerTime both read and write the AutoTriggerTime variable,
			// so setting either one changes both.
			get { return (double)m_Variables[NameStrings.AutoTriggerTime].Value; }
			set { m_Variables[NameStrings.AutoTriggerTime].Value = value; }
		}

		/// <summary>
		/// Only valid on AutoTrigger
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public double AutoTriggerTime
		{
			get { return (double)m_Variables[NameStrings.AutoTriggerTime].Value; }
			set { m_Variables[NameStrings.AutoTriggerTime].Value = value; }
		}

		/// <summary>
		/// AutoTrigger Enablement
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public bool AutoTrigger
		{
			get { return (bool)m_Variables[NameStrings.AutoTrigger].Value; }
			set { m_Variables[NameStrings.AutoTrigger].Value = value; }
		}

        /// <summary>
        /// Used to turn on or off deep capture. If deep capture is on ADC overflow will occur.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
		public bool FastCaptureActivated
		{
			get { return (bool)m_Variables[NameStrings.FastCaptureActivated].Value; }
			set { m_Variables[NameStrings.FastCaptureActivated].Value = value; }
		}

        /// <summary>
        /// Specify the desired length to acquire using Deep Capture. 
        /// The length is specified in Samples.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
		public long FastCaptureLength
		{
			get { return (long)m_Variables[NameStrings.FastCaptureLength].Value; }
			set 
            {
                long val = value;
                // The length is clamped to int.MaxValue because SetFastCaptureParameters passes it
                // through Convert.ToInt32, which throws OverflowException on anything larger. For
                // example, 3,000,000,000 samples is stored as 2,147,483,647. Zero and negative
                // values are not clamped.
                if (val > 0x7FFFFFFF)
                    val = 0x7FFFFFFF;
                m_Variables[NameStrings.FastCaptureLength].Value = val; 
            }
		}

        /// <summary>
        /// Specify the desired data format of the samples.
        /// </summary>
        [Category("BBIQAcqHandler Parameters")]
		public FastCaptureDataFormatType FastCaptureDataFormat
		{
			get { return (FastCaptureDataFormatType)m_Variables[NameStrings.FastCaptureDataFormat].Value; }
			set { m_Variables[NameStrings.FastCaptureDataFormat].Value = value; }
		}

		/// <summary>
		/// Sets the Resource Lock unique ID
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public Guid ResourceLock
		{
			get { return (Guid)m_Variables[NameStrings.ResourceLock].Value; }
			set { m_Variables[NameStrings.ResourceLock].Value = value; }
		}

		/// <summary>
		/// Indicates/sets if Pipelined Acquisition is Enabled
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public bool PipelinedAcqEnabled
		{
			get { return (bool)m_Variables[NameStrings.PipelinedAcqEnabled].Value; }
			set { m_Variables[NameStrings.PipelinedAcqEnabled].Value = value; }
            // Updating  m_AcqBuffer::PipelinedAcqEnabled happens in SetPipelinedAcqEnabled()
        }

        /// <summary>
        /// Number of points actually acquired by Physics for each receiver.
        /// </summary>
        [Category("BBIQAcqHandler Results")]
        public int[] ActualAcquisitionPoints
        {
            get { return (int[])m_Variables[NameStrings.ActualAcquisitionPoints].Value; }
            set { m_Variables[NameStrings.ActualAcquisitionPoints].Value = value; }
        }

		/// <summary>
		/// The Receiver A Float Data
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public float[] ReceiverDataChAFloat
		{
			get { return (float[])m_Variables[NameStrings.ReceiverDataChAFloat].Value; }
			private set { m_Variables[NameStrings.ReceiverDataChAFloat].Value = value; }
		}

		/// <summary>
		/// The Receiver B Float Data
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public float[] ReceiverDataChBFloat
		{
			get { return (float[])m_Variables[NameStrings.ReceiverDataChBFloat].Value; }
			private set { m_Variables[NameStrings.ReceiverDataChBFloat].Value = value; }
		}

		/// <summary>
		/// The Receiver A ArraySegmentEx Float Data
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public ArraySegmentEx<float> ExReceiverDataChAFloat
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ExReceiverDataChAFloat].Value; }
			private set { m_Variables[NameStrings.ExReceiverDataChAFloat].Value = value; }
		}

		/// <summary>
		/// The Receiver B ArraySegmentEx Float Data
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public ArraySegmentEx<float> ExReceiverDataChBFloat
		{
			get { return (ArraySegmentEx<float>)m_Variables[NameStrings.ExReceiverDataChBFloat].Value; }
			private set { m_Variables[NameStrings.ExReceiverDataChBFloat].Value = value; }
		}

        private SingleArray _receiverDataChAFloatEx2 = null;
        private SingleArray _receiverDataChBFloatEx2 = null;
        /// <summary>
        /// The Receiver A Float Data as a native array
        /// </summary>
        [Category("BBIQAcqHandler Results")]
        public Keysight.NativeMemory.Arrays.SingleArray ReceiverDataChAFloatEx2
        {
            get
            {
                // The native copy is built lazily from the current segment. ExReceiverDataChAFloat
                // must be non-null on first read, otherwise this throws. Later acquisitions
                // refresh it in OnAcqCompleted.
                if (_receiverDataChAFloatEx2 == null)
                {
                    _receiverDataChAFloatEx2 = new SingleArray(ExReceiverDataChAFloat.Length);
                    NativeArray.CopyFrom(_receiverDataChAFloatEx2, ExReceiverDataChAFloat.InnerArray(),
                        ExReceiverDataChAFloat.InnerLowerBound, 0, ExReceiverDataChAFloat.Length, true);
                }
                return _receiverDataChAFloatEx2;
            }
        }

        /// <summary>
        /// The Receiver B Float Data as a native array
        /// </summary>
        [Category("BBIQAcqHandler Results")]
        public Keysight.NativeMemory.Arrays.SingleArray ReceiverDataChBFloatEx2
        {
            get
            {
                // Receiver B is built the same way as receiver A and needs ExReceiverDataChBFloat
                // to be set before it is first read.
                if (_receiverDataChBFloatEx2 == null)
                {
                    _receiverDataChBFloatEx2 = new SingleArray(ExReceiverDataChBFloat.Length);
                    NativeArray.CopyFrom(_receiverDataChBFloatEx2, ExReceiverDataChBFloat.InnerArray(),
                        ExReceiverDataChBFloat.InnerLowerBound, 0, ExReceiverDataChBFloat.Length, true);
                }
                return _receiverDataChBFloatEx2;
            }
        }

		/// <summary>
		/// Actual Sample Rate (Physics.RateRatio) 
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public double[] ActualSampleRate
		{
			get { return (double[])m_Variables[NameStrings.ActualSampleRate].Value; }
			set { m_Variables[NameStrings.ActualSampleRate].Value = value; }
		}

		/// <summary>
		/// Trigger Interpolation Time
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public double[] TriggerInterpolatorTime
		{
			get { return (double[])m_Variables[NameStrings.TriggerInterpolatorTime].Value; }
			set { m_Variables[NameStrings.TriggerInterpolatorTime].Value = value; }
		}

		/// <summary>
		/// Hashtable that can be returned from Errors or Warnings
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public Hashtable ErrorsAndWarnings
		{
			get{return (Hashtable)m_Variables["ErrorsAndWarnings"].Value;}
			set{m_Variables["ErrorsAndWarnings"].Value = value;}
		}
		/// <summary>
		/// Hashtable that returns status bits
		/// </summary>
		[Category("BBIQAcqHandler Results")]
		public Hashtable StatusBits
		{
			get{return (Hashtable)m_Variables["StatusBits"].Value;}
			set{m_Variables["StatusBits"].Value=value;}
		}

		#region ADCDither Methods

		/// <summary>
		/// Auto is reported as on, because only Off turns dithering off in the request's boolean.
		/// </summary>
		private bool TranslateADCDitherToBool(PhysicsEnums.AdcDither dither)
		{
			// This is done so the rest of the world doesn't have to know about ditheroff and Auto.
			bool ret = ((dither != PhysicsEnums.AdcDither.Off) ? true : false);
			return ret;
		}

		private PhysicsEnums.AdcDither TranslateBoolToADCDither(bool ditherOn, PhysicsEnums.AdcDither dither)
		{
			PhysicsEnums.AdcDither ret;
			// Auto is sticky: once the requested mode is Auto, the hardware boolean never turns it
			// into On or Off.
			if (dither == PhysicsEnums.AdcDither.Auto)
			{
				ret = dither;
				return ret;
			}

			if (ditherOn)
			{
				ret = PhysicsEnums.AdcDither.On;
			}
			else
			{
				ret = PhysicsEnums.AdcDither.Off;
			}
			return ret;
		}

		private object GetADCDither()
		{
			// Without a request, the cached mode is returned. Its initial value is Auto.
			if(m_Inputs == null)
				return m_AdcDither;

			// WARNING: The Physics MAC object uses a boolean as a variable type, not a string, this
			// handles the low level bool and converts it to an enum.
			m_AdcDither = TranslateBoolToADCDither(m_Inputs.ADCDither, m_AdcDither);
			return m_AdcDither;
		}

		private object SetADCDither(object nval)
		{
			// Without a request, the value is accepted as given and the cached mode is not
			// updated.
			if(m_Inputs == null)
				return nval;

			// WARNING: The Physics MAC object uses a boolean as a variable type, not a string, this
			// handles the low level bool and converts it to an enum.
			m_AdcDither = (PhysicsEnums.AdcDither)nval;
			bool v = TranslateADCDitherToBool(m_AdcDither);
			m_Inputs.ADCDither = v;

			// The mode is read back from the request, so a request that refuses the change is
			// reflected in the value stored.
			m_AdcDither = TranslateBoolToADCDither(m_Inputs.ADCDither, m_AdcDither);
			return m_AdcDither;
		}

		#endregion

		#region BlockSize Functions
		private object SetBlockSize(object nval)
		{
			// Every setter of this kind returns the value unchanged when there is no request, for
			// example when there is no baseband hardware. Otherwise it returns what the request
			// holds after the write, which may be clamped.
			if (m_Inputs == null)
				return nval;

			m_Inputs.BlockSize = (int[])nval;

			return m_Inputs.BlockSize;
		}
		#endregion

		#region BlocksPerCapture functions
		private object SetBlocksPerCapture(object nval)
		{
			if (m_Inputs == null)
				return nval;

			m_Inputs.BlocksPerCapture = (int[])nval;
			return m_Inputs.BlocksPerCapture;
		}
		#endregion

		#region CenterFrequency

		private object SetCenterFrequency(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.CenterFrequency = (double[])nval;
			return m_Inputs.CenterFrequency;
		}

		#endregion //CenterFrequency

		#region ChannelFilterAlpha

		/// <summary>
		/// Like the private setters, this passes the value through when there is no request. It is
		/// public, so callers can also invoke it directly.
		/// </summary>
		public object SetChannelFilterAlpha(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterAlpha =(double[]) nval;
			return m_Inputs.ChannelFilterAlpha;
		}

		#endregion //ChannelFilterAlpha

		#region ChannelFilterBandwidth

		public object SetChannelFilterBandwidth(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterBandwidth = (double[])nval;
			return m_Inputs.ChannelFilterBandwidth;
		}

		#endregion //ChannelFilterBandwidth

		#region ChannelFilterDelay

		public object SetChannelFilterDelay(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterDelay = (double[])nval;
			return m_Inputs.ChannelFilterDelay;
		}
		#endregion //ChannelFilterDelay

		#region ChannelFilterShape

		/// <summary>
		/// All of these filters reference the sample rate. So, the sample rates for both
		/// signal inputs must be set first!
		/// </summary>
		public object SetChannelFilterShape(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterShape = (ChannelFilterShapeEnum[])nval;
			return m_Inputs.ChannelFilterShape;
		}

		#endregion //ChannelFilterShape

		#region ChannelFilterTapCount

		/// <summary>
		/// How many digital input data taps (delays) are to be used in the digital filter process.
		/// This property is valid when ChannelFilterShape is set to Custom.
		/// </summary>
		public object SetChannelFilterTapCount(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterTapCount = (int[])nval;
			return m_Inputs.ChannelFilterTapCount;
		}

		#endregion //ChannelFilterTapCount

		#region ChannelFilterTaps

		/// <summary>
		/// Sets the ChannelFilterTaps used by receiver A
		/// </summary>
		public object SetChannelFilterTapsRxChA(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterTapsReceiverChA = (double[])nval;
			return m_Inputs.ChannelFilterTapsReceiverChA;
		}

		/// <summary>
		/// Sets the ChannelFilterTaps used by receiver B
		/// </summary>
		public object SetChannelFilterTapsRxChB(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterTapsReceiverChB = (double[])nval;
			return m_Inputs.ChannelFilterTapsReceiverChB;
		}

		#endregion //ChannelFilterTaps

		#region ChannelFilterMode

		public object SetChannelFilterMode(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ChannelFilterMode = (ChannelFilterTapMode[])nval;
			return m_Inputs.ChannelFilterMode;
		}

		#endregion //ChannelFilterMode

		#region DataFormat
		public object SetDataFormat(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.DataFormat = ConvertToSAPhysicsEnum((PhysicsEnums.DataFormat)nval);
			return ConvertFromSAPhysicEnum(m_Inputs.DataFormat);
		}
		#endregion

		#region DataSourceLocation

		private object SetDataSourceLocation(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.DataSourceLocation =(string) nval;
			return m_Inputs.DataSourceLocation;
		}

		#endregion

		#region DataSourceLocationType

		private object SetDataSourceLocationType(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.DataSourceLocationType = (Agilent.Physics.DataSource.LocationType)nval;
			return m_Inputs.DataSourceLocationType;
		}

		#endregion

		#region DataSourceSimulationType

		private object SetDataSourceSimulationType(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.DataSourceSimulationType = (Agilent.Physics.DataSource.SimulationType)nval;
			return m_Inputs.DataSourceSimulationType;
		}

		#endregion

		#region GainRange
		private object SetGainRange(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.GainRange = (double[])nval;
			return m_Inputs.GainRange;
		}
		#endregion

        #region Accumulation Functions
        /// <summary>
        /// Sets the AccumulationMode Physics Input.
        /// </summary>
        private object SetAccumulationMode(object nval)
        {
            // This setter uses no result from the request and returns the request's value.
            // Accumulation count and period setters always return 0, so those variables read 0
            // after any set.
            m_Inputs.AccumulationMode = (Agilent.Physics.AccumulationModeEnum[])nval;

            return m_Inputs.AccumulationMode;
        }

        /// <summary>
        /// Sets AccumulationCount Physics Input.
        /// </summary>
        private object SetAccumulationCount(object nval)
        {
            return 0;
        }

        /// <summary>
        /// Sets AccumulationPeriod Physics Input.
        /// </summary>
        private object SetAccumulationPeriod(object nval)
        {
            return 0;
        }

        #endregion // Accumulation Functions

        #region InputConfig Methods
		private object SetInputConfig(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.InputConfig = ConvertToSAPhysicsEnum((InputConfigEnum[])nval);
            return ConvertFromSAPhysicEnum(m_Inputs.InputConfig);
}
		#endregion

		#region InputImpedance Methods
		private object SetInputImpedance(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.InputImpedance = ConvertToSAPhysicsEnum((InputImpedanceEnum[])nval);
			return ConvertFromSAPhysicEnum(m_Inputs.InputImpedance);
		}
		#endregion

		#region InputMode Functions
		private object SetInputMode(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.InputMode = ConvertToSAPhysicsEnum((InputModeEnum[])nval);
            return ConvertFromSAPhysicEnum(m_Inputs.InputMode);
        }
		#endregion

		#region InputSkew
		private object SetInputSkew(object nval)
		{
			if (m_Inputs == null)
				return nval;
			// Skew is set in seconds but the request works in nanoseconds. For example, 2e-9 s is
			// sent as 2.0 ns.
			double[] skewValue = (double[])nval;
			var skewNanoSec = new double[skewValue.Length];

			// convert from Secs to NanoSecs for Physics
			for (int channelId = 0; channelId < skewValue.Length; channelId++)
				skewNanoSec[channelId] = skewValue[channelId] * 1e+9;
				
			m_Inputs.Skew = skewNanoSec;
				
			// Assign to the output parameter.
			// We'll return the acutal value in nano seconds
			skewNanoSec = m_Inputs.Skew;

			// Convert it back to seconds
			for (int nChannelId = 0; nChannelId < skewValue.Length; nChannelId++)
				skewValue[nChannelId] = skewNanoSec[nChannelId] / 1e+9;

			return skewValue;
		}
		#endregion

		#region IQExternalAtten	

		/// <summary>
		/// External attenuation.
		/// External coupling off: 0 to 99.9 dB, step 0.1 dB
		/// External coupling on: 0 to 99.9 +/- 0.1 dB
		/// Note: This property does not affect the measured power
        /// or any other measurements based on measured power. 
        /// This property only affects the annunciated scale.
		/// </summary>
		private object SetIQExternalAtten(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.ExternalAtten = (double[])nval;
			return m_Inputs.ExternalAtten;
		}

		#endregion

		#region QExternalAttenCoupled
		private object SetQExternalAttenCoupled(object nval)
		{
			return nval;
		}
		#endregion

		#region OutputDataType Methods

		private object SetOutputDataType(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.OutputDataType = ConvertToSAPhysicsEnum((OutputDataTypeEnum[])nval);
			return ConvertFromSAPhysicEnum(m_Inputs.OutputDataType);
		}
		#endregion

		#region PhaseShift
		private object SetPhaseShift(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.PhaseShift = (double[])nval;
			return m_Inputs.PhaseShift;
		}
		#endregion

		#region RecycleData Methods

		/// <summary>
		/// Specifies the aggressiveness of reusing the input data when multiple tasks
		/// require the same input data. This property is a performance vs accuracy trade-off.
		/// </summary>
        private object SetRecycleData(object nval)
		{
			if (m_Inputs == null)
				return nval;

			// Any value outside the four listed, including an unknown cast, is sent as High. The
			// caller's value is returned as given, not read back from the request.
			switch((PhysicsEnums.OffLowMedHigh)nval)
			{
				case PhysicsEnums.OffLowMedHigh.Off:
					m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Off;
					break;
				case PhysicsEnums.OffLowMedHigh.Low:
					m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Low;
					break;
				case PhysicsEnums.OffLowMedHigh.Med:
					m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.Med;
					break;
				case PhysicsEnums.OffLowMedHigh.High:
				default:
					m_Inputs.RecycleData = Agilent.Physics.OffLowMedHigh.High;
					break;
			}

			return nval;
		}

		#endregion

		#region SampleRate

		private object SetSampleRate(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.SampleRate = (double[])nval;
			return m_Inputs.SampleRate;
		}

		#endregion

		#region TriggerDelay

		private object SetTriggerDelay(object nval)
		{
			if (m_Inputs == null)
				return nval;

			// The delay state is taken from the stored variable, so a delay set while the state is
			// off is kept but not sent to the hardware.
			return SetTriggerDelayWithState((bool)m_Variables[NameStrings.TriggerDelayState].Value, (double)nval);
		}

		private object SetTriggerDelayState(object nval)
		{
			if(m_Inputs == null)
				return nval;

			// Both values come from the variables rather than nval. This relies on the new state
			// already being stored when the setter runs.
			bool delayState = (bool) m_Variables[NameStrings.TriggerDelayState].Value;
			double delay = (double) m_Variables[NameStrings.TriggerDelay].Value;

			double newDelay = SetTriggerDelayWithState(delayState, delay);
			// Only when the delay is on and the request changed it is the stored delay updated, so
			// the shown value matches the hardware.
			if (delayState && (delay != newDelay))
			{
				// If we turned on the delay state and the setting is different, update the display.
				m_Variables[NameStrings.TriggerDelay].Value = newDelay;
			}

			return nval;
		}

		private double SetTriggerDelayWithState(bool delayState, double delay)
		{
			if(m_Inputs == null)
				return delay;

			// If not in AUTO or delaystate is off set to 0
			if (delayState)
			{
				m_Inputs.TriggerDelay = delay;
				return m_Inputs.TriggerDelay; // value the Physics system returns to us.
			}
			else
			{
				m_Inputs.TriggerDelay = 0;
				return delay;
			}
		}

		#endregion //TriggerDelay

		#region TriggerHoldoff

		private object SetTriggerHoldoff(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerHoldoff =(double) nval;
			return m_Inputs.TriggerHoldoff;
		}

		#endregion

		#region TriggerLevel

		private object SetTriggerLevel(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerLevel = (double) nval;
			return m_Inputs.TriggerLevel;
		}
		#endregion //TriggerLevel

		#region TriggerLevelStable

		private object SetTriggerLevelStable(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerLevelStable = (double)nval;
			return m_Inputs.TriggerLevelStable;
		}
		#endregion //TriggerLevelStable

		#region TriggerPeriod

		private object SetTriggerPeriod(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerPeriod = (int)nval;
			return m_Inputs.TriggerPeriod;
		}
		#endregion

		#region TriggerPeriodTimeShiftIncrement

		private object SetTriggerPeriodTimeShiftIncrement(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerPeriodTimeShiftIncrement = (double)nval;
			return m_Inputs.TriggerPeriodTimeShiftIncrement;
		}
		#endregion //TriggerPeriodTimeShiftIncrement

		#region TriggerSlope Methods

		private object SetTriggerSlope(object nval)
		{
			if(m_Inputs == null)
				return nval;

			PhysicsEnums.TriggerSlope slope = (PhysicsEnums.TriggerSlope)nval;
			// Slopes other than Positive and Negative leave the request unchanged. The caller's
			// value is still returned and stored.
			if (slope == PhysicsEnums.TriggerSlope.Positive)
			{
				m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Positive;
			}
			else if (slope == PhysicsEnums.TriggerSlope.Negative)
			{
				m_Inputs.TriggerSlope = Agilent.Physics.TriggerSlope.Negative;
			}

			return nval;
		}
		#endregion

		#region TriggerSource Methods

		/// <summary>
		/// Trigger source can be, Immediate, External, IFPowerLevel, IFPowerLevel Stable or External_2
		/// Setting this value may also set the following properties for unlocked software backwards compatibility:
		/// -TriggerPeriod to 0 if this source is chosen, preventing spectrogram overlay trigger period
		/// lock when using pre-D.00 software
		/// </summary>
		private object SetTriggerSource(object nval)
		{
			if(m_Inputs == null)
				return nval;

			m_Inputs.TriggerSource =(Agilent.Physics.TriggerSource) nval;
			// The trigger source is passed to the request by value cast, so the two TriggerSource
			// enums must match numerically.
			return m_Inputs.TriggerSource; // value the physics system returns to us.
		}
		#endregion

		#region TriggerTimeout

		/// <summary>
		/// Trigger Timeout allows the user to specify the time allowed to pass between the ARM and trigger event.
		/// </summary>
		private object SetTriggerTimeout(object nval)
		{
			if(m_Inputs == null)
				return nval;
			double timeOut = (double)nval;
			// A timeout is only sent to the hardware while AutoTrigger is on. Otherwise the value
			// is just stored until SetAutoTrigger applies it.
			if ((bool)m_Variables[NameStrings.AutoTrigger].Value == true)
			{
                m_Inputs.TriggerTimeout = (double)nval;
            }
            return timeOut;
        }

        private object SetAutoTrigger(object nval)
        {
            if(m_Inputs == null)
                return nval;

            bool auto = (bool)nval;
			// Turning auto trigger on pushes the stored time; turning it off sends 0 as the
			// hardware timeout. The stored time is kept either way.
			if (auto == true)
            {
                m_Inputs.TriggerTimeout = (double)m_Variables[NameStrings.AutoTriggerTime].Value;
            }
            else
            {
                m_Inputs.TriggerTimeout = 0;
            }
            return auto;
        }


        #endregion

		#region FastCaptureActivated
        private object SetFastCaptureActivated(object nval)
        {
            if(m_Inputs == null)
                return nval;

			// Deep capture is switched on the request itself, because the acquisition path reads
			// m_Inputs.DeepCapture to skip publishing live data.
			m_Inputs.DeepCapture = (bool)nval; //Need this since deep capture is routed from Physics

			return m_Inputs.DeepCapture;
		}
		#endregion

		#region ResourceLock
		private object SetResourceLock(object nval)
		{
			if(m_Inputs == null)
				return nval;

			// The Acq buffer has to know about what hardware to use
			m_ResourceHandle = (Guid)nval;

			return nval;
		}
		#endregion

		#region PipelinedAcqEnabled
		private object SetPipelinedAcqEnabled(object nval)
		{
			// m_AcqBuffer could be null and the value persist until Post().
			//
			if (m_AcqBuffer != null)
				m_AcqBuffer.PipelinedAcqEnabled = (bool)nval;

			return nval;
		}
		#endregion

		#region Enum Convertion
		/// <summary>
		/// The BBIQ enums are converted by casting numeric values. This only works while both enums
		/// keep the same member order and values.
		/// </summary>
		private Agilent.SAPhysics.BBIQ.InputConfigEnum[] ConvertToSAPhysicsEnum(InputConfigEnum[] oldE)
		{
			Agilent.SAPhysics.BBIQ.InputConfigEnum[] newE = new Agilent.SAPhysics.BBIQ.InputConfigEnum[oldE.Length];
			for(int inxt=0;inxt<oldE.Length;inxt++)
				newE[inxt] = (Agilent.SAPhysics.BBIQ.InputConfigEnum)oldE[inxt];
			return newE;
		}

		private InputConfigEnum[] ConvertFromSAPhysicEnum(Agilent.SAPhysics.BBIQ.InputConfigEnum[] oldE)
		{
			InputConfigEnum[] newE = new InputConfigEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (InputConfigEnum)oldE[inxt];
			return newE;
		}

		private Agilent.SAPhysics.BBIQ.InputImpedanceEnum[] ConvertToSAPhysicsEnum(InputImpedanceEnum[] oldE)
		{
			Agilent.SAPhysics.BBIQ.InputImpedanceEnum[] newE = new Agilent.SAPhysics.BBIQ.InputImpedanceEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (Agilent.SAPhysics.BBIQ.InputImpedanceEnum)oldE[inxt];
			return newE;
		}

		private InputImpedanceEnum[] ConvertFromSAPhysicEnum(Agilent.SAPhysics.BBIQ.InputImpedanceEnum[] oldE)
		{
			InputImpedanceEnum[] newE = new InputImpedanceEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (InputImpedanceEnum)oldE[inxt];
			return newE;
		}

		private Agilent.SAPhysics.BBIQ.InputModeEnum[] ConvertToSAPhysicsEnum(InputModeEnum[] oldE)
		{
			Agilent.SAPhysics.BBIQ.InputModeEnum[] newE = new Agilent.SAPhysics.BBIQ.InputModeEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (Agilent.SAPhysics.BBIQ.InputModeEnum)oldE[inxt];
			return newE;
		}

		private InputModeEnum[] ConvertFromSAPhysicEnum(Agilent.SAPhysics.BBIQ.InputModeEnum[] oldE)
		{
			InputModeEnum[] newE = new InputModeEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (InputModeEnum)oldE[inxt];
			return newE;
		}
		
		/// <summary>
		/// The output type is also converted by value cast, so both enums must keep IQ=0, Polar=1,
		/// Log=2 and MagSquared=3 in step.
		/// </summary>
		private Agilent.Physics.OutputDataTypeEnum[] ConvertToSAPhysicsEnum(OutputDataTypeEnum[] oldE)
		{
			Agilent.Physics.OutputDataTypeEnum[] newE = new Agilent.Physics.OutputDataTypeEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (Agilent.Physics.OutputDataTypeEnum)oldE[inxt];
			return newE;
		}

		private OutputDataTypeEnum[] ConvertFromSAPhysicEnum(Agilent.Physics.OutputDataTypeEnum[] oldE)
		{
			OutputDataTypeEnum[] newE = new OutputDataTypeEnum[oldE.Length];
			for (int inxt = 0; inxt < oldE.Length; inxt++)
				newE[inxt] = (OutputDataTypeEnum)oldE[inxt];
			return newE;
		}

		private Agilent.SAPhysics.BBIQ.DataFormat ConvertToSAPhysicsEnum(PhysicsEnums.DataFormat oldE)
		{
			switch (oldE)
			{
				case PhysicsEnums.DataFormat.Double:
					return Agilent.SAPhysics.BBIQ.DataFormat.Double;
				case PhysicsEnums.DataFormat.Float:
					return Agilent.SAPhysics.BBIQ.DataFormat.Float;
				// ComplexVector and any unknown format are sent to Physics as Float. Reading the
				// value back therefore reports Float, not the value that was set.
				case PhysicsEnums.DataFormat.ComplexVector:
				default:
					return Agilent.SAPhysics.BBIQ.DataFormat.Float;
			}
		}

		private PhysicsEnums.DataFormat ConvertFromSAPhysicEnum(Agilent.SAPhysics.BBIQ.DataFormat oldE)
		{
			switch (oldE)
			{
				case Agilent.SAPhysics.BBIQ.DataFormat.Double:
					return PhysicsEnums.DataFormat.Double;
				case Agilent.SAPhysics.BBIQ.DataFormat.Float:
					return PhysicsEnums.DataFormat.Float;
				// Unknown request formats read back as Float, so the round trip never yields
				// ComplexVector.
				default:
					return PhysicsEnums.DataFormat.Float;
			}
		}

		public static BbiqGainRange GainRangeToSystemEnum(double gr)
		{
			// Exact floating comparison is used, so only 1, 2, 4 and 8 match. Any other value,
			// such as 3 or 1.5, falls back to Range1.
			if (gr == 1) return BbiqGainRange.Range1;
			if (gr == 2) return BbiqGainRange.Range2;
			if (gr == 4) return BbiqGainRange.Range4;
			if (gr == 8) return BbiqGainRange.Range8;
			// default
			return BbiqGainRange.Range1;
		}

		public static BbiqInputConfig ToSystemEnum(InputConfigEnum ic)
		{
			switch(ic)
			{
				case InputConfigEnum.Differential:
					return (BbiqInputConfig.Differential);
				case InputConfigEnum.SingleEnded:
				default:
					return (BbiqInputConfig.SingleEnded);
			}
		}

		public static BbiqInputImpedance ToSystemEnum(InputImpedanceEnum ii)
		{
			switch(ii)
			{
				case InputImpedanceEnum.OneMOhm:
					return (BbiqInputImpedance.OneMOhm);
				case InputImpedanceEnum.FiftyOhm:
				default:
					return (BbiqInputImpedance.FiftyOhm);
			}
		}	

		public static BbiqSignalInput ToSystemEnum(InputModeEnum[] im)
		{
			// The pair {Input1, Input2} is mapped to InputDisabled before element 0 is looked at.
			// The array must have at least two elements, otherwise indexing throws.
			if(im[0] == InputModeEnum.Input1 && im[1] == InputModeEnum.Input2)
				return (BbiqSignalInput.InputDisabled);

			switch(im[0])
			{
				case InputModeEnum.Inputs1And2:
					return (BbiqSignalInput.Input1And2);
				case InputModeEnum.Input1:
					return (BbiqSignalInput.Input1);
				case InputModeEnum.Input2:
					return (BbiqSignalInput.Input2);
				// An InputDisabled in element 0 maps to both inputs, not to a disabled input.
				case InputModeEnum.InputDisabled:
				default:
					return (BbiqSignalInput.Input1And2);
			}
		}

		public static double SystemEnumToGainRange(BbiqGainRange gr)
		{
			switch (gr)
			{
				case BbiqGainRange.Range1: return 1;
				case BbiqGainRange.Range2: return 2;
				case BbiqGainRange.Range4: return 4;
				case BbiqGainRange.Range8: return 8;
				// Unknown ranges read back as 1, matching the fallback of GainRangeToSystemEnum.
				default: return 1;
			}
		}

		public static InputConfigEnum ToMacEnum(BbiqInputConfig ic)
		{
			switch(ic)
			{
				case BbiqInputConfig.Differential:
					return (InputConfigEnum.Differential);
				case BbiqInputConfig.SingleEnded:
				default:
					return (InputConfigEnum.SingleEnded);
			}
		}

		public static InputImpedanceEnum ToMacEnum(BbiqInputImpedance ii)
		{
			switch(ii)
			{
				case BbiqInputImpedance.OneMOhm:
					return (InputImpedanceEnum.OneMOhm);
				case BbiqInputImpedance.FiftyOhm:
				default:
					return (InputImpedanceEnum.FiftyOhm);
			}
		}	
		public static InputModeEnum ToMacEnum(BbiqSignalInput im)
		{
            return ToMacEnum(im, Constants.Input1);
		}
        public static InputModeEnum ToMacEnum(BbiqSignalInput im, int rxChannel)
        {
            switch (im)
            {
                case BbiqSignalInput.Input1And2:
                    return (InputModeEnum.Inputs1And2);

                case BbiqSignalInput.Input1:
                    return (InputModeEnum.Input1);

                case BbiqSignalInput.Input2:
                    return (InputModeEnum.Input2);

                // A disabled system input is turned back into the single input named by rxChannel.
                // Any value other than Input2 gives Input1; debug builds assert on values outside
                // the two constants.
                case BbiqSignalInput.InputDisabled:
                    AssertUtil.DebugAssert("BBIQAcqHandler.ToMacEnum()", (rxChannel == Constants.Input1) || (rxChannel == Constants.Input2), "BBIQAcqHandler.ToMacEnum(BbiqSignalInput, int) Invalid rxChannel value");
                    if (rxChannel == Constants.Input2)
                        return (InputModeEnum.Input2);
                    return (InputModeEnum.Input1);

                default:
                    return (InputModeEnum.Inputs1And2);
            }
        }

		#endregion

		/// <summary>
		/// The defaults are fractions, not Hz: 0.5 for the cosine and Nyquist shapes, 1/3 (about
		/// 0.333) for Gaussian, 1.0 for Custom, and 0.8 for None or any unknown shape.
		/// </summary>
		public static double GetDefaultChFilterBwForFilterShape(Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum cfs)
		{
			switch (cfs)
			{
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.RaisedCosine:
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.RootCosine:
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.ShortNyquist:
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.RootShortNyquist:
					return 0.5;
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.Gaussian:
					return 1.0 / 3.0;
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.Custom:
					return 1.0;
				case Agilent.SA.MAC.PhysicsEnums.ChannelFilterShapeEnum.None:
				default:
					return 0.8;
			}
		}
		#endregion //Public

		#region Pubilc Methods

		/// <summary>
		/// Default constructor.
		/// </summary>
		public BBIQAcqHandler() : this("localhost")
		{
		}

        protected override void ConstructVariables()
        {
        }

		/// <summary>
		/// Construction and parameter definitions.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		public BBIQAcqHandler(string hostName)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BBIQAcqHandler(" +
				hostName + ")", "BBIQAcqHandler");

			// Add physics error pack to the Error and Warnings table
			var executingAsm = Assembly.GetExecutingAssembly();
			var th = new PhysicsErrorInfo(executingAsm.GetName().Version);
			var eawt = ErrorsAndWarningsTable.GetInstance();
			eawt.AddItemsToReferenceTable(th, Category.Physics);

			// Create the SAInputOutputProperties here.
			m_IoSettings = new SAInputOutputProperties(m_Variables, "BBIQAcq");

			// The physics interface is created before AddParameters, so the initial variable
			// values come from the request whenever baseband hardware exists.
			GetPhysicsInterface(hostName);

			AddParameters();

			// Relations are attached after the variables exist. Setters therefore do not run for
			// the initial values added by AddParameters.
			ConstructRelations();
		}//-------------------------------------------------------------------------

		/// <summary>
		/// Add all parameters to the variable collection.
		/// </summary>
		private void AddParameters()
		{
			// Each parameter starts from the request's current value when there is one, and from
			// the literal default otherwise. Either way, arrays hold one entry per input.
			m_Variables.Add(NameStrings.ADCDither, m_Inputs != null ? m_Inputs.ADCDither : false);
			m_Variables.Add(NameStrings.BlockSize, m_Inputs != null ? m_Inputs.BlockSize : new int[2] { 1024, 1024 });
			m_Variables.Add(NameStrings.BlocksPerCapture, m_Inputs != null ? m_Inputs.BlocksPerCapture : new int[2] { 1, 1 });
			m_Variables.Add(NameStrings.CenterFrequency, m_Inputs != null ? m_Inputs.CenterFrequency : new double[2] { 0.0, 0.0 });
			m_Variables.Add(NameStrings.ChannelFilterAlpha, m_Inputs != null ? m_Inputs.ChannelFilterAlpha : new double[2] { 0.2, 0.2 });
			m_Variables.Add(NameStrings.ChannelFilterBandwidth, m_Inputs != null ? m_Inputs.ChannelFilterBandwidth : new double[2] { 0.8, 0.8 });
			m_Variables.Add(NameStrings.ChannelFilterDelay, m_Inputs != null ? m_Inputs.ChannelFilterDelay : new double[2] { 0.0, 0.0 });
			m_Variables.Add(NameStrings.ChannelFilterShape, m_Inputs != null ? m_Inputs.ChannelFilterShape : new ChannelFilterShapeEnum[2] { ChannelFilterShapeEnum.None, ChannelFilterShapeEnum.None });
			m_Variables.Add(NameStrings.ChannelFilterTapCount, m_Inputs != null ? m_Inputs.ChannelFilterTapCount : new int[2] { 1, 1 });
			m_Variables.Add(NameStrings.ChannelFilterTapsRxChA, m_Inputs != null ? m_Inputs.ChannelFilterTapsReceiverChA : new double[1] { 1.0 });
			m_Variables.Add(NameStrings.ChannelFilterTapsRxChB, m_Inputs != null ? m_Inputs.ChannelFilterTapsReceiverChB : new double[1] { 1.0 });
			m_Variables.Add("ChannelFilterMode", m_Inputs != null ? m_Inputs.ChannelFilterMode : new ChannelFilterTapMode[2]);
			m_Variables.Add(NameStrings.DataFormat, (PhysicsEnums.DataFormat)(m_Inputs != null ? ConvertFromSAPhysicEnum(m_Inputs.DataFormat) : PhysicsEnums.DataFormat.Float));
			m_Variables.Add(NameStrings.DataSourceLocation, m_Inputs != null ? m_Inputs.DataSourceLocation : string.Empty );		// initial value: string.Empty
			m_Variables.Add(NameStrings.DataSourceLocationType, m_Inputs != null ? m_Inputs.DataSourceLocationType : Agilent.Physics.DataSource.LocationType.None);		// initial value: Agilent.Physics.DataSource.LocationType.None
			m_Variables.Add(NameStrings.DataSourceSimulationType, m_Inputs != null ? m_Inputs.DataSourceSimulationType : Agilent.Physics.DataSource.SimulationType.Mixed);		// initial value: Agilent.Physics.DataSource.SimulationType.Mixed
			m_Variables.Add(NameStrings.GainRange, m_Inputs != null ? m_Inputs.GainRange : new double[2] { 1.0, 1.0 });
			m_Variables.Add(NameStrings.AccumulationMode, new Agilent.Physics.AccumulationModeEnum[2]);
			m_Variables.Add(NameStrings.AccumulationCount, 0);
			m_Variables.Add(NameStrings.AccumulationPeriod, 0);  // Just a Setting.
			m_Variables.Add(NameStrings.InputConfig, m_Inputs != null ? ConvertFromSAPhysicEnum(m_Inputs.InputConfig) : new InputConfigEnum[2] { InputConfigEnum.SingleEnded, InputConfigEnum.SingleEnded });
			m_Variables.Add(NameStrings.InputImpedance, m_Inputs != null ? ConvertFromSAPhysicEnum(m_Inputs.InputImpedance) : new InputImpedanceEnum[2] { InputImpedanceEnum.FiftyOhm, InputImpedanceEnum.FiftyOhm });
			// The default input mode is {Inputs1And2, InputDisabled}: receiver A acquires both
			// inputs and receiver B is off.
			m_Variables.Add(NameStrings.InputMode, m_Inputs != null ? ConvertFromSAPhysicEnum(m_Inputs.InputMode) : new InputModeEnum[2] { InputModeEnum.Inputs1And2, InputModeEnum.InputDisabled });
			m_Variables.Add(NameStrings.InputSkew, new double[2] { 0.0, 0.0 });
			m_Variables.Add(NameStrings.IQExternalAtten, m_Inputs != null ? m_Inputs.ExternalAtten : new double[2] { 0.0, 0.0 });
			m_Variables.Add(NameStrings.QExternalAttenCoupled, false);
			m_Variables.Add(NameStrings.OutputDataType, m_Inputs != null ? m_Inputs.OutputDataType : new Agilent.Physics.OutputDataTypeEnum[2]);
			m_Variables.Add(NameStrings.PhaseShift, m_Inputs != null ? m_Inputs.PhaseShift : new double[2] { 0.0, 0.0 });
			m_Variables.Add(NameStrings.RecycleData, m_Inputs != null ? m_Inputs.RecycleData : Agilent.Physics.OffLowMedHigh.High);
			m_Variables.Add(NameStrings.SampleRate, m_Inputs != null ? m_Inputs.SampleRate : new double[2] { 50e6, 50e6 });
			m_Variables.Add(NameStrings.TriggerDelay, m_Inputs != null ? m_Inputs.TriggerDelay : 0.0);
			m_Variables.Add(NameStrings.TriggerDelayState, true);
			m_Variables.Add(NameStrings.TriggerHoldoff, m_Inputs != null ? m_Inputs.TriggerHoldoff : 0.0);
			m_Variables.Add(NameStrings.TriggerLevel, m_Inputs != null ? m_Inputs.TriggerLevel : 0.5);
			m_Variables.Add(NameStrings.TriggerLevelStable, m_Inputs != null ? m_Inputs.TriggerLevelStable : 0.0);
			m_Variables.Add(NameStrings.TriggerPeriod, m_Inputs != null ? m_Inputs.TriggerPeriod : 0);
			m_Variables.Add(NameStrings.TriggerPeriodTimeShiftIncrement, m_Inputs != null ? m_Inputs.TriggerPeriodTimeShiftIncrement : 0.0);
			m_Variables.Add(NameStrings.TriggerSlope, m_Inputs != null ? m_Inputs.TriggerSlope : Agilent.Physics.TriggerSlope.Positive);
			m_Variables.Add(NameStrings.TriggerSource, m_Inputs != null ? m_Inputs.TriggerSource : Agilent.Physics.TriggerSource.Immediate);
            m_Variables.Add(NameStrings.AutoTriggerTime, m_Inputs != null ? m_Inputs.TriggerTimeout : 0.0);
            m_Variables.Add(NameStrings.AutoTrigger, false);
            // This variable gets no setter, so values written to it never reach the request.
            m_Variables.Add(NameStrings.TriggerTimeout, 0.0);
            m_Variables.Add(NameStrings.FastCaptureActivated, false);
            m_Variables.Add(NameStrings.FastCaptureLength, 0L);
            m_Variables.Add(NameStrings.FastCaptureDataFormat, Agilent.Physics.CaptureBitPackingEnum.Pack32BitLittleEndian);
			m_Variables.Add(NameStrings.ResourceLock, System.Guid.Empty);
			m_Variables.Add(NameStrings.PipelinedAcqEnabled, m_AcqBuffer != null ? m_AcqBuffer.PipelinedAcqEnabled : false);
            m_Variables.Add(NameStrings.ActualAcquisitionPoints, null);

            // Order of Outputs is important. BBAnal depends on the order. DO NOT CHANGE THE ORDER
			m_Variables.Add(NameStrings.ReceiverDataChAFloat, null);
			m_Variables.Add(NameStrings.ReceiverDataChBFloat, null);
			m_Variables.Add(NameStrings.ExReceiverDataChAFloat, null);
			m_Variables.Add(NameStrings.ExReceiverDataChBFloat, null);
			m_Variables.Add(NameStrings.ActualSampleRate, null);
			m_Variables.Add(NameStrings.TriggerInterpolatorTime, null);

			// Placeholder index for Errors and Warnings hash table
			m_Variables.Add("ErrorsAndWarnings", new Hashtable());

			// Placeholder index for StatusBits hash table
			m_Variables.Add("StatusBits", new Hashtable());
		}

		/// <summary>
		/// Construct all parameter relations between an embeded Physics object and its partners
		/// </summary>
		private void ConstructRelations()
		{
			// attach the 'set' delegate for each engine parameter
			m_Variables[NameStrings.ADCDither].Getter += GetADCDither;
			m_Variables[NameStrings.ADCDither].Setter += SetADCDither;
			m_Variables[NameStrings.BlockSize].Setter += SetBlockSize;
			m_Variables[NameStrings.BlocksPerCapture].Setter += SetBlocksPerCapture;
			m_Variables[NameStrings.CenterFrequency].Setter += SetCenterFrequency;
			m_Variables[NameStrings.ChannelFilterAlpha].Setter += SetChannelFilterAlpha;
			m_Variables[NameStrings.ChannelFilterBandwidth].Setter += SetChannelFilterBandwidth;
			m_Variables[NameStrings.ChannelFilterDelay].Setter += SetChannelFilterDelay;
			m_Variables[NameStrings.ChannelFilterShape].Setter += SetChannelFilterShape;
			m_Variables[NameStrings.ChannelFilterTapCount].Setter += SetChannelFilterTapCount;
			m_Variables[NameStrings.ChannelFilterTapsRxChA].Setter += SetChannelFilterTapsRxChA;
			m_Variables[NameStrings.ChannelFilterTapsRxChB].Setter += SetChannelFilterTapsRxChB;
			m_Variables["ChannelFilterMode"].Setter += SetChannelFilterMode;
			m_Variables[NameStrings.DataFormat].Setter += SetDataFormat;
			m_Variables[NameStrings.DataSourceLocation].Setter += SetDataSourceLocation;
			m_Variables[NameStrings.DataSourceLocationType].Setter += SetDataSourceLocationType;
			m_Variables[NameStrings.DataSourceSimulationType].Setter += SetDataSourceSimulationType;
			m_Variables[NameStrings.GainRange].Setter += SetGainRange;
			m_Variables[NameStrings.AccumulationCount].Setter += SetAccumulationCount;
			m_Variables[NameStrings.InputConfig].Setter += SetInputConfig;
			m_Variables[NameStrings.InputImpedance].Setter += SetInputImpedance;
			m_Variables[NameStrings.InputMode].Setter += SetInputMode;
			m_Variables[NameStrings.InputSkew].Setter += SetInputSkew;
			m_Variables[NameStrings.IQExternalAtten].Setter += SetIQExternalAtten;
			m_Variables[NameStrings.QExternalAttenCoupled].Setter += SetQExternalAttenCoupled;
			m_Variables[NameStrings.OutputDataType].Setter += SetOutputDataType;
			m_Variables[NameStrings.PhaseShift].Setter += SetPhaseShift;
			m_Variables[NameStrings.RecycleData].Setter += SetRecycleData;
			m_Variables[NameStrings.SampleRate].Setter += SetSampleRate;
			m_Variables[NameStrings.TriggerDelay].Setter += SetTriggerDelay;
			m_Variables[NameStrings.TriggerDelayState].Setter += SetTriggerDelayState;
			m_Variables[NameStrings.TriggerHoldoff].Setter += SetTriggerHoldoff;
			m_Variables[NameStrings.TriggerLevel].Setter += SetTriggerLevel;
			m_Variables[NameStrings.TriggerPeriod].Setter += SetTriggerPeriod;
			m_Variables[NameStrings.TriggerPeriodTimeShiftIncrement].Setter += SetTriggerPeriodTimeShiftIncrement;
			m_Variables[NameStrings.TriggerSlope].Setter += SetTriggerSlope;
			m_Variables[NameStrings.TriggerSource].Setter += SetTriggerSource;
			m_Variables[NameStrings.AutoTriggerTime].Setter += SetTriggerTimeout;
			m_Variables[NameStrings.AutoTrigger].Setter += SetAutoTrigger;
			m_Variables[NameStrings.FastCaptureActivated].Setter += SetFastCaptureActivated;
			m_Variables[NameStrings.ResourceLock].Setter += SetResourceLock;
			m_Variables[NameStrings.PipelinedAcqEnabled].Setter += SetPipelinedAcqEnabled;
		}

		/// <summary>
		/// Get a reference to an instance of the physics server that will be used
		/// by this MAC Engine instance
		/// </summary>
		private void GetPhysicsInterface(string hostName)
		{
			// Without baseband hardware, no requests or buffer are created. Every setter then just
			// echoes its value, and Execute and PreviewSettings would fail on the null members.
			if (!ActiveInput.HasBasebandHw)
                return;

			PhysicsRequestFactory factory;

			IPhysicsServer physicsProtocol = InstrumentServiceProvider.GetService<IPhysicsServer>();
			if (physicsProtocol == null)
			{
				// Get a reference to the Physics.Server
				factory = new PhysicsRequestFactory(hostName);
			}
			else
			{
				factory = new PhysicsRequestFactory(physicsProtocol);
			}

			// Create the Physics object/request for MAC to use
			m_Inputs = (Agilent.SAPhysics.BBIQ.BBIQRequest)factory.ConstructRequest("BBIQ");
			m_CapturePlaybackReq = (Agilent.SAPhysics.CapturePlayback.CapturePlaybackRequest)factory.ConstructRequest("CapturePlayback");
			// A missing capture/playback request aborts construction, even though the BBIQ request
			// has already been created.
			if (m_CapturePlaybackReq == null)
				throw new System.NullReferenceException("BBIAcqHandler: Unable to create CapturePlayback request");

			// Make the DataFormat default to Float
			m_Inputs.DataFormat = Agilent.SAPhysics.BBIQ.DataFormat.Float;

			// Construct the AcqBuffer
			m_AcqBuffer = new BbIQAcqBuffer(m_Inputs);

			// Add the MAC engine's OnEngineCompleted method as an observer of physics
			// continously processed events
			m_AcqBuffer.AddParentArrayManagerObserver(m_arrManObserver);

			// Establish an instance of the object that will be used to relay the physics ArrayManager data
			// to another ArrayManager
			m_CompleteEventHandler = new AcqBufferBase.AcqBufferCompleteEventHandler(OnAcqCompleted);
			m_AcqBuffer.Complete += m_CompleteEventHandler;

			// The physics events are wrapped in shims, and the same wrapped delegates are kept so
			// Dispose can unsubscribe them.
			m_AbortCompleteEventHandler = Agilent.Physics.PhysicsResultShim.Create(new AbortCompleteEventHandler(OnAbortCompleted));
			m_TriggeredEventHandler = Agilent.Physics.PhysicsResultShim.Create(OnTriggered);

			m_Inputs.AbortComplete += m_AbortCompleteEventHandler;
			m_Inputs.Triggered += m_TriggeredEventHandler;
			m_Inputs.LowFreqAnalyzerScaling = false;

			m_CapturePlaybackEventHandler = Agilent.SAPhysics.CapturePlayback.EventShim.Create(OnCapturePlaybackCompleted);
			m_CapturePlaybackReq.Complete += m_CapturePlaybackEventHandler;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// This function Initializes the buffer to the required Physics.Data type.
		/// </summary>
		/// <param name="handler">the IMac interface of the calling engine.</param>
		public override void Initialize(IMac handler)
		{

		}

		/// <summary>
		/// Releases the physics requests, the acquisition buffer and the native result arrays.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose does nothing, so the handlers and requests are released only once.
			if (m_disposed)
				return;

			if (disposing)
			{
				if (m_AcqBuffer != null)
				{
					// Handlers are detached before each object is disposed, so no completion can
					// reach this engine while it is being torn down.
					m_AcqBuffer.Complete -= m_CompleteEventHandler;
					m_AcqBuffer.Dispose();
				}

				if (m_Inputs != null)
				{
					m_Inputs.AbortComplete -= m_AbortCompleteEventHandler;
					m_Inputs.Triggered -= m_TriggeredEventHandler;
					m_Inputs.Dispose();
				}

				if (m_CapturePlaybackReq != null)
				{
					m_CapturePlaybackReq.Complete -= m_CapturePlaybackEventHandler;
					m_CapturePlaybackReq.Dispose();
				}

				if (m_physicsWait != null)
					m_physicsWait.Close();

				if (_receiverDataChAFloatEx2 != null)
					_receiverDataChAFloatEx2.Dispose();
				if (_receiverDataChBFloatEx2 != null)
					_receiverDataChBFloatEx2.Dispose();
			}

			// References are dropped even when finalizing, so later calls see null members instead
			// of disposed objects.
			m_AcqBuffer = null;
			m_Inputs = null;
			m_CapturePlaybackReq = null;
			m_physicsWait = null;
			_receiverDataChAFloatEx2 = null;
			_receiverDataChBFloatEx2 = null;

			base.Dispose(disposing);
			// The disposed flag is set only after base disposal, so AbortTask still runs during
			// the base Dispose.
			m_disposed = true;
		}

		/// <summary>
		/// Enables or disables the engine. Disabling aborts the acquisition and releases the result data.
		/// </summary>
		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				base.Enabled = value;
				if (!base.Enabled)
				{
					// Disabling aborts the acquisition and drops all results. The native copies
					// are disposed, because nothing else frees their memory.
					Abort();
					ReceiverDataChAFloat = null;
					ReceiverDataChBFloat = null;
					ExReceiverDataChAFloat = null;
					ExReceiverDataChBFloat = null;
					if (_receiverDataChAFloatEx2 != null)
						_receiverDataChAFloatEx2.Dispose();
					if (_receiverDataChBFloatEx2 != null)
						_receiverDataChBFloatEx2.Dispose();
					_receiverDataChAFloatEx2 = null;
					_receiverDataChBFloatEx2 = null;
				}

				// The buffer follows the engine's enabled state after any abort, so it never stays
				// enabled while the engine is not.
				if (m_AcqBuffer != null)
					m_AcqBuffer.Enabled = base.Enabled;
			}
		}

		/// <summary>
		/// This method prepares the engine to execute.  It is called by
		/// <see cref="IMac.Execute"/> before the thread in Execute is started.
		/// </summary>
		public override void Setup()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "BBIQAcqHandler");

			// System values are copied on every Setup when the mode is None. The
			// CopyFromSystemOnSetup setter stores SystemToEngine as None, so both behave the same.
			if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.None)
				m_IoSettings.CopySystemParameterValues();

			// I/O settings are only re-sent when something marked them dirty, which avoids a write
			// to the hardware on every Setup.
			if (m_IoSettings.Dirty)
				ApplySAInputOutputSettings();

			if (m_AcqBuffer != null)
				m_AcqBuffer.Setup();

			// The abort flag is cleared here and again in Execute, so results after a new start
			// are not dropped.
			m_Aborted = false;

			return;
		}

		/// <summary>
		/// This method will call physics preview to set the trace array size according
		/// to the current instrument settings.
		/// </summary>
		public void PreviewSettings()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "PreviewSettings", "BBIQAcqHandler");

			AssertUtil.DebugAssert("BBIQAcqHandler.PreviewSettings()", m_Inputs != null, "m_Inputs is null");

			if (m_CopyFromSystemOnSetup == CopyFromSystemOnSetupType.None)
				m_IoSettings.CopySystemParameterValues();

			// Unlike Setup, the I/O settings are always applied here, so the preview uses the
			// current references and trigger outputs.
			ApplySAInputOutputSettings();

			Agilent.SAPhysics.BBIQ.CompleteEventArgs args = m_Inputs.PreviewSettings();

			// The settings are read back only after the preview, because Physics may leave them
			// unfilled until a preview has run.
			VerifySAInputOutputSettings();	// Moved here after Preview since Physics may not fill the struct unless Preview is called.

			// Actual Sample rates. Use to determine at what rate the trace array is filled.
			ActualSampleRate = args.SampleRate;

			// Error checking.
			ErrorsAndWarnings.Clear();
			// The error table is cleared before errors are reported, so it holds only this
			// preview's messages.
			if (args.ResultInformation.Length != 0)
			{
				Diagnostics.ReportPhysicsErrors(args.ResultInformation, "BBIQAcqHandler.PreviewSettings", ErrorsAndWarnings);
			}

			// In Physics Pipelined already avoids timeouts. So, Client-side buffering is not necessary.
			if (m_AcqBuffer.PipelinedAcqEnabled && (m_Inputs.InputMode[Constants.Input2] != Agilent.SAPhysics.BBIQ.InputModeEnum.InputDisabled) && (m_Inputs.BlockSize[Constants.Input2] * m_Inputs.BlocksPerCapture[Constants.Input2] > 0))
			{
				// Not only the ClientSideBuffering but also the physics does not allow setting block size and block per capture
				// for both the inputs.  So Setting this as false.
				AssertUtil.DebugAssert("BBIQAcqHandler.PreviewSettings()", false, "Client-side buffering and Pipelined acquisition do not support BBIQ receiver ChB yet at this moment.");
				m_AcqBuffer.PipelinedAcqEnabled = false;
			}
		}

		/// <summary>
		/// <see cref="MacEngineBase.AbortTask"/>
		/// </summary>
		protected override void AbortTask()
		{
			// An abort after disposal is ignored, because the buffer and requests are gone.
			if (m_disposed)
				return;
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Abort", "BBIQAcqHandler");
            ScpiDiagLogger.Mark(this, "Execute", "Aborting");
			base.AbortTask();
            if (m_AcqBuffer != null)
                m_AcqBuffer.Abort();
			// The aborted event fires after the buffer abort has been requested. It does not wait
			// for OnAbortCompleted.
			SafeInvokeAbortedEvent(this, EventArgs.Empty);
		}
		//-------------------------------------------------------------------------

		/// <summary>
		/// This method is called when we are to start acquiring data. It
		/// process Physics until the acquisition is done and detects triggers.
		/// Notification, when the acquisition is complete, is indicated by
		/// firing the CompletedEvent.
		/// </summary>
		public override void Execute()
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "BBIQAcqHandler");
			ScpiDiagLogger.SegmentStart(this, "Execute");

			m_Aborted = false;

            // Status bits are cleared per acquisition, so over-range flags from an earlier run do
            // not carry over.
            StatusBits.Clear();

            // The fast-capture parameters overwrite the request's block size, block count and bit
            // packing. The BlockSize and BlocksPerCapture variables are not updated, so a normal
            // acquisition gets them back.
            if (FastCaptureActivated)
                SetFastCaptureParameters();
            else
            {
                m_Inputs.BlockSize = BlockSize;
                m_Inputs.BlocksPerCapture = BlocksPerCapture;
            }
            
            if (m_Debug.TraceVerbose)
			{
				DebugPrintParams();
			}

			// Process returns before the data arrives; results come back through OnAcqCompleted.
			m_AcqBuffer.Process();
		}//-------------------------------------------------------------------------

		/// <summary>
		/// Supports fast capture by requesting R2V capture and playback of stored baseband data.
		/// </summary>
		public bool RequestFastCaptureData(Hashtable captureRequest, ArraySegmentEx<float> fastCaptureBuffer)
		{
			// This blocks the calling thread until the capture/playback request completes. There
			// is no timeout.
			bool result = false;

			// GetResolvedResourceHandle may raise an error if the resource is unavailable.
			m_CapturePlaybackReq.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);

			// The request table must hold boxed long values under both keys; an int there makes
			// these unboxing casts throw InvalidCastException.
			long blockSize = (long)captureRequest[FastCaptureRequests.BlockSize];
			long blocksPerCapture = (long)captureRequest[FastCaptureRequests.Length];
            long captureStart = 0; 
			// The buffer is tagged with the ID of the last fast-capture Execute. Calling this
			// before any such Execute uses Guid.Empty.
			Guid captureID = m_FastCapureID;

			// Set the DataMarshalling object with the array where to put the capture data.
			ClientSideBuffer captureBuffer = new ClientSideBuffer(fastCaptureBuffer,
				blockSize, blocksPerCapture, captureStart, BlockPackingType.Block, BlocksPerCaptureInputChannel.TwoOutputsSumOfTwo, captureID);
			m_CapturePlaybackReq.DataFormat = Agilent.SAPhysics.CapturePlayback.DataFormatEnum.Float;
			// Buffers from an earlier call are cleared so the playback writes only into the
			// caller's segment.
			m_CapturePlaybackReq.DataMarshallingObject.ClearBuffers();
			m_CapturePlaybackReq.DataMarshallingObject.AddBuffer(captureBuffer);

			// Do the capture/playback operation.
			m_lastPlayback = null;
			// Reset comes before Process so a signal left over from an earlier completion cannot
			// release the wait below early.
			m_physicsWait.Reset();
			m_CapturePlaybackReq.Process();
			// The wait ends only when OnCapturePlaybackCompleted sets the event. Storage
			// operations never set it.
			m_physicsWait.WaitOne();

			// Handle error conditions
			if ((m_lastPlayback != null) && (m_lastPlayback.SuccessfulOperation))
            {
                result = true;
            }

            return result;
        }
        #endregion

		#region Physics Events

		/// <summary>
		/// Called when any Physics operation has been aborted.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="args1">Empty.</param>
		public void OnAbortCompleted(object sender, object args1)
		{
            ScpiDiagLogger.SegmentStop(this, "Execute", "Aborted");
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAbortCompleted", "BBIQAcqHandler");

            // test to see if the physics system is stopped. If it is not then log an error.
			var val = (PhysicsResultEventArgs)args1;
			// This reads the first result entry, so an empty ResultInformation array would throw
			// here. Any number other than 100 is only traced, and the abort is not retried.
			if (val.ResultInformation[0].Number != 100)
			{
				Trace.WriteLine("Physics had a trouble in aborting");
			}
		}//-------------------------------------------------------------------------

		/// <summary>
		/// Called when the continously processed Physics data is available. Copy
		/// the Physics.ArrayManager data to this this MAC engine's ArrayManagers.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="output">The acquisition results.</param>
        private void OnAcqCompleted(object sender, AcqBufferBase.AcqBufferEventArgs output)
        {
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnAcqCompleted", "BBIQAcqHandler");
			// Results that arrive after an abort are dropped. The completed event is not raised,
			// so listeners only ever see the abort.
			if (m_Aborted)
				return; // Ignore the results since they will be thrown away.

            // The cast with "as" gives null for any other argument type, and the next uses of
            // bbiqArgs would then throw. Only BbIQAcqBuffer arguments are expected here.
            BbIQAcqBuffer.BbIQAcqBufferEventArgs bbiqArgs = output as BbIQAcqBuffer.BbIQAcqBufferEventArgs;
			// clear out the last error report
			ErrorsAndWarnings.Clear();

            // Done to have backwards compatibility in the measurements.
            ActualSampleRate = bbiqArgs.Attributes.SampleRate;
            ActualAcquisitionPoints = bbiqArgs.Attributes.AcquisitionPoints;
            TriggerInterpolatorTime = bbiqArgs.Attributes.TriggerInterpolatorTime;
            // Going through the DataFormat property runs SetDataFormat, which also writes the
            // format back into the request.
            DataFormat = ConvertFromSAPhysicEnum(bbiqArgs.DataFormat);

            // Receiver A output is read from the engine's InputMode variable, not from the
            // request. The two can differ when the request clamps or rewrites the mode.
            if (InputMode[Constants.ReceiverA] != InputModeEnum.InputDisabled)
            {
                if (DataFormat == PhysicsEnums.DataFormat.Float && bbiqArgs.DataFloat != null && bbiqArgs.Attributes.AcquisitionPoints[Constants.ReceiverA] > 0)
                {
					// In deep-capture mode no data is published here. The samples are fetched
					// later through RequestFastCaptureData.
					if (!m_Inputs.DeepCapture)
					{
						// Done to have backwards compatibility in the measurements.
                    
						ExReceiverDataChAFloat = bbiqArgs.DataFloat;

						// OLD SA OMITS DC Offset correction and quadrature correction when unified external atten is disabled
						// Although external ATTEN relative to receiver A: only need apply to Q
						// but OLD SA APPLIES the first 2K data in previous physics calls
						float gain = 1.0F;
						// Adjust external atten only if unify is disabled
						gain = (float)Math.Pow(10, (m_Inputs.ExternalAtten[Constants.Input2] - m_Inputs.ExternalAtten[Constants.Input1]) / 20.0);
                    
						 // OLD SA OMITS ALL ATTEN adjustment  when unified atten is disabled but SAME Ext Atten
						if ((!QExternalAttenCoupled)  && (m_Inputs.InputMode[0] == Agilent.SAPhysics.BBIQ.InputModeEnum.Input1And2))
						{
							// Due to gain imbalance between (i,q) data, we need to correct on the fly for external
							// atten relative to Receiver A
							// Imagineray signal starts with odd index 1, 3, 5,
							for (int n = 0; n < ExReceiverDataChAFloat.Length; n++)
							{
								// Account for the I/Q gain differential due to ext ATTEN and
								// the left over data of analog lpf
								if ((n & 0x1) == 0x1)  // odd indices 1 3
								{
									// The scaling happens in place on the segment Physics handed
									// over. ReceiverDataChAFloat and the native copy therefore
									// both see the corrected values.
									ExReceiverDataChAFloat[n] *= gain;
								}
							}
						}
                        // The float result is the segment's whole inner array. It can be longer
                        // than the segment, so readers should use ExReceiverDataChAFloat for
                        // offset and length.
                        ReceiverDataChAFloat = ExReceiverDataChAFloat.InnerArray();
						// The native array is refreshed only if a caller has already asked for it;
						// otherwise it is built lazily on the next read. It is reallocated when
						// the segment length has changed since it was allocated.
						if (_receiverDataChAFloatEx2 != null)
						{
							if (_receiverDataChAFloatEx2.Length != ExReceiverDataChAFloat.Length)
							{
								_receiverDataChAFloatEx2.Dispose();
								_receiverDataChAFloatEx2 = new SingleArray(ExReceiverDataChAFloat.Length);
							}
							NativeArray.CopyFrom(_receiverDataChAFloatEx2, ExReceiverDataChAFloat.InnerArray(),
                                ExReceiverDataChAFloat.InnerLowerBound, 0, ExReceiverDataChAFloat.Length, true);
						}
					}
				}
                else
                {
                    // Debug warning!!
                    AssertUtil.DebugAssert("BBIQAcqHandler.OnAcqCompleted: ChA", false, "DataFormat(" + DataFormat.ToString() + ") is not supported.");
                }
			}

            // Receiver B needs an enabled mode and a non-zero block size and block count. Without
            // all three, nothing is published for B.
            if (InputMode[Constants.ReceiverB] != InputModeEnum.InputDisabled &&
                BlockSize[Constants.ReceiverB] > 0 && BlocksPerCapture[Constants.ReceiverB] > 0)
            {
                if (DataFormat == PhysicsEnums.DataFormat.Float && bbiqArgs.Attributes.AcquisitionPoints[Constants.ReceiverB] > 0)
                {
					// Based on Pipelined Changes(Physics) ChannelB calculations are bypassed until we hookup the physics to receive 
					//pipelined for InputModeEnum.Input2.
					// Assigning the ParrayManager for using compatibility.
                    AssertUtil.DebugAssert("BBIQAcqHandler.OnAcqCompleted()", false, "Client-side buffering does not support receiver B output yet.");
					var a2 = new ArrayManager<float>(new float[4]);
					a2.AllocSegment(ExReceiverDataChBFloat, 4);
					ReceiverDataChBFloat = ExReceiverDataChBFloat.InnerArray();
                }
                else
                {
                    // Debug warning!!
                    AssertUtil.DebugAssert("BBIQAcqHandler.OnAcqCompleted: ChB", false, "DataFormat(" + DataFormat.ToString() + ") is not supported.");
                }
			}

            ScpiDiagLogger.SegmentStop(this, "Execute");

            if (!m_Aborted)
            {
				// Over-range status is updated before the completed event fires, so listeners that
				// react to completion see the current status bits.
				CheckOverRangeConditions(bbiqArgs.Attributes);
				// Signal the parent object if the thread has been completed and is not aborted
                // Check for any physics warnings or errors.
                if (bbiqArgs.Attributes.ResultInformation.Length == 0)
                {
                    // Completion is signalled whether or not Physics reported errors. Errors are
                    // only added to ErrorsAndWarnings first, so the listener has to inspect that
                    // table.
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }

                // ErrorsAndWarnings was cleared at the start of this handler, so this table holds
                // only this acquisition's messages.
                Diagnostics.ReportPhysicsErrors(bbiqArgs.Attributes.ResultInformation, "BBIQAcqHandler.OnAqcCompleted", ErrorsAndWarnings);
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }
        }

		/// <summary>
		/// Both receivers' flags are read by index, so the over-range and overload arrays must have
		/// at least two elements.
		/// </summary>
		private void CheckOverRangeConditions(Agilent.SAPhysics.BBIQ.CompleteEventArgs args)
		{
			if(args.ADCOverRange[Constants.ReceiverA] || args.ADCOverRange[Constants.ReceiverB])
			{
				string str;
                // When both receivers are over range, the detail text is empty and the message
                // below falls back to "OverLoad I/Q ADC" with no receiver name.
                if(args.ADCOverRange[Constants.ReceiverA] && args.ADCOverRange[Constants.ReceiverB])
                    str = "";
                else if (args.ADCOverRange[Constants.ReceiverA])
                    str = "Receiver A";
                else
                    str = "Receiver B";

				// Hashtable.Add throws on a duplicate key, so an existing entry is overwritten
				// instead. StatusBits is cleared in Execute, so entries normally come only from
				// this acquisition.
				if(!StatusBits.Contains(Types.StatusQuestionableIntegrity.ADCOverRangeIQ))
				{
					StatusBits.Add(Types.StatusQuestionableIntegrity.ADCOverRangeIQ, str);
				}
				else
				{
					StatusBits[Types.StatusQuestionableIntegrity.ADCOverRangeIQ] = str;
				}
				// 'new' parameter added for now since acq, iq, and edf are still in use
                if (!ErrorsAndWarnings.ContainsKey(ErrorMessages.ErrorADCOverRange))
                {
                    // This entry is written only when missing, so an ADC over-range message
                    // already in the table is kept as it is.
                    ErrorsAndWarnings[ErrorMessages.ErrorADCOverRange] = ((str.Length > 0) ? "OverLoad I/Q ADC;" + str : "OverLoad I/Q ADC");
                }
			}

			if(args.InputOverload[Constants.ReceiverA] || args.InputOverload[Constants.ReceiverB])
			{
				string th;
                if(args.InputOverload[Constants.ReceiverA] && args.InputOverload[Constants.ReceiverB])
                    th = "";
                else if (args.InputOverload[Constants.ReceiverA])
                    th = "I Input";
                else
                    th = "Q Input";

				if(!StatusBits.Contains(Types.StatusQuestionableIntegrity.OverVoltageIQ))
					StatusBits.Add(Types.StatusQuestionableIntegrity.OverVoltageIQ, th);
				else
					StatusBits[Types.StatusQuestionableIntegrity.OverVoltageIQ] = th;
			}
		}

		[Conditional("DEBUG_VIEWER")]
		private void DebugAddTraceToTable(int outputIndex, double[] data)
		{
		}
		[Conditional("DEBUG_VIEWER")]
		private void DebugAddTraceToTable(int outputIndex, float[] data)
		{
		}

		[Conditional("DEBUG_VIEWER")]
		private void DebugAddTraceToTable(int outputIndex, System.Array data)
		{
			if (outputIndex < 0 || outputIndex >= OutputDataType.Length)
				return;

			switch (OutputDataType[outputIndex])
			{
				case OutputDataTypeEnum.IQ:
					break;
				case OutputDataTypeEnum.Polar:
					break;
				case OutputDataTypeEnum.Log:
					break;
				case OutputDataTypeEnum.MagSquared:
					break;
			}
		}
		/// <summary>
		/// The trigger event is passed on with this engine as the sender, not the physics request.
		/// </summary>
		private void OnTriggered(object sender, EventArgs msvc)
		{
			// Send out an event to the listeners
			SafeInvokeTriggeredEvent(this, EventArgs.Empty);
		}

		// For capture and playback
		void OnCapturePlaybackCompleted(object sender, object output)
		{
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnCapturePlaybackCompleted", "BBIQAcqHandler");

			// Storage completions are ignored and do not release the wait in
			// RequestFastCaptureData.
			if (m_CapturePlaybackReq.Operation == Agilent.SAPhysics.CapturePlayback.OperationEnum.Storage)
			{
				// Do nothing for Storage.
				return;
			}

			// For Capture and Playback operations set the class member variable with the results
			m_lastPlayback = (CompleteEventArgs)output;
			// The result is stored before Set, so the waiting thread always reads this
			// completion's arguments.
			m_physicsWait.Set();
		}//-------------------------------------------------------------------------

        private void SetFastCaptureParameters()
        {
            // Each Execute with fast capture on gets a new capture ID. RequestFastCaptureData
            // reuses the same ID, so playback only reads the capture made by the most recent
            // Execute.
            m_FastCapureID = Guid.NewGuid();
            m_Inputs.CaptureID = m_FastCapureID;

            m_Inputs.BlocksPerCapture = new int[] { 1, 1 };
            // All fast-capture samples go to Input1 as one block; Input2 gets a block size of 0,
            // so only receiver A captures. The stored length is already clamped to int.MaxValue,
            // so this conversion cannot overflow.
            m_Inputs.BlockSize = new int[] { Convert.ToInt32(FastCaptureLength), 0 };

            m_Inputs.CaptureBitPacking = new[] { MacEnumConverter.ToPhysicsEnum(FastCaptureDataFormat),
				Agilent.Physics.CaptureBitPackingEnum.Pack32BitLittleEndian };

            // Fast capture forces pipelined acquisition off on the buffer. The PipelinedAcqEnabled
            // variable itself is not changed.
            m_AcqBuffer.PipelinedAcqEnabled = false;
        }

		private void DebugPrintParams()
		{
			// Both inputs' block counts are read, so BlocksPerCapture on the request must have two
			// entries.
			if ((m_Inputs.BlocksPerCapture[0] > 1) || (m_Inputs.BlocksPerCapture[1] > 1))
			{
			}
			if (m_Inputs.TriggerSource != Agilent.Physics.TriggerSource.Immediate)
			{
			}
		}//-------------------------------------------------------------------------

		#endregion Private

		#region ISAInputOutput

		/// <summary>
		/// Specifies if the engine will copy values from the System the first time Setup is called after construction.
		/// </summary>
		/// <value><see cref="CopyFromSystemOnSetupType"/></value>
		/// <remarks>The default value is CopyFromSystemOnSetupType.None.</remarks>
		public CopyFromSystemOnSetupType CopyFromSystemOnSetup
		{
			get { return m_CopyFromSystemOnSetup; }
			set
			{
				// SystemToEngine is stored as None, and Setup copies system values whenever the
				// mode is None.
				if (value == CopyFromSystemOnSetupType.SystemToEngine)
					m_CopyFromSystemOnSetup = CopyFromSystemOnSetupType.None;
				else
					m_CopyFromSystemOnSetup = value;
			}
		}

		/// <summary>
		/// Sends the input/output settings to the physics request.
		/// </summary>
		public void ApplySAInputOutputSettings()
		{
			// In verbose tracing, the settings are compared with the current system before they
			// are applied.
			if (m_IoSettings.TraceSwitch.TraceVerbose)
				m_IoSettings.SameAsCurrentSystem();
			// Without a request, Dirty stays set, so the settings are applied again once a request
			// exists.
			if (m_Inputs == null)
				return;

			m_Inputs.ExternalReferenceFrequency = m_IoSettings.ExternalReferenceFrequency;
			m_Inputs.ExternalReferenceLockBWType = MacEnumConverter.ToPhysicsEnum(m_IoSettings.ExternalReferenceFreqLockBW);
			m_Inputs.FrequencyReferenceSource = MacEnumConverter.ToPhysicsEnum(m_IoSettings.FrequencyReferenceSource);

			// GetResolvedResourceHandle may raise an error if the resource is unavailable.
			m_Inputs.ResourceHandle = m_IoSettings.ResolveResourceHandles(m_ResourceHandle);

			m_Inputs.Trigger1Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1Out);
			m_Inputs.Trigger1OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger1OutPolarity);
			m_Inputs.Trigger2Output = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2Out);
			m_Inputs.Trigger2OutputPolarity = MacEnumConverter.ToPhysicsEnum(m_IoSettings.Trigger2OutPolarity);

			// Dirty is cleared only after every setting has been written, so a throw part-way
			// leaves the settings to be sent again.
			m_IoSettings.Dirty = false;

		} //ApplySAInputOutputSettings


		/// <summary>
		/// The request's values are copied back because Physics may have adjusted the reference and
		/// trigger settings during preview.
		/// </summary>
		private void VerifySAInputOutputSettings()
		{
			if (m_Inputs == null)
				return;

			// Get any settings that Physics may have done for us.
			m_IoSettings.ExternalReferenceFrequency = m_Inputs.ExternalReferenceFrequency;
			m_IoSettings.ExternalReferenceFreqLockBW = MacEnumConverter.ToSystemEnum(m_Inputs.ExternalReferenceLockBWType);
			m_IoSettings.FrequencyReferenceSource = MacEnumConverter.ToSystemEnum(m_Inputs.FrequencyReferenceSource);
			m_IoSettings.Trigger1Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1Output);
			m_IoSettings.Trigger1OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger1OutputPolarity);
			m_IoSettings.Trigger2Out = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2Output);
			m_IoSettings.Trigger2OutPolarity = MacEnumConverter.ToSystemEnum(m_Inputs.Trigger2OutputPolarity);
		}

		/// <summary>
		/// Specifies the settings for the input triggers, frequency reference and external reference other I/O properties.
		/// </summary>
		/// <value><see cref="ISAInputOutputSettings"/></value>
		public ISAInputOutputSettings SAInputOutputs
		{
			get { return m_IoSettings; }
		}
		#endregion ISAInputOutput
	}//-----------------------------------------------------------------------------
}//---------------------------------------------------------------------------
