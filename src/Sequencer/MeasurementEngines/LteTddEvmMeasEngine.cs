/*
 * Provides the LTE TDD EVM engine as a single static instance whose constructor passes isTDD true.
 * The base class does all the work; with no hooks overridden, SetupBebop follows EnableHardbop and
 * the capture margin is the trigger delay.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.GpsaTypes.ArrayManagement;
using Agilent.SA.InstInterfaces;
using Agilent.SA.InstInterfaces.InstConfiguration;
using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// LTE TDD EVM測定エンジン
    /// </summary>
    internal class LteTddEvmMeasEngine : LteEvmMeasEngineBase
    {
        /// <summary>
        /// Shared instance, created on the first CreateInstance call.
        /// </summary>
        private static LteTddEvmMeasEngine m_LteTddEvmMeasEngine = null;

        /// <summary>
        /// CreateInstance
        /// </summary>
        public static new LteTddEvmMeasEngine CreateInstance(string name)
        {
            // Names passed after the first call are ignored.
            if (null == m_LteTddEvmMeasEngine)
            {
                m_LteTddEvmMeasEngine = new LteTddEvmMeasEngine(name);
            }

            return m_LteTddEvmMeasEngine;
        }

        /// <summary>
        /// EVM測定コンストラクタ
        /// </summary>
        private LteTddEvmMeasEngine(string name)
            : base(name, true)
        {
        }
    }
}
