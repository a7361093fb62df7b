/*
 * Runs a GSM loopback BER calculation on captured IQ samples through a GSM Bebop handler. Results
 * are exposed only when the handler reports no error. A single engine is kept in a static field.
 * Its constructor creates the handler, attaches it to this engine's array manager observer and
 * hands it to the base class. Each RunCalculation clears the integrity flags, loads and executes
 * the handler, then maps its error code to flags before any result is copied.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes.ArrayManagement;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.InstConfiguration;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// GSM Loopback BER 測定エンジン
    /// </summary>
    internal class GsmLoopbackBerMeasEngien : MeasEngineBase
    {
        /// <summary>
        /// Shared instance, created lazily and not cleared in this class.
        /// </summary>
        private static GsmLoopbackBerMeasEngien m_GsmLBERMeasEngineInstance = null;

        /// <summary>
        /// GSM BER handler; it is built in the constructor and also stored in the base field
        /// m_BebopHandlerBase.
        /// </summary>
        private LseqGsmBerBebopHandler m_GsmBerBebopHandler = null;

        /// <summary>
        /// Bebopハンドルインスタンス
        /// </summary>
        public LseqGsmBerBebopHandler BebopHandler
        {
            get { return this.m_GsmBerBebopHandler; }
        }

        #region IMeasEngineBase members

        /// <summary>
        /// BER
        /// </summary>
        public float BER { get; private set; }

        /// <summary>
        /// ビットカウント値
        /// </summary>
        public int TotalBits { get; private set; }

        /// <summary>
        /// エラービット数
        /// </summary>
        public int FailedBits { get; private set; }

        /// <summary>
        /// マッチしたパターンの番号
        /// </summary>
        public int MatchedPatternID { get; private set; }

        #endregion IMeasEngineBase members

        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="name"></param>
        public static new GsmLoopbackBerMeasEngien CreateInstance(string name)
        {
            // Any name passed after the first call is ignored.
            if (null == m_GsmLBERMeasEngineInstance)
            {
                m_GsmLBERMeasEngineInstance = new GsmLoopbackBerMeasEngien(name);
            }

            return m_GsmLBERMeasEngineInstance;
        }

        /// <summary>
        /// BER測定コンストラクタ
        /// </summary>
        /// <param name="name"></param>
        private GsmLoopbackBerMeasEngien(string name)
            : base(name)
        {
            // Bebopサーバ
            IBebopServer hardbop = InstrumentServiceProvider.GetService<IBebopServer>();

            // Bebopハンドルの作成
            this.m_GsmBerBebopHandler =
                new LseqGsmBerBebopHandler(hardbop);
            
            // Bebop
            this.m_GsmBerBebopHandler.Initialize(null);
            // Attaches the handler to this engine's array manager observer.
            this.m_GsmBerBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // Gives MeasEngineBase access to the same handler.
            m_BebopHandlerBase = this.m_GsmBerBebopHandler;
        }

        /// <summary>
        /// BERの測定を実行
        /// </summary>
        /// <param name="iqSamples"></param>
        /// <param name="sampleInterval"></param>
        /// <param name="measDescriptor"></param>
        public override void RunCalculation(
            ArraySegmentEx<float> iqSamples,
            double sampleInterval,
            MeasurementDescriptorBase measDescriptor)
        {
            // Reset on each run so earlier flags don't carry over.
            this.mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            // Bebopに渡すデータをセット
            this.m_GsmBerBebopHandler.Data = iqSamples;
            // Each IQ point takes two floats, so 512 floats give 256 points.
            this.m_GsmBerBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // The sample interval in seconds is turned into a rate in Hz.
            this.m_GsmBerBebopHandler.SamplingFrequency = 1/sampleInterval;
            // Runs the analysis; the error check below reads its Error code.
            this.m_GsmBerBebopHandler.Execute();

            // Bebopエラーを確認
            this.CheckBebopError();

            // Results are copied only on a clean run, so after a failure the properties hold the
            // last good values.
            if (this.mIntegrityResult == IntegrityResult.INTEGRITY_OK)
            {
                this.BER = this.m_GsmBerBebopHandler.BER;
                this.TotalBits = this.m_GsmBerBebopHandler.NumberOfTestedBits;
                this.FailedBits = this.m_GsmBerBebopHandler.NumberOfFailedBits;
                this.MatchedPatternID = this.m_GsmBerBebopHandler.MatchingPatternID;
            }
        }

        private void CheckBebopError()
        {
            // BEBOP_NO_ERROR and code 1000 both count as success.
            if (this.m_GsmBerBebopHandler.Error != (int)MeasEngineBase.BebopError.BEBOP_NO_ERROR &&
                this.m_GsmBerBebopHandler.Error != 1000)
                {
                    // Codes 1001 to 1003 raise only MEAS_SYNC_ERROR and return early.
                    if (this.m_GsmBerBebopHandler.Error == 1001 ||
                        this.m_GsmBerBebopHandler.Error == 1002 ||
                        this.m_GsmBerBebopHandler.Error == 1003)
                    {
                        this.mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                        return;
                    }

                    // Any other code raises MEAS_MEASUREMENT_ERROR.
                    this.mIntegrityResult |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                }
        }

    }
}
