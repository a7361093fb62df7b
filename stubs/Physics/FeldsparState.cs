// Stand-in for the analyzer's FPGA receiver state (Agilent.Physics Feldspar* types): plain holders of the settings the
// MAC gives the receiver channels, their filters and accumulation.
namespace Agilent.Physics
{
    public class FeldsparHardbopStateHolder
    {
        public enum FeldsparSyncScopesEnum
        {
            Receiver,
        }

        public enum FeldsparSyncModesEnum
        {
            Free,
        }

        public enum FeldsparReceiverOptionsEnum
        {
            AlignWithAcquisition,
        }

        public FeldsparSyncScopesEnum SyncScope { get; set; }
        public FeldsparSyncModesEnum SyncMode { get; set; }
        public FeldsparReceiverOptionsEnum Options { get; set; }

        /// <summary>The receiver's two channels.</summary>
        public FeldsparReceiverChannel[] Channel { get; } = { new FeldsparReceiverChannel(), new FeldsparReceiverChannel() };
    }

    public class FeldsparReceiverChannel
    {
        public enum FeldsparDataSelectionEnum
        {
            ChannelFilter,
        }

        public enum FeldsparDataTypesEnum
        {
            Int32,
        }

        public enum FeldsparDataSizesEnum
        {
            Single,
        }

        public enum FeldsparTriggerModesEnum
        {
            Free,
        }

        public enum FeldsparTriggerSourcesEnum
        {
            TriggerSource1,
        }

        public FeldsparDataSelectionEnum InputDataSelect { get; set; }
        public FeldsparDataTypesEnum OutputDataType { get; set; }
        public FeldsparDataSizesEnum DataSampleSize { get; set; }
        public FeldsparTriggerModesEnum TriggerMode { get; set; }
        public FeldsparTriggerSourcesEnum TriggerSource { get; set; }
        public double SampleRate { get; set; }
        public double InputSampleRate { get; set; }
        public double CenterFrequency { get; set; }
        public int BlockSize { get; set; }
        public int BlocksPerCapture { get; set; }
        public int TriggerDelay { get; set; }
        public bool AutoDataOutput { get; set; }
        public bool ContinuousMode { get; set; }
        public bool FifoMode { get; set; }
        public FeldsparAccumulation Accumulation { get; } = new FeldsparAccumulation();
        public FeldsparFilter ChannelFilter { get; } = new FeldsparFilter();
        public FeldsparFilter InputFilter { get; } = new FeldsparFilter();
    }

    public class FeldsparFilter
    {
        public enum FeldsparFilterShapeEnum
        {
            SpectrumFiltEmphRes,
            HardbopPssCorr,
            HardbopLteSymbolExtract,
        }

        public enum FeldsparFilterModeEnum
        {
            CustomComplexTaps,
        }

        private double[] m_taps = new double[0];

        public FeldsparFilterShapeEnum Shape { get; set; }
        public FeldsparFilterModeEnum Mode { get; set; }
        public int TapCount { get; set; }
        public int Delay { get; set; }

        /// <summary>Custom taps as interleaved real,imag pairs; the filter keeps its own copy.</summary>
        public void SetCustomFilterTaps(double[] taps)
        {
            m_taps = (double[])taps.Clone();
        }
    }

    public class FeldsparAccumulation
    {
        public enum FeldsparAccumulationModeEnum
        {
            Off,
        }

        public FeldsparAccumulationModeEnum Mode { get; set; }
    }

    /// <summary>
    /// Reference data for the LTE FDD diagnostic mode (cell ID 1). The instrument's reference tables are not part of
    /// the stand-in: the tables are empty (all zero), of the lengths the MAC reads (interleaved real,imag).
    /// </summary>
    public static class DiagHardbopLteCevmFDD
    {
        public static readonly double[] DiagDataCorrFilterCoefsCellID1V = new double[512];
        public static readonly double[] DiagDataSschSf0CellID1V = new double[256];
    }
}
