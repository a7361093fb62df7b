// Stand-in for the analyzer program's configuration service (Keysight.SA.InstConfInterfaces.IxSAConfiguration):
// the name of the configuration the program runs. Not served by the stand-in service provider.
namespace Keysight.SA.InstConfInterfaces
{
    public interface IxSAConfiguration
    {
        IxSAProcessConfiguration CurrentProcessConfig { get; }
    }

    public interface IxSAProcessConfiguration
    {
        string ConfigurationName { get; }
    }
}
