/*
 * Runs an EDGE loopback bit error rate calculation by passing captured IQ samples to a Bebop
 * handler. The engine copies the handler's counts back only when the handler reports no error.
 * CreateInstance keeps a single engine in a static field, so the name given on any later call is
 * ignored. The constructor builds the handler, links it to this engine's array manager observer
 * and registers it with the base class. RunCalculation clears the integrity flags, loads and runs
 * the handler, then CheckBebopError turns the handler's error code into flags that decide whether
 * the results are updated.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes.ArrayManagement;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.InstConfiguration;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// EDGE Loopback BER 測定エンジン
    /// </summary>
    internal class EdgeLoopbackBerMeasEngine : MeasEngineBase
    {
        /// <summary>
        /// Shared instance created on the first CreateInstance call and never cleared in this
        /// class.
        /// </summary>
        private static EdgeLoopbackBerMeasEngine m_EdgeLBERMeasEngineInstance = null;

        /// <summary>
        /// Handler that computes BER; it is set once in the constructor and also given to the base
        /// class as m_BebopHandlerBase.
        /// </summary>
        private LseqEdgeBerBebopHandler m_EdgeBerBebopHandler = null;

        /// <summary>
        /// Bebopハンドルインスタンス
        /// </summary>
        public LseqEdgeBerBebopHandler BebopHandler
        {
            get { return this.m_EdgeBerBebopHandler; }
        }

        /// <summary>
        /// MCSインデックス
        /// </summary>
        public int MCSNumber { get; set; }

        /// <summary>
        /// 送信データ(Loopback Real)
        /// </summary>
        public ArraySegmentEx<float> BitPattern1 { get; set; }

        /// <summary>
        /// 送信データ(Loopback Imag)
        /// </summary>
        public ArraySegmentEx<float> BitPattern2 { get; set; }

        /// <summary>
        /// 送信データ(標準パターンReal)
        /// </summary>
        public ArraySegmentEx<float> BitPattern3 { get; set; }

        /// <summary>
        /// 送信データ(標準パターンImag)
        /// </summary>
        public ArraySegmentEx<float> BitPattern4 { get; set; }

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
        public static new EdgeLoopbackBerMeasEngine CreateInstance(string name)
        {
            // The first caller's name is used; later calls get the same object whatever name they
            // pass.
            if (null == m_EdgeLBERMeasEngineInstance)
            {
                m_EdgeLBERMeasEngineInstance = new EdgeLoopbackBerMeasEngine(name);
            }

            return m_EdgeLBERMeasEngineInstance;
        }

        /// <summary>
        /// BER測定コンストラクタ
        /// </summary>
        /// <param name="name"></param>
        private EdgeLoopbackBerMeasEngine(string name)
            : base(name)
        {
            // Bebopサーバ
            IBebopServer hardbop = InstrumentServiceProvider.GetService<IBebopServer>();

            // Bebopハンドルの作成
            this.m_EdgeBerBebopHandler = 
                new LseqEdgeBerBebopHandler(true, hardbop);
            
            // Bebop
            this.m_EdgeBerBebopHandler.Initialize(null);
            // Gives the handler this engine's array manager observer as its parent.
            this.m_EdgeBerBebopHandler.AddParentArrayManagerObserver(this.ArrayManagerObserver);

            // Lets MeasEngineBase reach the same handler through its base-type field.
            m_BebopHandlerBase = this.m_EdgeBerBebopHandler;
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
            // Cleared on each run so flags left by an earlier run can't block this run's results.
            this.mIntegrityResult = IntegrityResult.INTEGRITY_OK;

            // Bebopに渡すデータをセット
            this.m_EdgeBerBebopHandler.Data = iqSamples;
            // The samples are interleaved real and imaginary floats, so the point count is half
            // the float count: 2000 floats give 1000 IQ points.
            this.m_EdgeBerBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
            // Turns the spacing into a rate: an interval of 1e-6 s gives 1e6 Hz.
            this.m_EdgeBerBebopHandler.SamplingFrequency= 1/sampleInterval;
            
            this.m_EdgeBerBebopHandler.ExecuteTask();

            // Bebopエラーを確認
            this.CheckBebopError();

            // On any flag, BER, TotalBits, FailedBits and MatchedPatternID keep the values from
            // the last run that passed.
            if (this.mIntegrityResult == IntegrityResult.INTEGRITY_OK)
            {
                this.BER = this.m_EdgeBerBebopHandler.BER;
                this.TotalBits = this.m_EdgeBerBebopHandler.NumberOfTestedBits;
                this.FailedBits = this.m_EdgeBerBebopHandler.NumberOfFailedBits;

                this.MatchedPatternID = this.m_EdgeBerBebopHandler.MatchingPatternID;
            }
        }

        private void CheckBebopError()
        {
            // BEBOP_NO_ERROR and code 1000 both leave the flags untouched, so the run counts as
            // good.
            if (this.m_EdgeBerBebopHandler.Error != (int)MeasEngineBase.BebopError.BEBOP_NO_ERROR &&
                this.m_EdgeBerBebopHandler.Error != 1000)
                {
                    // Codes 1001, 1002 and 1003 set only MEAS_SYNC_ERROR, because the early return
                    // skips the general error flag.
                    if (this.m_EdgeBerBebopHandler.Error == 1001 ||
                        this.m_EdgeBerBebopHandler.Error == 1002 ||
                        this.m_EdgeBerBebopHandler.Error == 1003)
                    {
                        this.mIntegrityResult |= IntegrityResult.MEAS_SYNC_ERROR;
                        return;
                    }

                    // Every other code sets MEAS_MEASUREMENT_ERROR.
                    this.mIntegrityResult |= IntegrityResult.MEAS_MEASUREMENT_ERROR;
                }
        }
    }
}
