/*
 * Specializes the LTE EVM engine for FDD. It keeps a single static instance built with isTDD
 * false, and its SetupBebop selects the EVM type regardless of EnableHardbop. GetCaptureMargin
 * widens the margin for long PRACH and otherwise returns the base 50 µs constant.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes.ArrayManagement;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.InstConfiguration;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// LTE FDD EVM測定エンジン
    /// </summary>
    internal class LteFddEvmMeasEngine : LteEvmMeasEngineBase
    {
        public const int BER_RESYNC_MIN_TESTBITS = 20;
        public const double BER_RESYNC_THRESHOLD = 0.3;

        /// <summary>
        /// 180 µs margin used in place of the 50 µs base margin for long PRACH.
        /// </summary>
        private const double CAPTURETIME_MARGIN_FDD_PRACH = 180.0e-6;

        private static LteFddEvmMeasEngine m_LteFddEvmMeasEngine = null;

        /// <summary>
        /// CreateInstance
        /// </summary>
        public static new LteFddEvmMeasEngine CreateInstance(string name)
        {
            // Later calls return the first instance, whatever name they pass.
            if (null == m_LteFddEvmMeasEngine)
            {
                m_LteFddEvmMeasEngine = new LteFddEvmMeasEngine(name);
            }

            return m_LteFddEvmMeasEngine;
        }

        /// <summary>
        /// EVM測定コンストラクタ
        /// </summary>
        private LteFddEvmMeasEngine(string name)
            : base(name, false)
        {
        }

        /// <summary>
        /// Setup Bebop
        /// </summary>
        protected override void SetupBebop()
        {
            // Unlike the base version, this ignores EnableHardbop and always selects EVM before
            // Setup.
            LseqLteEvmBebopHandler.LteMeasType measType
                = LseqLteEvmBebopHandler.LteMeasType.EVM;
            
            this.m_Bebop.LteMeas = measType;
            this.m_Bebop.Setup();
        }

        /// <summary>
        /// Execute Task
        /// </summary>
        protected override void ExecuteTask()
        {
            // Only defers to the empty base hook.
            base.ExecuteTask();
        }

        protected override double GetCaptureMargin()
        {
            // The handler's sync type 5 is handled here as long PRACH.
            if (this.m_Bebop.LteSyncType == 5)
            {
                // long PRACH
                return LteFddEvmMeasEngine.CAPTURETIME_MARGIN_FDD_PRACH;
            }

            // All other sync types use the 50 µs constant instead of the base TriggerDelay.
            return LteFddEvmMeasEngine.CAPTURETIME_MARGIN;
        }
    }
}
