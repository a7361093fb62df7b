// Stand-in for the analyzer platform's swept-measurement setting enums (Agilent.SA.Types): frequency conversion
// (signal path) choice, phase noise option, the EMI scan's stepped engine and step time control.
namespace Agilent.SA.Types
{
    /// <summary>Frequency conversion choice; the values match the signal path optimization modes they select.</summary>
    public enum FreqConversionType
    {
        Auto = 0,
        ImageProtect = 2,
        SingleHighSide = 16,
        SingleLowSide = 32,
    }

    /// <summary>Phase noise optimization option of a measurement (None: the instrument's choice).</summary>
    public enum PhaseNoiseOption
    {
        None = 0,
        BestCloseIn = 1,
        BestWideOffset = 2,
        Fast = 3,
    }

    /// <summary>How a stepped EMI scan measures each range: point by point, or FFT buckets.</summary>
    public enum ScanEngineType
    {
        Discrete = 0,
        FftBucket = 1,
        FftFallout = 2,
    }

    /// <summary>Whether a stepped scan's dwell is set by the point spacing or by a measure time.</summary>
    public enum StepTimeControl
    {
        PointSpacing = 0,
        MeasureTime = 1,
    }
}
