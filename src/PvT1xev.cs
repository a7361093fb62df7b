/*
 * Runs a power-versus-time measurement: it configures and triggers an IQ acquisition, finds bursts
 * in the captured power, and decimates the slot around the burst into the published result traces.
 * Settings and results are named entries in the shared m_Variables dictionary, keyed by
 * NameStrings and read through typed properties that cast the stored value. Initialize must run
 * first, because it creates the search helpers that InitializeBurstSpec then configures. SetupTask
 * computes acquisition time and trigger delay for the IQ handler, and Execute, under m_lock,
 * recomputes the pre-trigger and signals the thread. FindBurstType turns the handler's interleaved
 * I/Q samples into magnitude-squared power, cuts out one slot, classifies it, records failures in
 * StatusBits and EventErrorId, and converts burst points to times.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Dsp;
using ccl = Keysight.Ccl.Api.UI;
using Agilent.SA.Utils;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Registers the measurement with the MAC engine. The virtual steps (search, pre-trigger,
	/// acquisition time, display start) can be replaced by a derived class, while this class keeps
	/// the order in which they run.
	/// </summary>
	[Agilent.SA.MAC.MacEngineAttribute("PvT1xev Measurement Base Class", "Measurement")]
	public class PvT1xev: MacIQMeasBase
	{
		/// <summary>
		/// Serializes the Enabled setter's prepare and release work with Execute, so the thread is
		/// not signaled while result buffers are being reset or dropped.
		/// </summary>
		protected object m_lock = new object();

		#region enum definition
		/// <summary>
		/// Chooses how bursts are located. RFAmptd searches the power trace. None places bursts at
		/// fixed offsets, and IdleSlotFiltering can add the RFAmptd idle check on top. Symbol goes
		/// to FindBurstBySymbolSync, which reports nothing found.
		/// </summary>
		public enum BurstSyncType : int
		{
			RFAmptd = 0,
			None = 1,
			Symbol = 2
		};

		/// <summary>
		/// The ScpiName attributes give the remote-command token for each choice;
		/// ConstructPvTSpecificVariables sets BurstCenter as the default.
		/// </summary>
		public enum TimeRefType : int
		{
			[ccl.ScpiName("RISE")]  BurstRising = 0,
			[ccl.ScpiName("CENTer")] BurstCenter = 1,
			[ccl.ScpiName("TRIGger")]  Trigger = 2
		};

		/// <summary>
		/// Only IqAcqAndBurstSync is handled by SetupTask and Execute. None and LimitCheck reach
		/// their default branch, which calls AssertUtil.DebugAssert and neither sets up nor signals
		/// an acquisition.
		/// </summary>
		public enum StepsToExecuteType : int
		{
			None = 0,
			IqAcqAndBurstSync = 1,
			LimitCheck = 2
		};

		#endregion

		/// <summary>
		/// Keys into m_Variables. ConstructPvTSpecificVariables adds only some of them. Keys such
		/// as CenterFrequency, TriggerDelay and DataSourceLocation are indexed here without being
		/// added, so they must already be present when InitPhysicsParams and the setup methods look
		/// them up.
		/// </summary>
		public class NameStrings
		{
			// used as variable name

			public const string PredictSettings				= "PredictSettings";
			public const string DataSourceLocation			= "DataSourceLocation";
			public const string DataSourceLocationType		= "DataSourceLocationType";
			public const string DataSourceSimulationType	= "DataSourceSimulationType";
			public const string PhysicsServerLocation		= "PhysicsServerLocation";

			public const string CenterFrequency				= "CenterFrequency";
			public const string MechAttenuation				= "MechAttenuation";
			public const string ElecAttenuation				= "ElecAttenuation";
			public const string ElecAttBypass				= "ElecAttBypass";
			public const string ExternalAtten				= "ExternalAtten";
			public const string PreSelectorOffset			= "PreSelectorOffset";
			public const string PreAmpMode					= "PreAmpMode";
			public const string IFBW						= "IFBW";
			public const string FilterShape					= "FilterShape";
			public const string PreFilterEnable				= "PreFilterEnable";
			public const string PreFilterBW					= "PreFilterBW";
			public const string IFTypes						= "IFType";

			public const string RequestedCaptureTime		= "RequestedCaptureTime";
			public const string DisplayMarginTime			= "DisplayMarginTime";
			public const string ExtraHeadingCaptureTime		= "ExtraHeadingCaptureTime";
			public const string ExtraTrailingCaptureTime	= "ExtraTrailingCaptureTime";
			public const string MaxNumOfBurstsToFind		= "MaxNumOfBurstsToFind";
			public const string ExpectedBurstSlotTime		= "ExpectedBurstSlotTime";
			public const string ExpectedBurstWidthTime		= "ExpectedBurstWidthTime";
			public const string MaxAllowedBurstWidthTime	= "MaxAllowedBurstWidthTime";
			public const string MinAllowedBurstWidthTime	= "MinAllowedBurstWidthTime";
			public const string AverageState				= "AverageState";
			public const string AverageCounter				= "AverageCounter";
			public const string AverageModeRepeat			= "AverageModeRepeat";

			public const string AcquisitionTime				= "AcquisitionTime";
			public const string AcquisitionPoints			= "AcquisitionPoints";
			public const string DataFormat					= "DataFormat";
			public const string ADCDither					= "ADCDither";
			public const string IFGain						= "IFGain";
			public const string RFGain						= "RFGain";
			public const string PointsInResultTrace         = "PointsInResultTrace";

			public const string FinalTriggerDelay			= "FinalTriggerDelay";
			public const string FinalTriggerDelayState		= "FinalTriggerDelayState";
			public const string TriggerDelay				= "TriggerDelay";
			public const string TriggerDelayState			= "TriggerDelayState";
			public const string TriggerSource				= "TriggerSource";
			public const string TriggerLevel				= "TriggerLevel";
			public const string TriggerDelayPoints			= "TriggerDelayPoints";
			public const string TriggerSlope				= "TriggerSlope";
			public const string FrameTrigOffsetOnce			= "FrameTrigOffsetOnce";
			public const string FrameTriggerPeriod			= "FrameTriggerPeriod";
			public const string FrameTriggerSync			= "FrameTriggerSync";
			public const string TriggerTimeout				= "TriggerTimeout";
			public const string TriggerHoldoff				= "TriggerHoldoff";
			public const string AutoTriggerTime				= "AutoTriggerTime";
			public const string AutoTrigger					= "AutoTrigger";
			
			public const string PredictSettingsResetEvent	= "PredictSettingsResetEvent";

			public const string BurstSync						= "BurstSync";
			public const string IdleSlotFiltering				= "IdleSlotFiltering";
			public const string TimeRefOffset					= "TimeRefOffset";
			public const string IsThresholdLevelAbs				= "IsThresholdLevelAbs";
			public const string ThresholdLevel					= "ThresholdLevel";
			public const string BurstSlopeThreshold				= "BurstSlopeThreshold";
			public const string BurstSlopeDetectPeriod			= "BurstSlopeDetectPeriod";
			public const string IdleSlotThreshold				= "IdleSlotThreshold";
			public const string AlwaysCalcSlope					= "AlwaysCalcSlope";
			public const string NoiseFloor						= "NoiseFloor";

			public const string PowerRef							= "PowerRef";
			public const string TimeRef						= "TimeRef";

			public const string RegionParameterArrayList			= "RegionParameterArrayList";
			public const string TimeCorrections						= "TimeCorrections";
			public const string LOMode								= "LOMode";
			public const string RequestIdTag						= "RequestIdTag";

			public const string BurstFound							= "BurstFound";
			public const string NumOfBurstsFound					= "NumOfBurstsFound";
			public const string Actual_DataFormat					= "Actual_DataFormat";
			public const string Actual_IFBW							= "Actual_IFBW";
			public const string Actual_SampleInterval				= "Actual_SampleInterval";
			public const string Entire_AcquisitionTime				= "Entire_AcquisitionTime";
			public const string Entire_AcquisitionPoints			= "Entire_AcquisitionPoints";
			public const string Decimated_SampleInterval			= "Decimated_SampleInterval";
			public const string Decimated_AcquisitionTime			= "Decimated_AcquisitionTime";
			public const string Decimated_AcquisitionPoints			= "Decimated_AcquisitionPoints";
			/// <summary>
			/// The constant name and the stored key differ: IQ_Data_Volts maps to the key
			/// "IQ_Data".
			/// </summary>
			public const string IQ_Data_Volts						= "IQ_Data";
			public const string IQ_Data_MagSqr						= "IQ_Data_MagSqr";

			/// <summary>
			/// The stored key has a prefix that the constant name does not, so lookups must go
			/// through this constant rather than a literal.
			/// </summary>
			public const string EventErrorId						= "EVDO_PVT_EventErrorId";

		} // class

		/// <summary>
		/// Creates the error table that FindBurstType and FindBurstWidth query for status entries,
		/// and starts on slot 0. No variables or search helpers are created here.
		/// </summary>
		public PvT1xev(): base()
		{
			m_MacErrorTable = new EvdoPvtMacErrorTable();

			m_measSlotIndex = 0;
		}


		#region MAC properties

		/// <summary>
		/// Selects the path taken by SetupTask and Execute. It is a plain field, not an m_Variables
		/// entry, so InitializeResults does not reset it.
		/// </summary>
		[System.ComponentModel.Description("Steps to execute")]
		public StepsToExecuteType StepsToExecute
		{
			get
			{
				return this.m_StepsToExecute;
			}
			set
			{
				this.m_StepsToExecute = value;
			}
		}

		/// <summary>
		/// Sizes the full-rate buffers in OnAllocateArraySegments, so a new value only takes effect
		/// at the next allocation event. The default is 2^22 = 4,194,304 points.
		/// </summary>
		public int MaxAcqPoints
		{
			get
			{
				return m_MaxAcqPoints;
			}
			set
			{
				this.m_MaxAcqPoints = value;
			}
		}

		/// <summary>
		/// Sizes the decimated buffers at the same allocation event; the default is 2^20 =
		/// 1,048,576 points.
		/// </summary>
		public int MaxPointsAfterDecimation
		{
			get
			{
				return m_MaxPointsAfterDecimation;
			}
			set
			{
				this.m_MaxPointsAfterDecimation = value;
			}
		}

#region measurement properties

		/// <summary>
		/// Length of the burst part of the capture. SetupAcquisitionTime adds margins and extra
		/// capture around it, and FindBurstType adds two DisplayMarginTime to it to get the length
		/// of the slot it cuts out.
		/// </summary>
		public double RequestedCaptureTime
		{
			get
			{
				return (double)m_Variables[NameStrings.RequestedCaptureTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.RequestedCaptureTime].Value = value;
			}
		}

		/// <summary>
		/// Margin on each side of the expected burst. It becomes idleSlotMeanRange, the burst's
		/// expected start point, in FindBurstByRFAmptd, and it appears twice in the
		/// acquisition-time sum.
		/// </summary>
		public double DisplayMarginTime
		{
			get
			{
				return (double)m_Variables[NameStrings.DisplayMarginTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.DisplayMarginTime].Value = value;
			}
		}

		/// <summary>
		/// Time captured before the trigger. It is subtracted from TriggerDelay to get the
		/// pre-trigger delay, and FindBurstType skips this many seconds of samples before slot 0.
		/// </summary>
		public double ExtraHeadingCaptureTime
		{
			get
			{
				return (double)m_Variables[NameStrings.ExtraHeadingCaptureTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.ExtraHeadingCaptureTime].Value = value;
			}
		}

		/// <summary>
		/// Extra time captured after the trailing display margin. It only lengthens
		/// AcquisitionTime; the burst search does not read it.
		/// </summary>
		public double ExtraTrailingCaptureTime
		{
			get
			{
				return (double)m_Variables[NameStrings.ExtraTrailingCaptureTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.ExtraTrailingCaptureTime].Value = value;
			}
		}

		/// <summary>
		/// ResultTrace has points specified in <see cref="PointsInResultTrace"/> or fewer.
		/// </summary>
		public int PointsInResultTrace
		{
			get
			{
				// FindBurstType reads this once as the requested decimated length. The default
				// int.MaxValue exceeds any slot length, so DecimateByPreservingMinMax keeps every
				// point.
				return (int)m_Variables[NameStrings.PointsInResultTrace].Value;
			}
			set
			{
				m_Variables[NameStrings.PointsInResultTrace].Value = value;
			}
		}

		/// <summary>
		/// InitPhysicsParams writes 3.0 through this same key during Initialize.
		/// </summary>
		public double RFGain
		{
			get
			{
				return (double)m_Variables[NameStrings.RFGain].Value;
			}
			set
			{
				this.m_Variables[NameStrings.RFGain].Value = value;
			}
		}

		/// <summary>
		/// Stored as the enum itself, so the getter's cast matches the default set in
		/// ConstructPvTSpecificVariables.
		/// </summary>
		public BurstSyncType BurstSync
		{
			get
			{
				return (BurstSyncType)m_Variables[NameStrings.BurstSync].Value;
			}
			set
			{
				this.m_Variables[NameStrings.BurstSync].Value = value;
			}
		}

		/// <summary>
		/// Only read when BurstSync is None. In that case FindBursts and FindBurstWidth rerun the
		/// RFAmptd idle-slot check after the fixed placement.
		/// </summary>
		public bool IdleSlotFiltering
		{
			get
			{
				return (bool)m_Variables[NameStrings.IdleSlotFiltering].Value;
			}
			set
			{
				this.m_Variables[NameStrings.IdleSlotFiltering].Value = value;
			}
		}

		/// <summary>
		/// Selects which slot FindBurstType analyzes: the slot window starts MeasSlotIndex slot
		/// lengths after the heading capture. An index that runs past the capture makes
		/// FindBurstType report no burst.
		/// </summary>
		public int MeasSlotIndex
		{
			get
			{
				return m_measSlotIndex;
			}
			set
			{
				m_measSlotIndex = value;
			}
		}

		public double TimeRefOffset
		{
			get
			{
				return (double)m_Variables[NameStrings.TimeRefOffset].Value;
			}
			set
			{
				this.m_Variables[NameStrings.TimeRefOffset].Value = value;
			}
		}

		/// <summary>
		/// When false, the search level is relative: SetBurstSpec uses m_dBmBurstTrig (the measured
		/// middle-window level plus ThresholdLevel) instead of ThresholdLevel itself.
		/// </summary>
		public bool IsThresholdLevelAbs
		{
			get
			{
				return (bool)m_Variables[NameStrings.IsThresholdLevelAbs].Value;
			}
			set
			{
				this.m_Variables[NameStrings.IsThresholdLevelAbs].Value = value;
			}
		}

		/// <summary>
		/// The absolute search level when IsThresholdLevelAbs is true; otherwise an offset added to
		/// the measured level. The default is -20.0.
		/// </summary>
		public double ThresholdLevel
		{
			get
			{
				return (double)m_Variables[NameStrings.ThresholdLevel].Value;
			}
			set
			{
				this.m_Variables[NameStrings.ThresholdLevel].Value = value;
			}
		}

		/// <summary>
		/// SetBurstSpec multiplies this by 1e6 and by BurstSlopeDetectPeriod to form the helper's
		/// TrigDelta.
		/// </summary>
		public double BurstSlopeThreshold
		{
			get
			{
				return (double)m_Variables[NameStrings.BurstSlopeThreshold].Value;
			}
			set
			{
				this.m_Variables[NameStrings.BurstSlopeThreshold].Value = value;
			}
		}

		public double BurstSlopeDetectPeriod
		{
			get
			{
				return (double)m_Variables[NameStrings.BurstSlopeDetectPeriod].Value;
			}
			set
			{
				this.m_Variables[NameStrings.BurstSlopeDetectPeriod].Value = value;
			}
		}

		/// <summary>
		/// Limit on the outer-minus-middle level difference in FindBurstByRFAmptd. A difference at
		/// or below it (default -7.0) sets idleSlotFound.
		/// </summary>
		public double IdleSlotThreshold
		{
			get
			{
				return (double)m_Variables[NameStrings.IdleSlotThreshold].Value;
			}
			set
			{
				this.m_Variables[NameStrings.IdleSlotThreshold].Value = value;
			}
		}

		/// <summary>
		/// Only InitializeBurstSpec copies this into the search helper. SetBurstSpec does not, so a
		/// change made after Initialize does not reach the helper.
		/// </summary>
		public bool AlwaysCalcSlope
		{
			get
			{
				return (bool)m_Variables[NameStrings.AlwaysCalcSlope].Value;
			}
			set
			{
				this.m_Variables[NameStrings.AlwaysCalcSlope].Value = value;
			}
		}

		/// <summary>
		/// Lower limit in dBm. If the strongest sample in the slot converts to less than this,
		/// FindBurstByRFAmptd returns with nothing found and no idle slot. The default is -200.0.
		/// </summary>
		public double NoiseFloor
		{
			get
			{
				return (double)m_Variables[NameStrings.NoiseFloor].Value;
			}
			set
			{
				this.m_Variables[NameStrings.NoiseFloor].Value = value;
			}
		}

		/// <summary>
		/// The number of search passes on the RFAmptd path and the number of fixed bursts placed by
		/// DontFindBurs. The result arrays are requested with MAX_NUM_BURSTS_SUPPORTED entries.
		/// </summary>
		public int MaxNumOfBurstsToFind
		{
			get
			{
				return (int)m_Variables[NameStrings.MaxNumOfBurstsToFind].Value;
			}
			set
			{
				this.m_Variables[NameStrings.MaxNumOfBurstsToFind].Value = value;
			}
		}

		/// <summary>
		/// DontFindBurs converts this to the point spacing between successive fixed bursts.
		/// </summary>
		public double ExpectedBurstSlotTime
		{
			get
			{
				return (double)m_Variables[NameStrings.ExpectedBurstSlotTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.ExpectedBurstSlotTime].Value = value;
			}
		}

		/// <summary>
		/// Converted to points, this is the expected burst width. It bounds the middle averaging
		/// window in FindBurstByRFAmptd and is the width given to fixed bursts.
		/// </summary>
		public double ExpectedBurstWidthTime
		{
			get
			{
				return (double)m_Variables[NameStrings.ExpectedBurstWidthTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.ExpectedBurstWidthTime].Value = value;
			}
		}

		/// <summary>
		/// SetBurstSpec passes this to the helper as MaxOn, the upper bound on an accepted burst
		/// width.
		/// </summary>
		public double MaxAllowedBurstWidthTime
		{
			get
			{
				return (double)m_Variables[NameStrings.MaxAllowedBurstWidthTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.MaxAllowedBurstWidthTime].Value = value;
			}
		}

		/// <summary>
		/// SetBurstSpec passes this to the helper as MinOn, the lower bound on an accepted burst
		/// width.
		/// </summary>
		public double MinAllowedBurstWidthTime
		{
			get
			{
				return (double)m_Variables[NameStrings.MinAllowedBurstWidthTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.MinAllowedBurstWidthTime].Value = value;
			}
		}

		/// <summary>
		/// The averaging entries are reached through DicUtil.SafeBind rather than the indexer.
		/// NeedToUpdateBurstTimingInfo reads them.
		/// </summary>
		public bool AverageState
		{
			get
			{
				return (bool)(DicUtil.SafeBind(m_Variables, NameStrings.AverageState, typeof(ValObject)) as ValObject).Value;
			}
			set
			{
				(DicUtil.SafeBind(m_Variables, NameStrings.AverageState, typeof(ValObject)) as ValObject).Value = value;
			}
		}

		public int AverageCounter
		{
			get
			{
				return (int)(DicUtil.SafeBind(m_Variables, NameStrings.AverageCounter, typeof(ValObject)) as ValObject).Value;
			}
			set
			{
				(DicUtil.SafeBind(m_Variables, NameStrings.AverageCounter, typeof(ValObject)) as ValObject).Value = value;
			}
		}

		public bool AverageModeRepeat
		{
			get
			{
				return (bool)(DicUtil.SafeBind(m_Variables, NameStrings.AverageModeRepeat, typeof(ValObject)) as ValObject).Value;
			}
			set
			{
				(DicUtil.SafeBind(m_Variables, NameStrings.AverageModeRepeat, typeof(ValObject)) as ValObject).Value = value;
			}
		}

		public int PowerRef
		{
			get
			{
				return (int)m_Variables[NameStrings.PowerRef].Value;
			}
			set
			{
				this.m_Variables[NameStrings.PowerRef].Value = value;
			}
		}

		public TimeRefType TimeRef
		{
			get
			{
				return (TimeRefType)m_Variables[NameStrings.TimeRef].Value;
			}
			set
			{
				this.m_Variables[NameStrings.TimeRef].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public int RequestIdTag
		{
			get
			{
				return (int)m_Variables[NameStrings.RequestIdTag].Value;
			}
		}

		/// <summary>
		/// FindBurstType copies the Actual_* and Entire_* results from the IQ handler, and
		/// InitializeResults resets them.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public DataFormat Actual_DataFormat
		{
			get
			{
				return (DataFormat)m_Variables[NameStrings.Actual_DataFormat].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Actual_DataFormat].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double Actual_IFBW
		{
			get
			{
				return (double)m_Variables[NameStrings.Actual_IFBW].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Actual_IFBW].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double Actual_SampleInterval
		{
			get
			{
				return (double)m_Variables[NameStrings.Actual_SampleInterval].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Actual_SampleInterval].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double Entire_AcquisitionTime
		{
			get
			{
				return (double)m_Variables[NameStrings.Entire_AcquisitionTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Entire_AcquisitionTime].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public int Entire_AcquisitionPoints
		{
			get
			{
				return (int)m_Variables[NameStrings.Entire_AcquisitionPoints].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Entire_AcquisitionPoints].Value = value;
			}
		}

		/// <summary>
		/// The Decimated_* values describe the published trace after DecimateByPreservingMinMax;
		/// time equals points × the decimated interval.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public double Decimated_AcquisitionTime
		{
			get
			{
				return (double)m_Variables[NameStrings.Decimated_AcquisitionTime].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Decimated_AcquisitionTime].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public int Decimated_AcquisitionPoints
		{
			get
			{
				return (int)m_Variables[NameStrings.Decimated_AcquisitionPoints].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Decimated_AcquisitionPoints].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double Decimated_SampleInterval
		{
			get
			{
				return (double)m_Variables[NameStrings.Decimated_SampleInterval].Value;
			}
			set
			{
				this.m_Variables[NameStrings.Decimated_SampleInterval].Value = value;
			}
		}

		/// <summary>
		/// FindBurstType sets this only after applying its consistency rules; for RFAmptd, both an
		/// idle slot and a burst must be found.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public bool BurstFound
		{
			get
			{
				return (bool)(DicUtil.SafeBind(m_Variables, NameStrings.BurstFound, typeof(ValObject)) as ValObject).Value;
			}
			set
			{
				(DicUtil.SafeBind(m_Variables, NameStrings.BurstFound, typeof(ValObject)) as ValObject).Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public int NumOfBurstsFound
		{
			get
			{
				return (int)(DicUtil.SafeBind(m_Variables, NameStrings.NumOfBurstsFound, typeof(ValObject)) as ValObject).Value;
			}
			set
			{
				(DicUtil.SafeBind(m_Variables, NameStrings.NumOfBurstsFound, typeof(ValObject)) as ValObject).Value = value;
			}
		}

		/// <summary>
		/// Returns the internal array itself. Only the first NumOfBurstsFound entries come from the
		/// latest search, and the array is null after ReleaseResources.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public double[] BurstStartTime
		{
			get
			{
				return m_BurstStartTime;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double[] BurstWidthTime
		{
			get
			{
				return m_BurstWidthTime;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public double LatestDisplayStartTime
		{
			get
			{
				return m_LatestDisplayStartTime;
			}
		}

		/// <summary>
		/// The per-burst level reported by the search helper, or -999 for a burst placed at a fixed
		/// position.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public double[] BurstThresholdResult
		{
			get
			{
				return m_BurstThresholdResult;
			}
		}

		/// <summary>
		/// SetupPreTrigger computes this as TriggerDelay minus ExtraHeadingCaptureTime; callers can
		/// only read it.
		/// </summary>
		public double FinalTriggerDelay
		{
			get
			{
				return (double)m_Variables[NameStrings.FinalTriggerDelay].Value;
			}
		}

		/// <summary>
		/// Starts as a boxed int, and unboxing it to this int-based enum still succeeds.
		/// FindBurstType and FindBurstWidth reset it to UNKNOWN_ERROR before classifying.
		/// </summary>
		public EvdoPvtBebopReturnErrors EventErrorId
		{
			get
			{
				return (EvdoPvtBebopReturnErrors)m_Variables[NameStrings.EventErrorId].Value;
			}
			set
			{
				this.m_Variables[NameStrings.EventErrorId].Value = value;
			}
		}

		/// <summary>
		/// FindBurstType assigns the decimated IQ buffer here; InitializeResults and
		/// ReleaseResources set it to null.
		/// </summary>
		[System.ComponentModel.Category("PvT Results")]
		public ArraySegmentEx<float> IQ_Data_Volts
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_Data_Volts].Value;
			}
			set
			{
				this.m_Variables[NameStrings.IQ_Data_Volts].Value = value;
			}
		}

		[System.ComponentModel.Category("PvT Results")]
		public ArraySegmentEx<float> IQ_Data_MagSqr
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[NameStrings.IQ_Data_MagSqr].Value;
			}
			set
			{
				this.m_Variables[NameStrings.IQ_Data_MagSqr].Value = value;
			}
		}

		#endregion
#endregion

#region private member variable
		/// <summary>
		/// The defaults 2^22 and 2^20 are computed with Math.Pow; they set the capacities reserved
		/// in OnAllocateArraySegments.
		/// </summary>
		protected int m_MaxAcqPoints = (int)Math.Pow(2, 22) ;
		protected int m_MaxPointsAfterDecimation = (int)Math.Pow(2, 20);

		/// <summary>
		/// Interleaved I/Q for the analyzed slot (two floats per point), and its decimated form.
		/// </summary>
		protected ArraySegmentEx<float> m_AroundBurstIqAcqData = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_AroundBurstIqAcqDataDecimated = new ArraySegmentEx<float>();

		/// <summary>
		/// Magnitude-squared power for the whole capture, then for the slot, then for the slot
		/// after decimation.
		/// </summary>
		protected ArraySegmentEx<float> m_EntireMagSqr = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_AroundBurstMagSqr = new ArraySegmentEx<float>();
		protected ArraySegmentEx<float> m_AroundBurstMagSqrDecimated = new ArraySegmentEx<float>();
		private EvdoPvtMacErrorTable m_MacErrorTable;
		protected int m_measSlotIndex;

		/// <summary>
		/// InitializeResults resets these to the same values as the DisplayMarginTime and
		/// ExpectedBurstWidthTime defaults.
		/// </summary>
		protected double previousBurstStartTime;
		protected double previousBurstWidthTime;

		/// <summary>
		/// The relative search level in dBm. FindBurstByRFAmptd computes it, SetBurstSpec uses it,
		/// and Initialize resets it to 0.
		/// </summary>
		protected double m_dBmBurstTrig = 0;

		/// <summary>
		/// The capacity requested for each per-burst array, and the helper's Attempts setting.
		/// </summary>
		protected const int MAX_NUM_BURSTS_SUPPORTED = 100;
		/// <summary>
		/// Passed as the second argument to every magSqTodBm conversion in this class.
		/// </summary>
		protected const double LIMIT_LEVEL = 2.511886E-16;

		protected StepsToExecuteType m_StepsToExecute;

		/// <summary>
		/// Created by CreateMops; they must exist before InitializeBurstSpec and before any burst
		/// search.
		/// </summary>
		protected BurstSearchMop m_burstSearchMop;
		protected SlopeMop m_slopeMop;

		/// <summary>
		/// Per-burst results in points and seconds. They are empty after PrepareResources, null
		/// after ReleaseResources, and resized by AllocateArray before each FindBurstType search.
		/// </summary>
		protected int[] m_BurstStartPoint = null;
		protected int[] m_BurstWidthPoint = null;
		protected double[] m_BurstStartTime = null;
		protected double[] m_BurstWidthTime = null;
		/// <summary>
		/// Set to 0 by setup and Initialize. ShiftBurstStartWidthInfo subtracts it from burst
		/// starts, and RfSyncDelayAdjust returns it.
		/// </summary>
		protected int m_LatestDisplayStartPoint;
		protected double m_LatestDisplayStartTime;
		protected double[] m_BurstThresholdResult = null;
#endregion

#region MAC methods
		/// <summary>
		/// The base variables come first, then this measurement's own, so the base set exists
		/// before these entries are added.
		/// </summary>
		protected override void ConstructVariables()
		{
			base.ConstructVariables();

			ConstructPvTSpecificVariables();
		}

		/// <summary>
		/// Adds each measurement-specific entry with its default. Each value is boxed with its
		/// literal's type (double, int, bool or enum), and the typed property casts depend on that;
		/// for example, MaxNumOfBurstsToFind must stay an int, not a double.
		/// </summary>
		private void ConstructPvTSpecificVariables()
		{
			this.m_Variables.Add(NameStrings.PredictSettings,			false);

			this.m_Variables.Add(NameStrings.RequestedCaptureTime,		0.00018229166666666667);
			this.m_Variables.Add(NameStrings.DisplayMarginTime,			0.00032552083333333337);
			this.m_Variables.Add(NameStrings.ExtraHeadingCaptureTime,	200.00000e-6);
			// 80 ms / 3 ≈ 26.67 ms.
			this.m_Variables.Add(NameStrings.ExtraTrailingCaptureTime,	80.000e-3/3.0);

			// int.MaxValue sends DecimateByPreservingMinMax down its copy path, so the trace keeps
			// every slot point.
			this.m_Variables.Add(NameStrings.PointsInResultTrace,       int.MaxValue);

			this.m_Variables.Add(NameStrings.FinalTriggerDelayState,	true);
			// InitPhysicsParams later overwrites this with -500e-6, and SetupPreTrigger recomputes
			// it from TriggerDelay before each run.
			this.m_Variables.Add(NameStrings.FinalTriggerDelay,			-200e-6);

			this.m_Variables.Add(NameStrings.BurstSync,					BurstSyncType.RFAmptd);
			this.m_Variables.Add(NameStrings.IdleSlotFiltering,			true);

			this.m_Variables.Add(NameStrings.TimeRefOffset,				0.0);
			this.m_Variables.Add(NameStrings.IsThresholdLevelAbs,		false);
			this.m_Variables.Add(NameStrings.ThresholdLevel,			-20.0);
			this.m_Variables.Add(NameStrings.BurstSlopeThreshold,		2.0);
			this.m_Variables.Add(NameStrings.BurstSlopeDetectPeriod,	1.6276041666666668e-06);
			this.m_Variables.Add(NameStrings.IdleSlotThreshold,			-7.0);
			this.m_Variables.Add(NameStrings.AlwaysCalcSlope,			false);
			this.m_Variables.Add(NameStrings.NoiseFloor,				-200.0);
			this.m_Variables.Add(NameStrings.MaxNumOfBurstsToFind,		1);
			this.m_Variables.Add(NameStrings.ExpectedBurstSlotTime,		0.0008333333333333334);
			this.m_Variables.Add(NameStrings.ExpectedBurstWidthTime,	0.00018229166666666667);
			this.m_Variables.Add(NameStrings.MaxAllowedBurstWidthTime,	191.40625e-6);
			this.m_Variables.Add(NameStrings.MinAllowedBurstWidthTime,	0.00017317708333333334);
			this.m_Variables.Add(NameStrings.AverageState,				true);
			this.m_Variables.Add(NameStrings.AverageCounter,			512);
			this.m_Variables.Add(NameStrings.AverageModeRepeat,			true);

			this.m_Variables.Add(NameStrings.PowerRef,					2);
			this.m_Variables.Add(NameStrings.TimeRef,					TimeRefType.BurstCenter);

			this.m_Variables.Add(NameStrings.RequestIdTag,				0);

			this.m_Variables.Add(NameStrings.BurstFound,				false);
			this.m_Variables.Add(NameStrings.NumOfBurstsFound,			0);
			this.m_Variables.Add(NameStrings.Actual_DataFormat,			DataFormat.Float);
			this.m_Variables.Add(NameStrings.Actual_IFBW,				0.0);
			this.m_Variables.Add(NameStrings.Actual_SampleInterval,		0.0);
			this.m_Variables.Add(NameStrings.Entire_AcquisitionTime,	0.0);
			this.m_Variables.Add(NameStrings.Entire_AcquisitionPoints,	0);
			this.m_Variables.Add(NameStrings.Decimated_SampleInterval,	0.0);
			this.m_Variables.Add(NameStrings.Decimated_AcquisitionTime,	0.0);
			this.m_Variables.Add(NameStrings.Decimated_AcquisitionPoints,	0);
			this.m_Variables.Add(NameStrings.IQ_Data_Volts,				null);
			this.m_Variables.Add(NameStrings.IQ_Data_MagSqr,			null);

			// Stored as an int; the EventErrorId property casts it back to the enum.
			this.m_Variables.Add(NameStrings.EventErrorId,				(int)EvdoPvtBebopReturnErrors.UNKNOWN_ERROR);

		}

		/// <summary>
		/// Virtual, so a derived measurement can supply its own helpers. Initialize calls it before
		/// InitializeBurstSpec, which dereferences m_burstSearchMop.
		/// </summary>
		protected virtual void CreateMops()
		{
			m_burstSearchMop = new BurstSearchMop();
			m_slopeMop = new SlopeMop();
		}

		/// <summary>
		/// Overwrites base acquisition entries with this measurement's defaults: 1 GHz center, 6 ms
		/// acquisition, 1.5 MHz IF bandwidth, free-run trigger, and video decimation of 1 in manual
		/// mode. It then copies the data-source location, type and simulation type into the IQ
		/// handler.
		/// </summary>
		private void InitPhysicsParams()
		{
			this.m_Variables[NameStrings.CenterFrequency].Value			= 1E9;
			this.m_Variables[NameStrings.AcquisitionTime].Value			= 6.0E-3;
			this.m_Variables[NameStrings.AcquisitionPoints].Value		= 0;
			this.m_Variables[NameStrings.ADCDither].Value				= PhysicsEnums.AdcDither.Auto;
			this.m_Variables[NameStrings.DataFormat].Value				= PhysicsEnums.DataFormat.Float;
			this.m_Variables[NameStrings.ElecAttBypass].Value			= false;
			this.m_Variables[NameStrings.ElecAttenuation].Value			= 6.0;
			this.m_Variables[NameStrings.ExternalAtten].Value			= 0.0;
			this.m_Variables[NameStrings.FilterShape].Value				= PhysicsEnums.RBWType.FlatTop;
			this.m_Variables[NameStrings.FrameTriggerPeriod].Value		= 0.0;
			this.m_Variables[NameStrings.FrameTriggerSync].Value		= PhysicsEnums.PeriodTrigSyncSource.None;
			this.m_Variables[NameStrings.FrameTrigOffsetOnce].Value		= 0.0;
			this.m_Variables[NameStrings.IFBW].Value					= 1.5E6;
			this.m_Variables[NameStrings.IFGain].Value					= 0.0;
			this.m_Variables[NameStrings.LOMode].Value					= PhysicsEnums.LOMode.Default;
			this.m_Variables[NameStrings.MechAttenuation].Value			= 0.0;
			this.m_Variables[NameStrings.PredictSettings].Value			= false;
			this.m_Variables[NameStrings.PreFilterBW].Value				= 1E7;
			this.m_Variables[NameStrings.PreFilterEnable].Value			= PhysicsEnums.PreFilterEnable.Auto;
			this.m_Variables[NameStrings.RFGain].Value					= 3.0;
			this.m_Variables[NameStrings.TimeCorrections].Value			= MiscEnums.OffOnAuto.On;
			// Replaces the -200e-6 set at construction; SetupPreTrigger recomputes it from
			// TriggerDelay before each run anyway.
			this.m_Variables[NameStrings.FinalTriggerDelay].Value		= -500e-6;
			this.m_Variables[NameStrings.FinalTriggerDelayState].Value	= true;
			this.m_Variables[NameStrings.TriggerDelayPoints].Value		= 0;
			this.m_Variables[NameStrings.TriggerHoldoff].Value			= 0.0;
			this.m_Variables[NameStrings.TriggerLevel].Value			= 0.0;
			this.m_Variables[NameStrings.TriggerSlope].Value			= PhysicsEnums.TriggerSlope.Positive;
			this.m_Variables[NameStrings.TriggerSource].Value			= PhysicsEnums.TriggerSource.Free;
			this.m_Variables[NameStrings.TriggerTimeout].Value			= 0.0;
			this.m_Variables[NameStrings.PreSelectorOffset].Value		= 0.0;
			this.m_Variables[NameStrings.PreAmpMode].Value				= PhysicsEnums.PreAmpMode.Off;
			this.m_Variables["VideoDecimationMode"].Value				= PhysicsEnums.AutoManual.Manual;
			this.m_Variables["VideoDecimation"].Value					= 1;
			this.m_Variables[NameStrings.AutoTriggerTime].Value			= 1E-6;
			this.m_Variables[NameStrings.AutoTrigger].Value				= false;

			// These casts require the entries to hold a string and the two enum types
			// respectively.
			m_IQAcqHandler.DataSourceLocation		= (string)m_Variables[NameStrings.DataSourceLocation].Value;
			m_IQAcqHandler.DataSourceLocationType	= (PhysicsEnums.LocationType)m_Variables[NameStrings.DataSourceLocationType].Value;
			m_IQAcqHandler.DataSourceSimulationType	= (PhysicsEnums.SimulationType)m_Variables[NameStrings.DataSourceSimulationType].Value;
		}

		/// <summary>
		/// The order matters. Parameters, including the acquisition time, go to the handler first.
		/// The trigger delay is then overridden with the pre-trigger offset. The handler is set up
		/// and previewed, and only after that are its IF bandwidth and sample interval read back.
		/// </summary>
		protected void SetupForIqAcqAndBurstSync()
		{
			this.SetupParameterForIqAcqHandler();
			// Same formula as FinalTriggerDelay in SetupPreTrigger. With TriggerDelay 0 and the
			// default 200 µs heading time, the handler gets -200 µs, so capture starts before the
			// trigger.
			m_IQAcqHandler.TriggerDelay = (double)m_Variables[NameStrings.TriggerDelay].Value - (double)m_Variables[NameStrings.ExtraHeadingCaptureTime].Value;
			m_IQAcqHandler.Setup();
			m_IQAcqHandler.PreviewSettings();
			this.UpdatePredictSettingsVariables();

			// Clears the display start so a previous run's shift is not applied again.
			this.m_LatestDisplayStartPoint = 0;
			this.m_LatestDisplayStartTime = 0;
		}

		/// <summary>
		/// The handler's trigger level is read before the base call and passed to
		/// UpdateTriggerLevel after it, so the level applied is the one the handler held before
		/// base setup ran.
		/// </summary>
		protected override void SetupParameterForIqAcqHandler()
		{
			double triggerLevel = (double)m_IQAcqHandler.Variables[NameStrings.TriggerLevel].Value;
			base.SetupParameterForIqAcqHandler();
			base.UpdateTriggerLevel(triggerLevel);

			m_IQAcqHandler.Variables[NameStrings.PreSelectorOffset].Value = m_Variables[NameStrings.PreSelectorOffset].Value;

			// Must come before the next line, which copies the newly computed AcquisitionTime into
			// the handler.
			this.SetupAcquisitionTime();
			m_IQAcqHandler.Variables[NameStrings.AcquisitionTime].Value = m_Variables[NameStrings.AcquisitionTime].Value;
		}

		/// <summary>
		/// A nonzero heading time forces the delay on, because the capture has to start that far
		/// before the trigger. With zero heading time, the user's TriggerDelayState is used.
		/// </summary>
		protected virtual void SetupPreTrigger()
		{
			double extraHeadingCaptureTime = (double)m_Variables[NameStrings.ExtraHeadingCaptureTime].Value;
			if ( extraHeadingCaptureTime != 0 )
				m_Variables[NameStrings.FinalTriggerDelayState].Value = true;
			else
				m_Variables[NameStrings.FinalTriggerDelayState].Value = (bool)m_Variables[NameStrings.TriggerDelayState].Value;

			// Example: TriggerDelay 50 µs with a 200 µs heading time gives FinalTriggerDelay -150
			// µs.
			m_Variables[NameStrings.FinalTriggerDelay].Value = (double)m_Variables[NameStrings.TriggerDelay].Value - extraHeadingCaptureTime;

			this.SyncTriggerLevel();
		}

		/// <summary>
		/// Sum = DisplayMargin + Requested + heading + (DisplayMargin + trailing). With the
		/// defaults: 0.3255 + 0.1823 + 0.2 + 0.3255 + 26.667 ms ≈ 27.70 ms.
		/// </summary>
		protected virtual void SetupAcquisitionTime()
		{
			double preTime = (double)m_Variables[NameStrings.ExtraHeadingCaptureTime].Value;
			double postTime = (double)m_Variables[NameStrings.DisplayMarginTime].Value + (double)m_Variables[NameStrings.ExtraTrailingCaptureTime].Value;

			m_Variables[NameStrings.AcquisitionTime].Value = (double)m_Variables[NameStrings.DisplayMarginTime].Value + (double)m_Variables[NameStrings.RequestedCaptureTime].Value + preTime + postTime;
		}

		/// <summary>
		/// If ActualIFBw is 0, the requested IFBW is pushed to the handler; otherwise the handler's
		/// value is written back into m_Variables in its place.
		/// </summary>
		protected virtual void UpdatePredictSettingsVariables()
		{
			if ( m_IQAcqHandler.ActualIFBw == 0 )
				m_IQAcqHandler.IFBW = (double)m_Variables[NameStrings.IFBW].Value;
			else
				m_Variables[NameStrings.IFBW].Value = m_IQAcqHandler.ActualIFBw;

			m_Variables[NameStrings.Actual_SampleInterval].Value = m_IQAcqHandler.SampleInterval;
		}

#region IMeas Properties

		public override bool Enabled
		{
			get
			{
				return base.m_Enabled;
			}

			// base.Enabled is set before the lock is taken. Under m_lock, enabling clears buffers
			// and results, and disabling drops the result arrays and IQ references.
			set
			{
				base.Enabled = value;

				lock ( m_lock )
				{
					if ( value )
					{
						PrepareResources();
						InitializeResults();
					}
					else
					{
						ReleaseResources();
					}
				}
			}
		}
#endregion

		/// <summary>
		/// SetPhysicsIOParams runs for every step type, and Dirty is cleared even when the step
		/// reaches the default branch.
		/// </summary>
		protected override void SetupTask()
		{
			this.SetPhysicsIOParams();

			switch ( StepsToExecute )
			{
				case StepsToExecuteType.IqAcqAndBurstSync:
					this.SetupForIqAcqAndBurstSync();
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, string.Format("StepsToExecute {0} out of range", this.StepsToExecute.ToString()));
					break;
			}
			this.m_IoSettings.Dirty = false;
		}

		/// <summary>
		/// Holding m_lock keeps this from interleaving with Enabled changes. SetupPreTrigger runs
		/// before the signal, so the signaled thread sees the current FinalTriggerDelay.
		/// </summary>
		public override void Execute()
		{
			lock ( m_lock )
			{
				switch ( StepsToExecute )
				{
					case StepsToExecuteType.IqAcqAndBurstSync:
						this.SetupPreTrigger();
						this.m_Thread.SignalEvent("Execute");
						break;
					default:
						AssertUtil.DebugAssert(this.Name, false, string.Format("StepsToExecute {0} out of range", this.StepsToExecute.ToString()));
						break;
				} // switch
			} // lock
		} // method



		// ************
		//  Initialize
		// ************

		public override void Initialize(IMac handler)
		{

			// The order matters: base initialization, then the search helpers, then the results,
			// then the burst spec (which needs the helpers), then the physics defaults that index
			// base entries. It ends by clearing the relative level and display start and setting
			// m_Enabled directly, without running PrepareResources.
			base.Initialize(handler);

			CreateMops();
			InitializeResults();
			this.InitializeBurstSpec();
			this.InitPhysicsParams();

			this.m_dBmBurstTrig = 0;
			this.m_LatestDisplayStartPoint = 0;
			this.m_LatestDisplayStartTime = 0;

			m_Enabled = true;
		}

		/// <summary>
		/// Sets each buffer's length to 0 and replaces the burst arrays with zero-length ones, so
		/// the result properties return empty arrays rather than null.
		/// </summary>
		public override void PrepareResources()
		{
			this.m_AroundBurstIqAcqData.Resize(0);
			this.m_AroundBurstIqAcqDataDecimated.Resize(0);
			this.m_EntireMagSqr.Resize(0);
			this.m_AroundBurstMagSqr.Resize(0);
			this.m_AroundBurstMagSqrDecimated.Resize(0);

			this.m_BurstStartPoint = new int[0];
			this.m_BurstWidthPoint = new int[0];
			this.m_BurstStartTime = new double[0];
			this.m_BurstWidthTime = new double[0];
			this.m_BurstThresholdResult = new double[0];
		}

		/// <summary>
		/// Nulls the burst arrays and IQ results. FindBurstType reallocates the arrays through
		/// AllocateArray before writing, but BurstStartTime and the other array properties return
		/// null until then.
		/// </summary>
		public override void ReleaseResources()
		{
			this.m_BurstStartPoint = null;
			this.m_BurstWidthPoint = null;
			this.m_BurstStartTime = null;
			this.m_BurstWidthTime = null;
			this.m_BurstThresholdResult = null;

			this.IQ_Data_Volts = null;
			this.IQ_Data_MagSqr = null;
		}


		/// <summary>
		/// Reserves capacity, then Resize(0) leaves each buffer empty. Full-rate IQ needs two
		/// floats per point (2 × 2^22 = 8,388,608 floats by default). The decimated IQ buffer gets
		/// 4 × MaxPointsAfterDecimation.
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
		{
			base.OnAllocateArraySegments(sender, args);

			// 配列を使っていたら取り敢えず確保しておく
			this.AllocSegment(m_AroundBurstIqAcqData, 2 * m_MaxAcqPoints)
				.Resize(0);
			this.AllocSegment(m_AroundBurstIqAcqDataDecimated, 4 * m_MaxPointsAfterDecimation)
				.Resize(0);
			this.AllocSegment(m_EntireMagSqr, m_MaxAcqPoints)
				.Resize(0);
			this.AllocSegment(m_AroundBurstMagSqr, m_MaxAcqPoints)
				.Resize(0);
			this.AllocSegment(m_AroundBurstMagSqrDecimated, m_MaxPointsAfterDecimation)
				.Resize(0);
		}


		/// <summary>
		/// Clears each published result and resets the previous-burst values; the burst arrays are
		/// left unchanged.
		/// </summary>
		protected virtual void InitializeResults()
		{
			this.Actual_DataFormat = DataFormat.Float;
			this.Actual_IFBW = 0.0;
			this.Actual_SampleInterval = 0.0;
			this.Entire_AcquisitionTime = 0.0;
			this.Entire_AcquisitionPoints = 0;
			this.Decimated_SampleInterval = 0.0;
			this.Decimated_AcquisitionTime = 0.0;
			this.Decimated_AcquisitionPoints = 0;
			this.BurstFound = false;
			this.NumOfBurstsFound = 0;
			this.TriggerInterpolatorTime = 0.0;

			this.IQ_Data_Volts = null;
			this.IQ_Data_MagSqr = null;
			previousBurstStartTime = 0.00032552083333333337;
			previousBurstWidthTime = 0.00018229166666666667;
		}


		// **********
		//  Execute
		// **********

		protected override void ExecutePostAcqProcess()
		{
			// Runs after the acquisition; the only work here is the completion notification in
			// ProcessResults.
			ProcessResults();
		}

#region burst search
		/// <summary>
		/// Fixed helper settings applied once per Initialize: edge triggering, a hold-off equal to
		/// the default burst-width value, MAX_NUM_BURSTS_SUPPORTED attempts, and the
		/// AlwaysCalcSlope flag.
		/// </summary>
		protected virtual void InitializeBurstSpec()
		{
			this.m_burstSearchMop.TrigMode			= BurstSearchMop.TrigModeEnum.TRIGedge;
			this.m_burstSearchMop.TrigHoldOff		= 0.00018229166666666667;
			this.m_burstSearchMop.Attempts			= PvT1xev.MAX_NUM_BURSTS_SUPPORTED;
			this.m_burstSearchMop.AlwaysCalcSlope	= this.AlwaysCalcSlope;
		}

		/// <summary>
		/// Refreshes the per-search settings. FindBurstByRFAmptd calls it each time, after updating
		/// m_dBmBurstTrig for the current slot.
		/// </summary>
		protected virtual void SetBurstSpec()
		{
			if ( this.IsThresholdLevelAbs )
			{
				this.m_burstSearchMop.TrigType		= BurstSearchMop.TrigTypeEnum.Absolute;
				this.m_burstSearchMop.AbsLevel		= this.ThresholdLevel;
			}
			else
			{
				this.m_burstSearchMop.TrigType		= BurstSearchMop.TrigTypeEnum.Absolute;
				this.m_burstSearchMop.AbsLevel		= this.m_dBmBurstTrig;
			}

			// With the defaults: 2.0 × 1e6 × 1.6276e-6 ≈ 3.255.
			double trigDelta						= this.BurstSlopeThreshold * 1e6 * this.BurstSlopeDetectPeriod;
			this.m_burstSearchMop.TrigDelta			= trigDelta;
			this.m_burstSearchMop.EdgeTime			= this.BurstSlopeDetectPeriod;
			this.m_burstSearchMop.MinOn				= this.MinAllowedBurstWidthTime;
			this.m_burstSearchMop.MaxOn				= this.MaxAllowedBurstWidthTime;
			this.m_burstSearchMop.NoiseFloor		= this.NoiseFloor;
		}
#endregion

		/// <summary>
		/// Raises the completed event unless the run was aborted.
		/// </summary>
		public virtual void ProcessResults()
		{
			if ( m_Aborted ) return;

			if ( !m_Aborted )
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
		} // ProcessResults


		/// <summary>
		/// Analyzes one slot of the latest capture. Example with a 1 µs sample interval and the
		/// defaults: the slot is 0.1823 + 2 × 0.3255 ms ≈ 833 points. The offset is (int)(200 µs /
		/// 1 µs), about 200 points, plus 833 × MeasSlotIndex. So slot 0 needs about 1033 acquired
		/// points.
		/// </summary>
		public void FindBurstType()
		{
			// Copied before the early return, so these results reflect the handler even when no
			// data arrived.
			this.Actual_DataFormat = m_IQAcqHandler.DataFormat;
			this.Actual_IFBW = m_IQAcqHandler.IFBW;
			this.Actual_SampleInterval = m_IQAcqHandler.SampleInterval;
			this.Entire_AcquisitionTime = m_IQAcqHandler.AcquisitionTime;
			this.Entire_AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;

			// MAC variableへStatusBitを返す
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

			// If there is no data, no points, or the run was aborted, BurstFound and
			// NumOfBurstsFound keep their previous values.
			if ( m_IQAcqHandler.DataFloat == null
				|| m_IQAcqHandler.DataFloat.Length == 0
				|| this.Entire_AcquisitionPoints == 0
				|| this.m_Aborted)
				return;

			// Power is computed for the whole capture first; the slot is then copied out of it.
			ConvertToMagSqr(m_IQAcqHandler.DataFloat, m_EntireMagSqr, Entire_AcquisitionPoints);

			// The burst arrays must exist before any search writes into them.
			AllocateArray();

			double ExpectedBurstSlotTime = this.RequestedCaptureTime + 2 * DisplayMarginTime;
			int displayPointsPerTimeslot = Convert.ToInt32(ExpectedBurstSlotTime / m_IQAcqHandler.SampleInterval);
			int timeSlotOffsetPoints = (int)(ExtraHeadingCaptureTime / m_IQAcqHandler.SampleInterval);
			// Each later slot is shifted by one full slot length.
			timeSlotOffsetPoints += m_measSlotIndex * displayPointsPerTimeslot;

			// A slot that runs past the capture, or a zero-length slot from a coarse sample
			// interval, ends the search with no burst.
			if ( timeSlotOffsetPoints + displayPointsPerTimeslot > Entire_AcquisitionPoints || displayPointsPerTimeslot == 0 )
			{
				BurstFound = false;
				NumOfBurstsFound = 0;
				return;
			}


			this.CopyArray(m_IQAcqHandler.DataFloat, 2 * timeSlotOffsetPoints, 2 * displayPointsPerTimeslot, m_AroundBurstIqAcqData);
			this.CopyArray(m_EntireMagSqr, timeSlotOffsetPoints, displayPointsPerTimeslot, m_AroundBurstMagSqr);

			bool burstFound_Debug;
			int numOfBurstsFound_Debug;
			bool idleSlotFound;
			// Leaves burst positions in m_BurstStartPoint and m_BurstWidthPoint as indices into
			// the slot buffer.
			FindBursts(
					out burstFound_Debug,
					out numOfBurstsFound_Debug,
					out idleSlotFound);

			// Reset first. It is set to a specific error only when that error's status entry is
			// newly added to StatusBits, so a repeated error leaves UNKNOWN_ERROR in place.
			EventErrorId = EvdoPvtBebopReturnErrors.UNKNOWN_ERROR;

			// For RFAmptd, a missing idle slot takes precedence over a missing burst. For None,
			// finding an idle slot means no active slot. Symbol reaches the default branch and
			// AssertUtil.DebugAssert.
			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					if ( !idleSlotFound )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_IDLE_SLOT_FOUND);
						// Status entries are keyed by StatusId; a null id or a key already present
						// adds nothing.
						if ( errorInfo.StatusId != null && !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId) )
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_IDLE_SLOT_FOUND;
						}

					}
					else if ( !burstFound_Debug )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_BURST_FOUND);
						if ( errorInfo.StatusId != null && !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId) )
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_BURST_FOUND;
						}
					}

					break;
				case BurstSyncType.None:	// ground only
					if ( idleSlotFound )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_ACTIVE_SLOT_FOUND);
						if ( errorInfo.StatusId != null && !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId) )
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_ACTIVE_SLOT_FOUND;
						}
					}
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch( burstSyncType )
			// Final verdict. RFAmptd keeps its result only when both an idle slot and a burst were
			// found. None reports exactly one burst unless the idle check found an idle slot,
			// whatever count DontFindBurs produced.
			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					if ( idleSlotFound && burstFound_Debug != false )
					{
						burstFound_Debug = true;
					}
					else
					{
						burstFound_Debug = false;
						numOfBurstsFound_Debug = 0;
					}
					break;
				case BurstSyncType.None:	// ground only
					if ( idleSlotFound )
					{
						burstFound_Debug = false;
						numOfBurstsFound_Debug = 0;
					}
					else
					{
						burstFound_Debug = true;
						numOfBurstsFound_Debug = 1;
					}
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch( burstSyncType )

			BurstFound = burstFound_Debug;
			NumOfBurstsFound = numOfBurstsFound_Debug;
			// Times are relative to the start of the slot buffer; for example, start point 326 at
			// 1 µs is 326 µs.
			for ( int i = 0; i < NumOfBurstsFound; i++ )
			{
				this.m_BurstStartTime[i] = this.m_BurstStartPoint[i] * m_IQAcqHandler.SampleInterval;
				this.m_BurstWidthTime[i] = this.m_BurstWidthPoint[i] * m_IQAcqHandler.SampleInterval;
			}

			// decimation
			{
				int pointsInResultTrace = (int)m_Variables[NameStrings.PointsInResultTrace].Value;
				// pointsInResultTrace is passed by reference and comes back as the number of
				// points written: either the slot length or the requested count rounded up to
				// even.
				var decimationRatio = DecimateByPreservingMinMax(m_AroundBurstMagSqr, m_AroundBurstMagSqrDecimated, m_AroundBurstIqAcqData, m_AroundBurstIqAcqDataDecimated, ref pointsInResultTrace);

				IQ_Data_MagSqr		=	m_AroundBurstMagSqrDecimated;
				IQ_Data_Volts		=	m_AroundBurstIqAcqDataDecimated;

				// Decimationしてない場合、小数点以下を含む
				if ( decimationRatio > 1 )
					Decimated_SampleInterval = Actual_SampleInterval * decimationRatio;
				else
					Decimated_SampleInterval = Actual_SampleInterval;
				// Example: 833 slot points and a request for 101 give a ratio of 833/101 ≈ 8.25,
				// 102 output points, and a decimated interval 8.25 times the actual one. With the
				// default int.MaxValue request the ratio is below 1, so the actual interval is
				// kept.
				Decimated_AcquisitionPoints = pointsInResultTrace;
				Decimated_AcquisitionTime = Decimated_AcquisitionPoints * Decimated_SampleInterval;

				TriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
			}
		}// end of FindBurstType()

		/// <summary>
		/// Virtual hook; this version returns the current display start point.
		/// </summary>
		protected virtual int RfSyncDelayAdjust()
		{
			return m_LatestDisplayStartPoint;
		}

		/// <summary>
		/// Example: a first burst at point 500 with a 326-point margin gives a display start of
		/// 174.
		/// </summary>
		protected virtual int CalculateLatestDisplayStartPoint( int firstBurstStartPoint, int displayMarginPoints)
		{
			return firstBurstStartPoint - displayMarginPoints;
		}

		/// <summary>
		/// Rebases the burst starts on m_LatestDisplayStartPoint and recomputes the times at the
		/// full-rate interval. Each call subtracts the offset again.
		/// </summary>
		protected virtual void ShiftBurstStartWidthInfo()
		{
			for ( int i = 0; i < this.NumOfBurstsFound; i++ )
			{
				this.m_BurstStartPoint[i] -= m_LatestDisplayStartPoint;

				this.m_BurstStartTime[i] = this.m_BurstStartPoint[i] * m_IQAcqHandler.SampleInterval;
				this.m_BurstWidthTime[i] = this.m_BurstWidthPoint[i] * m_IQAcqHandler.SampleInterval;
			}
		}

		/// <summary>
		/// Requests MAX_NUM_BURSTS_SUPPORTED entries for each array through
		/// Utilities.AllocateArray, which takes the field by reference so it can replace it.
		/// </summary>
		protected virtual void AllocateArray()
		{
			Utilities.AllocateArray(ref m_BurstStartPoint, PvT1xev.MAX_NUM_BURSTS_SUPPORTED);
			Utilities.AllocateArray(ref m_BurstWidthPoint, PvT1xev.MAX_NUM_BURSTS_SUPPORTED);
			Utilities.AllocateArray(ref m_BurstStartTime, PvT1xev.MAX_NUM_BURSTS_SUPPORTED);
			Utilities.AllocateArray(ref m_BurstWidthTime, PvT1xev.MAX_NUM_BURSTS_SUPPORTED);
			Utilities.AllocateArray(ref m_BurstThresholdResult, PvT1xev.MAX_NUM_BURSTS_SUPPORTED);
		}

		/// <summary>
		/// Converts interleaved I/Q into I² + Q² for each of outputLength points.
		/// </summary>
		protected void ConvertToMagSqr(float[] iqTrace, ArraySegmentEx<float> magSqrTrace, int outputLength)
		{
			// Precondition: iqTrace holds at least 2 × outputLength floats; it is checked only
			// through AssertUtil.DebugAssert.
			AssertUtil.DebugAssert(this.Name, (iqTrace.Length >= 2 * outputLength), string.Format("Input iqTrace's length({0}) < 2 * outputLength({1}))", iqTrace.Length, outputLength));

			magSqrTrace.Resize(outputLength);
			for ( int i = 0; i < outputLength; i++ )
			{
				float iData = iqTrace[2 * i];
				float qData = iqTrace[2 * i + 1];
				// An exactly zero sample is replaced before squaring: the first point takes its
				// right neighbor, the last takes its left, and any other takes the average of
				// both. Example: neighbors (1, 2) and (3, 4) give (2, 3) and a power of 13.
				if ( iData == 0 && qData == 0 )
				{
					if ( i == 0 )
					{
						iData = iqTrace[2 * i + 2];
						qData = iqTrace[2 * i + 3];
					}
					else if ( i == (outputLength - 1) )
					{
						iData = iqTrace[2 * i - 2];
						qData = iqTrace[2 * i - 1];
					}
					else
					{
						iData = (iqTrace[2 * i - 2] + iqTrace[2 * i + 2]) / 2;
						qData = (iqTrace[2 * i - 1] + iqTrace[2 * i + 3]) / 2;
					}
				}
				magSqrTrace[i] = iData * iData + qData * qData;
			}
		}

		/// <summary>
		/// Copies up to length elements starting at start, clamped to what remains. Example: a
		/// source of 100, start 90 and length 20 copies 10 elements and resizes dst to 10.
		/// </summary>
		protected void CopyArray<SRC, DEST>(SRC[] src, int start, int length, ArraySegmentEx<DEST> dst)
		{
			int newLength = Math.Min(length, src.Length - start) ;
			dst.Resize(newLength);

			dst.CopyFrom(src, start, 0, newLength);
		}

		/// <summary>
		/// Same clamping rule for a buffer source.
		/// </summary>
		protected void CopyArray<SRC, DEST>(ArraySegmentEx<SRC> src, int start, int length, ArraySegmentEx<DEST> dst)	// overload
		{
			int newLength = Math.Min(length, src.Length - start);
			dst.Resize(newLength);

			src.CopyTo(dst, start, 0, newLength);
		}

		/// <summary>
		/// arrange newNumOfPoints elements.
		/// </summary>
		/// <param name="srcMagSqr"></param>
		/// <param name="dstMagSqr"></param>
		/// <param name="srcIq"></param>
		/// <param name="dstIq"></param>
		protected double DecimateByPreservingMinMax(ArraySegmentEx<float> srcMagSqr, ArraySegmentEx<float> dstMagSqr, ArraySegmentEx<float> srcIq, ArraySegmentEx<float> dstIq, ref int newNumOfPoints)
		{
			// Preconditions, checked only through AssertUtil.DebugAssert: at least 2 output
			// points, at least 2 input points, and at least 4 IQ floats.
			AssertUtil.DebugAssert(this.Name, srcMagSqr != null);
			AssertUtil.DebugAssert(this.Name, srcIq != null);
			AssertUtil.DebugAssert(this.Name, newNumOfPoints >= 2);
			AssertUtil.DebugAssert(this.Name, srcMagSqr.Length >= 2);
			AssertUtil.DebugAssert(this.Name, srcIq.Length >= 4);

			int originalLength = srcMagSqr.Length;
			// The ratio uses the requested count, before the rounding to even below.
			double decimationRatio = (double)originalLength / newNumOfPoints;

			// No reduction is needed: everything is copied and the true length is reported. The
			// returned ratio is ≤ 1.
			if ( newNumOfPoints >= originalLength )
			{
				newNumOfPoints = originalLength;
				dstMagSqr.Resize(newNumOfPoints);
				dstIq.Resize(2 * newNumOfPoints);
				srcMagSqr.CopyTo(dstMagSqr, 0, 0, newNumOfPoints);
				srcIq.CopyTo(dstIq, 0, 0, 2 * newNumOfPoints);
				return decimationRatio;
			}

			// Each group produces a min/max pair, so the output count must be even; 101 becomes
			// 102.
			if ( newNumOfPoints % 2 != 0 )
				newNumOfPoints = newNumOfPoints + 1;
			dstMagSqr.Resize(newNumOfPoints);
			dstIq.Resize(2 * newNumOfPoints);

			for ( int i = 0; i < newNumOfPoints / 2; i++ )
			{
				// Group i covers source points from ceil(2·ratio·i) up to ceil(2·ratio·(i+1)).
				// With 1000 points and a ratio of 1000/101 ≈ 9.90, group 0 covers points 0–19, and
				// group 50 starts at 991 and would end at 1010.
				int start = (int)Math.Ceiling(decimationRatio * 2 * i);
				int end = (int)Math.Ceiling(decimationRatio * 2 * (i + 1));
				float max = 0, min = 0;
				int maxIndex = 0, minIndex = 0;

				// The j < Length check stops the last group at the end of the source buffer.
				for ( int j = start; j < end; j++ )
				{
					// The first point of a group seeds both extremes, so the initial zeros never
					// appear in the output.
					if ( j == start )
					{
						max = srcMagSqr[j];
						min = srcMagSqr[j];
						maxIndex = j;
						minIndex = j;
					}
					else if ( j < srcMagSqr.Length )
					{
						if ( max < srcMagSqr[j] )
						{
							max = srcMagSqr[j];
							maxIndex = j;
						}
						if ( min > srcMagSqr[j] )
						{
							min = srcMagSqr[j];
							minIndex = j;
						}
					}
				}

				// The pair is written in time order: whichever extreme came first is stored first.
				// Each point's I/Q pair travels with its magnitude, four floats per pair.
				if ( minIndex < maxIndex )
				{
					dstMagSqr[2 * i]     = min;
					dstMagSqr[2 * i + 1] = max;
					dstIq[4 * i]         = srcIq[2 * minIndex];
					dstIq[4 * i + 1]     = srcIq[2 * minIndex + 1];
					dstIq[4 * i + 2]     = srcIq[2 * maxIndex];
					dstIq[4 * i + 3]     = srcIq[2 * maxIndex + 1];
				}
				else
				{
					dstMagSqr[2 * i]     = max;
					dstMagSqr[2 * i + 1] = min;
					dstIq[4 * i]         = srcIq[2 * maxIndex];
					dstIq[4 * i + 1]     = srcIq[2 * maxIndex + 1];
					dstIq[4 * i + 2]     = srcIq[2 * minIndex];
					dstIq[4 * i + 3]     = srcIq[2 * minIndex + 1];
				}
			}

			return decimationRatio;
		}

		/// <summary>
		/// Classifies the slot and searches it for bursts. Points are laid out as a leading margin
		/// (idleSlotMeanRange), the expected burst (burstSlotMeanRange), then a trailing margin.
		/// The two margins give the outer level and the burst area gives the middle level. Each
		/// window is averaged after trimming idleSlotMeanRangeTmp points from both of its ends.
		/// </summary>
		protected virtual void FindBurstByRFAmptd(ArraySegmentEx<float> magSqArray, double entireCaptureTime, double sampleInterval, out bool burstFound, out int numOfBurstsFound, out bool idleSlotFound)
		{
			int points = magSqArray.Length;
			burstFound = false;
			numOfBurstsFound = 0;
			idleSlotFound = false;
			// An empty buffer returns with all outputs false or 0.
			if ( points == 0 )
				return;

			// check noise floor
			double maxMagSq = MathUtilities.Max(magSqArray);
			double maxMagSqdBm = m_slopeMop.magSqTodBm(maxMagSq, PvT1xev.LIMIT_LEVEL);		// 無限大対策
			// A slot whose peak is below NoiseFloor returns with nothing found and no idle slot.
			if ( maxMagSqdBm < this.NoiseFloor )
				return;

			// idleSlotMeanRangeInterval is 30 times a rounded point count. It caps the trim of
			// each averaging window and sets the tolerance around the expected burst start.
			const int OFFSET = 30;
			// finding idle slot
			int idleSlotMeanRangeInterval = OFFSET * Convert.ToInt32(8.138020833333334e-07 / sampleInterval);

			int idleSlotMeanRange = Convert.ToInt32(this.DisplayMarginTime / sampleInterval);
			int burstSlotMeanRange = Convert.ToInt32(this.ExpectedBurstWidthTime / sampleInterval);
			int idleSlotMeanRangeTmp = idleSlotMeanRangeInterval;
			// The trim is the smallest of that interval, half the burst range and half the margin
			// range. Example at 1 µs: interval 30 × 1 = 30, burst 182 points, margin 326 points,
			// so the trim is 30.
			double idleSlotMeanRangeTmp2 = (double)burstSlotMeanRange / 2;
			if ( idleSlotMeanRangeTmp2 > (double)idleSlotMeanRange / 2 )
				idleSlotMeanRangeTmp2 = (double)idleSlotMeanRange / 2;
			if ( idleSlotMeanRangeTmp > idleSlotMeanRangeTmp2 )
				idleSlotMeanRangeTmp = (int)idleSlotMeanRangeTmp2;
			points = magSqArray.Length;
			int startPoints = 0;
			int stopPoints = 0;

			{
				// For that example the windows are: middle [356, 478), leading [30, 296), trailing
				// [538, 804). Each bound is clamped to 0..points, so a short slot shrinks or
				// empties a window.
				startPoints = idleSlotMeanRange + idleSlotMeanRangeTmp;
				stopPoints = idleSlotMeanRange + burstSlotMeanRange - idleSlotMeanRangeTmp;
				int startPoints2 = idleSlotMeanRangeTmp;
				int stopPoints2 = idleSlotMeanRange - idleSlotMeanRangeTmp;
				int startPoints3 = idleSlotMeanRange + burstSlotMeanRange + idleSlotMeanRangeTmp;
				int stopPoints3 = idleSlotMeanRange + burstSlotMeanRange + idleSlotMeanRange - idleSlotMeanRangeTmp;
				if ( startPoints < 0 ) startPoints = 0;
				if ( startPoints > points ) startPoints = points;
				if ( stopPoints < 0 ) stopPoints = 0;
				if ( stopPoints > points ) stopPoints = points;
				if ( startPoints2 < 0 ) startPoints2 = 0;
				if ( startPoints2 > points ) startPoints2 = points;
				if ( stopPoints2 < 0 ) stopPoints2 = 0;
				if ( stopPoints2 > points ) stopPoints2 = points;
				if ( startPoints3 < 0 ) startPoints3 = 0;
				if ( startPoints3 > points ) startPoints3 = points;
				if ( stopPoints3 < 0 ) stopPoints3 = 0;
				if ( stopPoints3 > points ) stopPoints3 = points;
				double noiseFloorMean = 0;
				double idleSlotMean = 0;
				double idleSlotMeanWithPowerdBm = 0;
				int i;
				for ( i = startPoints2; i < stopPoints2; i++ )
				{
					noiseFloorMean += magSqArray[i];
				}
				for ( i = startPoints3; i < stopPoints3; i++ )
				{
					noiseFloorMean += magSqArray[i];
				}
				// The outer mean averages both margin windows together before it is converted to
				// dBm.
				noiseFloorMean = noiseFloorMean / (stopPoints2 - startPoints2 + stopPoints3 - startPoints3);

				noiseFloorMean = m_slopeMop.magSqTodBm(noiseFloorMean, PvT1xev.LIMIT_LEVEL);
				for ( i = startPoints; i < stopPoints; i++ )
				{
					idleSlotMean += magSqArray[i];
				}
				idleSlotMean = idleSlotMean / (stopPoints - startPoints);
				idleSlotMean = m_slopeMop.magSqTodBm(idleSlotMean, PvT1xev.LIMIT_LEVEL);
				// Outer level minus middle level. In the example, an outer level of -60 dBm and a
				// middle level of -30 dBm give -30, which is at or below -7, so idleSlotFound
				// becomes true.
				idleSlotMeanWithPowerdBm = noiseFloorMean - idleSlotMean;
				if ( idleSlotMeanWithPowerdBm <= this.IdleSlotThreshold )	// 限界値設定よって変更可能になる
				{
					idleSlotFound = true;
				}
				else
					idleSlotFound = false;

				// The relative search level is the middle level plus ThresholdLevel, for example
				// -30 + (-20) = -50 dBm. SetBurstSpec uses it when IsThresholdLevelAbs is false.
				this.m_dBmBurstTrig = idleSlotMean + this.ThresholdLevel;
				this.SetBurstSpec();
				numOfBurstsFound = 0;
				switch ( BurstSync )
				{
					case BurstSyncType.RFAmptd:
					{
						numOfBurstsFound = 0;
						// Each pass runs the helper with the same Offset on the same buffer. A
						// result is kept only if R_start lies strictly between margin − interval
						// and margin + interval, which is 296 and 356 in the example.
						for ( i = 0; i < this.MaxNumOfBurstsToFind; i++ )
						{
							this.m_burstSearchMop.Offset = idleSlotMeanRange / 2;
							m_burstSearchMop.operate(magSqArray, entireCaptureTime);

							int startPointOffsetMin = idleSlotMeanRange - idleSlotMeanRangeInterval;
							int startPointOffsetMax = idleSlotMeanRange + idleSlotMeanRangeInterval;
							// The first pass decides the outcome: a helper error ends the search
							// with no bursts, and an out-of-window start also clears
							// idleSlotFound. Later passes just skip results that do not qualify.
							if ( i == 0 )
							{
								if ( m_burstSearchMop.R_error != 0 )
									break;
								else
								{
									if ( m_burstSearchMop.R_start <= startPointOffsetMin || m_burstSearchMop.R_start >= startPointOffsetMax )
									{
										idleSlotFound = false;
										break;
									}
									else
									{
										this.m_BurstStartPoint[numOfBurstsFound] = m_burstSearchMop.R_start;
										this.m_BurstWidthPoint[numOfBurstsFound] = m_burstSearchMop.R_width;
										this.m_BurstThresholdResult[numOfBurstsFound] = m_burstSearchMop.R_level;
										numOfBurstsFound++;
									}
								}
							}
							else
							{
								if ( m_burstSearchMop.R_error == 0
									&& m_burstSearchMop.R_start > startPointOffsetMin && m_burstSearchMop.R_start < startPointOffsetMax )
								{
									this.m_BurstStartPoint[numOfBurstsFound] = m_burstSearchMop.R_start;
									this.m_BurstWidthPoint[numOfBurstsFound] = m_burstSearchMop.R_width;
									this.m_BurstThresholdResult[numOfBurstsFound] = m_burstSearchMop.R_level;
									numOfBurstsFound++;
								}
							}
						}
					}
						break;
					case BurstSyncType.None:	// ground only
						// On the None path, one burst is placed at the end of the leading margin
						// with the expected width, and -999 is recorded as its level.
						this.m_BurstStartPoint[0] = idleSlotMeanRange;
						this.m_BurstWidthPoint[0] = burstSlotMeanRange;
						this.m_BurstThresholdResult[0] = -999;
						numOfBurstsFound = 1;
						break;
					default:
						AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
						break;
				} // switch( burstSyncType )

				if ( numOfBurstsFound > 0 )
				{
					burstFound = true;
				}
				else
					burstFound = false;
			}
		}// end of FindBurstByRFAmptd()

		/// <summary>
		/// Reports nothing found and calls AssertUtil.DebugAssert.
		/// </summary>
		protected virtual void FindBurstBySymbolSync(ArraySegmentEx<float> magSqArray, double entireCaptureTime, out bool burstFound, out int numOfBurstsFound)
		{
			burstFound = false;
			numOfBurstsFound = 0;
			AssertUtil.DebugAssert(this.Name, false, "not supported yet");
		}

		/// <summary>
		/// Places numOfBurstsToFind bursts without looking at the data, spaced
		/// ExpectedBurstSlotTime apart. Example at 1 µs: starts at 326, then 326 + 833 = 1159, and
		/// so on, each 182 points wide.
		/// </summary>
		protected virtual void DontFindBurs(ArraySegmentEx<float> magSqArray, double sampleInterval, int numOfBurstsToFind, out bool burstFound, out int numOfBurstsFound)
		{
			int points = magSqArray.Length;
			// Only an empty buffer gives a "no burst" result here.
			if ( points == 0 )
			{
				burstFound = false;
				numOfBurstsFound = 0;
				return;
			}

			int startOffset = Convert.ToInt32(DisplayMarginTime / sampleInterval);
			int occupiedLength = Convert.ToInt32(ExpectedBurstSlotTime / sampleInterval);
			int burstLength = Convert.ToInt32(ExpectedBurstWidthTime / sampleInterval);
			
			for ( int i = 0; i < numOfBurstsToFind; i++ )
			{
				int startPoint = startOffset + i * occupiedLength;
				int width = burstLength;
				this.m_BurstStartPoint[i] = startPoint;
				this.m_BurstWidthPoint[i] = width;
				this.m_BurstThresholdResult[i] = -999;
			}
			burstFound = true;
			numOfBurstsFound = numOfBurstsToFind;
		}

		/// <summary>
		/// Reruns the burst classification on a supplied power trace at Decimated_SampleInterval,
		/// so FindBurstType must already have set that interval and allocated the burst arrays. The
		/// reporting and final verdict follow FindBurstType's rules, but only the first burst's
		/// times are updated.
		/// </summary>
		public void FindBurstWidth(ArraySegmentEx<float> magSqArray)
		{
			if ( m_Aborted ) return;

			// MAC variableへStatusBitを返す
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
			bool burstFound_Debug = false;
			int numOfBurstsFound_Debug = 0;
			bool idleSlotFound = false;
			// The same value as the ExpectedBurstSlotTime default; it is passed as the
			// capture-time argument.
			double expectedBurstSlotTime = 6.0 / 7200;
			double sampleInterval = Decimated_SampleInterval;
			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					FindBurstByRFAmptd(magSqArray,
										expectedBurstSlotTime,
										sampleInterval,
										out burstFound_Debug,
										out numOfBurstsFound_Debug,
										out idleSlotFound);
					break;
				case BurstSyncType.None:
					DontFindBurs(magSqArray,
								sampleInterval,
								MaxNumOfBurstsToFind,
								out burstFound_Debug,
								out numOfBurstsFound_Debug);
					break;
				case BurstSyncType.Symbol:
					FindBurstBySymbolSync(magSqArray,
											expectedBurstSlotTime,
											out burstFound_Debug,
											out numOfBurstsFound_Debug);
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch
			// For None with filtering on, the RFAmptd check overwrites the fixed placement and
			// supplies idleSlotFound.
			if ( BurstSync == BurstSyncType.None && IdleSlotFiltering )
			{
				FindBurstByRFAmptd(magSqArray,
									expectedBurstSlotTime,
									sampleInterval,
									out burstFound_Debug,
									out numOfBurstsFound_Debug,
									out idleSlotFound);
			}

			EventErrorId = EvdoPvtBebopReturnErrors.UNKNOWN_ERROR;
			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					if ( !idleSlotFound )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_IDLE_SLOT_FOUND);
						if (errorInfo.StatusId != null && !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId))
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_IDLE_SLOT_FOUND;
						}

					}
					else if ( !burstFound_Debug )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_BURST_FOUND);
						if ( errorInfo.StatusId != null &&  !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId))
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_BURST_FOUND;	
						}

					}

					break;
				case BurstSyncType.None:	// ground only
					if ( idleSlotFound )
					{
						EvdoPvtMacErrorInfo errorInfo = m_MacErrorTable.GetErrorInfo((int)EvdoPvtMacErrorTable.ErrorNumber.PVT_ERROR_NO_ACTIVE_SLOT_FOUND);
						if ( errorInfo.StatusId != null && !(m_Variables["StatusBits"].Value as Hashtable).ContainsKey(errorInfo.StatusId))
						{
							(m_Variables["StatusBits"].Value as Hashtable).Add(errorInfo.StatusId, errorInfo.Error);
							EventErrorId = EvdoPvtBebopReturnErrors.PVT_ERROR_NO_ACTIVE_SLOT_FOUND;	
						}

					}
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch
			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					if ( idleSlotFound && burstFound_Debug != false )
					{
						burstFound_Debug = true;
					}
					else
					{
						burstFound_Debug = false;
						numOfBurstsFound_Debug = 0;
					}
					break;
				case BurstSyncType.None:	// ground only
					if ( idleSlotFound )
					{
						burstFound_Debug = false;
						numOfBurstsFound_Debug = 0;
					}
					else
					{
						burstFound_Debug = true;
						numOfBurstsFound_Debug = 1;
					}
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch

			//for FPS
			BurstFound = burstFound_Debug;
			NumOfBurstsFound = numOfBurstsFound_Debug;
			this.m_BurstStartTime[0] = this.m_BurstStartPoint[0] * Decimated_SampleInterval;
			this.m_BurstWidthTime[0] = this.m_BurstWidthPoint[0] * Decimated_SampleInterval;
		}
		/// <summary>
		/// True only when a burst was found and either averaging is off or the counter is below 2.
		/// For example, AverageState true with a counter of 512 gives false.
		/// </summary>
		protected virtual bool NeedToUpdateBurstTimingInfo(bool burstFound)
		{
			if ( burstFound && ( !AverageState || AverageCounter < 2 ) )
				return true;
			else
				return false;
		}
#endregion

#region private method
		/// <summary>
		/// Runs the search on the slot power buffer at the full-rate sample interval. The outputs
		/// start as "nothing found", so Symbol and out-of-range types report no burst.
		/// </summary>
		private void FindBursts(
								out bool burstFound,
								out int numOfBurstsFound,
								out bool idleSlotFound)
		{
			burstFound = false;
			numOfBurstsFound = 0;
			idleSlotFound = false;

			switch ( BurstSync )
			{
				case BurstSyncType.RFAmptd:
					FindBurstByRFAmptd(m_AroundBurstMagSqr,
										6.0 / 7200,
										m_IQAcqHandler.SampleInterval,
										out burstFound,
										out numOfBurstsFound,
										out idleSlotFound);
					break;
				case BurstSyncType.None:
					DontFindBurs(m_AroundBurstMagSqr,
								m_IQAcqHandler.SampleInterval,
								MaxNumOfBurstsToFind,
								out burstFound,
								out numOfBurstsFound);
					break;
				case BurstSyncType.Symbol:
					FindBurstBySymbolSync(m_AroundBurstMagSqr,
											6.0 / 7200,
											out burstFound,
											out numOfBurstsFound);
					break;
				default:
					AssertUtil.DebugAssert(this.Name, false, "BurstSync out of range");
					break;
			} // switch

			if ( BurstSync == BurstSyncType.None && IdleSlotFiltering )
			{
				FindBurstByRFAmptd( m_AroundBurstMagSqr,
									6.0 / 7200,
									m_IQAcqHandler.SampleInterval,
									out burstFound,
									out numOfBurstsFound,
									out idleSlotFound);
			}
		}
#endregion

	} // class
} // namespace
