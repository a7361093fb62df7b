// Stand-in for the analyzer's DPD reference waveform service (Agilent.SA.InstInterfaces.IDpdReferenceVectorContainer):
// the interface only; the program registers a container through InstrumentServiceProvider.RegisterService.
namespace Agilent.SA.InstInterfaces
{
    /// <summary>
    /// Holds the reference waveform for digital predistortion: interleaved I,Q floats.
    /// </summary>
    public interface IDpdReferenceVectorContainer
    {
        float[] Data { get; }
    }
}
