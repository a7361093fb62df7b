/*
 * Reuses the Bluetooth ACP engine unchanged under its own type. CreateInstance hides the base
 * factory and caches its instance in its own static field, separate from the instance the base
 * class keeps.
 */
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    using Agilent.Common.MemoryManager;

    internal class BtIbemMeasEngine : BtACPMeasEngine
    {
        private static BtIbemMeasEngine m_BtIbemMeasEngineInstance;

        #region public methods
        public static new BtIbemMeasEngine CreateInstance(string name)
        {
            if (m_BtIbemMeasEngineInstance == null)
            {
                m_BtIbemMeasEngineInstance = new BtIbemMeasEngine(name);
            }
            return m_BtIbemMeasEngineInstance;
        }
        #endregion

        private BtIbemMeasEngine(string name) : base(name)
        {
        }

        ~BtIbemMeasEngine()
        {

        }
    }
}
