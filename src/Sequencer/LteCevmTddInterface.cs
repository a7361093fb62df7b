using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// Public interface for LTE EVM metric TDD
    /// 
    /// This class serves as an interface to the LteCevm MAC metric.
    /// It is meant to provide a simple and coherent interface to both
    /// user interface components and the scripting environment, so that
    /// all available measurement items will be accessible via their component
    /// names.  Each key/value pair in the variable context is accessible as
    /// a public property of this class.
    /// </summary>
    public class LteCevmTddInterface : LteCevmInterface
    {
        #region Constructor and Initializer
        /// <summary>
        /// Fixes the measurement bit passed to the base class to LteEvmTddFDD. This is the only
        /// difference from the abstract base.
        /// </summary>
        public LteCevmTddInterface() : base(ListSequencerMeasBitMap.LteEvmTddFDD)
        {
        }
        #endregion
    }
}
