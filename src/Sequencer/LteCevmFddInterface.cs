/*
 * Holds the setup inputs and result outputs of an LTE FDD measurement with bit error rate options
 * as plain public fields on top of LteCevmInterface, tagged into a setup group and a results group
 * by Category attributes. These fields live only on this object, unlike accessors that read and
 * write named base entries, so nothing here copies them to or from the base class. The constructor
 * only hands the base a fixed measurement bitmap value.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;

namespace Agilent.SA.MAC.Sequencer
{
    public class LteCevmFddInterface : LteCevmInterface
    {
        /// <summary>
        /// The setup fields have no initializers, so a new instance starts with false, zero, null
        /// strings and each enum at its zero value until a caller sets them.
        /// </summary>
        [Category("Measurement Setup")]
        public bool EnableBer;
        [Category("Measurement Setup")]
        public LteCevmMac.BerOperationType BerOperation;
        [Category("Measurement Setup")]
        public int BerOpLength;
        [Category("Measurement Setup")]
        public bool BerInitialSyncAuto;
        [Category("Measurement Setup")]
        public LteCevmMac.BerPNDataType BerPNData;
        [Category("Measurement Setup")]
        public bool BerPNSyncAuto;
        [Category("Measurement Setup")]
        public int BerPNSyncInitState;
        [Category("Measurement Setup")]
        public bool BerDecoderEnable;
        [Category("Measurement Setup")]
        public LteCevmMac.BerModFormatType BerDecoderModulation;
        [Category("Measurement Setup")]
        public int BerDecoderNRB;
        [Category("Measurement Setup")]
        public int BerDecoderTBS;
        [Category("Measurement Setup")]
        public int BerDecoderIter;
        [Category("Measurement Setup")]
        public int BerOsr;
        [Category("Measurement Setup")]
        public string BerFilePath;
        [Category("Measurement Setup")]
        public string BerFilename;
        [Category("Measurement Setup")]
        public string BerFilenameQ;
        [Category("Measurement Setup")]
        public bool BerFileIQSeparated;
        [Category("Measurement Setup")]
        public LteCevmMac.BerFileFormatType BerFileFormat;
        [Category("Measurement Setup")]
        public bool BerEvmEnable;

        /// <summary>
        /// The result fields are plain ints and doubles that start at zero, so the counts are
        /// bounded by the int range.
        /// </summary>
        [Category("Measurement Results")]
        public int BerTotalTestBits;
        [Category("Measurement Results")]
        public int BerErrorBits;
        [Category("Measurement Results")]
        public int BerTotalBlocks;
        [Category("Measurement Results")]
        public int BerBlockErrors;
        [Category("Measurement Results")]
        public int BerNumOfResync;
        [Category("Measurement Results")]
        public int BerFirstSyncLoc;
        [Category("Measurement Results")]
        public double BerEvm;
        [Category("Measurement Results")]
        public double BerFreqErr;

        public LteCevmFddInterface() : base((ListSequencerMeasBitMap)2048) { }
    }
}
