/*
 * Turns one capture's Bebop analysis result table into running-averaged LTE FDD results stored in
 * CalcEngineOutputData. Setup reads the sample interval from the handler's variables and writes
 * the matching sample frequency into ParameterData, forcing Bebop to reinitialize when that value
 * changes. AverageResults runs once per capture. It sets error-status bits, then folds each metric
 * into the previous average: plain means for linear values, and a linear-power mean for dB values.
 * A NaN result stays NaN for the rest of the run. For uplink only, it delegates in-band emission
 * and spectrum flatness checks to BebopLteHandler, and Clone copies the engine through the
 * protected copy constructor.
 */
using System;
using System.Collections;
using Bebop;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// 6.	メジャメント・アナリティックスの概要
    /// 6.5 BebopCalcEngine
    /// </summary>
    public class BebopCalcEngineLteFdd : BebopCalcEngine
    {
        #region Constant Values.
        /// <summary>
        /// Integer sentinel for an invalid result: it is checked against Bebop's start-slot output,
        /// and it is also the default for pass/fail, slot, RB and subcarrier outputs that were not
        /// evaluated.
        /// </summary>
        public const int INVALID_RESULT_INTVALUE = -999;
        /// <summary>
        /// Double sentinel that the averaging helpers treat like NaN: a new value equal to it makes
        /// the stored average NaN instead of entering the mean.
        /// </summary>
        public const double INVALID_RESULT_VALUE = -999.0;
        // SAのLTEの入力インピーダンスは50 Ohm
        private const double IMPEDANCE = 50.0;
        #endregion

        #region フィールド
        /// <summary>
        /// Used to centre the peak-EVM subcarrier index: the offset is (MaxRbIndex + 1) * 12 / 2,
        /// so 49 gives 300.
        /// </summary>
        private int _maxRbIndex;
        /// <summary>
        /// 最大RB番号を設定・取得します。
        /// </summary>
        public int MaxRbIndex
        {
            get { return _maxRbIndex; }
            set { _maxRbIndex = value; }
        }

        #endregion

        // Hardbop
        public HardbopControlLteHandler HardbopControlHandler { get; set; }
        /// <summary>
        /// When true, the pre-demod start time skips the capture-margin subtraction and is adjusted
        /// by HardbopControlHandler instead, so that handler must be set before AverageResults
        /// runs.
        /// </summary>
        public bool EnableHardbop { get; set; }

        #region コンストラクタ
        /// <summary>
        /// The constructor.
        /// </summary>
        public BebopCalcEngineLteFdd()
        {
        }

        /// <summary>
        /// Copy constructor for clone.
        /// </summary>
        /// <param name="original">The original.</param>
        protected BebopCalcEngineLteFdd(BebopCalcEngineLteFdd original)
            : base(original)
        {
            // Only these four values are assigned here on top of what the base copy constructor
            // copies; HardbopControlHandler and EnableHardbop are not assigned, so a clone starts
            // with their defaults.
            MaxRbIndex = original.MaxRbIndex;
            SampleInterval = original.SampleInterval;
            CaptureMargin = original.CaptureMargin;
            TriggerSource = original.TriggerSource;
        }
        #endregion

        #region セットアップ処理
        /// <summary>
        /// DSPモード開始前に行うセットアップ処理を行います。
        /// Acquisition後Setupを呼び出し。
        /// </summary>
        /// <param name="handler">ハンドラクラス。</param>
        internal override void Setup(IMacEngine handler)
        {
            // The base setup runs before the sample interval is read and compared.
            base.Setup(handler);
            // The variable must hold a boxed double, or the cast throws InvalidCastException.
            SampleInterval = (double)handler.Variables["SampleInterval"].Value;
            // A zero or negative interval would give an infinite or meaningless frequency, so in
            // that case the parameter is left as it was.
            if (SampleInterval > 0)
            {
                double sampleFreq = 1.0 / SampleInterval;
                
                // Example: an interval of 1e-7 s gives 1e7 Hz. Reinitialization happens only when
                // the stored frequency differs, so repeated setups at the same rate skip it.
                if ((double)ParameterData["fofdmSmpFreq"] != sampleFreq)
                {
                    ParameterData["fofdmSmpFreq"] = sampleFreq;
                    // Forces Bebop to initialize again so that the new sample frequency written
                    // above takes effect.
                    BebopHandler.ForceInitialization();
                }
            }
        }
        #endregion

        #region 毎回の計算結果に対する平均値化などの後処理
        /// <summary>
        /// averageCount is the number of captures already averaged. Old averages are read back from
        /// CalcEngineOutputData whenever the new count exceeds 1, so the previous call must already
        /// have written every key read here.
        /// </summary>
        protected override void AverageResults(System.Collections.Hashtable bebopOutputData,
            int averageCount)
        {
            int newAverageCount = averageCount + 1;
            // A negative incoming count is clamped so the capture is treated as the first one and
            // no old value is read.
            if (newAverageCount <= 0)
            {
                newAverageCount = 1;
            }
            ErrorStatusBits errorCode = ErrorStatusBits.NoError;
            int fatalError = BebopHandler.Error;
            // The correlation arrives as a fraction; it is scaled to percent only later, for the
            // stored average.
            double syncCorr = (double)bebopOutputData["fofdmSyncCorr"];

            // A weak correlation with no Bebop error is reported as code 17; for example, 0.35
            // becomes a SyncError.
            if (syncCorr < 0.4 && fatalError == 0)
            {
                fatalError = 17;
            }
            // 0 maps to NoError and 17 maps to SyncError; every other code, including 18 and 0x6d,
            // falls through to DemodError.
            switch (fatalError)
            {
                case 0:
                    errorCode = ErrorStatusBits.NoError;
                    break;
                case 17:
                    errorCode = ErrorStatusBits.SyncError;
                    break;
                case 18:
                case 0x6d:
                default:
                    errorCode = ErrorStatusBits.DemodError;
                    break;
            }
            // Bits are OR-ed in, so errors from earlier captures remain set; nothing here clears
            // them.
            this.ErrorStatus |= errorCode;

            if (IsRawMainTimeActive && RawMainTimeV != null)
            {
                CalcEngineOutputData["ltePreDemodTimeV"] = RawMainTimeV;
            }

            double evmRms = (double)bebopOutputData["fofdmEVM"];
            AveragingLinearSub("fofdmEVM", this.CalcEngineOutputData, evmRms, newAverageCount);

            // This check uses the raw EVM of this capture, not the average. When the EVM is valid,
            // the symbol time adjustment is stored as Bebop's value minus 2 and is not averaged.
            if (evmRms == INVALID_RESULT_VALUE || double.IsNaN(evmRms))
            {
                CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = double.NaN;
            }
            else
            {
                int raw = (int)bebopOutputData["lteReportedEvmSymTimeAdj"];
                CalcEngineOutputData["lteReportedEvmSymTimeAdj"] = raw - 2;
            }

            // PEAK
            bool isDL = ((int)ParameterData["lteLinkDirection"] == 1);
            // Both post-process helpers also write their own output keys. The CP length decides
            // the symbols per slot used below.
            int LTE_SYNC_TYPE = DoPostProcessSyncType(isDL);
            int cpLength = DoPostProcessCPLength(bebopOutputData);

            double evmPkRms = (double)bebopOutputData["fofdmEVMPk"];
            double oldEvmPkRms = 0.0;
            // On the first capture the old peak stays 0.0, so any non-negative new peak replaces
            // it.
            if (newAverageCount > 1)
            {
                oldEvmPkRms = (double)CalcEngineOutputData["fofdmEVMPk"];
            }
            // An invalid new peak, or a NaN carried from earlier, clears the peak and both of its
            // indices.
            if (evmPkRms == INVALID_RESULT_VALUE || double.IsNaN(evmPkRms) ||
                double.IsNaN(oldEvmPkRms))
            {
                CalcEngineOutputData["fofdmEVMPk"] = double.NaN;
                CalcEngineOutputData["fofdmEVMPkIdx"] = double.NaN;
                CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = double.NaN;
            }
            else
            {
                // The peak is a running maximum, not a mean. The indices change only when this
                // capture's peak is at least the stored one, so they always point at the stored
                // peak.
                if (oldEvmPkRms <= evmPkRms)
                {
                    CalcEngineOutputData["fofdmEVMPk"] = evmPkRms;

                    // Gives 6 symbols per slot when cpLength is 2, and 7 otherwise, including when
                    // cpLength is the -999 sentinel.
                    int symb_per_slot = (cpLength == 2) ? 6 : 7;
                    int lteMeasSlotOffset = (int)ParameterData["lteMeasOffsetInSlots"];
                    int analysisStartSlotIdxOffset = symb_per_slot *
                        (int)bebopOutputData["lteAnalysisStartSlotIdx"];
                    int lteMeasSymbols = lteMeasSlotOffset * symb_per_slot +
                         (int)ParameterData["lteMeasOffsetInSymbols"];

                    int sc_offset = ((this.MaxRbIndex + 1) * 12) / 2;
                    // For sync type 5 the offset is scaled by a further 12, so MaxRbIndex 49 gives
                    // 3600 instead of 300.
                    if (LTE_SYNC_TYPE == 5)
                    {
                        sc_offset *= 12; // Change to subcarrier.
                    }

                    // Turns Bebop's relative peak into an absolute symbol index. Example with 7
                    // symbols per slot: an offset of 1 slot plus 2 symbols gives 9, start slot 3
                    // adds 21, and a Bebop index of 4 yields 34.
                    int evmSymbIdx = lteMeasSymbols + analysisStartSlotIdxOffset +
                        (int)bebopOutputData["fofdmEVMPkIdx"];
                    CalcEngineOutputData["fofdmEVMPkIdx"] = evmSymbIdx;
                    // Re-centres the subcarrier index; with an offset of 300, a Bebop index of 310
                    // becomes 10.
                    int evmSCIdx = (int)bebopOutputData["fofdmEVMSubcarPkIdx"] - sc_offset;
                    CalcEngineOutputData["fofdmEVMSubcarPkIdx"] = evmSCIdx;
                }
            }
            // PEAK
            object peakSlotData = bebopOutputData["lteAnalysisStartSlotIdx"];
            int peakSlotIdx = 0;
            // A missing key leaves the start slot at 0, and the -999 sentinel is also reported as
            // 0.
            if (peakSlotData != null)
            {
                peakSlotIdx = (int)peakSlotData;
            }
            if (peakSlotIdx != INVALID_RESULT_INTVALUE)
            {
                CalcEngineOutputData["lteAnalysisStartSlotIdx"] = peakSlotIdx;
            }
            else
            {
                CalcEngineOutputData["lteAnalysisStartSlotIdx"] = 0;
            }
            // End Peak Check
            // DATA EVM
            AveragingLinearSub("fofdmDataEVM",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);

            // For only PDSCH mode
            AveragingLinearSub("lte3gppPxschQpskEVM",
                this.CalcEngineOutputData, bebopOutputData, newAverageCount);
            AveragingLinearSub("lte3gppPxschQam16EVM",
                this.CalcEngineOutputData, bebopOutputData, newAverageCount);
            AveragingLinearSub("lte3gppPxschQam64EVM",
                this.CalcEngineOutputData, bebopOutputData, newAverageCount);
            // QAM256 EVM is averaged only when Bebop supplies it. The keys above are unboxed
            // unconditionally, so each must be present as a double.
            if (bebopOutputData.ContainsKey("lte3gppPxschQam256EVM"))
            {
                AveragingLinearSub("lte3gppPxschQam256EVM",
                    CalcEngineOutputData, bebopOutputData, newAverageCount);
            }
            AveragingLinearSub("fofdmPilotEVM",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);

            // powOffs Value 50Ω時の値：30（固定式より）
            double powOffs = -10.0 * Math.Log10(IMPEDANCE) + 30.0;

            // Measure downlink only.
            if (isDL)
            {
                // These powers are averaged in the linear domain with powOffs applied to each new
                // value; RSRQ below gets a zero offset.
                AveragingPowerSub("lteRSTP", this.CalcEngineOutputData, bebopOutputData,
                    powOffs, newAverageCount);
                AveragingPowerSub("lteOSTP", this.CalcEngineOutputData, bebopOutputData,
                    powOffs, newAverageCount);
                AveragingPowerSub("lteRSRP", this.CalcEngineOutputData, bebopOutputData,
                    powOffs, newAverageCount);
                AveragingPowerSub("lteRSSI", this.CalcEngineOutputData, bebopOutputData,
                    powOffs, newAverageCount);
                AveragingPowerSub("lteRSRQ", this.CalcEngineOutputData, bebopOutputData,
                    0.0, newAverageCount);
                // Packs the sector into the fraction: group 5 with sector 3 is stored as 5.2.
                CalcEngineOutputData["lteDetCellIdGroup"] =
                    (int)bebopOutputData["lteDetCellIdGroup"] +
                    (((int)bebopOutputData["lteDetCellIdSector"] - 1) / 10.0);
                CalcEngineOutputData["lteDetCellId"] =
                    (int)bebopOutputData["lteDetCellId"];
                CalcEngineOutputData["ltePilotPRS"] =
                    (int)ParameterData["ltePilotPRS"];
            }
            else
            {
                // In uplink every downlink-only result is NaN. Because the averaging helpers keep
                // NaN once it is stored, switching to downlink mid-run would keep these values NaN
                // until the count restarts.
                CalcEngineOutputData["lteRSTP"] = double.NaN;
                CalcEngineOutputData["lteOSTP"] = double.NaN;
                CalcEngineOutputData["lteRSRP"] = double.NaN;
                CalcEngineOutputData["lteRSSI"] = double.NaN;
                CalcEngineOutputData["lteRSRQ"] = double.NaN;
                CalcEngineOutputData["lteDetCellIdGroup"] = double.NaN;
                CalcEngineOutputData["lteDetCellId"] = double.NaN;
                CalcEngineOutputData["ltePilotPRS"] = double.NaN;
            }
            AveragingLinearSub("fofdmFreqErr",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);

            #region Sync correlation
            double syncCorrValue = 0.0;
            if (newAverageCount > 1)
            {
                // The old average is read only to check for NaN; AveragingLinearSub reads it again
                // itself.
                syncCorrValue = (double)CalcEngineOutputData["fofdmSyncCorr"];
            }
            if (syncCorr == INVALID_RESULT_VALUE || double.IsNaN(syncCorr) ||
                double.IsNaN(syncCorrValue))
            {
                CalcEngineOutputData["fofdmSyncCorr"] = double.NaN;
            }
            else
            {
                // Stored as percent, so 0.93 is averaged as 93. The 0.4 sync threshold above was
                // applied to the unscaled fraction.
                syncCorr = syncCorr * 100.0;
                AveragingLinearSub("fofdmSyncCorr", this.CalcEngineOutputData,
                    syncCorr, newAverageCount);
            }
            #endregion

            AveragingLinearSub("fofdmCPE",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);
            AveragingLinearSub("fofdmSymClkErr",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);

            #region Modulation DiasRX Symbol Start
            double newDataValue = (double)bebopOutputData["fofdmPreDemodStart"];
            if (newDataValue == INVALID_RESULT_VALUE || double.IsNaN(newDataValue))
            {
                CalcEngineOutputData["fofdmPreDemodStart"] = double.NaN;
            }
            else
            {
                // Converts a sample index to seconds: 200 samples at 1e-7 s gives 2e-5 s. The
                // trigger interpolation time is then removed.
                newDataValue = newDataValue * SampleInterval;
                newDataValue = newDataValue - this.TriggerInterpolatorTime;
                // The capture margin is removed only for non-immediate triggers and only without
                // Hardbop, because Hardbop applies its own offset below.
                if (TriggerSource != (int)TriggerSourceType.Immediate && !EnableHardbop)
                {
                    newDataValue = newDataValue - CaptureMargin;
                }

                // Hardbop
                if (EnableHardbop)
                {
                    // Hardbop timing offset adjustment
                    // Adjust x-axis in time domain based on the first sync signal position in measurement buffer
                    newDataValue = HardbopControlHandler.HardbopTimeOffsetAdjustment(newDataValue, SampleInterval);
                }

                AveragingLinearSub("fofdmPreDemodStart",
                    this.CalcEngineOutputData, newDataValue, newAverageCount);
            }
            #endregion



            #region I/Q Origin Offset
            double newOriginOffset = (double)bebopOutputData["fofdmIQOffset"];
            double newIOriginOffset = (double)bebopOutputData["fofdmIOffset"];
            double newQOriginOffset = (double)bebopOutputData["fofdmQOffset"];
            double oldOriginOffset = 0.0;
            double oldIOriginOffset = 0.0;
            double oldQOriginOffset = 0.0;

            if (newAverageCount > 1)
            {
                oldOriginOffset = (double)CalcEngineOutputData["fofdmIQOffset"];
                oldIOriginOffset = (double)CalcEngineOutputData["fofdmIOffset"];
                oldQOriginOffset = (double)CalcEngineOutputData["fofdmQOffset"];
            }

            // A non-positive value is rejected because its logarithm is undefined. All three
            // offsets become NaN together, so they stay consistent.
            if (newOriginOffset <= 0.0 || double.IsNaN(newOriginOffset)
                || double.IsNaN(oldOriginOffset))
            {
                CalcEngineOutputData["fofdmIQOffset"] = double.NaN;
                CalcEngineOutputData["fofdmIOffset"] = double.NaN;
                CalcEngineOutputData["fofdmQOffset"] = double.NaN;
            }
            else
            {
                // Set average value of newOriginOffset to newOriginOffset.
                double linearOriginOffset = Math.Pow(10.0, oldOriginOffset / 10.0);
                // On the first capture the converted old value, 10^0 = 1, is multiplied by 0 and
                // so drops out. Example: an old value of -40 dB is 1e-4; with a new value of 3e-4
                // and a count of 2, the mean is 2e-4, which is stored as about -36.99 dB.
                double newLinearOriginOffset =
                    ((linearOriginOffset * (newAverageCount - 1)) +
                    newOriginOffset) /
                    newAverageCount;
                CalcEngineOutputData["fofdmIQOffset"] =
                    10.0 * Math.Log10(newLinearOriginOffset);
                CalcEngineOutputData["fofdmIOffset"] =
                    (oldIOriginOffset * (newAverageCount - 1) + newIOriginOffset) /
                    newAverageCount;
                CalcEngineOutputData["fofdmQOffset"] =
                    (oldQOriginOffset * (newAverageCount - 1) + newQOriginOffset) /
                    newAverageCount;
            }
            #endregion
            #region I/Q Gain Imbalance
            // The imbalance arrives as a linear ratio and is stored in dB using 20·log10, the
            // amplitude form.
            double newGainImbalance = (double)bebopOutputData["fofdmIQGainImb"];
            double oldGainImbalance = 0.0;
            if (newAverageCount > 1)
            {
                oldGainImbalance = (double)CalcEngineOutputData["fofdmIQGainImb"];
            }

            if (newGainImbalance <= 0.0 || double.IsNaN(newGainImbalance) || double.IsNaN(oldGainImbalance))
            {
                CalcEngineOutputData["fofdmIQGainImb"] = double.NaN;
            }
            else
            {
                double linearGainImbalance = Math.Pow(10.0, oldGainImbalance / 20.0);
                // Example: an old value of 0.5 dB is 1.0593. With a new ratio of 1.02 and a count
                // of 2, the mean is 1.0396, which is stored as about 0.34 dB.
                double newLinearGainImbalance =
                    ((linearGainImbalance * (newAverageCount - 1)) +
                    newGainImbalance) /
                    newAverageCount;
                CalcEngineOutputData["fofdmIQGainImb"] =
                    20.0 * Math.Log10(newLinearGainImbalance);
            }
            #endregion

            AveragingLinearSub("fofdmIQQuadErr",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);
            AveragingLinearSub("fofdmIQTimingSkew",
                    this.CalcEngineOutputData, bebopOutputData, newAverageCount);

            #region LTE Power average.
            double newPowerInTimeDomain = double.NaN;
            double newPowerInTimeDomainFromBebop = (double)bebopOutputData["ltePowerInTimeDomain"];
            // This block compares newAverageCount. On the first capture it stores a log power
            // with powOffs applied, and later captures are averaged over newAverageCount.
            if (newAverageCount <= 1)
            {
                if (newPowerInTimeDomainFromBebop > 0 &&
                    !double.IsNaN(newPowerInTimeDomainFromBebop))
                {
                    newPowerInTimeDomain = Math.Log10(newPowerInTimeDomainFromBebop) *
                        10.0 + powOffs;
                }
            }
            else
            {
                double oldPowerInTimeDomain = (double)CalcEngineOutputData["ltePowerInTimeDomain"];
                if (newPowerInTimeDomainFromBebop > 0 &&
                    !double.IsNaN(newPowerInTimeDomainFromBebop) &&
                    !double.IsNaN(oldPowerInTimeDomain))
                {
                    double linearOldPower = Math.Pow(10.0, oldPowerInTimeDomain / 10.0);
                    // Multiplying by 20 adds 10·log10(20) ≈ 13.01 dB, the same as powOffs at 50 Ω,
                    // so the first-capture branch and the averaging branch produce the same dB
                    // scale.
                    newPowerInTimeDomainFromBebop = 20.0 * newPowerInTimeDomainFromBebop;
                    newPowerInTimeDomain = ((linearOldPower * (newAverageCount - 1)) +
                        newPowerInTimeDomainFromBebop) / newAverageCount;
                    newPowerInTimeDomain = Math.Log10(newPowerInTimeDomain) * 10.0;
                }
            }
            // An invalid or non-positive Bebop power, or a NaN old value, leaves NaN here.
            CalcEngineOutputData["ltePowerInTimeDomain"] = newPowerInTimeDomain;
            #endregion

            #region PAIR MEASUREMENT
            // These defaults are what downlink captures store, and also what uplink stores when
            // Bebop omits the vectors: -999 for counters and pass/fail, NaN for margins, and 0.0
            // for the two averaged in-band figures.
            int inbandEmissionsPassFail = INVALID_RESULT_INTVALUE;
            double inbandEmissionsTestMargin = double.NaN;
            int inbandEmissionsTestSlot = INVALID_RESULT_INTVALUE;
            int inbandEmissionsTestRB = INVALID_RESULT_INTVALUE;

            int spectrumFlatnessPassFail = INVALID_RESULT_INTVALUE;

            double spectrumFlatnessTestMargin = double.NaN;
            int spectrumFlatnessTestSlot = INVALID_RESULT_INTVALUE;
            int spectrumFlatnessTestSC = INVALID_RESULT_INTVALUE;

            double avgIBEMinPwrMarginIndx = 0.0;
            double avgIBEAllocatedRbpower = 0.0;
            int avgNumRbInSlot = INVALID_RESULT_INTVALUE;
            double avgGeneral = double.NaN;
            double avgIqImage = double.NaN;
            double avgCarrier = double.NaN;

            #region ibeResultCalc
            // InBand Emissions Measurement
            if (!isDL)
            {
                Bebop.ManagedVector lteInbandEmissionsPwrPerRBLayer0V =
                    bebopOutputData["lteInbandEmissionsPwrPerRBLayer0V"] as Bebop.ManagedVector;
                Bebop.ManagedVector lteInbandEmissionsTestLimitPerRBLayer0V =
                    bebopOutputData["lteInbandEmissionsTestLimitPerRBLayer0V"] as Bebop.ManagedVector;
                Bebop.ManagedVector lteChanTypePerRBLayer0V =
                    bebopOutputData["lteChanTypePerRBLayer0V"] as Bebop.ManagedVector;

                bool LTE_PRACH_ACTIVE = (bool)ParameterData["ltePRACHActive"];
                if (lteInbandEmissionsPwrPerRBLayer0V != null &&
                    lteInbandEmissionsTestLimitPerRBLayer0V != null && lteChanTypePerRBLayer0V != null)
                {
                    // The handler's boolean result is mapped to 0 when it returns true and 1 when
                    // it returns false. This runs only when all three vectors are present as
                    // ManagedVector, because `as` yields null otherwise.
                    inbandEmissionsPassFail = BebopLteHandler.CalcInBandEmissionsResult(
                        lteInbandEmissionsPwrPerRBLayer0V,
                        lteInbandEmissionsTestLimitPerRBLayer0V, lteChanTypePerRBLayer0V,
                        (int)ParameterData["lteTransmissionBW"],
                        LTE_PRACH_ACTIVE, false, 
                        (int)ParameterData["lteMeasOffsetInSlots"],
                        (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                        out inbandEmissionsTestMargin, out inbandEmissionsTestSlot,
                        out inbandEmissionsTestRB) == true ? 0 : 1;
                }

                // In Band Emission Expending Average Measurement
                Bebop.ManagedVector lteAveInbandEmissionsPwrPerRBLayer0V =
                    bebopOutputData["lteAveInbandEmissionsPwrPerRBLayer0V"] as Bebop.ManagedVector;
                Bebop.ManagedVector lteAveInbandEmissionsTestLimitPerRBLayer0V =
                    bebopOutputData["lteAveInbandEmissionsTestLimitPerRBLayer0V"] as Bebop.ManagedVector;
                Bebop.ManagedVector lteActiveNumPerRBLayer0V =
                    bebopOutputData["lteActiveNumPerRBLayer0V"] as Bebop.ManagedVector;

                if (lteAveInbandEmissionsPwrPerRBLayer0V != null &&
                    lteAveInbandEmissionsTestLimitPerRBLayer0V != null && lteActiveNumPerRBLayer0V != null)
                {
                    // Besides its out values, this call is handed the LtePwrPerRbAvg and
                    // LtePwrMarginPerRbAvg objects, which are stored under output keys further
                    // down.
                    BebopLteHandler.CalcInbandEmissionsExpandingResult(
                        lteAveInbandEmissionsPwrPerRBLayer0V, lteAveInbandEmissionsTestLimitPerRBLayer0V, lteActiveNumPerRBLayer0V,
                        (int)ParameterData["lteTransmissionBW"],
                        out avgIBEMinPwrMarginIndx, out avgIBEAllocatedRbpower,
                    LtePwrPerRbAvg, LtePwrMarginPerRbAvg,
                    out avgNumRbInSlot, out avgGeneral, out avgIqImage, out avgCarrier);
                }
            }
            #endregion

            #region calcSpectrumFlatnessResult
            if (!isDL)
            {
                bool isPRACH = (bool)ParameterData["ltePRACHActive"];

                // Spectrum flatness is skipped when PRACH is active, so its outputs keep their
                // -999 or NaN defaults.
                if (!isPRACH)
                {
                    Bebop.Managed2DVector lteEqFreqPerSlotV =
                        bebopOutputData["lteEqFreqPerSlotV2D"] as Bebop.Managed2DVector;
                    Bebop.ManagedVector lteSpectrumFlatnessTestLimit =
                        bebopOutputData["lteSpectrumFlatnessTestLimitV"] as Bebop.ManagedVector;
                    if (lteEqFreqPerSlotV != null && lteSpectrumFlatnessTestLimit != null)
                    {
                        spectrumFlatnessPassFail = BebopLteHandler.CalcSpectrumFlatnessResult(
                            lteEqFreqPerSlotV, lteSpectrumFlatnessTestLimit,
                            (int)ParameterData["lteTransmissionBW"],
                            (int)ParameterData["lteMeasOffsetInSlots"],
                            (int)bebopOutputData["lteAnalysisStartSlotIdx"],
                            out spectrumFlatnessTestMargin,
                            out spectrumFlatnessTestSlot, out spectrumFlatnessTestSC) == true ? 0 : 1;
                    }

                    Bebop.ManagedVector fOFDM_EVM_SubCarV =
                        bebopOutputData["fofdmEqFreqV"] as Bebop.ManagedVector;

                    Bebop.ManagedVector lteAveragedSpectrumRippleV =
                        bebopOutputData["lteAveragedSpectrumRippleV"] as Bebop.ManagedVector;

                    if (fOFDM_EVM_SubCarV != null && lteAveragedSpectrumRippleV != null)
                    {
                        // The three result containers passed in are the same objects stored under
                        // the SpectrumFlatness keys at the end of this method.
                        BebopLteHandler.CalcSpectrumFlatnessRippleResult(
                            fOFDM_EVM_SubCarV, lteAveragedSpectrumRippleV,
                            (int)ParameterData["lteTransmissionBW"],
                            LteSpecFlatRippleResults, LteSpecFlatEqFreqResults,
                            LteEqFreqPerSlotAvg);
                    }
                }
            }
            #endregion

            // Runs only when the per-slot equalizer output is active and its buffer exists; the
            // buffer is then always written to the output table.
            if (IsLteEqFreqPerSlotActive && LteEqFreqPerSlotV2D != null)
            {
                Bebop.Managed2DVector managedEqFreqPerSlotV2D = bebopOutputData["lteEqFreqPerSlotV2D"] as Bebop.Managed2DVector;
                if (managedEqFreqPerSlotV2D != null)
                {
                    System.Array eqFreqPerSlotV2D = (System.Array)managedEqFreqPerSlotV2D.Data;
                    // Complex data is copied as Length * 2 values, real and imaginary, starting at
                    // DataStartIndex. Any other case leaves a two-element zero placeholder.
                    if (eqFreqPerSlotV2D != null && eqFreqPerSlotV2D.Length > 1 &&
                        managedEqFreqPerSlotV2D.Type.ToUpper() == "COMPLEX")
                    {
                        LteEqFreqPerSlotV2D.CopyFrom(eqFreqPerSlotV2D, 0,
                            managedEqFreqPerSlotV2D.DataStartIndex,
                            managedEqFreqPerSlotV2D.Length * 2, true);
                    }
                    else
                    {
                        LteEqFreqPerSlotV2D.Resize(2);
                        LteEqFreqPerSlotV2D[0] = 0.0f;
                        LteEqFreqPerSlotV2D[1] = 0.0f;
                    }
                }
                else
                {
                    LteEqFreqPerSlotV2D.Resize(2);
                    LteEqFreqPerSlotV2D[0] = 0.0f;
                    LteEqFreqPerSlotV2D[1] = 0.0f;
                }
                CalcEngineOutputData["lteEqFreqPerSlotV2D"] = LteEqFreqPerSlotV2D;
            }

            // Save value.
            CalcEngineOutputData["InBandEmissionPassFail"] = inbandEmissionsPassFail;
            CalcEngineOutputData["InBandEmissionMargin"] = inbandEmissionsTestMargin;
            CalcEngineOutputData["InBandEmissionSlot"] = inbandEmissionsTestSlot;
            CalcEngineOutputData["InBandEmissionRB"] = inbandEmissionsTestRB;
            // Save value.
            CalcEngineOutputData["SpectralFlatnessPassFail"] = spectrumFlatnessPassFail;
            CalcEngineOutputData["SpectralFlatnessMargin"] = spectrumFlatnessTestMargin;
            CalcEngineOutputData["SpectralFlatnessSlot"] = spectrumFlatnessTestSlot;
            CalcEngineOutputData["SpectralFlatnessSC"] = spectrumFlatnessTestSC;
            // Save value.
            CalcEngineOutputData["InBandEmissionsMinPwrMarginIndexAvg"] = avgIBEMinPwrMarginIndx;
            CalcEngineOutputData["InBandEmissionsAllocatedRbpowerAvg"] = avgIBEAllocatedRbpower;
            CalcEngineOutputData["InBandEmissionsPwrPerRbAvg"] = LtePwrPerRbAvg;
            CalcEngineOutputData["InBandEmissionsPwrMarginPerRbAvg"] = LtePwrMarginPerRbAvg;
            CalcEngineOutputData["InBandEmissionGeneralAvg"] = avgGeneral;
            CalcEngineOutputData["InBandEmissionIqImageAvg"] = avgIqImage;
            CalcEngineOutputData["InBandEmissionCarrierAvg"] = avgCarrier;
            CalcEngineOutputData["NumRbPerSlot"] = avgNumRbInSlot;
            // Save value.
            CalcEngineOutputData["SpectrumFlatnessRippleResults"] = LteSpecFlatRippleResults;
            CalcEngineOutputData["SpectrumFlatnessEqFreqResults"] = LteSpecFlatEqFreqResults;
            CalcEngineOutputData["SpectrumFlatnessEqFreqPerSlogAvg"] = LteEqFreqPerSlotAvg;
            #endregion
            // Don't write "base.AverageResults" here.
        }
        #endregion

        #region アベレージング
        /// <summary>
        /// 周回平均の計算を行います。
        /// </summary>
        /// <param name="key">Key文字列</param>
        /// <param name="outputTable">平均後の結果を保持するHashTable</param>
        /// <param name="inputTable">測定結果を保持するHashTable</param>
        /// <param name="averageCount">更新後の周回数</param>
        public void AveragingLinearSub(string key, System.Collections.Hashtable outputTable,
            System.Collections.Hashtable inputTable, int averageCount)
        {
            // The input table must hold a boxed double under the key, or the unboxing cast throws.
            double newValue = (double)inputTable[key];
            AveragingLinearSub(key, outputTable, newValue, averageCount);
        }

        /// <summary>
        /// Running mean, avg = (old·(n-1) + new)/n. Example: an old average of 2.0 with n = 3 and a
        /// new value of 5 gives (4 + 5)/3 = 3.0. An invalid new value or a NaN old value stores
        /// NaN, which then persists.
        /// </summary>
        public void AveragingLinearSub(string key, System.Collections.Hashtable outputTable,
            double newValue, int averageCount)
        {
            double averageValue = double.NaN;
            if (averageCount <= 1)
            {
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue))
                {
                    averageValue = newValue;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if (newValue != INVALID_RESULT_VALUE &&
                    !double.IsNaN(newValue) && !double.IsNaN(oldValue))
                {
                    averageValue = ((oldValue * (averageCount - 1)) +
                        newValue) / averageCount;
                }
            }
            outputTable[key] = averageValue;
        }

        /// <summary>
        /// The first capture stores new + powOffs in dB. Later captures convert both to linear,
        /// average them and convert back. Example: an old value of -10 dB is 0.1, and a new value
        /// of -13.01 with a 13.01 offset is 1; at n = 2 the mean is 0.55, stored as about -2.6 dB.
        /// </summary>
        public void AveragingPowerSub(string key, System.Collections.Hashtable outputTable,
            System.Collections.Hashtable inputTable, double powOffs, int averageCount)
        {
            double averageValue = double.NaN;
            double newValue = (double)inputTable[key];
            if (averageCount <= 1)
            {
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue))
                {
                    averageValue = newValue + powOffs;
                }
            }
            else
            {
                double oldValue = (double)outputTable[key];
                if (newValue != INVALID_RESULT_VALUE && !double.IsNaN(newValue) &&
                    !double.IsNaN(oldValue))
                {
                    double linearOldPower = Math.Pow(10.0, oldValue / 10.0);
                    double linearNewPower = Math.Pow(10.0, (newValue + powOffs) / 10.0);
                    averageValue = ((linearOldPower * (averageCount - 1)) +
                        linearNewPower) / averageCount;
                    averageValue = Math.Log10(averageValue) * 10.0;
                }
            }
            outputTable[key] = averageValue;
        }
        #endregion

        #region Post process
        private int DoPostProcessCPLength(Hashtable bebopOutputData)
        {
            // Bebop's mode minus one must be 1 or 2. A raw 2 becomes 1, a raw 3 becomes 2, and a
            // raw 1 becomes 0, which is marked invalid (-999, with NaN in the output).
            int cpLength = (int)bebopOutputData["lteDetCpLengthMode"] - 1;
            if (cpLength < 1
                || cpLength > 2)
            {
                cpLength = INVALID_RESULT_INTVALUE;
                CalcEngineOutputData["lteDetCpLengthMode"] = double.NaN;
            }
            else
            {
                CalcEngineOutputData["lteDetCpLengthMode"] = cpLength;
            }
            return cpLength;
        }

        /// <summary>
        /// Only downlink with sync type 2 is remapped, by antenna port: 1→20, 2→21, 3→22, any
        /// other→23. All other cases pass through, and the result is also written to the output
        /// table.
        /// </summary>
        private int DoPostProcessSyncType(bool isDL)
        {
            int LTE_SYNC_TYPE = (int)ParameterData["lteSyncType"];
            if (isDL)
            {
                if (LTE_SYNC_TYPE == 2)
                {
                    int temp = (int)ParameterData["lteAntennaPort"];
                    switch (temp)
                    {
                        case 1:
                            LTE_SYNC_TYPE = 20;
                            break;
                        case 2:
                            LTE_SYNC_TYPE = 21;
                            break;
                        case 3:
                            LTE_SYNC_TYPE = 22;
                            break;
                        default:
                            LTE_SYNC_TYPE = 23;
                            break;
                    }
                }
            }
            CalcEngineOutputData["lteSyncType"] = LTE_SYNC_TYPE;
            return LTE_SYNC_TYPE;
        }
        #endregion

        /// <summary>
        /// IDataSource.Cloneの実体部分
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone goes through the copy constructor, so it carries the four values that
            // constructor assigns.
            return new BebopCalcEngineLteFdd(this);
        }
    }
}
