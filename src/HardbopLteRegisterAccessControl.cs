/*
 * Builds ordered lists of Hardbop register writes and reads. GetHardbopControlRegValue packs
 * measurement settings into a control word. SetupHardbopRegisterAccess then clears the control's
 * RegisterReadWriteAddressValuePairs and appends, in order: the control word, the sync symbol
 * offset, either the downlink SSS settings or the uplink alpha shifts, and finally a read-select
 * write. SetupHardbopStatusRead and SetupHardbopReadSF0 each replace the list with a short read
 * sequence. The spec objects are fields whose address, value and write flag are rewritten on every
 * call, so one instance serves each successive sequence.
 */
using Agilent.SAPhysics.IQPairs;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Parameter used to create HB register value
    /// </summary>
    internal struct HardbopLteControlRegisterParameters
    {
        /// <summary>
        /// Each value is masked to its field width in GetHardbopControlRegValue, so out-of-range
        /// values lose their high bits instead of failing; for example, InputSRModeValue keeps only
        /// bit 0 and BandwidthId keeps bits 0–2.
        /// </summary>
        public int InputSRModeValue { get; set; }
        public int OutputSelect { get; set; }
        public int BandwidthId { get; set; }
        public int HardbopRegFFTScale { get; set; }
        public int HardbopRegEq { get; set; }
        public int HardbopRegEqStepSize { get; set; }
    }

    /// <summary>
    /// Parameter used to setup register value.
    /// </summary>
    internal struct HardbopLteDataRegisterParameters
    {
        /// <summary>
        /// Expected to hold the result of GetHardbopControlRegValue; each setup step ORs a select
        /// field into it before writing it to the control register.
        /// </summary>
        public int ControlRegisterValue { get; set; }
        /// <summary>
        /// Compared with LteMeasConfig.MacLink.Downlink; any other value, including unknown ones,
        /// takes the uplink path.
        /// </summary>
        public int LinkDirection { get; set; }
        /// <summary>
        /// Only the SssAligned output type enables the downlink SSS writes; other types add nothing
        /// on the downlink path.
        /// </summary>
        public int OutputSelect { get; set; }
        public int SyncSymbolOffset { get; set; }
        public int SssStart { get; set; }
        public int SssEnd { get; set; }
        /// <summary>
        /// When the SSS RAM is reloaded, this must hold at least 512 values; only the first 512 are
        /// read.
        /// </summary>
        public int[] SssVectorInt { get; set; }
        /// <summary>
        /// On the uplink path this must hold at least 10 values; only the first 10 are read.
        /// </summary>
        public int[] AlphaShiftValueVector { get; set; }
        /// <summary>
        /// When false, the correlator reset and the 512-word RAM load are skipped, leaving only the
        /// SSS start and end writes.
        /// </summary>
        public bool IsBopParameterUpdated { get; set; }
    }

    /// <summary>
    /// This class handles register access to Hardbop FPGA for measurements.
    /// </summary>
    internal class HardbopLteRegisterAccessControl
    {
        /// <summary>
        /// Number of data writes that load the SSS RAM, and the length of the matching spec array.
        /// </summary>
        public const int NUM_OF_ELEMENTS_SSS_RAM = 512;

        public const int NUM_OF_ALPHA_SHIFT_VALUES = 10;

        /// <summary>
        /// Keeps bits 0–13, the settings fields up to the equalizer step size; the write-select
        /// field at bit 14 and everything above it are cleared.
        /// </summary>
        public const int ADDRESS_HB_REG_MASK_CONTROL = 0x3fff;
        public const int WR_SELECT_HB_SSS_RAM = 0x0;
        public const int WR_SELECT_HB_SYM_OFFSET = 0x1;
        public const int WR_SELECT_HB_SSS_START = 0x2;
        public const int WR_SELECT_HB_SSS_END = 0x3;
        public const int WR_SELECT_HB_ALPHA_SHIFTS = 0x2;

        public const int RD_SELECT_HB_STAT_REG = 0x0;
        public const int RD_SELECT_HB_SF0 = 0x1;

        /// <summary>
        /// Control word layout: each setting is masked by its MASK_ constant, then shifted to its
        /// BIT_POS_ position. The 3-bit fields span bits 0–2, 3–5, 6–8 and 11–13, the 1-bit fields
        /// sit at bits 9 and 10, and the 4-bit write and read selects start at bits 14 and 18.
        /// </summary>
        public const int BIT_POS_OUTPUT_SELECT = 0;
        public const int MASK_OUTPUT_SELECT = 0x7;
        public const int BIT_POS_BANDWIDTH = 3;
        public const int MASK_BANDWIDTH = 0x7;
        public const int BIT_POS_FFT_SCALE = 6;
        public const int MASK_FFT_SCALE = 0x7;
        public const int BIT_POS_INPUT_SRMODE = 9;
        public const int MASK_INPUT_SRMODE = 0x1;
        public const int BIT_POS_EQUALIZER = 10;
        public const int MASK_EQUALIZER = 0x1;
        public const int BIT_POS_EQ_STEPSIZE = 11;
        public const int MASK_EQ_STEPSIZE = 0x7;
        public const int BIT_POS_WRITE_SELECT = 14;
        public const int MASK_WRITE_SELECT = 0xf;
        public const int BIT_POS_READ_SELECT = 18;
        public const int MASK_READ_SELECT = 0xf;
        public const int BIT_POS_REG1 = 22;
        public const int MASK_REG1 = 0x3;
        public const int BIT_POS_REG2 = 24;
        public const int MASK_REG2 = 0x3;
        public const int HB_COMMAND_RESET_SSS_COUNTER = 0x1;
        public const int NUM_OF_BITS_PC_BUS_RXFPGA = 32;
        public const int NUM_OF_BITS_VALID_SAMPLE_FELDSPAR = 24;
        /// <summary>
        /// 32 - 24 = 8 bits between the bus width and the valid sample width.
        /// </summary>
        public const int NUM_OF_BITS_ADJUSTMENT_FELDSPAR_TO_PCI = (NUM_OF_BITS_PC_BUS_RXFPGA - NUM_OF_BITS_VALID_SAMPLE_FELDSPAR);

        public const int HB_OUTPUT_SELECT_PSS_ALIGNED = 0x2;
        public const int HB_OUTPUT_SELECT_SSS_ALIGNED = 0x3;

        /// <summary>
        /// Read-back layout: a 20-bit index in bits 0–19 and an 8-bit counter in bits 20–27.
        /// </summary>
        public const int MASK_HB_SYNC_CORR_INDEX = 0xfffff;
        public const int MASK_HB_SYNC_INDEX_DELAY_COUNTER = 0xff;
        public const int BIT_POS_SYNC_INDEX_DELAY_COUNTER = 20;

        // Define Regsiter Address for Rx FPGA.
        public const uint ADDRESS_RX_REG_COMMAND = (0x0);
        public const uint ADDRESS_RX_REG_CONTROL = (0x4);
        public const uint ADDRESS_RX_REG_MUXENABLE = (0x8);
        public const uint ADDRESS_RX_REG_MUXPUASE = (0xC);
        public const uint ADDRESS_RX_REG_MUXFLOW = (0x10);
        public const uint ADDRESS_RX_REG_CAP0OFFSET = (0x98);
        public const uint ADDRESS_RX_REG_CAP0LENGTH = (0x9C);
        public const uint ADDRESS_RX_REG_CAP0CTRL = (0xA0);
        public const uint ADDRESS_RX_REG_CAP0MEM = (0xA4);
        public const uint ADDRESS_RX_REG_CAP1OFFSET = (0xAC);
        public const uint ADDRESS_RX_REG_CAP1LENGTH = (0xB0);
        public const uint ADDRESS_RX_REG_CAP1CTRL = (0xB4);
        public const uint ADDRESS_RX_REG_CAP1MEM = (0xB8);
        /// <summary>
        /// Hardbop register window: the command, control and write-data addresses are 4 bytes
        /// apart, and reads come from a separate data address.
        /// </summary>
        public const uint ADDRESS_HB_REG_COMMAND = (0x3E0);
        public const uint ADDRESS_HB_REG_CONTROL = (0x3E4);
        public const uint ADDRESS_HB_REG_DATA_WR = (0x3E8);
        public const uint ADDRESS_HB_REG_DATA_RD = (0x42C);

        /// <summary>
        /// These spec fields are overwritten on every call instead of being created per call; each
        /// list entry is one of them, with its address, value and write flag set.
        /// </summary>
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBWr = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBRd = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _dataRegisterStatusSpecHBRd = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _commandRegditerSpecHBWr = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _dataRegisterSpecHBSymbolOffset = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelSymOffset = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _dataRegisterSpecHBSSSStart = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelSSSStart = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _dataRegisterSpecHBSSSEnd = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelSSSEnd = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelStatusSF0 = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec[] _sssDataRegisterSpecHBWr = new FeldsparHardbopControl.RegisterAddressValueSpec[NUM_OF_ELEMENTS_SSS_RAM];
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelSSSRam = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec _controlRegisterSpecHBSelAlphaShifts = new FeldsparHardbopControl.RegisterAddressValueSpec();
        private FeldsparHardbopControl.RegisterAddressValueSpec[] _alphaShiftDataRegisterSpecHBWr = new FeldsparHardbopControl.RegisterAddressValueSpec[NUM_OF_ALPHA_SHIFT_VALUES];

        /// <summary>
        /// Constructor
        /// </summary>
        public HardbopLteRegisterAccessControl()
        {
            // Gives every slot of both arrays its own spec object, so each SSS word and each alpha
            // shift can carry a separate value.
            for (int i = 0; i < NUM_OF_ELEMENTS_SSS_RAM; i++)
            {
                _sssDataRegisterSpecHBWr[i] = new FeldsparHardbopControl.RegisterAddressValueSpec();
            }

            for (int i = 0; i < NUM_OF_ALPHA_SHIFT_VALUES; i++)
            {
                _alphaShiftDataRegisterSpecHBWr[i] = new FeldsparHardbopControl.RegisterAddressValueSpec();
            }
        }

        /// <summary>
        /// Creating Control Register Value to be set for Hardbop
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        internal int GetHardbopControlRegValue(HardbopLteControlRegisterParameters parameters)
        {
            // Example: OutputSelect 3, BandwidthId 5, FFT scale 2, SR mode 1, Eq 1 and step size 4
            // give 3 + 40 + 128 + 512 + 1024 + 8192 = 0x26AB. The symbol-offset write select adds
            // 0x4000, and the status read select adds 0.
            int ctrlRegHB = (parameters.OutputSelect & MASK_OUTPUT_SELECT) << BIT_POS_OUTPUT_SELECT |
                            (parameters.BandwidthId & MASK_BANDWIDTH) << BIT_POS_BANDWIDTH |
                            (parameters.HardbopRegFFTScale & MASK_FFT_SCALE) << BIT_POS_FFT_SCALE |
                            (parameters.InputSRModeValue & MASK_INPUT_SRMODE) << BIT_POS_INPUT_SRMODE |
                            (parameters.HardbopRegEq & MASK_EQUALIZER) << BIT_POS_EQUALIZER |
                            (parameters.HardbopRegEqStepSize & MASK_EQ_STEPSIZE) << BIT_POS_EQ_STEPSIZE |
                            (WR_SELECT_HB_SYM_OFFSET & MASK_WRITE_SELECT) << BIT_POS_WRITE_SELECT |
                            (RD_SELECT_HB_STAT_REG & MASK_READ_SELECT) << BIT_POS_READ_SELECT;

            // The 0x3fff mask removes the 0x4000 write-select bit and any read-select bits, so the
            // example returns 0x26AB; each setup step ORs its own select field in later.
            int ctrlRegHBValue = (ctrlRegHB & ADDRESS_HB_REG_MASK_CONTROL);

            return (ctrlRegHBValue);
        }

        /// <summary>
        /// Setup registers to Hardop to be used by measurements.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="parameters"></param>
        internal void SetupHardbopRegisterAccess(ref FeldsparHardbopControl control,
            HardbopLteDataRegisterParameters parameters)
        {
            // Clears the list first, so everything appended below replaces any earlier sequence.
            SetupControlAndDataRegister(control, parameters.ControlRegisterValue, parameters.SyncSymbolOffset);

            if (parameters.LinkDirection == (int)LteMeasConfig.MacLink.Downlink)
            {
                // Downlink appends writes only when the output select is SssAligned.
                SetupDownlinkRegisters(control, parameters.ControlRegisterValue, parameters.OutputSelect,
                    parameters.SssStart, parameters.SssEnd, parameters.SssVectorInt, parameters.IsBopParameterUpdated);
            }
            else
            {
                // Reached for every non-downlink direction; reads 10 alpha shift values.
                SetupUplinkRegisters(control, parameters.ControlRegisterValue, parameters.AlphaShiftValueVector);
            }

            // Appended last, so the read-select write follows every data write in the sequence.
            SetupReadSelection(control, parameters.ControlRegisterValue);
        }

        private void SetupControlAndDataRegister(FeldsparHardbopControl control, int controlRegHBValue, int hbLteSyncSymbolOffset)
        {
            // Drops earlier entries; without this, each setup call would add to the previous
            // sequence.
            control.RegisterReadWriteAddressValuePairs.Clear();

            _controlRegisterSpecHBWr.Address = ADDRESS_HB_REG_CONTROL;
            _controlRegisterSpecHBWr.Value = controlRegHBValue;
            _controlRegisterSpecHBWr.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBWr);

            // Each data write follows a control write that carries the full settings word plus a
            // write-select code naming the target of the next data word. Example: 0x26AB with
            // select 1 at bit 14 gives 0x66AB.
            _controlRegisterSpecHBSelSymOffset.Address = ADDRESS_HB_REG_CONTROL;
            _controlRegisterSpecHBSelSymOffset.Value = (WR_SELECT_HB_SYM_OFFSET << BIT_POS_WRITE_SELECT |
                                                        controlRegHBValue);
            _controlRegisterSpecHBSelSymOffset.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelSymOffset);

            _dataRegisterSpecHBSymbolOffset.Address = ADDRESS_HB_REG_DATA_WR;
            // Written as given, with no masking or range check.
            _dataRegisterSpecHBSymbolOffset.Value = hbLteSyncSymbolOffset;
            _dataRegisterSpecHBSymbolOffset.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_dataRegisterSpecHBSymbolOffset);
        }

        private void SetupDownlinkRegisters(FeldsparHardbopControl control, int controlRegHBValue, int outputSelect, int hbLteSssStart, int hbLteSssEnd, int[] sssVector,
            bool isBopParameterUpdated)
        {
            if (outputSelect == (int)Layer3Service.HardbopLteDemod.HbLteOutputType.SssAligned)
            {
                // The reset and RAM load run only when parameters changed, so an unchanged
                // configuration skips 513 writes.
                if (isBopParameterUpdated)
                {
                    // set Command Regsiter to reset SSS correlator
                    _commandRegditerSpecHBWr.Address = ADDRESS_HB_REG_COMMAND;
                    // Command register write, placed before the RAM select and the RAM data.
                    _commandRegditerSpecHBWr.Value = HB_COMMAND_RESET_SSS_COUNTER;
                    _commandRegditerSpecHBWr.RegisterWrite = true;
                    control.RegisterReadWriteAddressValuePairs.Add(_commandRegditerSpecHBWr);

                    _controlRegisterSpecHBSelSSSRam.Address = ADDRESS_HB_REG_CONTROL;
                    // WR_SELECT_HB_SSS_RAM is 0, so this value equals controlRegHBValue whatever
                    // the shift.
                    _controlRegisterSpecHBSelSSSRam.Value = (WR_SELECT_HB_SSS_RAM << BIT_POS_REG2 |
                                                     controlRegHBValue);
                    _controlRegisterSpecHBSelSSSRam.RegisterWrite = true;
                    control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelSSSRam);

                    // Reads sssVector[0..511]; a shorter array throws IndexOutOfRangeException
                    // after the earlier entries are already in the list.
                    for (int i = 0; i < NUM_OF_ELEMENTS_SSS_RAM; i++)
                    {
                        _sssDataRegisterSpecHBWr[i].Address = ADDRESS_HB_REG_DATA_WR;
                        _sssDataRegisterSpecHBWr[i].Value = sssVector[i];
                        _sssDataRegisterSpecHBWr[i].RegisterWrite = true;
                        control.RegisterReadWriteAddressValuePairs.Add(_sssDataRegisterSpecHBWr[i]);
                    }
                }

                // Select RAM and set value (SSS Start)
                _controlRegisterSpecHBSelSSSStart.Address = ADDRESS_HB_REG_CONTROL;
                // Example: 2 << 14 is 0x8000, so 0x26AB becomes 0xA6AB; the SSS end select below
                // uses 3 << 14 and gives 0xE6AB.
                _controlRegisterSpecHBSelSSSStart.Value = (WR_SELECT_HB_SSS_START << BIT_POS_WRITE_SELECT |
                                                    controlRegHBValue);
                _controlRegisterSpecHBSelSSSStart.RegisterWrite = true;
                control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelSSSStart);

                _dataRegisterSpecHBSSSStart.Address = ADDRESS_HB_REG_DATA_WR;
                _dataRegisterSpecHBSSSStart.Value = hbLteSssStart;
                _dataRegisterSpecHBSSSStart.RegisterWrite = true;
                control.RegisterReadWriteAddressValuePairs.Add(_dataRegisterSpecHBSSSStart);

                // Select RAM and set value (SSS end)
                _controlRegisterSpecHBSelSSSEnd.Address = ADDRESS_HB_REG_CONTROL;
                _controlRegisterSpecHBSelSSSEnd.Value = (WR_SELECT_HB_SSS_END << BIT_POS_WRITE_SELECT |
                                                  controlRegHBValue);
                _controlRegisterSpecHBSelSSSEnd.RegisterWrite = true;
                control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelSSSEnd);

                _dataRegisterSpecHBSSSEnd.Address = ADDRESS_HB_REG_DATA_WR;
                _dataRegisterSpecHBSSSEnd.Value = hbLteSssEnd;
                _dataRegisterSpecHBSSSEnd.RegisterWrite = true;
                control.RegisterReadWriteAddressValuePairs.Add(_dataRegisterSpecHBSSSEnd);
            }
        }

        private void SetupUplinkRegisters(FeldsparHardbopControl control, int controlRegHBValue, int[] _alphaShiftValue)
        {
            // Select register and set value (alpha shifts)
            _controlRegisterSpecHBSelAlphaShifts.Address = ADDRESS_HB_REG_CONTROL;
            // Uses the same select code as SSS start: 0x8000 is ORed into the control word, so
            // 0x26AB becomes 0xA6AB.
            _controlRegisterSpecHBSelAlphaShifts.Value = (WR_SELECT_HB_ALPHA_SHIFTS << BIT_POS_WRITE_SELECT |
                                                   controlRegHBValue);
            _controlRegisterSpecHBSelAlphaShifts.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelAlphaShifts);

            // Ten data writes follow the single select; a shorter or null array throws partway,
            // after the select entry is already appended.
            for (int i = 0; i < NUM_OF_ALPHA_SHIFT_VALUES; i++)
            {
                _alphaShiftDataRegisterSpecHBWr[i].Address = ADDRESS_HB_REG_DATA_WR;
                _alphaShiftDataRegisterSpecHBWr[i].Value = _alphaShiftValue[i];
                _alphaShiftDataRegisterSpecHBWr[i].RegisterWrite = true;
                control.RegisterReadWriteAddressValuePairs.Add(_alphaShiftDataRegisterSpecHBWr[i]);
            }
        }

        private void SetupReadSelection(FeldsparHardbopControl control, int controlRegHBValue)
        {
            _controlRegisterSpecHBRd.Address = ADDRESS_HB_REG_CONTROL;
            // RD_SELECT_HB_STAT_REG is 0, so this entry writes the plain settings word, whose
            // select fields are zero after the 0x3fff mask.
            _controlRegisterSpecHBRd.Value = (RD_SELECT_HB_STAT_REG << BIT_POS_REG1 |
                                       controlRegHBValue);
            _controlRegisterSpecHBRd.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBRd);
        }

        /// <summary>
        /// Setup registers to Hardop to read status.
        /// </summary>
        /// <param name="control"></param>
        internal void SetupHardbopStatusRead(ref FeldsparHardbopControl control)
        {
            // Replaces the list with a single read entry; only its address and direction are set
            // here.
            control.RegisterReadWriteAddressValuePairs.Clear();

            _dataRegisterStatusSpecHBRd.Address = ADDRESS_HB_REG_DATA_RD;
            _dataRegisterStatusSpecHBRd.RegisterWrite = false;
            control.RegisterReadWriteAddressValuePairs.Add(_dataRegisterStatusSpecHBRd);
        }

        /// <summary>
        /// Setup registers to Hardop to read sf0
        /// </summary>
        /// <param name="control"></param>
        /// <param name="controlRegHBValue"></param>
        internal void SetupHardbopReadSF0(ref FeldsparHardbopControl control, int controlRegHBValue)
        {
            control.RegisterReadWriteAddressValuePairs.Clear();

            // Select register and set value (switch to SF0 read.)
            _controlRegisterSpecHBSelStatusSF0.Address = ADDRESS_HB_REG_CONTROL;
            // RD_SELECT_HB_SF0 << 18 adds 0x40000, so 0x26AB becomes 0x426AB; the read appended
            // below follows this select.
            _controlRegisterSpecHBSelStatusSF0.Value = (RD_SELECT_HB_SF0 << BIT_POS_READ_SELECT |
                                          controlRegHBValue);
            _controlRegisterSpecHBSelStatusSF0.RegisterWrite = true;
            control.RegisterReadWriteAddressValuePairs.Add(_controlRegisterSpecHBSelStatusSF0);

            // Setup SF0 read
            _dataRegisterStatusSpecHBRd.Address = ADDRESS_HB_REG_DATA_RD;
            // Reuses the spec object from the status read, so both read sequences share one entry
            // description.
            _dataRegisterStatusSpecHBRd.RegisterWrite = false;
            control.RegisterReadWriteAddressValuePairs.Add(_dataRegisterStatusSpecHBRd);
        }
    }
}
