using System.Diagnostics;

#if DebugVersion
using System.Windows.Forms;
#endif

namespace Agilent.SA.MAC
{
    /// <summary>
    /// var names of pulse demod
    /// </summary>
    public class PulseDemodName
    {
        public const string SpectralInversionOn = "spectralInversionOn";

        public const string PulseDetectMaxLimitFlag = "pulseDetectMaxLimitFlag";
        public const string PulseWidthMinLimitFlag = "pulseWidthMinLimitFlag";
        public const string PulseWidthMaxLimitFlag = "pulseWidthMaxLimitFlag";
        public const string PulseIgnoreDropoutFlag = "pulseIgnoreDropoutFlag";
        public const string PulseCompensateTopLevelDroopFlag = "pulseCompensateTopLevelDroopFlag";
        public const string PulseCompensatePhaseResultsForFreqErrorFlag = "pulseCompensatePhaseResultsForFreqErrorFlag";
        public const string PulseMeasurePulseToPulseAtAnalysisPointFlag = "pulseMeasurePulseToPulseAtAnalysisPointFlag";
        public const string PulseReferenceFreqOffsetAutoFlag = "pulseReferenceFreqOffsetAutoFlag";

        public const string PulseDetectRefSel = "pulseDetectRefSel";
        public const string PulseTopBaseCalcMethodSel = "pulseTopBaseCalcMethodSel";
        public const string PulseAnalysisPointReferenceSel = "pulseAnalysisPointReferenceSel";
        public const string PulseAmplitudeUnitSel = "pulseAmplitudeUnitSel";
        public const string PulseModulationTypeSel = "pulseModulationTypeSel";
        public const string PulseTimeStartReportSel = "pulseTimeStartReportSel";
        public const string PulseResultTraceSampleSel = "pulseResultTraceSampleSel";
        public const string PulseFmSpectrumDetectorType = "pulseFmSpectrumDetectorType";

        public const string PulseDetectMaxLimitCount = "pulseDetectMaxLimitCount";
        public const string PulseResultTraceExtraStartStopSamples = "pulseResultTraceExtraStartStopSamples";

        public const string PulseInputImpedance = "pulseInputImpedance";
        public const string PulseFmFilterBWFactor = "pulseFmFilterBWFactor";

        public const string PulseDetectThreshDb = "pulseDetectThreshDb";
        public const string PulseDetectHysteresisDb = "pulseDetectHysteresisDb";
        public const string PulseRiseLowerThreshPct = "pulseRiseLowerThreshPct";
        public const string PulseRiseUpperThreshPct = "pulseRiseUpperThreshPct";
        public const string PulseFallLowerThreshPct = "pulseFallLowerThreshPct";
        public const string PulseFallUpperThreshPct = "pulseFallUpperThreshPct";
        public const string PulseWidthThreshPct = "pulseWidthThreshPct";

        public const string PulseRippleAnalysisRangeTimeFlag = "pulseRippleAnalysisRangeTimeFlag";
        public const string PulseRippleAnalysisRangePulseTopPct = "pulseRippleAnalysisRangePulseTopPct";
        public const string PulseRippleAnalysisRangeStartTimeOffsetSec = "pulseRippleAnalysisRangeStartTimeOffsetSec";
        public const string PulseRippleAnalysisRangeStopTimeOffsetSec = "pulseRippleAnalysisRangeStopTimeOffsetSec";

        public const string PulseDroopEstimationRangeTimeFlag = "pulseDroopEstimationRangeTimeFlag";
        public const string PulseDroopEstimationRangePulseTopPct = "pulseDroopEstimationRangePulseTopPct";
        public const string PulseDroopEstimationRangeStartTimeOffsetSec = "pulseDroopEstimationRangeStartTimeOffsetSec";
        public const string PulseDroopEstimationRangeStopTimeOffsetSec = "pulseDroopEstimationRangeStopTimeOffsetSec";

        public const string PulseFreqPhaseAnalysisRangeTimeFlag = "pulseFreqPhaseAnalysisRangeTimeFlag";
        public const string PulseFreqPhaseAnalysisRangePulseTopPct = "pulseFreqPhaseAnalysisRangePulseTopPct";
        public const string PulseFreqPhaseAnalysisRangeStartTimeOffsetSec = "pulseFreqPhaseAnalysisRangeStartTimeOffsetSec";
        public const string PulseFreqPhaseAnalysisRangeStopTimeOffsetSec = "pulseFreqPhaseAnalysisRangeStopTimeOffsetSec";

        public const string PulseFreqPhaseAnalysisPointTimeOffsetSec = "pulseFreqPhaseAnalysisPointTimeOffsetSec";
        public const string PulseFreqPhaseAnalysisPointTimeWindowSec = "pulseFreqPhaseAnalysisPointTimeWindowSec";

        public const string PulseWidthMinLimitSec = "pulseWidthMinLimitSec";
        public const string PulseWidthMaxLimitSec = "pulseWidthMaxLimitSec";

        public const string PulseIgnoreDropoutSec = "pulseIgnoreDropoutSec";

        public const string SamplingFrequency = "samplingFrequency";

        public const string PulseTrigDelay = "pulseTrigDelay";
        public const string PulseReferenceFreqOffsetHz = "pulseReferenceFreqOffsetHz";

        /// <summary>
        /// output - sampled 
        /// </summary>
        public const string VariableSampledV = "variableSampledV";
        public const string SegmentStartTimeDblV = "pulseSegmentStartTimeDblV";
        /// <summary>
        /// output - acquisition
        /// </summary>
        public const string PulseAcqDetectedPulseCount = "pulseAcqDetectedPulseCount";
        public const string PulseAcqPeakLevelDbm = "pulseAcqPeakLevelDbm";
        public const string PulseAcqMeanLevelDbm = "pulseAcqMeanLevelDbm";
        public const string PulseAcqTopLevelDbm = "pulseAcqTopLevelDbm";
        public const string PulseAcqBaseLevelDbm = "pulseAcqBaseLevelDbm";
        public const string PulseAcqAmplitudeDb = "pulseAcqAmplitudeDb";
        public const string PulseAcqDetectedThreshDbm = "pulseAcqDetectedThreshDbm";
        public const string PulseAcqTimeOffsetSec = "pulseAcqTimeOffsetSec";

        /// <summary>
        /// output - trace result
        /// </summary>
        public const string TraceResultSegmentIdV = "pulseTraceResultSegmentIdV";
        public const string TraceResultSegmentStartSampDblV = "pulseTraceResultSegmentStartSampDblV";
        public const string TraceResultSegmentStartTimeDblV = "pulseTraceResultSegmentStartTimeDblV";

        /// <summary>
        /// output - pulse metric
        /// </summary>
        public const string PulseMetricSegmentIdV = "pulseMetricSegmentIdV";
        public const string PulseMetricValidV = "pulseMetricValidV";
        public const string PulseMetricAcqTimeOffsetSampDblV = "pulseMetricAcqTimeOffsetSampDblV";
        public const string PulseMetricOnStartSampDblV = "pulseMetricOnStartSampDblV";
        public const string PulseMetricOffStartSampDblV = "pulseMetricOffStartSampDblV";
        public const string PulseMetricRiseStartSampDblV = "pulseMetricRiseStartSampDblV";
        public const string PulseMetricRiseStopSampDblV = "pulseMetricRiseStopSampDblV";
        public const string PulseMetricFallStartSampDblV = "pulseMetricFallStartSampDblV";
        public const string PulseMetricFallStopSampDblV = "pulseMetricFallStopSampDblV";
        public const string PulseMetricTopStartSampDblV = "pulseMetricTopStartSampDblV";
        public const string PulseMetricTopStopSampDblV = "pulseMetricTopStopSampDblV";
        public const string PulseMetricPeakLevelV = "pulseMetricPeakLevelV";
        public const string PulseMetricTopLevelV = "pulseMetricTopLevelV";
        public const string PulseMetricBaseLevelV = "pulseMetricBaseLevelV";
        public const string PulseMetricAmplitudeV = "pulseMetricAmplitudeV";
        public const string PulseMetricOnLevelV = "pulseMetricOnLevelV";
        public const string PulseMetricMeanLevelV = "pulseMetricMeanLevelV";
        public const string PulseMetricPeakToAverageV = "pulseMetricPeakToAverageV";
        public const string PulseMetricDroopStartLevelV = "pulseMetricDroopStartLevelV";
        public const string PulseMetricDroopStopLevelV = "pulseMetricDroopStopLevelV";
        public const string PulseMetricDroopPctV = "pulseMetricDroopPctV";
        public const string PulseMetricDroopDbV = "pulseMetricDroopDbV";
        public const string PulseMetricDroopRateV = "pulseMetricDroopRateV";
        public const string PulseMetricOvershootPctV = "pulseMetricOvershootPctV";
        public const string PulseMetricOvershootDbV = "pulseMetricOvershootDbV";
        public const string PulseMetricRipplePctV = "pulseMetricRipplePctV";
        public const string PulseMetricRippleDbV = "pulseMetricRippleDbV";
        public const string PulseMetricRiseEdgeTimeDblV = "pulseMetricRiseEdgeTimeDblV";
        public const string PulseMetricFallEdgeTimeDblV = "pulseMetricFallEdgeTimeDblV";
        public const string PulseMetricRiseTimeV = "pulseMetricRiseTimeV";
        public const string PulseMetricFallTimeV = "pulseMetricFallTimeV";
        public const string PulseMetricPulseWidthV = "pulseMetricPulseWidthV";
        public const string PulseMetricOffTimeV = "pulseMetricOffTimeV";
        public const string PulseMetricPriV = "pulseMetricPriV";
        public const string PulseMetricPrfV = "pulseMetricPrfV";
        public const string PulseMetricDutyCycleV = "pulseMetricDutyCycleV";
        public const string PulseMetricBestFitFmMeanV = "pulseMetricBestFitFmMeanV";
        public const string PulseMetricBestFitFmStartV = "pulseMetricBestFitFmStartV";
        public const string PulseMetricBestFitFmStopV = "pulseMetricBestFitFmStopV";
        public const string PulseMetricBestFitFmPkPkDevV = "pulseMetricBestFitFmPkPkDevV";
        public const string PulseMetricBestFitFmSlopeV = "pulseMetricBestFitFmSlopeV";
        public const string PulseMetricBestFitFmInlV = "pulseMetricBestFitFmInlV";
        public const string PulseMetricFreqMeanV = "pulseMetricFreqMeanV";
        public const string PulseMetricFreqPulseToPulseDiffV = "pulseMetricFreqPulseToPulseDiffV";
        public const string PulseMetricFreqPkPkDevV = "pulseMetricFreqPkPkDevV";
        public const string PulseMetricFreqErrRmsV = "pulseMetricFreqErrRmsV";
        public const string PulseMetricFreqErrMaxV = "pulseMetricFreqErrMaxV";
        public const string PulseMetricFreqErrMaxLocV = "pulseMetricFreqErrMaxLocV";
        public const string PulseMetricPhaseMeanV = "pulseMetricPhaseMeanV";
        public const string PulseMetricPhasePulseToPulseDiffV = "pulseMetricPhasePulseToPulseDiffV";
        public const string PulseMetricPhasePkPkDevV = "pulseMetricPhasePkPkDevV";
        public const string PulseMetricPhaseErrRmsV = "pulseMetricPhaseErrRmsV";
        public const string PulseMetricPhaseErrMaxV = "pulseMetricPhaseErrMaxV";
        public const string PulseMetricPhaseErrMaxLocV = "pulseMetricPhaseErrMaxLocV";

        /// <summary>
        /// output - acqWfmExtension
        /// </summary>
        public const string PulseMeasAmplV = "pulseMeasAmplV";
        public const string PulseMeasPhaseV = "pulseMeasPhaseV";
        public const string PulseMeasFmV = "pulseMeasFmV";

        public const string PulseRefAmplV = "pulseRefAmplV";
        public const string PulseRefPhaseV = "pulseRefPhaseV";
        public const string PulseRefFmV = "pulseRefFmV";

        public const string PulseErrAmplV = "pulseErrAmplV";
        public const string PulseErrPhaseV = "pulseErrPhaseV";
        public const string PulseErrFmV = "pulseErrFmV";

        /// <summary>
        /// derived state
        /// </summary>
        public const string PulseFmFilterFullCoefV = "pulseFmFilterFullCoefV";
        public const string MinSettlingLengthInSample = "minSettlingLengthInSample";
        public const string HwsettlingLengthInSample = "hwsettlingLengthInSample";

        public const string PulseTriangularFMSymmetricalFlag = "pulseTriangularFMSymmetricalFlag";

        public const string PulseSelPulsesCount = "pulseSelPulsesCount";
        public const string PulseSelPulsesStart = "pulseSelPulsesStart";

        public const string PulseSpecFftLen = "pulseSpecFftLen";
        public const string PulseSpecWnd = "pulseSpecWnd";

        public const string PulseFreqPhaseAnalysisRangeFmRegionPct = "pulseFreqPhaseAnalysisRangeFmRegionPct";
        public const string PulseFreqPhaseAnalysisRangeBarkerChipPct = "pulseFreqPhaseAnalysisRangeBarkerChipPct";

        public const string PulseSpecUsedPts = "pulseSpecUsedPts";

        /// <summary>
        /// output - pulse metric ver2
        /// </summary>
        public const string PulseMetricModulationV = "pulseMetricModulationV";
        public const string PulseMetricBestFitFmApexFreqV = "pulseMetricBestFitFmApexFreqV";
        public const string PulseMetricBestFitFmApexTimeOffsetV = "pulseMetricBestFitFmApexTimeOffsetV";
        public const string PulseMetricBestFitFmStart2V = "pulseMetricBestFitFmStart2V";
        public const string PulseMetricBestFitFmStop2V = "pulseMetricBestFitFmStop2V";
        public const string PulseMetricBestFitFmSlope2V = "pulseMetricBestFitFmSlope2V";
        public const string PulseMetricBestFitFmInl2V = "pulseMetricBestFitFmInl2V";
        public const string PulseMetricCodeV = "pulseMetricCodeV";
        public const string PulseMetricBitsDblV = "pulseMetricBitsDblV";
        public const string PulseMetricChipCountV = "pulseMetricChipCountV";
        public const string PulseMetricChipOffsetSampV = "pulseMetricChipOffsetSampV";
        public const string PulseMetricChipWidthSampV = "pulseMetricChipWidthSampV";
        public const string PulseMetricModulationOffsetSampV = "pulseMetricModulationOffsetSampV";

        /// <summary>
        /// output PN
        /// </summary>
        public const string PulsePhaseNoiseSpecV = "pulsePhaseNoiseSpecV";
        public const string PulseMeasFmSpecV = "pulseMeasFmSpecV";
        public const string PulseRefFmSpecV = "pulseRefFmSpecV";
        public const string PulseErrFmSpecV = "pulseErrFmSpecV";


        /// <summary>
        /// Debug and falback fine control
        /// </summary>
        public const string UseFastArcTanAlgorithm= "pulseUseFastArcTanAlgorithm";
        public const string UseFastFMFilteringAlgorithm = "pulseUseFastFmFilteringAlgorithm";

        public const string SegmentSizeSampleIntV = "pulseSegmentSizeSampIntV";

        public const string SyncFlowRunTypeSel = "pulseSyncFlowRunTypeSel";

        /// <summary>
        /// For Deinterleave
        /// </summary>
        public const string PulseDeinterleaveSamplingFrequencyMax = "pulseDeinterleaveSamplingFrequencyMax";

        public const string DeinterleaveEmitterEnabled = "pulseDeinterleaveEmitterEnabled";
        public const string DeinterleavePriEnabled = "pulseDeinterleavePriEnabled";
        public const string DeinterleaveFrequencyEnabled = "pulseDeinterleaveFrequencyEnabled";
        public const string DeinterleaveModulationTypeEnabled = "pulseDeinterleaveModulationTypeEnabled";
        public const string DeinterleaveAmplitudeEnabled = "pulseDeinterleaveAmplitudeEnabled";
        public const string DeinterleaveScoreEnabled = "pulseDeinterleaveScoreEnabled";
        public const string PulseDeinterleaveMinFrequencyV = "pulseDeinterleaveMinFrequencyV";
        public const string PulseDeinterleaveMaxFrequencyV = "pulseDeinterleaveMaxFrequencyV";
        public const string PulseDeinterleaveMinAmplitudeV = "pulseDeinterleaveMinAmplitudeV";
        public const string PulseDeinterleaveMaxAmplitudeV = "pulseDeinterleaveMaxAmplitudeV";
        public const string PulseDeinterleaveModulationTypeV = "pulseDeinterleaveModulationTypeV";
        public const string PulseDeinterleaveMinPriV = "pulseDeinterleaveMinPriV";
        public const string PulseDeinterleaveMaxPriV = "pulseDeinterleaveMaxPriV";
        public const string DeinterleaveMinScoreV = "pulseDeinterleaveMinScoreV";
        public const string DeinterleaveMaxScoreV = "pulseDeinterleaveMaxScoreV";

        public const string PulseDeinterleaveDetectMarginRate = "pulseDeinterleaveDetectMarginRate";
        public const string PulseDeinterleaveDetectMarginInSampleMax = "pulseDeinterleaveDetectMarginInSampleMax";

        public const string PulseDeinterleaveMinNumberOfPulses = "pulseDeinterleaveMinNumberOfPulses";

        /// <summary>
        /// output - pulse deinterleave metric
        /// </summary>
        public const string PulseMetricDeinterleaveEmitterIdV = "pulseMetricDeinterleaveEmitterIdV";
        public const string PulseMetricDeinterleaveEmitterPriPatternIntervalV = "pulseMetricDeinterleaveEmitterPriPatternIntervalV";
        public const string PulseMetricDeinterleaveEmitterAutoCorrelationPeakV = "pulseMetricDeinterleaveEmitterAutoCorrelationPeakV";

        /// <summary>
        /// Curve fitting
        /// </summary>
        public const string FMCurveFittingOn = "pulseFmCurveFittingOn";
        public const string FMCurveFittingPolynomialMaxOrder = "pulseFmCurveFittingPolynomialMaxOrder";
        public const string FMCurveFittingPolynomialCoefsAuto = "pulseFmCurveFittingPolynomialCoefsAuto";// bool. if false, PulseFMCurveFittingPolynomialCoefsV should be used to get coefs
        public const string FMCurveFittingPolynomialCoefsV = "pulseFmCurveFittingPolynomialCoefsV";//double[] output
        public const string FMCurveFittingPolynomialTimeNormalizationTypeSel = "pulseFmCurveFittingPolynomialTimeNormalizationTypeSel";
        public const string FMCurveFittingPolynomialNormalizationTimeInSeconds = "pulseFmCurveFittingPolynomialNormalizationTimeInSeconds";
        public const string MetricFMCurveFittingPolynomialCoefsV = "pulseMetricFmCurveFittingPolynomialCoefsV";//double[] output

        /// <summary>
        /// For correlation
        /// </summary>
        public const string CorrelationReferenceIQ = "pulseCorrRefIQV";
        public const string CorrelationEnable = "pulseCorrEnableFlag";
        public const string CorrelationReferenceWindowType = "pulseCorrRefWinType";

        /// <summary>
        /// For sidelobes measurement
        /// </summary>
        public const string SidelobeKeepOutRegion = "PulseTimeSidelobeKeepOutRegionSel"; // true if time based, false if percent
        public const string SidelobeKeepOutTime = "pulseTimeSidelobeKeepOutTimeSec"; // time based in sec
        public const string SidelobeSearchRangeRatio = "pulseTimeSidelobeSearchRangeRatioPct"; // percent based

        /// <summary>
        /// Output
        /// </summary>
        public const string PowerCorrelationV = "pulsePowerCorrV";

        /// <summary>
        /// For sidelobes measurement
        /// </summary>
        public const string SidelobeRhoThreshold = "pulseTimeSidelobeRhoThreshold";

        /// <summary>
        /// Output
        /// </summary>
        public const string RhoV = "pulseRhoV";
        public const string PeakRhoV = "pulseTimeSidelobePeakRhoV";
        public const string MainlobeWidthV = "pulseTimeSidelobeMainlobeWidthSecV";
        public const string CompressionRatioV = "pulseTimeSidelobeCompressRatioPctV";
        public const string PeakSidelobeLevelV = "pulseTimeSidelobePeakSidelobeLevelDBV";
        public const string PeakSidelobeLocationV = "pulseTimeSidelobepeakSidelobeLocSecV";

        /// <summary>
        /// For score
        /// </summary>
        public const string ScoreEnableScoringFlag = "pulseScoreEnableScoringFlag";
        public const string ScoreOffsetAutoFlag = "pulseScoreOffsetAutoFlag";
        public const string ScoreSequenceOffset = "pulseScoreSequenceOffset";

        // pulse metric out besides V
        public const string ScoreMetricOnOffFlagV = "pulseScoreMetricOnOffFlagV";

        // input of score
        public const string ScoreBaseErrorV = "pulseScoreBaseErrorV";

        // ref of score
        public const string ScoreRefTopLevelDBmV = "pulseScoreRefTopLevelDBmV";
        public const string ScoreRefWidthSecV = "pulseScoreRefWidthSecV";
        public const string ScoreRefPriSecV = "pulseScoreRefPriSecV";
        public const string ScoreRefFreqMeanHzV = "pulseScoreRefFreqMeanHzV";
        public const string ScoreRefFmSlopeHzUsecV = "pulseScoreRefFmSlopeHzUsecV";
        public const string ScoreSeqOffsetFound = "pulseScoreSeqOffsetFound";

        /// <summary>
        /// Output
        /// </summary>
        public const string ScoreV = "pulseScoreV";

        public const string PulseFftWindowTypeUniform = "UNIFORM";
        public const string PulseFftWindowTypeHanning = "HANN";
        public const string PulseFftWindowTypeGaussianTop = "GAUSSTOP";
        public const string PulseFftWindowTypeFlattop = "FLATTOP";
        public const string PulseFftWindowTypeBlackman = "ORIG_BLACKMAN_HARRIS4";
        public const string PulseFftWindowTypeKaiser = "KAISER89";
        public const string PulseFftWindowTypeGaussian = "GAUSS73";


        public const string PulseUsePhaseFmModMetricVer2 = "pulseUsePhaseFmModMetricVer2";

    }
}
