/*
 * Constructs the calc engine in one of two ways: fresh, with every listed trace and table activity
 * flag cleared and a new FftConductor, or as a copy that takes its settings, activity flags,
 * result vectors and FftConductor from another engine. Setup then loads one acquisition. It copies
 * pairs of float samples from the handler's variables into Data, or from RawMainTimeV during
 * recomputation, and records the trigger interpolation time and any over-range status. It also
 * derives the sample interval and the fofdmSmpFreq parameter from TimeScaleFactor. When acquiring
 * in an aggregated bandwidth, the master engine pushes the trigger time, both sample intervals and
 * fofdmSmpFreq to each non-master engine in CalcEngineList. A changed fofdmSmpFreq, or one that
 * differs from the Bebop interface's copy, forces the Bebop handler to reinitialize.
 */
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.Msr;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.LteAdv
{
    public partial class BebopCalcEngineLteAdv : BebopCalcEngine
    {
        /// <summary>
        /// Public constructor for a new engine: it keeps the given observer, builds its own
        /// FftConductor, starts every flag it lists as inactive so no optional trace or table is
        /// produced until one is switched on, and starts with an empty channel-type lookup table.
        /// </summary>
        public BebopCalcEngineLteAdv(IArrayManagerObserverImpl arrayManagerObserver)

        {
            // The observer is stored before anything else so later members of the engine can
            // report array activity through it.
            _arrayManagerObserver = arrayManagerObserver;

            // A fresh engine owns a newly created FftConductor; the copy constructor instead takes
            // the original's FftConductor.
            FftConductor = new FftConductor();

            IsIqMeasTraceActive = false;
            IsIqMeasTimeTraceActive = false;
            IsDerotatedIqMeasTraceActive = false;
            IsDerotatedIqMeasTimeTraceActive = false;
            IsIqFreqMeasTraceActive = false;
            IsIqFreqRefTraceActive = false;
            IsFrameSummaryTraceActive = false;
            IsAllocationTraceActive = false;
            IsIqRefTraceActive = false;
            IsDerotatedIqRefTraceActive = false;
            IsIqRefTimeTraceActive = false;
            IsDerotatedIqRefTimeTraceActive = false;
            IsErrorVectorSpectrumTraceActive = false;
            IsErrorVectorTimeTraceActive = false;
            IsRmsErrorVectorSpectrumTraceActive = false;
            IsRmsErrorVectorTimeTraceActive = false;

            // MIMO-related tables and responses start off; the copy constructor carries their
            // current state over from the original.
            IsMimoInfoTableActive = false;
            IsMimoEqChFreqRespActive = false;
            IsMimoEqChFreqRespDiffActive = false;
            IsMimoEqImplsRespActive = false;
            IsMimoCTEActive = false;            
            
            // Equalizer, per-slot and resource-block error flags start off here and are each read
            // back from the original in the copy constructor.
            IsEqChanFreqRespActive = false;
            IsEqChanFreqRespInstActive = false;
            IsEqChanFreqRespDiffActive = false;
            IsEqChanFreqRespDiffInstActive = false;
            IsEqImpulseResponseActive = false;
            IsPerSlotEqChanFreqRespActive = false;            
            IsCTEActive = false;
            IsFreqErrPerSlotActive = false;
            IsIQOffsetPerSlotActive = false;
            IsInBandEmissionActive = false;
            IsDLRbErrorMagSpectrum1Active = false;
            IsULRbErrorMagSpectrum1Active = false;
            IsDLRbErrorMagTime1Active = false;
            IsULRbErrorMagTime1Active = false;
            IsDLRbErrorPowerSpectrum1Active = false;
            IsULRbErrorPowerSpectrum1Active = false;
            IsDLRbErrorPowerTime1Active = false;
            IsULRbErrorPowerTime1Active = false;            
            IsCopyAutoToManualVectorsCached = false;
            IsUERSWeightsActive = false;           
            IsDecodedSymbolTableActive = false;
            IsSymbolTableActive = false;
            IsPreDemodSpectrumActive = false;
            IsPreDemodSpectrumInstActive = false;
            IsPreDemodTimeActive = false;            
            // Starts empty here; the copy constructor does not assign this table.
            ChannelTypeLookUpTable = new Hashtable();
        }

        public bool IsFreqErrPerSlotActive { get; set; }

        public bool IsIQOffsetPerSlotActive { get; set; }

        public bool IsInBandEmissionActive { get; set; }

        public bool IsDLRbErrorMagSpectrum1Active { get; set; }

        public bool IsULRbErrorMagSpectrum1Active { get; set; }

        public bool IsDLRbErrorMagTime1Active { get; set; }

        public bool IsULRbErrorMagTime1Active { get; set; }

        public bool IsDLRbErrorPowerSpectrum1Active { get; set; }

        public bool IsULRbErrorPowerSpectrum1Active { get; set; }

        public bool IsDLRbErrorPowerTime1Active { get; set; }

        public bool IsULRbErrorPowerTime1Active { get; set; }
        
        /// <summary>
        /// Setup multiplies OriginalSampleInterval by this factor to get SampleInterval, so the
        /// default 1.0 leaves the acquired interval unchanged; for example, 2.0 turns a 10 ns
        /// interval into 20 ns and halves fofdmSmpFreq.
        /// </summary>
        public double TimeScaleFactor { get; set; } = 1.0;
        public ArraySegmentEx<float> CpeV { get; set; }

        public ArraySegmentEx<float> FreqErrPerSlotV { get; set; }

        public ArraySegmentEx<float> IQOffsetPerSlotV { get; set; }

        public ArraySegmentEx<float> InBandEmissionV { get; set; }

        public ArraySegmentEx<float> PwrPerRBLayer0V { get; set; }

        public ArraySegmentEx<float> InBandEmissionLimitV { get; set; }

        public ArraySegmentEx<double> InBandEmissionArbXV { get; set; }

        public ArraySegmentEx<float> RbErrorMagV { get; set; }

        public bool IsDecodedSymbolTableActive { get; set; }

        public bool IsSymbolTableActive { get; set; }

        public bool IsUERSWeightsActive { get; set; }

        public bool IsPreDemodTimeActive { get; set; }       
       
        public bool IsPreDemodSpectrumActive { get; set; }

        public bool IsPreDemodSpectrumInstActive { get; set; }

        public bool IsAllocated { get; set; }

        public bool IsCAInbandEmissionActive { get; set; }

        /// <summary>
        /// Carrier-aggregation in-band emission results: the per-RB value vectors hold floats,
        /// while the X-axis and upper-limit vectors hold doubles.
        /// </summary>
        public ArraySegmentEx<float> InbandEmissionsForCAPwrPerRBV { get; set; }

        public ArraySegmentEx<float> InbandEmissionsForCATestLimitPerRBV { get; set; }

        public ArraySegmentEx<float> InbandEmissionsForCAFreqPerRBV { get; set; }

        public ArraySegmentEx<float> InbandEmissionsForCAChanTypePerRBV { get; set; }

        public ArraySegmentEx<double> InbandEmissionsForCAArbXV { get; set; }

        public ArraySegmentEx<double> InbandEmissionsForCAUpperLimitXV { get; set; }

        public ArraySegmentEx<float> InbandEmissionsForCAConnectV { get; set; }

        public ArraySegmentEx<double> InbandEmissionsForCAUpperLimitYV { get; set; }
        /// <summary>
        /// Copy constructor: the base part is built from the original first, and then each listed
        /// property, activity flag and result vector is assigned from the original. The result is a
        /// second engine with the same configuration and results, but with the observer passed by
        /// the caller.
        /// </summary>
        protected BebopCalcEngineLteAdv(BebopCalcEngineLteAdv original, IArrayManagerObserverImpl arrayManagerObserver) : base(original)
        {
            // The observer comes from the caller and not from the original, so the copy can report
            // to a different observer.
            _arrayManagerObserver = arrayManagerObserver;

            // Properies
            InitOnly = original.InitOnly;
            // Copies the configuration read by Setup and the calculations, including
            // TimeScaleFactor, so the copy derives the same SampleInterval from the same acquired
            // interval.
            NonBebopParameterData = original.NonBebopParameterData;
            CalcEngineList = original.CalcEngineList;
            AverageType = original.AverageType;
            AverageMode = original.AverageMode;
            CurrentCC = original.CurrentCC;
            IsCurrentNBIoT = original.IsCurrentNBIoT;
            MaxRbIndex = original.MaxRbIndex;
            SampleInterval = original.SampleInterval;
            TimeScaleFactor = original.TimeScaleFactor;
            CaptureMargin = original.CaptureMargin;
            TriggerSource = original.TriggerSource;
            IsFrameSummaryTraceActive = original.IsFrameSummaryTraceActive;
            IsIqMeasTraceActive = original.IsIqMeasTraceActive;
            IsIqMeasTimeTraceActive = original.IsIqMeasTimeTraceActive;
            IsDerotatedIqMeasTraceActive = original.IsDerotatedIqMeasTraceActive;
            IsDerotatedIqMeasTimeTraceActive = original.IsDerotatedIqMeasTimeTraceActive;
            IsAllocationTraceActive = original.IsAllocationTraceActive;
            IsIqRefTraceActive = original.IsIqRefTraceActive;
            IsIqRefTimeTraceActive = original.IsIqRefTimeTraceActive;
            IsDerotatedIqRefTraceActive = original.IsDerotatedIqRefTraceActive;
            IsDerotatedIqRefTimeTraceActive = original.IsDerotatedIqRefTimeTraceActive;
            IsIqFreqMeasTraceActive = original.IsIqFreqMeasTraceActive;
            IsIqFreqRefTraceActive = original.IsIqFreqRefTraceActive;
            IsErrorVectorSpectrumTraceActive = original.IsErrorVectorSpectrumTraceActive;
            IsErrorVectorTimeTraceActive = original.IsErrorVectorTimeTraceActive;
            IsRmsErrorVectorSpectrumTraceActive = original.IsRmsErrorVectorSpectrumTraceActive;
            IsRmsErrorVectorTimeTraceActive = original.IsRmsErrorVectorTimeTraceActive;
            // The downlink decode-info flag is taken from the original's own downlink flag.
            IsDlDecodeInfoTableActive = original.IsDlDecodeInfoTableActive;
            IsUlDecodeInfoTableActive = original.IsUlDecodeInfoTableActive;
            IsCopyAutoToManualVectorsCached = original.IsCopyAutoToManualVectorsCached;
            IsUERSWeightsActive = original.IsUERSWeightsActive;
            IsDecodedSymbolTableActive = original.IsDecodedSymbolTableActive;
            IsSymbolTableActive = original.IsSymbolTableActive;
            IsPreDemodSpectrumActive = original.IsPreDemodSpectrumActive;
            IsPreDemodSpectrumInstActive = original.IsPreDemodSpectrumInstActive;
            IsPreDemodTimeActive = original.IsPreDemodTimeActive;

            // Variables
            IqMeas = original.IqMeas;
            // From here on, result vectors and detected per-user, per-allocation, per-antenna and
            // per-frame data are assigned from the original, so the copy starts with the
            // original's latest results.
            IqRef = original.IqRef;
            IqFreqMeas = original.IqFreqMeas;
            IqFreqRef = original.IqFreqRef;
            ErrorVectorV = original.ErrorVectorV;
            RmsErrorVectorSpectrumV = original.RmsErrorVectorSpectrumV;
            RmsErrorVectorTimeV = original.RmsErrorVectorTimeV;
            FofdmStatePos = original.FofdmStatePos;
            NBIotDerotatedStatePos = original.NBIotDerotatedStatePos;
            FofdmModFmt = original.FofdmModFmt;
            FofdmModFmtTemp = original.FofdmModFmtTemp;
            RntiPerUserV = original.RntiPerUserV;
            DetectedNumLayersPerUserV = original.DetectedNumLayersPerUserV;
            DetectedPrecodingPerUserV = original.DetectedPrecodingPerUserV;
            EvmPerUserV = original.EvmPerUserV;
            EvmPerUERSV = original.EvmPerUERSV;
            EvmPerUserLayer0V = original.EvmPerUserLayer0V;
            PowerPerUserV = original.PowerPerUserV;
            PwrPerUESpecificRSV = original.PwrPerUESpecificRSV;
            PowerPerUserLayer0V = original.PowerPerUserLayer0V;
            ModFormatPerUserV = original.ModFormatPerUserV;
            ModFormatPerUserLayer0V = original.ModFormatPerUserLayer0V;
            NumRbPerUserV = original.NumRbPerUserV;
            NumRbPerUESpecificRSV = original.NumRbPerUESpecificRSV;
            NumRbPerUserLayer0V = original.NumRbPerUserLayer0V;
            DetectedPUCCHFormatPerSlotV = original.DetectedPUCCHFormatPerSlotV;
            IsMimoInfoTableActive = original.IsMimoInfoTableActive;
            ReportEvmInDb = original.ReportEvmInDb;
            IncludeInactivePaths = original.IncludeInactivePaths;
            DetAntennaV = original.DetAntennaV;
            PowerPerAntennaV = original.PowerPerAntennaV;
            TimingOffsetPerAntennaV = original.TimingOffsetPerAntennaV;
            PhaseOffsetPerAntennaV = original.PhaseOffsetPerAntennaV;
            FreqOffsetPerAntennaV = original.FreqOffsetPerAntennaV;
            SymClkOffsetPerAntennaV = original.SymClkOffsetPerAntennaV;
            RSEvmPerAntennaV = original.RSEvmPerAntennaV;
            CpePerAntennaV = original.CpePerAntennaV;
            IQGainImbV = original.IQGainImbV;
            IQQuadErrV = original.IQQuadErrV;
            IQTimingSkewV = original.IQTimingSkewV;
            PuschMirrorV = original.PuschMirrorV;
            detCurTxNBPerSlotV = original.detCurTxNBPerSlotV;
            detRbStartEndPerSlotV = original.detRbStartEndPerSlotV;
            detPuschScalerPerSlotV = original.detPuschScalerPerSlotV;
            detPuschDmrsScalerPerSlotV = original.detPuschDmrsScalerPerSlotV;
            CopyAutoToManualPRB = original.CopyAutoToManualPRB;
            detPucchFormatPerSlotV = original.detPucchFormatPerSlotV;
            detPucchN1PerSlotV = original.detPucchN1PerSlotV;
            detPucchScalerPerSlotV = original.detPucchScalerPerSlotV;
            detPucchDmrsScalerPerSlotV = original.detPucchDmrsScalerPerSlotV;
            detPucchN3PerSlotV = original.detPucchN3PerSlotV;
            detSrsScalerPerSlotV = original.detSrsScalerPerSlotV;
            ChanEstPerAntennaV2D = original.ChanEstPerAntennaV2D;
            ChanEstPerAntennaV2DColor = original.ChanEstPerAntennaV2DColor;
            ChanEstDiffPerAntennaV2D = original.ChanEstDiffPerAntennaV2D;
            ChanEstDiffPerAntennaV2DColor = original.ChanEstDiffPerAntennaV2DColor;
            ChanEstImpPerAntennaV2D = original.ChanEstImpPerAntennaV2D;
            ChanEstImpPerAntennaInstV2D = original.ChanEstImpPerAntennaInstV2D;
            ChanEstImpPerAntennaV2DColor = original.ChanEstImpPerAntennaV2DColor;
            CpePerAntennaV2D = original.CpePerAntennaV2D;
            CpePerAntennaV2DColor = original.CpePerAntennaV2DColor;
            IsMimoEqChFreqRespActive = original.IsMimoEqChFreqRespActive;
            IsMimoEqChFreqRespDiffActive = original.IsMimoEqChFreqRespDiffActive;
            IsMimoEqImplsRespActive = original.IsMimoEqImplsRespActive;
            IsMimoCTEActive = original.IsMimoCTEActive;
            EqChanFreqRespV = original.EqChanFreqRespV;
            EqChanFreqRespVColor = original.EqChanFreqRespVColor;
            EqChanFreqRespInstV = original.EqChanFreqRespInstV;
            EqChanFreqRespInstVColor = original.EqChanFreqRespInstVColor;
            EqChanFreqRespDiffV = original.EqChanFreqRespDiffV;
            EqChanFreqRespDiffVColor = original.EqChanFreqRespDiffVColor;
            EqChanFreqRespDiffInstV = original.EqChanFreqRespDiffInstV;
            EqChanFreqRespDiffInstVColor = original.EqChanFreqRespDiffInstVColor;
            EqImpulseResponseV = original.EqImpulseResponseV;
            EqImpulseResponseVColor = original.EqImpulseResponseVColor;
            EqImpulseResponseInstV = original.EqImpulseResponseInstV;
            PerSlotEqChanFreqRespV2D = original.PerSlotEqChanFreqRespV2D;
            PerSlotEqChanFreqRespV2DTemp = original.PerSlotEqChanFreqRespV2DTemp;
            PerSlotEqChanFreqRespV2DColor = original.PerSlotEqChanFreqRespV2DColor;
            SpectrumFlatnessTestLimitV = original.SpectrumFlatnessTestLimitV;
            ChanTypePerRBLayer0V = original.ChanTypePerRBLayer0V;
            ChanTypePerRBLayer0VTemp = original.ChanTypePerRBLayer0VTemp;
            ChanTypePerRBLayer0VInbandEmission = original.ChanTypePerRBLayer0VInbandEmission;
            IsEqChanFreqRespActive = original.IsEqChanFreqRespActive;
            IsEqChanFreqRespInstActive = original.IsEqChanFreqRespInstActive;
            IsEqChanFreqRespDiffActive = original.IsEqChanFreqRespDiffActive;
            IsEqChanFreqRespDiffInstActive = original.IsEqChanFreqRespDiffInstActive;
            IsEqImpulseResponseActive = original.IsEqImpulseResponseActive;
            IsPerSlotEqChanFreqRespActive = original.IsPerSlotEqChanFreqRespActive;
            CpeV = original.CpeV;
            FreqErrPerSlotV = original.FreqErrPerSlotV;
            IQOffsetPerSlotV = original.IQOffsetPerSlotV;
            InBandEmissionV = original.InBandEmissionV;
            PwrPerRBLayer0V = original.PwrPerRBLayer0V;
            InBandEmissionLimitV = original.InBandEmissionLimitV;
            InBandEmissionArbXV = original.InBandEmissionArbXV;
            RbErrorMagV = original.RbErrorMagV;
            IsCTEActive = original.IsCTEActive;
            IsFreqErrPerSlotActive = original.IsFreqErrPerSlotActive;
            IsIQOffsetPerSlotActive = original.IsIQOffsetPerSlotActive;
            IsInBandEmissionActive = original.IsInBandEmissionActive;
            IsDLRbErrorMagSpectrum1Active = original.IsDLRbErrorMagSpectrum1Active;
            IsULRbErrorMagSpectrum1Active = original.IsULRbErrorMagSpectrum1Active;
            IsDLRbErrorMagTime1Active = original.IsDLRbErrorMagTime1Active;
            IsULRbErrorMagTime1Active = original.IsULRbErrorMagTime1Active;
            IsDLRbErrorPowerSpectrum1Active = original.IsDLRbErrorPowerSpectrum1Active;
            IsULRbErrorPowerSpectrum1Active = original.IsULRbErrorPowerSpectrum1Active;
            IsDLRbErrorPowerTime1Active = original.IsDLRbErrorPowerTime1Active;
            IsULRbErrorPowerTime1Active = original.IsULRbErrorPowerTime1Active;
            DetNumTxAntennaPerFrameV = original.DetNumTxAntennaPerFrameV;
            DetTransmissionBWPerFrameV = original.DetTransmissionBWPerFrameV;
            DetPhichAllocPerFrameV = original.DetPhichAllocPerFrameV;
            DetPhichDurationModePerFrameV = original.DetPhichDurationModePerFrameV;
            DetSystemFrameNumberPerFrameV = original.DetSystemFrameNumberPerFrameV;
            DetNumPDCCHSymPerSlotV = original.DetNumPDCCHSymPerSlotV;
            DetPdcchRntiV = original.DetPdcchRntiV;
            DetPdcchPayloadLenV = original.DetPdcchPayloadLenV;
            DetPdcchCceAggLevV = original.DetPdcchCceAggLevV;
            DetPdcchCceOffsetV = original.DetPdcchCceOffsetV;
            DetPdcchDciFormatV = original.DetPdcchDciFormatV;
            DetPdcchRbAssignTypeV = original.DetPdcchRbAssignTypeV;
            DetPdcchRbAssignWord0V = original.DetPdcchRbAssignWord0V;
            DetPdcchRbAssignWord1V = original.DetPdcchRbAssignWord1V;
            DetPdcchTb1ModCodingV = original.DetPdcchTb1ModCodingV;
            DetPdcchTb1NewDataV = original.DetPdcchTb1NewDataV;
            DetPdcchTb1RedundVerV = original.DetPdcchTb1RedundVerV;
            DetPdcchTb2ModCodingV = original.DetPdcchTb2ModCodingV;
            DetPdcchTb2NewDataV = original.DetPdcchTb2NewDataV;
            DetPdcchTb2RedundVerV = original.DetPdcchTb2RedundVerV;
            DetPdcchHarqProcessV = original.DetPdcchHarqProcessV;
            DetPdcchTPCV = original.DetPdcchTPCV;
            DetPdcchFmt3TPCWord0V = original.DetPdcchFmt3TPCWord0V;
            DetPdcchFmt3TPCWord1V = original.DetPdcchFmt3TPCWord1V;
            DetPdcchUlCyclicShiftV = original.DetPdcchUlCyclicShiftV;
            DetPdcchTddAssignIndexV = original.DetPdcchTddAssignIndexV;
            DetPdcchUlCqiRequestV = original.DetPdcchUlCqiRequestV;
            DetPdcchTPMIV = original.DetPdcchTPMIV;
            DetPdcchFmtSpecificFlagV = original.DetPdcchFmtSpecificFlagV;
            DetPdcchNumPrbV = original.DetPdcchNumPrbV;
            DetPdcchTb1TbsV = original.DetPdcchTb1TbsV;
            DetPdcchTb2TbsV = original.DetPdcchTb2TbsV;
            DetPdcchTb1CrcV = original.DetPdcchTb1CrcV;
            DetPdcchTb2CrcV = original.DetPdcchTb2CrcV;
            DetPdcchTb1PwrPaDbV = original.DetPdcchTb1PwrPaDbV;
            DetPdcchTb2PwrPaDbV = original.DetPdcchTb2PwrPaDbV;
            DetPdcchPwrBoostDbV = original.DetPdcchPwrBoostDbV;
            DetPdcchScramblingIDV = original.DetPdcchScramblingIDV;
            DetPdcchCarrierIndicatorV = original.DetPdcchCarrierIndicatorV;
            DetPdcchSrsRequestV = original.DetPdcchSrsRequestV;
            DetPdcchResourceAllocTypeV = original.DetPdcchResourceAllocTypeV;
            DetPhichAckNackV = original.DetPhichAckNackV;
            DetSIB1BRRepetitionNumPerFrameV = original.DetSIB1BRRepetitionNumPerFrameV;
            DetPucchRntiV = original.DetPucchRntiV;
            DetPucchChanTypeV = original.DetPucchChanTypeV;
            DetPucchNumPrbV = original.DetPucchNumPrbV;
            DetPucchPwrV = original.DetPucchPwrV;
            DetPucchNPucchResourceIndexV = original.DetPucchNPucchResourceIndexV;
            DetPucchCrcV = original.DetPucchCrcV;
            DetPucchHarqAckInfoV = original.DetPucchHarqAckInfoV;
            DetPucchHarqAckInfoSizeV = original.DetPucchHarqAckInfoSizeV;
            DetPucchSrInfoV = original.DetPucchSrInfoV;
            DetPucchSrInfoSizeV = original.DetPucchSrInfoSizeV;
            DetPucchCqiPmiInfoV = original.DetPucchCqiPmiInfoV;
            DetPucchCqiPmiInfoSizeV = original.DetPucchCqiPmiInfoSizeV;
            DetPuschRntiV = original.DetPuschRntiV;
            DetPuschChanTypeV = original.DetPuschChanTypeV;
            DetPuschNumPrbV = original.DetPuschNumPrbV;
            DetPuschPwrV = original.DetPuschPwrV;
            DetPuschUlCyclicShiftV = original.DetPuschUlCyclicShiftV;
            DetPuschTb1ModCodingV = original.DetPuschTb1ModCodingV;
            DetPuschTb1RedundVerV = original.DetPuschTb1RedundVerV;
            DetPuschTb1TbsV = original.DetPuschTb1TbsV;
            DetPuschTb1CrcV = original.DetPuschTb1CrcV;
            DetPuschHarqAckInfoV = original.DetPuschHarqAckInfoV;
            DetPuschHarqAckInfoSizeV = original.DetPuschHarqAckInfoSizeV;
            DetPuschHarqAckOffsetIndexV = original.DetPuschHarqAckOffsetIndexV;
            DetPuschRiInfoV = original.DetPuschRiInfoV;
            DetPuschRiInfoSizeV = original.DetPuschRiInfoSizeV;
            DetPuschRiOffsetIndexV = original.DetPuschRiOffsetIndexV;
            DetPuschCqiPmiInfoV = original.DetPuschCqiPmiInfoV;
            DetPuschCqiPmiInfoSizeV = original.DetPuschCqiPmiInfoSizeV;
            DetPuschCqiPmiOffsetIndexV = original.DetPuschCqiPmiOffsetIndexV;
            DetPuschTddHarqBundScramSeqV = original.DetPuschTddHarqBundScramSeqV;
            DetectedNumCodewordsPerUserV = original.DetectedNumCodewordsPerUserV;
            DetectedCDDPerUserV = original.DetectedCDDPerUserV;
            DetectedCodebookIdxPerUserV = original.DetectedCodebookIdxPerUserV;
            DetectedCW0EnabledPerUserV = original.DetectedCW0EnabledPerUserV;
            DetectedCW1EnabledPerUserV = original.DetectedCW1EnabledPerUserV;
            DetectedNumAllocsPerUserV = original.DetectedNumAllocsPerUserV;
            DetectedRbStartPerAllocV = original.DetectedRbStartPerAllocV;
            DetectedRbEndPerAllocV = original.DetectedRbEndPerAllocV;
            DetectedSlotStartPerAllocV = original.DetectedSlotStartPerAllocV;
            DetectedSlotEndPerAllocV = original.DetectedSlotEndPerAllocV;
            DetectedModTypePerAllocV = original.DetectedModTypePerAllocV;
            DetectedCW1ModTypePerAllocV = original.DetectedCW1ModTypePerAllocV;
            DetectedPowerPerAllocV = original.DetectedPowerPerAllocV;
            DetectedPowerCW1PerAllocV = original.DetectedPowerCW1PerAllocV;
            DetectedFrameIndexPerAllocV = original.DetectedFrameIndexPerAllocV;
            DetectedRNTIPerUserV =original.DetectedRNTIPerUserV;
            DetActivePerUESpecificRSV = original.DetActivePerUESpecificRSV;
            DetUserSpecificRSPowerV = original.DetUserSpecificRSPowerV;
            DetUserSpecificRSAntennaPortIndexV = original.DetUserSpecificRSAntennaPortIndexV;
            DetNscidV = original.DetNscidV;
            DetPmchActiveV = original.DetPmchActiveV;
            DetPmchModTypeV = original.DetPmchModTypeV;
            PuschMirrorV = original.PuschMirrorV;
            detCurTxNBPerSlotV = original.detCurTxNBPerSlotV;
            detRbStartEndPerSlotV = original.detRbStartEndPerSlotV;
            detPuschScalerPerSlotV = original.detPuschScalerPerSlotV;
            detPuschDmrsScalerPerSlotV = original.detPuschDmrsScalerPerSlotV;
            detPucchFormatPerSlotV = original.detPucchFormatPerSlotV;
            detPucchN1PerSlotV = original.detPucchN1PerSlotV;
            detPucchScalerPerSlotV = original.detPucchScalerPerSlotV;
            detPucchDmrsScalerPerSlotV = original.detPucchDmrsScalerPerSlotV;
            detPucchN3PerSlotV = original.detPucchN3PerSlotV;
            detSrsScalerPerSlotV = original.detSrsScalerPerSlotV;
            NumLayersPerUESpecificRSV = original.NumLayersPerUESpecificRSV;
            EqPointsPerUESpecificRSLayer0V = original.EqPointsPerUESpecificRSLayer0V;
            LocUESpecificRSLayer0V = original.LocUESpecificRSLayer0V;
            ValueUESpecificRSInput0Layer0V = original.ValueUESpecificRSInput0Layer0V;
            RBEqPointsPerUESpecificRSLayer0V = original.RBEqPointsPerUESpecificRSLayer0V;
            RBLocUESpecificRSLayer0V = original.RBLocUESpecificRSLayer0V;
            RBValueUESpecificRSInput0Layer0V = original.RBValueUESpecificRSInput0Layer0V;
            UserValueUESpecificRSInput0Layer0V = original.UserValueUESpecificRSInput0Layer0V;
            DecodedChanTypeCW0V = original.DecodedChanTypeCW0V;
            DecodedCodelenCW0V = original.DecodedCodelenCW0V;
            DecodedSymCW0BV = original.DecodedSymCW0BV;
            SymLayer0BV = original.SymLayer0BV;
            RawMainTimeV = original.RawMainTimeV;
            // Unlike the public constructor, the copy does not create its own FftConductor; it
            // takes the original's.
            FftConductor = original.FftConductor;
            SpectrumV = original.SpectrumV;
            FftData_InputIq = original.FftData_InputIq;
            InstSpectrumV = original.InstSpectrumV;
            InbandEmissionsForCAPwrPerRBV = original.InbandEmissionsForCAPwrPerRBV;
            InbandEmissionsForCATestLimitPerRBV = original.InbandEmissionsForCATestLimitPerRBV;
            InbandEmissionsForCAFreqPerRBV = original.InbandEmissionsForCAFreqPerRBV;
            InbandEmissionsForCAChanTypePerRBV = original.InbandEmissionsForCAChanTypePerRBV;
            InbandEmissionsForCAArbXV = original.InbandEmissionsForCAArbXV;
            InbandEmissionsForCAUpperLimitXV = original.InbandEmissionsForCAUpperLimitXV;
            InbandEmissionsForCAConnectV = original.InbandEmissionsForCAConnectV;
            InbandEmissionsForCAUpperLimitYV = original.InbandEmissionsForCAUpperLimitYV;


            // These two flags decide whether this copy acts as a master in Setup and pushes its
            // timing values to the non-master engines in CalcEngineList.
            AcqInAggregatedBW = original.AcqInAggregatedBW;
            IsMaster = original.IsMaster;
        }


#region IModuleRunSettings_VersionControl_Section1

        /// <summary>
        /// Loads one acquisition into the engine before it is calculated. Outside recomputation it
        /// takes samples and the sample interval from the handler; during recomputation it reuses
        /// RawMainTimeV and the earlier OriginalSampleInterval. After loading, it flags over-range
        /// status, recomputes SampleInterval and fofdmSmpFreq, and forces Bebop reinitialization
        /// when needed. In aggregated-bandwidth acquisition only the master distributes these
        /// values, so the master's Setup must run for the non-master engines to receive them.
        /// </summary>
        internal override void Setup(IMacEngine handler)
        {
            // A new acquisition is read only when this is not a recomputation; a recomputation
            // refills Data later from RawMainTimeV.
            if (!InRecomputation)
            {
                // ActualAcquisitionPoints counts sample pairs, while DataFloat holds the samples
                // as a flat float array, which is why the float count is doubled below.
                int numWaveformPointsPairs = (int)handler.Variables["ActualAcquisitionPoints"].Value;
                var pAcqIq = (float[])handler.Variables["DataFloat"].Value;

                // Example: 5000 pairs give 10000 floats. If Data.MaxLength is 9999, the size is
                // cut to 9999 and then rounded down to 9998 so that no half pair is copied.
                int size = 2 * numWaveformPointsPairs;
                // A size equal to MaxLength also enters this branch; an even MaxLength such as
                // 10000 stays 10000 after rounding.
                if (size >= Data.MaxLength)
                {
                    size = Data.MaxLength;
                    size = (size / 2) * 2;
                }
                // Copies the first size floats of the acquisition, starting at index 0 of both
                // arrays, into Data.
                Data.CopyFrom(pAcqIq, 0, 0, size, true);

                
            }

            // Read on every call, including recomputation, so the trigger interpolation time
            // always comes from the current handler.
            TriggerInterpolatorTime = (double)handler.Variables["TriggerInterpolatorTime"].Value;
            // Only a master engine in aggregated-bandwidth mode forwards its values. Each list
            // entry is cast to BebopCalcEngineLteAdv, so an entry of any other type throws
            // InvalidCastException. Entries marked as master, including this engine if it is
            // listed, are skipped.
            if (AcqInAggregatedBW && IsMaster)
            {
                foreach (BebopCalcEngineLteAdv engine in CalcEngineList)
                {
                    if (!engine.IsMaster)
                    {
                        engine.TriggerInterpolatorTime = TriggerInterpolatorTime;
                    }
                }
            }


            // Either an ADC over-range key or an input-overload key in the handler's StatusBits
            // table sets the same AdcOverRange error bit.
            if (((Hashtable)handler.Variables["StatusBits"].Value).ContainsKey(StatusQuestionableIntegrity.ADCOverRange) ||
                ((Hashtable)handler.Variables["StatusBits"].Value).ContainsKey(StatusQuestionableIntegrity.InputOverload))
            {
                // The bit is only ORed in here; this method never clears it, so it stays set until
                // other code resets ErrorStatus.
                ErrorStatus |= ErrorStatusBits.AdcOverRange;
            }

            // Recomputation replays stored raw samples through a freshly initialized Bebop
            // handler. A new acquisition instead refreshes the sample interval from the handler.
            if (InRecomputation)
            {
                // Data is refilled with the full length of RawMainTimeV, and this length is not
                // clamped to Data.MaxLength as the acquisition path above is.
                Data.CopyFrom(RawMainTimeV, 0, 0, RawMainTimeV.Length, true);
                // Reinitializing on each recomputation means the replay starts from a reset Bebop
                // state, even when fofdmSmpFreq is unchanged below.
                TheBebopHandler.ForceInitialization();
            }
            else
            {
                // OriginalSampleInterval changes only here, so a recomputation keeps scaling the
                // interval from the last real acquisition.
                OriginalSampleInterval = (double)handler.Variables["SampleInterval"].Value;
            }
            
            // Example: an acquired interval of 10 ns with TimeScaleFactor 1.0 gives 10 ns, so
            // fofdmSmpFreq below is 1e8; a factor of 0.5 gives 5 ns and 2e8.
            SampleInterval = OriginalSampleInterval * TimeScaleFactor;

            // Non-master engines receive both the scaled interval and the unscaled one, so their
            // own SampleInterval matches the master's even though TimeScaleFactor is not
            // forwarded.
            if (AcqInAggregatedBW && IsMaster)
            {
                foreach (BebopCalcEngineLteAdv engine in CalcEngineList)
                {
                    if (!engine.IsMaster)
                    {
                        engine.SampleInterval = SampleInterval;
                        engine.OriginalSampleInterval = OriginalSampleInterval;
                    }
                }
            }
            // A zero or negative interval skips the whole frequency update, which avoids dividing
            // by zero; in that case ParameterData keeps its earlier fofdmSmpFreq and no
            // reinitialization is forced here.
            if (SampleInterval > 0)
            {
                // The sampling frequency is the reciprocal of the scaled interval; the values
                // below are compared by exact equality, so recomputing it from an unchanged
                // interval yields the same double and does not trigger reinitialization.
                double fofdmSmpFreq = 1 / SampleInterval;
                bool forceBepopInit = false;
                // When the engine's own parameter differs, it is updated and the Bebop handler
                // must be reinitialized to use the new rate.
                if ((double)ParameterData["fofdmSmpFreq"] != fofdmSmpFreq)
                {
                    ParameterData["fofdmSmpFreq"] = fofdmSmpFreq;
                    forceBepopInit = true;
                }
                else if ((double)TheBebopHandler.BebopInterface.ParameterData["fofdmSmpFreq"] != fofdmSmpFreq)
                {
                    // The engine's parameter already matches, but the Bebop interface still holds
                    // a different rate, so reinitialization is forced without writing
                    // ParameterData again.
                    forceBepopInit = true;
                }
                
                // This can run after the recomputation branch has already forced initialization
                // once in the same call.
                if (forceBepopInit)
                {                    
                    TheBebopHandler.ForceInitialization();
                }
                // Non-master engines receive only the new parameter value here, with no forced
                // initialization. If such an engine then runs its own Setup, its ParameterData
                // already matches, so only the comparison with its Bebop interface's value can
                // trigger its reinitialization.
                if (AcqInAggregatedBW && IsMaster)
                {
                    foreach (BebopCalcEngineLteAdv engine in CalcEngineList)
                    {
                        if (!engine.IsMaster)
                        {
                            engine.ParameterData["fofdmSmpFreq"] = fofdmSmpFreq;
                        }
                    }
                }
            }
        }
        #endregion IModuleRunSettings_VersionControl_Section1
    }
}
