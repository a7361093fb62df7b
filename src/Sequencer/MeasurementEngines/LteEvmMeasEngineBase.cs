/*
 * Shared base for the LTE EVM engines. It owns an LTE Bebop handler built for FDD or TDD,
 * demodulates captured IQ samples and derives a time offset from the result. RunCalculation clears
 * the flags, calls the overridable SetupBebop and ExecuteTask hooks, loads and runs the handler,
 * then folds both handler error codes into mIntegrityResult. Only on a clean run does it build
 * ResTimeOffset from the demodulation start, the analysis offset and the trigger timing.
 * AdjustTimeOffset then wraps that value into plus or minus half a frame or half a slot.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes.ArrayManagement;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.InstConfiguration;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// LTE EVM測定エンジン
    /// </summary>
    public abstract class LteEvmMeasEngineBase : MeasEngineBase
    {
        /// <summary>
        /// Times in seconds: a 50 µs capture margin, a 10 ms frame and a 0.5 ms slot.
        /// </summary>
        public const double CAPTURETIME_MARGIN = 5.0e-5;
        public const double FRAME_INTERVAL_IN_SEC = 10.0e-3;
        public const double SLOT_INTERVAL_IN_SEC = 1.0e-3 / 2;

        /// <summary>
        /// Created in the constructor; derived engines set its measurement type in SetupBebop.
        /// </summary>
        protected LseqLteEvmBebopHandler m_Bebop = null;
        /// <summary>
        /// Keeps the samples from the latest RunCalculation call.
        /// </summary>
        protected ArraySegmentEx<float> m_IqAcqDataBebop;

        /// <summary>
        /// Chooses between the EVM and HWACC measurement types in SetupBebop.
        /// </summary>
        private bool EnableHardbop;

        private double[] m_LteSampleRateArray =
            new double[]{3.84e6, 7.68e6, 7.68e6, 15.36e6, 30.72e6, 30.72e6};

        /// <summary>
        /// Subtracted from AnalysisOffset when ResTimeOffset is built.
        /// </summary>
        public double AnalysisOffsetTruncateCorr { get; set; }

        /// <summary>
        /// Result offset in seconds; it is NaN after a failed run or when the guard conditions stop
        /// the calculation.
        /// </summary>
        public double ResTimeOffset { get; set; }
        protected LteEvmMeasEngineBase(string name, bool isTDD)
            : base(name)
        {
            this.ConstructVariables();

            // Bebopサーバ
            IBebopServer hardbop = InstrumentServiceProvider.GetService<IBebopServer>();

            // Bebopハンドルの作成
            this.m_Bebop = new LseqLteEvmBebopHandler(
                hardbop, isTDD);
            
            // Bebop
            this.m_Bebop.Initialize(null);
            // Links the handler to this engine's array manager observer.
            this.m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // Lets MeasEngineBase use the same handler.
            m_BebopHandlerBase = this.m_Bebop;

            return;
        }

        private void ConstructVariables()
        {
        }

        /// <summary>
        /// LTE EVM Bebop
        /// </summary>
        public LseqLteEvmBebopHandler BebopHandler
        {
            get { return this.m_Bebop; }
        }

        /// <summary>
        /// EVMの測定を実行
        /// </summary>
        /// <param name="iqSamples"></param>
        /// <param name="sampleInterval"></param>
        /// <param name="measDescriptor"></param>
        public override void RunCalculation(
            ArraySegmentEx<float> iqSamples,
            double sampleInterval,
            MeasurementDescriptorBase measDescriptor)
        {
            this.mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            this.m_IqAcqDataBebop = iqSamples;

            // These hooks run before the samples are handed over: SetupBebop picks the measurement
            // type and calls Setup, and ExecuteTask is empty unless overridden.
            this.SetupBebop();
            this.ExecuteTask();

            // Bebopに渡すデータをセット
            this.m_Bebop.Data = iqSamples;
            // Interleaved real and imaginary floats, so points are half the float count.
            this.m_Bebop.AcquisitionPoints = iqSamples.Length / 2;

            this.m_Bebop.CheckSyncNotFound = true;

            double sampleRate = 1 / sampleInterval;
            this.m_Bebop.FoFdmSamplingFrequency = sampleRate;

            this.m_Bebop.Execute();

            // Analysisで発生したエラーの取得
            this.mIntegrityResult |= BebopErrorToIntegrityResult(this.m_Bebop.ErrorIFSpanAnalysis);
            // The IF span analysis error and the main error are OR-ed, so flags from both are
            // kept.
            this.mIntegrityResult |= BebopErrorToIntegrityResult(this.m_Bebop.Error);


            // Set before the early return so a failed run doesn't leave the previous offset
            // visible.
            this.ResTimeOffset = Double.NaN;

            if (this.mIntegrityResult != IntegrityResult.INTEGRITY_OK)
            {
                return;
            }

            double timeOffsetInSec = this.AnalysisOffset;

            double analysisStartSlotIdx = this.m_Bebop.LteAnalysisStartSlotIdx;

            this.ResTimeOffset = Double.NaN;

            // A zero interval, a demodulation start of INVALID_RESULT_VALUE or a NaN
            // AnalysisOffset leaves ResTimeOffset at NaN.
            if (sampleInterval != 0 
                && this.m_Bebop.FofdmPreDemodStart != INVALID_RESULT_VALUE
                && double.IsNaN(timeOffsetInSec) == false)
            {
                double factor1 
                    = timeOffsetInSec - this.AnalysisOffsetTruncateCorr;

                // 測定開始（フレーム先頭）からのオフセット
                double frameToTriggerInSec = this.TriggerInterpolatorTime;

                // The demodulation start is a sample index; multiplying by the interval gives
                // seconds, so index 3072 at 1/30.72e6 s gives 100 µs.
                this.ResTimeOffset = this.m_Bebop.FofdmPreDemodStart * sampleInterval;
                // Adds the corrected analysis offset and TriggerDelay, subtracts the
                // frame-to-trigger time, and subtracts whole slots before the analysis start slot:
                // start slot 2 removes 1 ms.
                this.ResTimeOffset = this.ResTimeOffset + factor1 - frameToTriggerInSec + this.TriggerDelay
                    - (analysisStartSlotIdx * SLOT_INTERVAL_IN_SEC);

                // Wraps the offset into the frame or slot period.
                this.ResTimeOffset =
                    this.AdjustTimeOffset(this.ResTimeOffset);
            }
        }

        /// <summary>
        /// 時間オフセットを適切な値を算出
        /// </summary>
        /// <param name="timeOffsetInSec"></param>
        /// <returns></returns>
        private double AdjustTimeOffset(double timeOffsetInSec)
        {
            double timeOffset;
            double timeDurationInSec = FRAME_INTERVAL_IN_SEC;

            // The 10 ms frame is the period when LteLinkDirection is 1 or LteEnableExtSpecialDMRS
            // is false; otherwise the 0.5 ms slot is used.
            if (!(this.m_Bebop.LteLinkDirection == 1 ||
                this.m_Bebop.LteEnableExtSpecialDMRS == false))
            {
                timeDurationInSec = SLOT_INTERVAL_IN_SEC;
            }

            // Picks the nearest multiple of the period: with 10 ms, 12 ms gives 2 ms and 17 ms
            // gives -3 ms.
            timeOffset = Math.IEEERemainder(timeOffsetInSec, timeDurationInSec);

            // A value more than half a period away is moved back by one period; NaN fails both
            // tests and is returned unchanged.
            if (timeOffset < -timeDurationInSec / 2)
            {
                timeOffset += timeDurationInSec;
            }
            else if (timeOffset > timeDurationInSec / 2)
            {
                timeOffset -= timeDurationInSec;
            }

            return timeOffset;
        }

        /// <summary>
        /// The default margin is the trigger delay; the FDD engine overrides it.
        /// </summary>
        protected virtual double GetCaptureMargin()
        {
            return this.TriggerDelay;
        }

        protected virtual void SetupBebop()
        {
            // With EnableHardbop false the EVM type is used; otherwise HWACC.
            if (this.EnableHardbop == false)
            {
                LseqLteEvmBebopHandler.LteMeasType measType
                    = LseqLteEvmBebopHandler.LteMeasType.EVM;

                this.m_Bebop.LteMeas = measType;
            }
            else
            {
                this.m_Bebop.LteMeas = LseqLteEvmBebopHandler.LteMeasType.HWACC;
            }

            this.m_Bebop.Setup();
        }

        /// <summary>
        /// Empty hook called after SetupBebop and before the samples are set.
        /// </summary>
        protected virtual void ExecuteTask()
        {
        }
    }
}
