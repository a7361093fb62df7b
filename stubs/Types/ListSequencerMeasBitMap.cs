// Stand-in for the analyzer platform's list-sequencer measurement bitmap (Agilent.SA.Types.ListSequencerMeasBitMap).
// One bit a measurement; src tests `measBitmap & (int)ListSequencerMeasBitMap.X`. The other names src writes for
// the same measurement share its bit; a descriptor answers to the bit that adds it to a step. Where src casts a number
// (Pfer 64, Acp 256, LTE FDD EVM 2048 = GeneralModAcc, PhaseDiscontinuity 16384), the bit is that.
using System;

namespace Agilent.SA.Types
{
    [Flags]
    public enum ListSequencerMeasBitMap
    {
        NONE = 0,
        PowerAccumulation = 1 << 0,
        Basic = PowerAccumulation,
        PhaseFreqError = 1 << 1,
        MEAS_BASIC_PHASE_FREQ = PhaseFreqError,
        DiscretePvT = 1 << 2,
        MEAS_BASIC_PAVT = DiscretePvT,
        BasicIQData = 1 << 3,
        BasicEvm = 1 << 4,
        BasicPsd = 1 << 5,
        // The basic PSD measurement (a SEM-type spectrum) answers to its own bit, the one that adds it to a step.
        ListSequencerMeasBitMapSem = BasicPsd,
        Acp = 1 << 8,
        ListSequencerMeasBitMap_ACLR = Acp,
        MeasAcpView = Acp,
        kAcpMask = Acp,
        Sem = 1 << 7,
        Occupied = 1 << 16,
        sqclOccBandwidth = Occupied,
        ObwSpectrum = Occupied,
        GeneralModAcc = 1 << 11,
        BITMAP_WCDMA_MODULATION_ACCURACY = GeneralModAcc,
        WcdmaRho = GeneralModAcc,
        LSM_EvdoRho = GeneralModAcc,
        DO_C2K_MOD_ACC_MEAS = GeneralModAcc,
        Cdma2kModAcc = GeneralModAcc,
        LSMEAS_1X_EVDO_T12 = GeneralModAcc,
        Tdscdma = GeneralModAcc,
        TdscdmaModMeas = GeneralModAcc,
        LTE_EVM = GeneralModAcc,
        LteEvmTddFDD = LTE_EVM,
        DO_PA_PROFILE = GeneralModAcc,
        QpskEvm = 1 << 10,
        EvmQ = QpskEvm,
        SAME_ACP_N6245A = QpskEvm,
        CodeDomain = 1 << 9,
        Cdp = CodeDomain,
        Wcdma = CodeDomain,
        TDSCDMA_CDP = CodeDomain,
        PhaseDiscontinuity = 1 << 14,
        LIST_SEQUENCER_PHASE_DISCON_RESULTS = PhaseDiscontinuity,
        WcdmaLoopbackBer = 1 << 13,
        MeasWCDMALoopbackBER = WcdmaLoopbackBer,
        LoopbackBer = WcdmaLoopbackBer,
        TDSCDMA_LOOPBACK_BER_RESULTS = WcdmaLoopbackBer,
        Pvt = 1 << 12,
        TdscdmaPvt = Pvt,
        LTE_TDD_PVT = Pvt,
        LteTdFdd = Pvt,
        Orfs = 1 << 15,
        MeasOrfs = Orfs,
        Pfer = 1 << 6,
        PferMeasurement = Pfer,
        Evm = 1 << 17,
        EdgeEvm = Evm,
        EDGEEVM_MEAS = Evm,
        TDSCDMAEvmInterface = Evm,
        GsmLoopbackBer = 1 << 18,
        GsmLoopbackBerMeas = GsmLoopbackBer,
        LoopbackBER = GsmLoopbackBer,
        // The spectrum emission mask descriptors (SEMMeasurementDescriptor) answer to the SEM bit their interface has.
        Spectrum = Sem,
        ListSequencerMeas_Spectrum = 1 << 19,
        TxPower = 1 << 20,
        IBEM = 1 << 21,
        MeasIbemView = IBEM,
        IBSP = 1 << 22,
        MeasIbspView = IBSP,
        BTEVM = 1 << 23,
        Bluetooth = BTEVM,
        WLANEvm = 1 << 24,
        BwWlanEvm = WLANEvm,
        OFDM11axEvm = WLANEvm,
        Meas11AcEvmOnly = MimoAcp,
        WLANSwitchMimoEvm = MimoAcp,
        BwWlanTerminalEvm = 1 << 25,
        MimoAcp = 1 << 27,
    }

    /// <summary>Measurement names that src passes where a measurement bitmap is taken.</summary>
    public static class ListSequencerMeasurements
    {
        public const ListSequencerMeasBitMap LoopbackBer = ListSequencerMeasBitMap.GsmLoopbackBer;
        public const ListSequencerMeasBitMap TdscdmaCdp = ListSequencerMeasBitMap.CodeDomain;
    }
}
