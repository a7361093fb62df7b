// Stand-in for the analyzer platform's trace data interface (Agilent.SA.Types.IXYData): the levels of a trace.
namespace Agilent.SA.Types
{
    public interface IXYData
    {
        /// <summary>The trace's levels, one a bucket.</summary>
        double[] Y { get; }
    }
}
