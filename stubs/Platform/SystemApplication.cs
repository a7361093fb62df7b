// Stand-in for the analyzer program's application service (Agilent.SA.InstInterfaces.ISystemApplication): which
// instrument model the measurement runs on. The stand-in names no real model.
namespace Agilent.SA.InstInterfaces
{
    public interface ISystemApplication
    {
        string Model { get; }
        string ModelName { get; }
        Keysight.SA.InstConfInterfaces.ProductFamilyEnum ProductFamily { get; }
    }

    public class SystemApplication : ISystemApplication
    {
        public string Model => "STAND-IN";
        public string ModelName => "STAND-IN";
        public Keysight.SA.InstConfInterfaces.ProductFamilyEnum ProductFamily => Keysight.SA.InstConfInterfaces.ProductFamilyEnum.Analyzer;
    }
}

namespace Keysight.SA.InstConfInterfaces
{
    /// <summary>The kind of instrument the program runs on.</summary>
    public enum ProductFamilyEnum
    {
        Analyzer = 0,
        Source = 1,
    }
}
