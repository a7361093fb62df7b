using Agilent.SA.Physics;
using Agilent.SA.Physics.Eio;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Interface for overriding noise bandwidth factor. 
    /// </summary>
    public interface INbwDataProvider
    {
        /// <summary>
        /// Returns the noise-bandwidth factor for the given RBW shape and RBW, so an implementation
        /// can replace the default factor.
        /// </summary>
        double GetNoiseBWFactor(NoiseFigureIntCalAlgorithm.RbwShape rbwShape, double rBW);
    }
} 
