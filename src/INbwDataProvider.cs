using Agilent.SA.NoiseFigure;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Eio;
using Agilent.SA.RathMath;
using Agilent.SA.Types;
using Agilent.SA.Math;
using Agilent.Common.MemoryManager;
using NoiseFigureApplications.NoiseFigureApplications.Common;
using Agilent.TMF;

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
