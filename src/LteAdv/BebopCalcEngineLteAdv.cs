/*
 * Declares the state of an LTE-Advanced calculation engine that derives from BebopCalcEngine. This
 * includes fixed capacity limits and sentinels, settings for component-carrier and multi-engine
 * runs, many float buffers for traces and decoded results, and an on/off flag for each trace,
 * table or view. The only logic is in two derived flags, IsChanTypeNeeded and
 * IsConstellationNeeded, and in the typed handler accessor. The two flags OR together many view
 * flags, so a caller can ask one question instead of checking each view. Almost every member is an
 * auto-property or field with no initializer, so reference-typed ones start null, numbers start at
 * zero and bools start false until assigned.
 */
using Agilent.Common.Types;
using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SA.MAC.Msr;
using Agilent.SA.Instrument;
using Agilent.SAPhysics;
using Agilent.Physics;
using System.Collections;
using Agilent.SA.MAC;
using Agilent.SA.MAC.FFT;
using System.Xml.Serialization;
using Agilent.SA.MAC.LteAdv;
using System.Collections.Generic;

namespace Agilent.SA.MAC.LteAdv
{
	public partial class BebopCalcEngineLteAdv : BebopCalcEngine
	{ 
		#region constant
		/// <summary>
		/// Sentinel -999, declared once as int and once as double so integer and floating results
		/// can each be compared against a value of their own type. As public const values, they are
		/// copied into every assembly that references them at compile time, so changing them means
		/// rebuilding those callers as well.
		/// </summary>
		public const int INVALID_RESULT_INTVALUE = -999;
		public const double INVALID_RESULT_VALUE = -999.0;
		/// <summary>
		/// Fixed at 50.0. As a public const, it is compiled into referencing code in the same way
		/// as the sentinels above, so a new value only reaches callers that are rebuilt.
		/// </summary>
		public const double IMPEDANCE = 50.0;
		/// <summary>
		/// Has the same value (672560) as the private IqMeasVMaxLength below, but the two are
		/// separate constants. Editing one leaves the other unchanged, so keep them in step
		/// wherever both size the same data.
		/// </summary>
		public const int FOFDMMEASV_LENGTH = 672560;
        	/// <summary>
        	/// Private upper bounds start here. Being private, they can be read from every partial
        	/// declaration of this class but from nowhere outside it, and as const values they
        	/// cannot be changed at run time.
        	/// </summary>
        	private const int MaxUserNumber = 50;
		private const int MaxUplinkSlotNumber = 40;
		private const int MaxNumOfSubcarriers = 1201;
		private const int MaxNumOfSubcarriersPrach = 14400;
		private const int MaxFFTSizePrach = 98304;
		private const int MaxFFTSizePusch = 8192;
		private const int MaxNumOfRBs = 100;
		private const int MaxNumOfSymbols = 280;
		private const int IqMeasVMaxLength =	672560;
		private const int IdealConstellationPositionNumber = 800;
		private const int MaxDecodedFrames = 3;
		private const int MaxDecodedSlots = 40;
		private const int MaxDecodedPhich = 8000;
		private const int MaxDecodedPdcch = 1760;
		private const int MaxDecodedPucch = 40;
		private const int MaxDecodedPusch = 40;
		private const int NumPuschWordsPerCqi = 12;
		private const int NumPucchWordsPerCqi = 1;
		private const int MaxNumOfDetectedAllocations = 200000;
		/// <summary>
		/// Ten subframes make one radio frame, as in the LTE frame structure.
		/// </summary>
		private const int NumberOfSubframesPerRadioFrame = 10;
        	private const int MaxNumberOfAntenna = 4;

		#endregion

		/// <summary>
		/// Protected field with no initializer, so it is null until the class or a subclass assigns
		/// it, and a subclass can replace it at any time.
		/// </summary>
		protected IArrayManagerObserverImpl _arrayManagerObserver;
		#region Dynamic Application-level Control
		/// <summary>
		/// Fixed at false in this class. Because it is a protected virtual getter, a subclass can
		/// override it, and any read inside this class then returns the override's value.
		/// </summary>
		protected virtual bool GetValueWithNoException
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// Plain auto-property that reads false until assigned. It is independent of
		/// NBIoTIncludeInactivePaths below, so setting one does not set the other.
		/// </summary>
		public bool IsCurrentNBIoT { get; set; }

		/// <summary>
		/// Casts the base BebopHandler to LteBebopHandler on every access instead of caching the
		/// result, so a later reassignment of BebopHandler is seen at once. A null handler comes
		/// back as null, and a handler of any other type throws InvalidCastException at this cast.
		/// </summary>
		internal Agilent.SA.MAC.LteBebopHandler TheBebopHandler
		{
		    get
		    {
				return (Agilent.SA.MAC.LteBebopHandler)BebopHandler;
		    }
		}	
		#endregion

        /// <summary>
        /// Plain flag with no logic attached in this class; it reads false until assigned.
        /// </summary>
        public bool InRecomputation { get; set; }

        // current component carrier
        // -1 means no indicated CC
        public int CurrentCC { get; set; }

        // If AcqInAggregatedBW is true, for PSS/SSS/RSRP/RSRQ the result is measured on
        // the complete spectrum of the aggregated carriers
        // If AcqInAggregatedBW is false, for PSS/SSS/RSRP/RSRQ the result is measured on
        // the center 6 RBs in each component carrier
        // It is a user specified value and cannot be changed unilaterally
        public bool AcqInAggregatedBW { get; set; }

        // The master related variable is used to mark the current thread
        // If an engine is the master, that means we should return the result waveform into
        // UpdateSummary.
        public bool IsMaster { get; set; } 

        // Thread performance related variable
        // before each recalculation, thread data list not only need to be recreate because the number likely is different, also the hashtable inside
        // couldn't be reused because it possibly it will change its key
        internal IList<System.Collections.Hashtable> ThreadDataList { get; set; }

        // This data is saved for each component carrier, so it is updated before each calculation
        // And then each thread will fetch it from the master
        public System.Collections.Hashtable NonBebopParameterData { get; set; }
        /// <summary>
        /// List of engines of this same type, null until assigned. List&lt;T&gt; provides no
        /// locking, so while several threads use the list it must not be modified during iteration.
        /// </summary>
        public List<BebopCalcEngineLteAdv> CalcEngineList { get; set; }

        /// <summary>
        /// 0 : Auto, the default measurment, 1 : Manual, 2 : RbPower
        /// </summary>
        public int AverageType { get; set; }
        /// <summary>
        /// Int with default 0. No rule in this class limits its range, unlike AverageType, whose
        /// allowed values are documented above.
        /// </summary>
        public int AverageMode { get; set; }
        /// <summary>
        /// Reads 0.0 until assigned, so any use that divides by it needs a nonzero value set first.
        /// </summary>
        public double OriginalSampleInterval { get; set; }

        /// <summary>
        /// Non-generic Hashtable, so keys and values are typed as object. Value types are boxed on
        /// insert, every read needs a cast, and looking up a missing key returns null instead of
        /// throwing.
        /// </summary>
        public System.Collections.Hashtable ChannelTypeLookUpTable { get; set; }

        /// <summary>
        /// The max RbIndex in user equipment
        /// </summary>
        public int MaxRbIndex { get; set; }

		/// <summary>
		/// Publicly settable, so the engine uses whichever instance was last assigned. It is null
		/// until then.
		/// </summary>
		public Agilent.SA.MAC.FFT.FftConductor FftConductor { get; set; }
		#region TraceData
		/// <summary>
		/// Trace and decoded-result buffers start here, each an ArraySegmentEx&lt;float&gt;. With
		/// no initializers they start null, and assigning one replaces the reference rather than
		/// copying data into an existing buffer.
		/// </summary>
		public ArraySegmentEx<float> SpectrumV { get; set; }
		public ArraySegmentEx<float> InstSpectrumV { get; set; }
		public ArraySegmentEx<float> FftData_InputIq { get; set; }
		public ArraySegmentEx<float> IqMeas { get; set; } 
		public ArraySegmentEx<float> IqRef { get; set; }
		public ArraySegmentEx<float> DerotatedIqMeas { get; set; }
		public ArraySegmentEx<float> DerotatedIqRef { get; set; }
		public ArraySegmentEx<float> IqFreqMeas { get; set; } 
		public ArraySegmentEx<float> IqFreqRef { get; set; }
		public ArraySegmentEx<float> ErrorVectorV { get; set; }
		public ArraySegmentEx<float> RmsErrorVectorTimeV { get; set; } 
		public ArraySegmentEx<float> RmsErrorVectorSpectrumV { get; set; }
		public ArraySegmentEx<float> FofdmStatePos { get; set; } 
		public ArraySegmentEx<float> NBIotDerotatedStatePos { get; set; }
		public ArraySegmentEx<float> FofdmModFmt { get; set; }
		public ArraySegmentEx<float> FofdmModFmtTemp { get; set; }
		public ArraySegmentEx<float> RntiPerUserV { get; set; }
		public ArraySegmentEx<float> ChanTypePerRBLayer0V { get; set; }
		public ArraySegmentEx<float> ChanTypePerRBLayer0VInbandEmission { get; set; }
		public ArraySegmentEx<float> ChanTypePerRBLayer0VTemp { get; set; }
		public ArraySegmentEx<float> EvmPerUserV { get; set; }
		public ArraySegmentEx<float> EvmPerUERSV { get; set; }
		public ArraySegmentEx<float> EvmPerUserLayer0V { get; set; }
		public ArraySegmentEx<float> PowerPerUserV { get; set; }
		public ArraySegmentEx<float> PwrPerUESpecificRSV { get; set; }
		public ArraySegmentEx<float> PowerPerUserLayer0V { get; set; }
		public ArraySegmentEx<float> ModFormatPerUserV { get; set; }
		public ArraySegmentEx<float> ModFormatPerUserLayer0V { get; set; }
		public ArraySegmentEx<float> NumRbPerUserV { get; set; }
		public ArraySegmentEx<float> NumRbPerUESpecificRSV { get; set; }
		public ArraySegmentEx<float> NumRbPerUserLayer0V { get; set; }
		public ArraySegmentEx<float> DetectedPUCCHFormatPerSlotV { get; set; }
		public ArraySegmentEx<float> DetNumTxAntennaPerFrameV { get; set; }
		public ArraySegmentEx<float> DetTransmissionBWPerFrameV { get; set; }
		public ArraySegmentEx<float> DetPhichAllocPerFrameV { get; set; }
		public ArraySegmentEx<float> DetPhichDurationModePerFrameV { get; set; }
		public ArraySegmentEx<float> DetSystemFrameNumberPerFrameV { get; set; }
		public ArraySegmentEx<float> DetNumPDCCHSymPerSlotV { get; set; }
		public ArraySegmentEx<float> DetPdcchRntiV { get; set; }
		public ArraySegmentEx<float> DetPdcchPayloadLenV { get; set; }
		public ArraySegmentEx<float> DetPdcchCceAggLevV { get; set; }
		public ArraySegmentEx<float> DetPdcchCceOffsetV { get; set; }
		public ArraySegmentEx<float> DetPdcchDciFormatV { get; set; }
		public ArraySegmentEx<float> DetPdcchRbAssignTypeV { get; set; }
		public ArraySegmentEx<float> DetPdcchRbAssignWord0V { get; set; }
		public ArraySegmentEx<float> DetPdcchRbAssignWord1V { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1ModCodingV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1NewDataV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1RedundVerV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2ModCodingV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2NewDataV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2RedundVerV { get; set; }
		public ArraySegmentEx<float> DetPdcchHarqProcessV { get; set; }
		public ArraySegmentEx<float> DetPdcchTPCV { get; set; }
		public ArraySegmentEx<float> DetPdcchFmt3TPCWord0V { get; set; }
		public ArraySegmentEx<float> DetPdcchFmt3TPCWord1V { get; set; }
		public ArraySegmentEx<float> DetPdcchUlCyclicShiftV { get; set; }
		public ArraySegmentEx<float> DetPdcchTddAssignIndexV { get; set; }
		public ArraySegmentEx<float> DetPdcchUlCqiRequestV { get; set; }
		public ArraySegmentEx<float> DetPdcchTPMIV { get; set; }
		public ArraySegmentEx<float> DetPdcchFmtSpecificFlagV { get; set; }
		public ArraySegmentEx<float> DetPdcchNumPrbV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1TbsV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2TbsV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1CrcV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2CrcV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb1PwrPaDbV { get; set; }
		public ArraySegmentEx<float> DetPdcchTb2PwrPaDbV { get; set; }
		public ArraySegmentEx<float> DetPdcchPwrBoostDbV { get; set; }
		public ArraySegmentEx<float> DetPdcchScramblingIDV { get; set; }
		public ArraySegmentEx<float> DetPdcchCarrierIndicatorV { get; set; }
		public ArraySegmentEx<float> DetPhichAckNackV { get; set; }
		public ArraySegmentEx<float> DetPdcchSrsRequestV { get; set; }
		public ArraySegmentEx<float> DetPdcchResourceAllocTypeV { get; set; }
		public ArraySegmentEx<float> DetSIB1BRRepetitionNumPerFrameV { get; set; }
		public ArraySegmentEx<float> DetPucchRntiV { get; set; }
		public ArraySegmentEx<float> DetPucchChanTypeV { get; set; }
		public ArraySegmentEx<float> DetPucchNumPrbV { get; set; }
		public ArraySegmentEx<float> DetPucchPwrV { get; set; }
		public ArraySegmentEx<float> DetPucchNPucchResourceIndexV { get; set; }
		public ArraySegmentEx<float> DetPucchCrcV { get; set; }
		public ArraySegmentEx<float> DetPucchHarqAckInfoV { get; set; }
		public ArraySegmentEx<float> DetPucchHarqAckInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPucchSrInfoV { get; set; }
		public ArraySegmentEx<float> DetPucchSrInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPucchCqiPmiInfoV { get; set; }
		public ArraySegmentEx<float> DetPucchCqiPmiInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPuschRntiV { get; set; }
		public ArraySegmentEx<float> DetPuschChanTypeV { get; set; }
		public ArraySegmentEx<float> DetPuschNumPrbV { get; set; }
		public ArraySegmentEx<float> DetPuschPwrV { get; set; }
		public ArraySegmentEx<float> DetPuschUlCyclicShiftV { get; set; }
		public ArraySegmentEx<float> DetPuschTb1ModCodingV { get; set; }
		public ArraySegmentEx<float> DetPuschTb1RedundVerV { get; set; }
		public ArraySegmentEx<float> DetPuschTb1TbsV { get; set; }
		public ArraySegmentEx<float> DetPuschTb1CrcV { get; set; }
		public ArraySegmentEx<float> DetPuschHarqAckInfoV { get; set; }
		public ArraySegmentEx<float> DetPuschHarqAckInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPuschHarqAckOffsetIndexV { get; set; }
		public ArraySegmentEx<float> DetPuschRiInfoV { get; set; }
		public ArraySegmentEx<float> DetPuschRiInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPuschRiOffsetIndexV { get; set; }
		public ArraySegmentEx<float> DetPuschCqiPmiInfoV { get; set; }
		public ArraySegmentEx<float> DetPuschCqiPmiInfoSizeV { get; set; }
		public ArraySegmentEx<float> DetPuschCqiPmiOffsetIndexV { get; set; }
		public ArraySegmentEx<float> DetPuschTddHarqBundScramSeqV { get; set; }
		public ArraySegmentEx<float> DetectedPrecodingPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedNumLayersPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedNumCodewordsPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedCDDPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedCodebookIdxPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedCW0EnabledPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedCW1EnabledPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedNumAllocsPerUserV { get; set; }
		public ArraySegmentEx<float> DetectedRbStartPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedRbEndPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedSlotStartPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedSlotEndPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedModTypePerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedCW1ModTypePerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedPowerPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedPowerCW1PerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedFrameIndexPerAllocV { get; set; }
		public ArraySegmentEx<float> DetectedRNTIPerUserV { get; set; }
		public ArraySegmentEx<float> DetActivePerUESpecificRSV { get; set; }
		public ArraySegmentEx<float> DetUserSpecificRSPowerV { get; set; }
		public ArraySegmentEx<float> DetUserSpecificRSAntennaPortIndexV { get; set; }
		public ArraySegmentEx<float> DetNscidV { get; set; }
		public ArraySegmentEx<float> DetPmchActiveV { get; set; }
		public ArraySegmentEx<float> DetPmchModTypeV { get; set; }
		public ArraySegmentEx<float> PuschMirrorV { get; set; }
		public ArraySegmentEx<float> detCurTxNBPerSlotV { get; set; }
		public ArraySegmentEx<float> detRbStartEndPerSlotV {get; set; }
		public ArraySegmentEx<float> detPuschScalerPerSlotV { get; set; }
		public ArraySegmentEx<float> detPuschDmrsScalerPerSlotV { get; set; }
		public ArraySegmentEx<float> detPucchFormatPerSlotV { get; set; }
		public ArraySegmentEx<float> detPucchN1PerSlotV { get; set; }
		public ArraySegmentEx<float> detPucchScalerPerSlotV { get; set; }
		public ArraySegmentEx<float> detPucchDmrsScalerPerSlotV { get; set; }
		public ArraySegmentEx<float> detPucchN3PerSlotV { get; set; }
		public ArraySegmentEx<float> detSrsScalerPerSlotV { get; set; }
		public ArraySegmentEx<float> NumLayersPerUESpecificRSV { get; set; }
		public ArraySegmentEx<float> EqPointsPerUESpecificRSLayer0V { get; set; }
		public ArraySegmentEx<float> LocUESpecificRSLayer0V { get; set; }
		public ArraySegmentEx<float> ValueUESpecificRSInput0Layer0V { get; set; }
		public ArraySegmentEx<float> RBEqPointsPerUESpecificRSLayer0V { get; set; }
		public ArraySegmentEx<float> RBLocUESpecificRSLayer0V { get; set; }
		public ArraySegmentEx<float> RBValueUESpecificRSInput0Layer0V { get; set; }
		public ArraySegmentEx<float> UserValueUESpecificRSInput0Layer0V { get; set; }
		public ArraySegmentEx<float> DecodedChanTypeCW0V { get; set; }
		public ArraySegmentEx<float> DecodedChanTypeCW0VTemp { get; set; }
		public ArraySegmentEx<float> DecodedCodelenCW0V { get; set; }
		public ArraySegmentEx<float> DecodedSymCW0BV { get; set; }
		public ArraySegmentEx<float> SymLayer0BV { get; set; }
		/// <summary>
		/// Per-view activity flags, all false by default. Every one of them except
		/// IsFrameSummaryTraceActive feeds IsChanTypeNeeded, and the ten IQ flags also feed
		/// IsConstellationNeeded.
		/// </summary>
		public bool IsIqMeasTraceActive { get; set; }
		public bool IsIqRefTraceActive { get; set; }
		public bool IsIqMeasTimeTraceActive { get; set; }
		public bool IsIqRefTimeTraceActive { get; set; }
		public bool IsDerotatedIqMeasTraceActive { get; set; }
		public bool IsDerotatedIqRefTraceActive { get; set; }
		public bool IsDerotatedIqMeasTimeTraceActive { get; set; }
		public bool IsDerotatedIqRefTimeTraceActive { get; set; }
		public bool IsIqFreqMeasTraceActive { get; set; }
		public bool IsIqFreqRefTraceActive { get; set; }
		public bool IsFrameSummaryTraceActive { get; set; }
		public bool IsAllocationTraceActive { get; set; }
		public bool IsErrorVectorSpectrumTraceActive	{ get; set; }
		public bool IsErrorVectorTimeTraceActive	{ get; set; }
		public bool IsRmsErrorVectorSpectrumTraceActive	{ get; set; }
		public bool IsRmsErrorVectorTimeTraceActive	{ get; set; }
		/// <summary>
		/// Recomputed on every read from 22 flags with short-circuit OR. It stops at the first flag
		/// that is true and caches nothing, so a flag change shows at once. Besides the trace flags
		/// above, it also counts IsCopyAutoToManualVectorsCached and the symbol table, in-band
		/// emission and RB error power flags. IsFrameSummaryTraceActive is the only trace flag
		/// declared above that it leaves out, so turning on the frame summary alone leaves this
		/// false. A new view that needs channel types only triggers this if its flag is added to
		/// the chain.
		/// </summary>
		public bool IsChanTypeNeeded
		{
			get 
			{ return IsIqMeasTraceActive || 
				     IsDerotatedIqMeasTraceActive || 
					 IsAllocationTraceActive ||
					 IsIqMeasTimeTraceActive||
					 IsDerotatedIqMeasTimeTraceActive||
					 IsIqRefTimeTraceActive ||
					 IsDerotatedIqRefTimeTraceActive||
					 IsIqRefTraceActive ||
					 IsDerotatedIqRefTraceActive ||
					 IsErrorVectorSpectrumTraceActive ||
				     IsErrorVectorTimeTraceActive   ||
					 IsCopyAutoToManualVectorsCached||
					 IsSymbolTableActive||
					 IsInBandEmissionActive||
					 IsRmsErrorVectorSpectrumTraceActive||
					 IsRmsErrorVectorTimeTraceActive||
					 IsDLRbErrorPowerSpectrum1Active||
					 IsULRbErrorPowerSpectrum1Active||
					 IsDLRbErrorPowerTime1Active||
					 IsULRbErrorPowerTime1Active||
					 IsIqFreqMeasTraceActive||
					 IsIqFreqRefTraceActive;
			}
		}

		/// <summary>
		/// Ten-flag subset of IsChanTypeNeeded: the measured, reference, frequency and derotated IQ
		/// views, in both plain and time form. Each of these flags also appears in
		/// IsChanTypeNeeded, so whenever this is true, that is true too. The error vector,
		/// allocation and table flags make only IsChanTypeNeeded true. For example, with only
		/// IsErrorVectorTimeTraceActive set, this returns false and IsChanTypeNeeded returns true.
		/// </summary>
		public bool IsConstellationNeeded
		{
			get
			{
				return IsIqMeasTraceActive ||
						IsIqMeasTimeTraceActive ||
						IsIqRefTimeTraceActive ||
						IsIqRefTraceActive ||
						IsIqFreqRefTraceActive ||
						IsIqFreqMeasTraceActive ||
						IsDerotatedIqMeasTraceActive ||
						IsDerotatedIqMeasTimeTraceActive ||
						IsDerotatedIqRefTimeTraceActive ||
						IsDerotatedIqRefTraceActive;
			}
		}
		/// <summary>
		/// MIMO info table flag and per-antenna buffers. Like the trace buffers, the arrays are
		/// null until assigned and the flag reads false.
		/// </summary>
		public bool IsMimoInfoTableActive{ get; set; }
		public ArraySegmentEx<float> DetAntennaV { get; set;}
		public ArraySegmentEx<float> PowerPerAntennaV { get; set;}
		public ArraySegmentEx<float> TimingOffsetPerAntennaV { get; set;}
		public ArraySegmentEx<float> PhaseOffsetPerAntennaV { get; set;}
		public ArraySegmentEx<float> FreqOffsetPerAntennaV { get; set;}
		public ArraySegmentEx<float> SymClkOffsetPerAntennaV{ get; set;}
		public ArraySegmentEx<float> RSEvmPerAntennaV { get; set;}
		public ArraySegmentEx<float> CpePerAntennaV { get; set;}
		public ArraySegmentEx<float> IQGainImbV { get; set; }
		public ArraySegmentEx<float> IQQuadErrV { get; set; }
		public ArraySegmentEx<float> IQTimingSkewV { get; set; }

		#endregion
		/// <summary>
		/// The MIMO equalizer, CTE and decode-table flags here enter neither IsChanTypeNeeded nor
		/// IsConstellationNeeded, so enabling only these leaves both derived flags false.
		/// </summary>
		public bool IsMimoEqChFreqRespActive { get; set; }
		public bool IsMimoEqChFreqRespDiffActive  { get; set; }
		public bool IsMimoEqImplsRespActive  { get; set; }
		public bool IsMimoCTEActive { get; set; }
		public bool IsDlDecodeInfoTableActive{ get; set; }
		public bool IsUlDecodeInfoTableActive{ get; set; }
		/// <summary>
		/// Counts toward IsChanTypeNeeded, so setting it alone makes that property true even when
		/// every trace flag is off.
		/// </summary>
		public bool IsCopyAutoToManualVectorsCached { get; set; }
		/// <summary>
		/// Public field rather than a property, so it cannot carry accessor logic, and
		/// reflection-based code that lists only properties will not see it. It starts false.
		/// </summary>
		public bool CopyAutoToManualPRB;
		public ArraySegmentEx<float> ChanEstPerAntennaV2D { get; set;}
		public ArraySegmentEx<float> ChanEstPerAntennaV2DColor { get; set;}
		public ArraySegmentEx<float> ChanEstDiffPerAntennaV2D { get; set;}
		public ArraySegmentEx<float> ChanEstDiffPerAntennaV2DColor { get; set;}
		public ArraySegmentEx<float> ChanEstImpPerAntennaV2D { get; set;}
		/// <summary>
		/// Explicitly initialized to false, which is already the default for bool, so the
		/// initializer does not change the starting value.
		/// </summary>
		public bool ReportEvmInDb = false;
		public ArraySegmentEx<float> ChanEstImpPerAntennaInstV2D { get; set;}
		public ArraySegmentEx<float> ChanEstImpPerAntennaV2DColor { get; set;}
		/// <summary>
		/// Two independent switches, both starting false. IncludeInactivePaths and
		/// NBIoTIncludeInactivePaths are separate fields, so each must be set on its own.
		/// </summary>
		public bool IncludeInactivePaths = false;
		public bool NBIoTIncludeInactivePaths = false;
		public ArraySegmentEx<float> CpePerAntennaV2D { get; set;}
		public ArraySegmentEx<float> CpePerAntennaV2DColor { get; set;}
		/// <summary>
		/// Equalizer buffers come in pairs with a Color twin. Each member of a pair is a separate
		/// property, so assigning one leaves the other unchanged, still null if never set.
		/// </summary>
		public ArraySegmentEx<float> EqChanFreqRespV { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespVColor { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespInstV { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespInstVColor { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespDiffV { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespDiffVColor { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespDiffInstV { get; set;}
		public ArraySegmentEx<float> EqChanFreqRespDiffInstVColor { get; set;}
		public ArraySegmentEx<float> EqImpulseResponseV { get; set;}
		public ArraySegmentEx<float> EqImpulseResponseVColor { get; set;}
		public ArraySegmentEx<float> EqImpulseResponseInstV { get; set;}
		public ArraySegmentEx<float> PerSlotEqChanFreqRespV2D { get; set;}
		public ArraySegmentEx<float> PerSlotEqChanFreqRespV2DTemp { get; set;}
		public ArraySegmentEx<float> PerSlotEqChanFreqRespV2DColor { get; set;}
		//added for spectrum Flatness test, the limit line to use for comparison with magnitude of EqChanFreqRespVPerSCS
		public ArraySegmentEx<float> SpectrumFlatnessTestLimitV { get; set; }

		/// <summary>
		/// Equalizer and CTE view flags, all false by default. None of them enters IsChanTypeNeeded
		/// or IsConstellationNeeded, so turning on only these views leaves both derived flags
		/// false.
		/// </summary>
		public bool IsEqChanFreqRespActive { get; set; }
		public bool IsEqChanFreqRespInstActive { get; set; }
		public bool IsEqChanFreqRespDiffActive { get; set; }
		public bool IsEqChanFreqRespDiffInstActive { get; set; }
		public bool IsEqImpulseResponseActive { get; set; }
		public bool IsPerSlotEqChanFreqRespActive { get; set; }
		public bool IsCTEActive { get; set; }
	}
}
