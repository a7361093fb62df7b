/*
 * Drives a Bebop measurement engine for Bluetooth modulation and EVM analysis, keeping its
 * settings and most of its results as named entries in the inherited m_Variables table. A run goes
 * through ExecuteTask. ApplyBebopParameters copies the settings into a parameter table taken from
 * the engine interface and calls init when any entry differs. The acquired data is then uploaded,
 * the engine runs, and its outputs land in m_outputData. ProcessResults picks a branch by the
 * detected packet kind (GFSK, GFSK plus EDR, low energy, or none) and turns the raw outputs into
 * result entries that the read-only properties expose. Enabling or disabling the handler prepares
 * or releases the interface under m_lock, and AbortTask sets a flag that ExecuteTask checks
 * between stages.
 */
namespace Agilent.SA.MAC
{
    using System;
    using System.IO;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Timers;
    using Agilent.SA.Instrument.Shared;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.BTEnums;
    using static System.Environment;
    using Bebop;

    /// <summary>
    /// Interface to the Bebop MeasEngine for Bluetooth EVM measurement
    /// </summary>
    /// <seealso cref="LseqBebopHandlerBase" />
    public class LseqBluetoothEvmBebopHandler : LseqBebopHandlerBase
    {
        /// <summary>
        /// Detected Bluetooth packet type: GFSK only
        /// </summary>
        private const int BEBOP_PACKET_TYPE_GFSK = 2;

        /// <summary>
        /// Detected Bluetooth packet type: GFSK plus EDR
        /// </summary>
        private const int BEBOP_PACKET_TYPE_GFSK_PLUS_EDR = 3;

        /// <summary>
        /// Detected Bluetooth packet type: low energy
        /// </summary>
        private const int BEBOP_RADIO_FORMAT_BT_EDR_LE = 4;

        /// <summary>
        /// Radio format reported for DPSK packets
        /// </summary>
        private const int BEBOP_RADIO_FORMAT_BT_DPSK = 3;

        /// <summary>
        /// Measurement type mask bits
        /// </summary>
        private const int BEBOP_MEASURE_TYPE_AVG_POWER_MASK = 1;
        /// <summary>
        /// Each mask is a distinct power of two, so a BlueToothMeasurementType value selects result
        /// groups with a bitwise AND. The default of 31 is 1 + 2 + 4 + 8 + 16, which turns on all
        /// five groups. A value of 1 + 16 = 17 enables only the power and BER groups.
        /// </summary>
        private const int BEBOP_MEASURE_TYPE_CARRIER_FREQ_DRIFT_MASK = 2;
        private const int BEBOP_MEASURE_TYPE_F1_FREQ_ERROR_MASK = 4;
        private const int BEBOP_MEASURE_TYPE_F2_FREQ_ERROR_MASK = 8;
        /// <summary>
        /// The BER bit is tested in all three packet branches of ProcessResults. In each one it
        /// writes both BerRes and the ErrorBitsRes entry, and the error-bit count is taken from the
        /// payload length stored earlier in that branch.
        /// </summary>
        private const int BEBOP_MEASURE_TYPE_BER_MASK = 16;

        /// <summary>
        /// True if the measurement has been restarted
        /// </summary>
        private bool m_isRestarted;

        /// <summary>
        /// True if any bebop parameter changed since last apply
        /// </summary>
        private bool m_parameterChanged;

        /// <summary>
        /// Engine thread
        /// </summary>
        protected EngineThread m_thread;

        /// <summary>
        /// Last error reported by bebop
        /// </summary>
        protected int m_error;

        /// <summary>
        /// Parameters changed flag
        /// </summary>
        protected bool m_paramsChanged;

        /// <summary>
        /// Accumulated number of DEVM symbols
        /// </summary>
        private int m_totalDEVMLength;

        /// <summary>
        /// Folder for diagnostic logs
        /// </summary>
        private static string m_LogFilePath;

        /// <summary>
        /// Bebop mediator name
        /// </summary>
        public static readonly string MediatorName = "BlueTooth";

        /// <summary>
        /// Bebop facade name
        /// </summary>
        public static readonly string FacadeName = "EVM_FACADE";
        /// <summary>
        /// Gets or sets the flex modulation format.
        /// </summary>
        /// <value>
        /// The flex modulation format.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public string FlexModulationFormat
        {
            // Like every property here, the value lives in m_Variables under its NameStrings key
            // and is unboxed with a cast, so the stored type must match the cast. This entry
            // starts as a string; storing any other type makes this getter, and the string cast in
            // ApplyBebopParameters, throw InvalidCastException.
            get { return (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value; }
            // Setters only update m_Variables, and the engine is not touched here. The new value
            // reaches the engine on the next ApplyBebopParameters, which compares it with the
            // table taken from the engine and calls init and setParameterData when any entry
            // differs.
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value = value; }
        }

        /// <summary>
        /// Gets or sets the length of the code word.
        /// </summary>
        /// <value>
        /// The length of the code word.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int CodeWordLength
        {
            // Starts at 2 and is sent to the engine as an int. The code word length the engine
            // detects comes back separately through DetectedCodeWordLengthResult. In the EDR
            // branch, once the sync word is found, that detected value is stored in
            // EDRBitsPerSymbolRes.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [compensate IQ offset].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [compensate IQ offset]; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool CompensateIQOffset
        {
            // Stored as a bool, default true, and passed to the engine unchanged by
            // ApplyBebopParameters. No other code here reads it, so its only effect is on the
            // engine's own processing.
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value = value; }
        }

        /// <summary>
        /// Gets or sets the iteration number.
        /// </summary>
        /// <value>
        /// The iteration number.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int IterationNumber
        {
            // Sent to the engine as an int, default 1. The iteration count the engine reports back
            // is stored as BlocksIteratedRes, but only in the EDR branch when the measurement
            // conditions there hold.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value = value; }
        }

        /// <summary>
        /// Gets or sets the type of the blue tooth packet.
        /// </summary>
        /// <value>
        /// The type of the blue tooth packet.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int BlueToothPacketType
        {
            // Passed to the engine unchanged, default 1. ProcessResults does not read it: packets
            // are classified only from the detectedBTPacketType and detectedPacketType outputs the
            // engine returns.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value = value; }
        }

        /// <summary>
        /// Gets or sets the type of the blue tooth measurement.
        /// </summary>
        /// <value>
        /// The type of the blue tooth measurement.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int BlueToothMeasurementType
        {
            // A bit mask built from the BEBOP_MEASURE_TYPE constants, tested with bitwise AND to
            // decide which result groups are filled. The GFSK and LE branches read it once into a
            // local, and the EDR branch reads it again inside its measurement block. A group whose
            // bit is clear keeps the value from an earlier measurement.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value = value; }
        }

        /// <summary>
        /// Gets or sets the BLU e_ tooth PN sequence length.
        /// </summary>
        /// <value>
        /// The BLU e_ tooth PN sequence length.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int BlueToothPNSequenceLength
        {
            // Sent to the engine as an int, default 9. It is not read anywhere else in this
            // handler.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value = value; }
        }

        /// <summary>
        /// Gets or sets the gfsk power measurement interval.
        /// </summary>
        /// <value>
        /// The gfsk power measurement interval.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float GfskPowerMeasurementInterval
        {
            // Stored as a float (0.6f by default). Assign a float: a boxed double in this entry
            // would make both this getter and the float cast in ApplyBebopParameters throw
            // InvalidCastException.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value = value; }
        }

        /// <summary>
        /// Gets or sets the gfsk power measurement offset.
        /// </summary>
        /// <value>
        /// The gfsk power measurement offset.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float GfskPowerMeasurementOffset
        {
            // Float offset, default 0.2f, sent to the engine with the GFSK interval above. Neither
            // value is used in any local calculation.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value = value; }
        }

        /// <summary>
        /// Gets or sets the dpsk power measurement offset.
        /// </summary>
        /// <value>
        /// The dpsk power measurement offset.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float DpskPowerMeasurementOffset
        {
            // Float offset, default 0.1f, sent to the engine unchanged. Like the GFSK pair, it
            // affects only what the engine computes for the EDR power outputs.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value = value; }
        }

        /// <summary>
        /// Gets or sets the dpsk power measurement interval.
        /// </summary>
        /// <value>
        /// The dpsk power measurement interval.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float DpskPowerMeasurementInterval
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value = value; }
        }

        /// <summary>
        /// Gets or sets the BLU e_ tooth ULP resample ratio.
        /// </summary>
        /// <value>
        /// The BLU e_ tooth ULP resample ratio.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public int BlueToothULPResampleRatio
        {
            // Int ratio, default 10, passed to the engine as is. The low-energy branch reads only
            // the engine's outputs and does not use this value itself.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value = value; }
        }



        /// <summary>
        /// Gets or sets the df2 maximum limit.
        /// </summary>
        /// <value>
        /// The df2 maximum limit.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float DF2MaxLimit
        {
            // The threshold for counting deltaF2 samples in ProcessResults: a sample counts when
            // its absolute value is at least this limit. With the default of −999, every sample
            // qualifies, so DeltaF2PassesRes reads 100 until a real limit is set.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DF2MaxLimit].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DF2MaxLimit].Value = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [BLU e_ tooth measurement filtering on].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [BLU e_ tooth measurement filtering on]; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool BlueToothMeasurementFilteringOn
        {
            // Bool sent to the engine, default true. It is stored alongside the power filtering
            // flag below, and both are compared and applied independently.
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [BLU e_ tooth power measurement filtering on].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [BLU e_ tooth power measurement filtering on]; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool BlueToothPowerMeasurementFilteringOn
        {
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [BLU e_ tooth search desired pattern].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [BLU e_ tooth search desired pattern]; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool BlueToothSearchDesiredPattern
        {
            // Bool sent to the engine, default true. It is independent of
            // BlueToothLongerDesiredPatternSearchFlag, which has no property and is also applied
            // as its own entry.
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to log bebop diagnostic buffer.
        /// </summary>
        /// <value>
        ///   <c>true</c> if log bebop diagnostic buffer; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool BluetoothBebopDiagLog
        {
            // When true, ExecuteTask calls BebopDebug.StoreBebopParams with this handler and the
            // static log folder, after the data upload and before the engine runs. The flag stays
            // in m_Variables and is not sent to the engine.
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BluetoothBebopDiagLog].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BluetoothBebopDiagLog].Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [initialize 99 DEVM].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [initialize 99 DEVM]; otherwise, <c>false</c>.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public bool Init99DEVM
        {
            // Read by ApplyBebopParameters when nothing has changed and there has been no restart.
            // In that case a true value still calls init and zeroes the running DEVM symbol count,
            // so the 99 percent pass rate starts over on each measurement. A false value lets the
            // rate accumulate.
            get { return (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Init99DEVM].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Init99DEVM].Value = value; }
        }

        /// <summary>
        /// Gets or sets the limit d QPSK.
        /// </summary>
        /// <value>
        /// The limit d QPSK.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float limitDQPSK
        {
            // The per-symbol DEVM limit that ComputeDEVM99PassPercent uses when GetModFormat
            // returns PI_OVER4_DQPSK for the stored packet type. Symbols whose DEVM exceeds this
            // limit lower the pass percentage. The default is 0.0.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.LimitDQPSK].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.LimitDQPSK].Value = value; }
        }

        /// <summary>
        /// Gets or sets the limit8 DPSK.
        /// </summary>
        /// <value>
        /// The limit8 DPSK.
        /// </value>
        [Category("BT Bebop Handler Parameters")]
        public float limit8DPSK
        {
            // The limit used for every other packet type, all of which GetModFormat maps to D8PSK,
            // including values it does not list.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Limit8DPSK].Value; }
            set { m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Limit8DPSK].Value = value; }
        }

        /// <summary>
        /// Gets the average carrier freq resource.
        /// </summary>
        /// <value>
        /// The average carrier freq resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float AvgCarrierFreqRes
        {
            // Result properties are read-only views of entries that ProcessResults writes. They
            // start as NaN, or 0 for counts. Each keeps its last value when a later measurement
            // takes a branch or mask path that does not write it. This one is the engine's initial
            // carrier offset F0.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value; }
        }

        /// <summary>
        /// Gets the maximum drift resource.
        /// </summary>
        /// <value>
        /// The maximum drift resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float MaxDriftRes
        {
            // The signed distance from F0 to whichever carrier-offset extreme lies further from
            // it. Example: F0 = 10 with samples [12, 30, 4] gives +20 and −6, so +20 is stored. In
            // the GFSK branch an empty vector leaves −999 from ResetFreqDriftResults.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value; }
        }

        /// <summary>
        /// Gets the maximum drift rate resource.
        /// </summary>
        /// <value>
        /// The maximum drift rate resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float MaxDriftRateRes
        {
            // The signed difference of largest magnitude between carrier-offset samples five
            // positions apart. The GFSK branch stores −999 when there are fewer than six samples.
            // The LE branch leaves the previous value in that case.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value; }
        }

        /// <summary>
        /// Gets the minimum drift resource.
        /// </summary>
        /// <value>
        /// The minimum drift resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float MinDriftRes
        {
            // ProcessResults never writes this entry, so it keeps its NaN default.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MinDriftRes].Value; }
        }

        /// <summary>
        /// Gets the ICFT carrier freq resource.
        /// </summary>
        /// <value>
        /// The ICFT carrier freq resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float ICFTCarrierFreqRes
        {
            // Holds the same F0 value as AvgCarrierFreqRes. DeltaF1F0Res and MaxFreqOffsetRes are
            // computed against it, so it must be written before they are.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value; }
        }

        /// <summary>
        /// Gets the maximum frequency offset resource.
        /// </summary>
        /// <value>
        /// The maximum frequency offset resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float MaxFreqOffsetRes
        {
            // The largest absolute value among |F0| and every |carrier-offset sample|. It is
            // written only in the GFSK branch.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxFreqOffsetRes].Value; }
        }

        /// <summary>
        /// Gets the delta f1 f0 resource.
        /// </summary>
        /// <value>
        /// The delta f1 f0 resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF1F0Res
        {
            // The absolute difference between the first carrier-offset sample and F0. Example: a
            // first sample of 12 with F0 = 10 gives 2. It is written only in the GFSK branch.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1F0Res].Value; }
        }

        /// <summary>
        /// Gets the average power resource.
        /// </summary>
        /// <value>
        /// The average power resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float AvgPowerRes
        {
            // The engine's linear average power converted as 10·log10(p) + 10. Example: p = 0.01
            // gives −20 + 10 = −10. Math.Log10 makes a zero power negative infinity and a negative
            // power NaN.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgPowerRes].Value; }
        }

        /// <summary>
        /// Gets the peak power resource.
        /// </summary>
        /// <value>
        /// The peak power resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float PeakPowerRes
        {
            // Uses the same conversion as AvgPowerRes, applied to the engine's peak power output.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PeakPowerRes].Value; }
        }

        /// <summary>
        /// Gets the delta f1 minimum resource.
        /// </summary>
        /// <value>
        /// The delta f1 minimum resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF1MinRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MinRes].Value; }
        }

        /// <summary>
        /// Gets the delta f1 maximum resource.
        /// </summary>
        /// <value>
        /// The delta f1 maximum resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF1MaxRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MaxRes].Value; }
        }

        /// <summary>
        /// Gets the delta f1 average resource.
        /// </summary>
        /// <value>
        /// The delta f1 average resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF1AvgRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1AvgRes].Value; }
        }
        /// <summary>
        /// Gets the delta f1 number of measure resource.
        /// </summary>
        /// <value>
        /// The delta f1 number of measure resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int DeltaF1NumMeasRes
        {
            // The number of entries in the deltaF1 vector. It is not a count of samples meeting
            // any limit.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1NumMeasRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 minimum resource.
        /// </summary>
        /// <value>
        /// The delta f2 minimum resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF2MinRes
        {
            // The smallest deltaF2 sample, found locally. Max and average come from the engine
            // rather than from this scan.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MinRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 maximum resource.
        /// </summary>
        /// <value>
        /// The delta f2 maximum resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF2MaxRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MaxRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 average resource.
        /// </summary>
        /// <value>
        /// The delta f2 average resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF2AvgRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2AvgRes].Value; }
        }
        /// <summary>
        /// Gets the delta f2 number of measure resource.
        /// </summary>
        /// <value>
        /// The delta f2 number of measure resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int DeltaF2NumMeasRes
        {
            // The length of the deltaF2 vector, used as the denominator of DeltaF2PassesRes.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumMeasRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 number of passes resource.
        /// </summary>
        /// <value>
        /// The delta f2 number of passes resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int DeltaF2NumPassesRes
        {
            // The number of deltaF2 samples whose absolute value is at least DF2MaxLimit.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumPassesRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 passes resource.
        /// </summary>
        /// <value>
        /// The delta f2 passes resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF2PassesRes
        {
            // DeltaF2NumPassesRes as a percentage of DeltaF2NumMeasRes. It becomes NaN when the
            // vector is empty.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value; }
        }

        /// <summary>
        /// Gets the delta f2 f1 ratio resource.
        /// </summary>
        /// <value>
        /// The delta f2 f1 ratio resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DeltaF2F1RatioRes
        {
            // The engine's deltaF2 average divided by its deltaF1 average. It becomes NaN when
            // either group was skipped, which leaves its −999 marker, or when the deltaF1 average
            // is exactly zero.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value; }
        }

        /// <summary>
        /// Gets the ber resource.
        /// </summary>
        /// <value>
        /// The ber resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float BerRes
        {
            // The engine's bit error ratio multiplied by 100. A ratio of 0.01 is stored as 1.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BerRes].Value; }
        }

        /// <summary>
        /// Gets the modulation resource.
        /// </summary>
        /// <value>
        /// The modulation resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public string ModulationRes
        {
            get { return (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value; }
        }

        /// <summary>
        /// Gets the type of the packet resource.
        /// </summary>
        /// <value>
        /// The type of the packet resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int PacketTypeRes
        {
            // In the GFSK and LE branches this is the raw detected packet type. In the EDR branch
            // it is that value plus 0x10, so 3 becomes 19. ComputeDEVM99PassPercent casts it back
            // to PacketTypeEnum to pick a DEVM limit.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value; }
        }

        /// <summary>
        /// Gets the radio format resource.
        /// </summary>
        /// <value>
        /// The radio format resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int RadioFormatRes
        {
            // The values are 2 for GFSK, 4 for low energy and 5 when no packet is found. An EDR
            // packet with no header and a −999 detection gives −999. Otherwise the EDR branch
            // stores the engine's detected packet kind.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value; }
        }

        /// <summary>
        /// Gets the length of the payload resource.
        /// </summary>
        /// <value>
        /// The length of the payload resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int PayloadLengthRes
        {
            // The payload length in bytes. An engine value of −999 is replaced by 0 before it is
            // stored, so the BER error-bit product never uses the marker.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value; }
        }

        /// <summary>
        /// Gets the EDR bits per symbol resource.
        /// </summary>
        /// <value>
        /// The EDR bits per symbol resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int EDRBitsPerSymbolRes
        {
            // The EDR branch sets 0 when nothing was detected, 1 for outcomes treated as GFSK, and
            // the engine's detected code word length once the sync word is found.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value; }
        }
        /// <summary>
        /// Gets the EDR GFSK power resource.
        /// </summary>
        /// <value>
        /// The EDR GFSK power resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRGFSKPowerRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGFSKPowerRes].Value; }
        }

        /// <summary>
        /// Gets the EDR DPSK power resource.
        /// </summary>
        /// <value>
        /// The EDR DPSK power resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRDPSKPowerRes
        {
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRDPSKPowerRes].Value; }
        }

        /// <summary>
        /// Gets the EDR header frequency offset resource.
        /// </summary>
        /// <value>
        /// The EDR header frequency offset resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRHeaderFreqOffsetRes
        {
            // The NameStrings field used here is spelled EDRHheaderFreqOffsetRes with a doubled H.
            // Refer to it through the field rather than retyping the string.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRHheaderFreqOffsetRes].Value; }
        }

        /// <summary>
        /// Gets the EDR maximum positive block frequency error resource.
        /// </summary>
        /// <value>
        /// The EDR maximum positive block frequency error resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRMaxPosBlockFreqErrorRes
        {
            // The largest value in the engine's block frequency error vector. An empty vector
            // leaves the previous value.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPosBlockFreqErrorRes].Value; }
        }

        /// <summary>
        /// Gets the EDR maximum negative block frequency error resource.
        /// </summary>
        /// <value>
        /// The EDR maximum negative block frequency error resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRMaxNegBlockFreqErrorRes
        {
            // The smallest value in the same frequency error vector, scanned in the same loop as
            // the positive maximum.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxNegBlockFreqErrorRes].Value; }
        }

        /// <summary>
        /// Gets the EDR maximum root mean square DEVM resource.
        /// </summary>
        /// <value>
        /// The EDR maximum root mean square DEVM resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRMaxRmsDEVMRes
        {
            // The largest entry of the engine's per-block RMS EVM vector. An empty vector leaves
            // the previous value.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxRmsDEVMRes].Value; }
        }

        /// <summary>
        /// Gets the EDR maximum peak DEVM resource.
        /// </summary>
        /// <value>
        /// The EDR maximum peak DEVM resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRMaxPeakDEVMRes
        {
            // The largest entry of the engine's peak EVM vector, found with the same scan as the
            // RMS maximum.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPeakDEVMRes].Value; }
        }

        /// <summary>
        /// Gets the EDR ninety ninth percentile DEVM resource.
        /// </summary>
        /// <value>
        /// The EDR ninety ninth percentile DEVM resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRNinetyNinthPercentileDEVMRes
        {
            // The engine supplies this as a boxed double. ProcessResults unboxes it as a double
            // and then narrows it to float before storing.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRNinetyNinthPercentileDEVMRes].Value; }
        }
        /// <summary>
        /// Gets the blocks iterated resource.
        /// </summary>
        /// <value>
        /// The blocks iterated resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int BlocksIteratedRes
        {
            // The iteration count the engine reports as actually run. It is stored only in the EDR
            // measurement block.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBlocksIteratedRes].Value; }
        }

        /// <summary>
        /// Gets the EDR guard interval resource.
        /// </summary>
        /// <value>
        /// The EDR guard interval resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float EDRGuardIntervalRes
        {
            // Computed as (sync index − header end index − samplingFreq / symbolRate) /
            // samplingFreq. Because the indices are sample positions, the result is in seconds.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGuardIntervalRes].Value; }
        }

        /// <summary>
        /// Gets the maximum group frequency resource.
        /// </summary>
        /// <value>
        /// The maximum group frequency resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float ULPMaxGroupFreqRes
        {
            // The largest absolute carrier-offset sample in the low-energy branch. It is −999 when
            // the vector is empty.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPMaxGroupFreqRes].Value; }
        }

        /// <summary>
        /// Gets the number of ULP groups resource.
        /// </summary>
        /// <value>
        /// The number of ULP groups resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int ULPNumGroupsRes
        {
            // The length of the carrier-offset vector in the low-energy branch.
            get { return (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPNumGroupsRes].Value; }
        }

        /// <summary>
        /// Gets the DEVM99 pass percent resource.
        /// </summary>
        /// <value>
        /// The DEVM99 pass percent resource.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public float DEVM99PassPercentRes
        {
            // The running 99 percent DEVM pass rate as a percentage. ComputeDEVM99PassPercent
            // reads it back to recover the number of failing symbols from earlier calls, so
            // writing it elsewhere would change that accumulation.
            get { return (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DEVM99PassPercentRes].Value; }
        }

        /// <summary>
        /// Gets the bebop error identifier.
        /// </summary>
        /// <value>
        /// The bebop error identifier.
        /// </value>
        [Category("BT Bebop Handler Results")]
        public int BebopErrorID
        {
            get
            {
                // The code stored right after the engine's go() call. It is not kept in
                // m_Variables, and each ExecuteTask that reaches the run step overwrites it,
                // aborted runs included.
                return m_error;
            }
        }
        /// <summary>
        /// Hash table to hold bebop parameter values
        /// </summary>
        protected System.Collections.Hashtable m_parameterData = new System.Collections.Hashtable();

        /// <summary>
        /// Hash table to hold output values
        /// </summary>
        protected System.Collections.Hashtable m_outputData = new System.Collections.Hashtable();

        /// <summary>
        /// Managed vector for holding BIQ data for downloading to
        /// bebop
        /// </summary>
        private Bebop.ManagedVector m_inputVector = new Bebop.ManagedVector();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bebopServer"></param>
        public LseqBluetoothEvmBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "BluetoothBebopHandler", NameStrings.BluetoothBebopEVMHandler);

            // m_LogFilePath is static, so every instance sets the same folder under the user's
            // personal folder. CreateDirectory creates any missing parents and does nothing when
            // the folder already exists.
            m_LogFilePath = FileUtils.GetPersonalFolder(SpecialFolderOption.None) + "\\Blooth\\data\\Log\\";
            Directory.CreateDirectory(m_LogFilePath);

            // create thread
            m_thread = new EngineThread(this.ToString());
            // register method for real-time profiling
            m_thread.AddMethod("Execute", new EngineThread.EventDelegate(ExecuteTask));
        }

        /// <summary>
        /// Must over-ride to construct the m_Variables hashtable
        /// </summary>
        protected override void ConstructVariables()
        {
            // To resolve the error that the m_Variables has no attribute 'AcquisitionPoints'
            m_Variables.Add("AcquisitionPoints", 0);
            // Each hash table entry is the entry name, initial value, 
            // optional list of enumeration strings (required for enum entries)

            m_Variables.Add("Data", MeasEngineBase.InitArraySegF);
            // Every key read by a property, by ApplyBebopParameters or by ProcessResults must be
            // added here, and the boxed type chosen fixes the cast the readers use. alpha is
            // stored as a float, so storing a double would make the (float) cast throw.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.Alpha, 0.4f);             // RRC filtering alpha
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BDifferential, true);           // IQ swapping control
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.CompensateDroop, false);             // drooop compensation?
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.MeasFilterType, "ROOT_RAISED_COSINE");     // Constellation measurement filter shape
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.RefFilterType, "RAISED_COSINE");          // constellation reference filter shape
            // Int default of 50 symbols, passed to the engine. No local calculation depends on it.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ResultLengthInSymbol, 50);                 // results length in symbols 
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.SamplesPerSymbol, 1);                      // sample rate (1x or 2x symbol rate, filter uses this) 
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.SpectralInversionFlag, false);
            // SymbolRate is read back in the EDR branch as the divisor in the guard interval.
            // Example: 1e7 / 1e6 = 10 samples are subtracted per symbol.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.SymbolRate, 1000000.0f);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.SyncMode, 1);                              // sync mode - 0 free sync, 1 preamble sync, 2 reserved
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPulseSearchOn, true);             // Search for Sync Word
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn, true);    // Filter used in measurement algorithm                        
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn, false);     // Filter power measurement interval
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern, true);     // BLUETOOTH ONLY 
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.Init99DEVM, true);                         // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.Limit8DPSK, 0.0f);                        // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.LimitDQPSK, 0.0f);                      // BLUETOOTH ONLY

            // new for BT
            // from the legacy software: Actual
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat, "NONFORMAT");        // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength, 2);                        // BLUETOOTH ONLY
            // Boxed as a double because 1e+7 is a double literal. ApplyBebopParameters therefore
            // unboxes it as a double and then narrows it to float, since unboxing a boxed double
            // straight to float throws InvalidCastException. 1e7 converts to float exactly.
            m_Variables.Add("samplingFrequency", 1e+7);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset, true);          // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber, 1);                       // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType, 1);                   // BLUETOOTH ONLY
            // 31 is 1 + 2 + 4 + 8 + 16, so power, drift, deltaF1, deltaF2 and BER results are all
            // enabled by default.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType, 31);             // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength, 9);             // BLUETOOTH ONLY
            // Sent to the engine but exposed by no property. Init99DEVM is the separate local flag
            // that controls the manual reset.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.Reset99PercentEVMFlag, true);              // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset, 0.2f);        // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval, 0.6f);       // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset, 0.1f);        // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval, 0.8f);       // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio, 10);            // BLUETOOTH ONLY
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DF2MaxLimit, -999.0f);                     // BLUETOOTH ONLY
            // Sent to the engine as a bool but exposed by no property. It can only be changed
            // through m_Variables directly.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothLongerDesiredPatternSearchFlag, false);           // BLUETOOTH ONLY
            // The key string begins with a space (see NameStrings). Every read and write goes
            // through the same field, so they stay consistent.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BluetoothBebopDiagLog, false);             // BLUETOOTH ONLY

            // Float results start as NaN and counts as 0. ProcessResults overwrites only the
            // entries its branch and mask bits reach.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.MinDriftRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1F0Res, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.MaxFreqOffsetRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.AvgPowerRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.PeakPowerRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MinRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MaxRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1AvgRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1NumMeasRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MinRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MaxRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2AvgRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumMeasRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumPassesRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.BerRes, float.NaN);
            // PacketTypeRes and RadioFormatRes start as enum values. Later measurements replace
            // them with plain ints, or with PacketTypeEnum.Null when no packet is found.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes, PacketTypeEnum.DH3);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes, RadioFormat.BasicRate);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes, "GFSK");
            // This entry has no property. It holds BER × payload bytes × 8. Example: a ratio of
            // 0.01 with 27 bytes gives 2.16 bits.
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ErrorBitsRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRGFSKPowerRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRDPSKPowerRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes, 1);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRHheaderFreqOffsetRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPosBlockFreqErrorRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxNegBlockFreqErrorRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxRmsDEVMRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPeakDEVMRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRNinetyNinthPercentileDEVMRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRBlocksIteratedRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.EDRGuardIntervalRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ULPMaxGroupFreqRes, float.NaN);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.ULPNumGroupsRes, 0);
            m_Variables.Add(LseqBluetoothEvmBebopHandler.NameStrings.DEVM99PassPercentRes, float.NaN);
        }

        /// <summary>
        /// Responds to the OnAllocateArraySegments event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // The base handling runs first, then the virtual hook, which is empty here and exists
            // for derived handlers to override.
            base.OnAllocateArraySegments(sender, args);

            DoOnAllocateArraySegments();
        }

        /// <summary>
        /// Perform actions when the AllocateArraySegments event is received
        /// </summary>
        protected virtual void DoOnAllocateArraySegments()
        {
        }

        /// <summary>
        /// Measure handlers must implement this
        /// </summary>
        protected virtual void InitializeArrays()
        {
        }

        /// <summary>
        /// Enables or disables the handler, preparing or releasing its resources
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base setter runs before any resources change. This class's m_Enabled is set
                // only after PrepareResources or ReleaseResources returns, so Setup and Execute
                // still see the old state while the change is in progress.
                base.Enabled = value;

                // Holding m_lock serialises this with the copying in ApplyBebopParameters, which
                // takes the same lock. The parameter table is therefore not cleared halfway
                // through an update.
                lock (m_lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }

                m_Enabled = value;
            }
        }

        /// <summary>
		/// Performs any setup that needs to be done after construction of the Lseq EVM 
		/// object. This is a utility function in addition to the constructor because the constructor for this
		/// object gets called at LSeq start time, but by that time not all the MAC architecture is in place 
		/// to support proper function of this object.
		/// </summary> 
		public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", NameStrings.BluetoothBebopEVMHandler);

            // Arrays are initialised first. The engine tables are reset only when an interface
            // exists. InitBebopInterface empties both tables again and sets the mediator and
            // measurement names.
            InitializeArrays();

            if (BebopInterface != null)
            {
                ClearBebopInterface();
                InitBebopInterface();
            }
        }

        /// <summary>
        /// Setup Bebop interface for measurement
        /// </summary>
        public override void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", NameStrings.BluetoothBebopEVMHandler);

            // The interface is re-initialised even when the handler is disabled. Only the
            // abort-flag reset depends on being enabled, so a disabled handler keeps any earlier
            // abort.
            InitBebopInterface();

            if (!m_Enabled)
                return;

            // Clearing m_aborted here is what lets a later Execute run after AbortTask has stopped
            // one.
            m_aborted = false;
        }

        /// <summary>
        /// Execute the measurement
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", NameStrings.BluetoothBebopEVMHandler);
            // Returns without doing anything when the handler is disabled or when an abort has not
            // been cleared by Setup since.
            if (!m_Enabled || m_aborted)
                return;

            // Runs on the caller's thread. The same method is also registered with m_thread under
            // the name "Execute" in the constructor.
            ExecuteTask();
        }

        /// <summary>
        /// Execute the measurement 
        /// </summary>
        protected virtual void ExecuteTask()
        {
            // Apply all the parameters to the interface
            ApplyBebopParameters();

            // ApplyBebopParameters may itself return early on abort. This check stops before the
            // data upload and the engine run.
            if (m_aborted)
                return;

            // Upload the data from the acquisition device
            SetInputData();

            // Read directly from m_Variables. The diagnostic store is called after SetInputData
            // and before go(), so it runs only on measurements that reach the engine.
            bool diagLog = (bool)this.m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BluetoothBebopDiagLog].Value;

            if (diagLog)
            {
                BebopDebug.StoreBebopParams(this, m_LogFilePath);
            }

            // Perform the measurement
            BebopInterface.go();

            // The error code is captured straight after go() and before the abort check, so
            // BebopErrorID is updated even for an aborted run.
            m_error = BebopInterface.reportError();

            // An abort during go() skips output retrieval, result processing, the m_isRestarted
            // reset and OnCompleted, leaving earlier results in place.
            if (m_aborted)
                return;

            // Get the data from the Bebop interface
            bool success = false;
            // Fills m_outputData, the only source ProcessResults reads. Every key it looks up must
            // be present there with the expected boxed type, or the cast throws.
            success &= BebopInterface.getOutputData(m_outputData, true);

            // Process results
            ProcessResults();

            // Must Set IsRestarted as these never get set to false
            m_isRestarted = false;

            // Completion is signalled only on the path that was not aborted, after all result
            // entries have been written.
            OnCompleted();
        }

        /// <summary>
        /// Prepare resources for rapid execution
        /// </summary>
        public override void PrepareResources()
        {
            // The order matters: arrays are initialised, both tables are emptied, the mediator and
            // measurement names are set on the engine, and then the array hook is cleared.
            InitializeArrays();
            ClearBebopInterface();
            InitBebopInterface();
            ClearArray();   
        }

        /// <summary>
        /// Release the resources from PrepareResources
        /// </summary>
        public override void ReleaseResources()
        {
            // Empties only the local parameter and output tables and the array hook. The engine's
            // mediator and measurement settings are not touched until a later PrepareResources or
            // Setup sets them again.
            ClearBebopInterface();
            ClearArray();
        }

        /// <summary>
        /// Clear Array
        /// </summary>
        protected virtual void ClearArray() { }

        /// <summary>
        /// Abort the measurement
        /// </summary>
        protected override void AbortTask()
        {
            // The flag is set before abortMeas, so ExecuteTask sees it when go() returns and skips
            // result handling.
            m_aborted = true;
            // With no interface present, an abort only sets the flag.
            if (BebopInterface != null)
            {
                BebopInterface.abortMeas();
            }
        }

        /// <summary>
        /// Dispose of resources
        /// </summary>
        /// <param name="disposing">True if called from Dispose </param>
        protected override void Dispose(bool disposing)
        {
            // The engine thread is disposed only on an explicit Dispose. The reference is dropped
            // in both cases before the base cleanup runs.
            if (disposing && m_thread != null)
            {
                m_thread.Dispose();
            }
            m_thread = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Transfer the measurement object's variables to the Bebop engine
        /// </summary>
        public virtual void ApplyBebopParameters()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyBebopParameters", NameStrings.BluetoothBebopEVMHandler);
            // An aborted handler leaves both the table and the engine untouched.
            if (m_aborted)
                return;

            // Fills m_parameterData from the engine interface, so each comparison below checks
            // against that table rather than against what this handler sent last time.
            BebopInterface.getParameterData(m_parameterData, true);
            // Reset before the OR accumulation, so only differences found in this call trigger
            // init.
            m_parameterChanged = false;

            lock (m_lock)
            {
                // Each call ORs in whether that key differed. Because |= always evaluates its
                // right side, every differing entry is written into the table, not just the first
                // one found.
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.Alpha, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Alpha].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BDifferential, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BDifferential].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.CompensateDroop, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CompensateDroop].Value);
                m_parameterChanged |= this.ApplyBebopParameter<string>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.MeasFilterType, (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MeasFilterType].Value);
                m_parameterChanged |= this.ApplyBebopParameter<string>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.RefFilterType, (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RefFilterType].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.ResultLengthInSymbol, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ResultLengthInSymbol].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.SamplesPerSymbol, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.SamplesPerSymbol].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.SpectralInversionFlag, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.SpectralInversionFlag].Value);
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.SymbolRate, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.SymbolRate].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.SyncMode, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.SyncMode].Value);

                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPulseSearchOn, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPulseSearchOn].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value);
                // new for BT
                // from the legacy software: Actual
                m_parameterChanged |= this.ApplyBebopParameter<string>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat, (string)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value);
                // This entry is stored as a double (see ConstructVariables) and sent as a float. A
                // value beyond float precision loses digits in the narrowing.
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, "samplingFrequency", (float)(double)m_Variables["samplingFrequency"].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.Reset99PercentEVMFlag, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.Reset99PercentEVMFlag].Value);
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value);
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value);
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value);
                m_parameterChanged |= this.ApplyBebopParameter<float>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval, (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value);
                m_parameterChanged |= this.ApplyBebopParameter<int>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio, (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value);
                m_parameterChanged |= this.ApplyBebopParameter<bool>(m_parameterData, LseqBluetoothEvmBebopHandler.NameStrings.BlueToothLongerDesiredPatternSearchFlag, (bool)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothLongerDesiredPatternSearchFlag].Value);

                // An abort after the table has been updated skips init, so the engine keeps its
                // previous parameters.
                if (m_aborted)
                    return;

                // Both branches zero m_totalDEVMLength whenever init is called, which restarts the
                // accumulated 99 percent DEVM rate. Without init, ComputeDEVM99PassPercent keeps
                // adding to the earlier totals.
                if (m_isRestarted || m_parameterChanged)
                {
                    // new for BT has to do this initialization here before setting parameters
                    // because in BT the init function resets these parameters
                    BebopInterface.init();

                    // The whole table is sent back, unchanged keys included.
                    BebopInterface.setParameterData(m_parameterData);
                    m_totalDEVMLength = 0;
                }
                else if (Init99DEVM)
                {
                    // new for BT
                    BebopInterface.init(); // if measurement not restarted then do a manual reset of 99%
                    // With Init99DEVM true this branch runs on every unchanged measurement, so
                    // DEVM totals never carry over. With it false and nothing changed, init is not
                    // called and the totals accumulate.
                    m_totalDEVMLength = 0;
                }
            }
        }

        /// <summary>
        /// Initialize the Bebop interface to prepare for new measurement
        /// </summary>
        protected void InitBebopInterface()
        {
            if (BebopInterface != null)
            {
                // Both tables are emptied before the names are set. The next ApplyBebopParameters
                // therefore begins from a fresh getParameterData.
                ClearBebopInterface();

                // Set the bebop mediator and facade name
                BebopInterface.setMediator(MediatorName);
                BebopInterface.setMeasurement(FacadeName);

            }
        }

        /// <summary>
        /// Clear the Bebop interface
        /// </summary>
        public void ClearBebopInterface()
        {
            // Only the two local tables are cleared; no call reaches the engine.
            m_parameterData.Clear();
            m_outputData.Clear();
        }

        /// <summary>
        /// Construct the output data vector
        /// </summary>
        /// <param name="outputData"></param>
        protected virtual void ConstructOutputDataVector(System.Collections.Hashtable outputData)
        {
        }

        /// <summary>
        /// Applies parameter to bebop hash table if value different
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parameters"></param>
        /// <param name="key"></param>
        /// <param name="src"></param>
        /// <returns>true if value different</returns>
        private bool ApplyBebopParameter<T>(System.Collections.Hashtable parameters, string key, T src)
        {
            // object.Equals on the boxed table value compares type as well as value, so an int 2
            // in the table does not equal a float 2 passed in. That case counts as a change and
            // replaces the entry's type. An absent or null key makes this line throw
            // NullReferenceException.
            bool changed = !parameters[key].Equals(src);
            if (changed)
            {
                // The entry is written only when it differs, so an unchanged value leaves the
                // table exactly as the engine supplied it.
                parameters[key] = src;
            }
            return changed;
        }

        /// <summary>
        /// Process the results from the Bebop engine
        /// </summary>
        private void ProcessResults()
        {
            // find out if header was found
            bool headerFoundFlag = (bool)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.HeaderFoundFlagResult];
            // Both flags are unboxed up front although only the EDR branch uses them. They must be
            // present as booleans in every output set, or this line throws.
            bool syncWordFound = (bool)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.SyncWordFoundResult];

            // Init this to an invalid value so we sense error if measurement
            // does not return a value for it
            int detectedBTPacketType = -999;
            // The value picks the branch: 2 for GFSK only, 3 for GFSK plus EDR, 4 for low energy,
            // and any other value for no packet.
            detectedBTPacketType = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedBTPacketTypeResult];

            //GFSK
            if (detectedBTPacketType == BEBOP_PACKET_TYPE_GFSK)
            {
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "GFSK";
                // The GFSK branch stores the detected packet type without the 0x10 offset that the
                // EDR branch adds.
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedPacketTypeResult];
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = 2;
                int payloadLength = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDetectedPayloadLengthInBytesResult];
                // −999 from the engine becomes 0 both here and in the BER error-bit product below.
                if (payloadLength == -999) payloadLength = 0;
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;

                // The mask is read once for the whole branch. Each group below tests its own bit
                // and skips its results independently.
                int measurementMask = BlueToothMeasurementType;

                if ((measurementMask & BEBOP_MEASURE_TYPE_CARRIER_FREQ_DRIFT_MASK) != 0)
                {
                    // The four drift entries are set to −999 first. Any of them not computed
                    // below, for example with an empty vector, then reads −999 instead of a stale
                    // value.
                    ResetFreqDriftResults();

                    float avgCarriertFreq = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKInitialCarrierOffsetF0Result];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value = avgCarriertFreq;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value = avgCarriertFreq;

                    // The engine output is a ManagedVector whose Data is cast to float[]. A
                    // different element type makes the cast throw.
                    float[] carrierOffsetFn = (float[])(((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKCarrierOffsetFnVResult]).Data);
                    int maxI = 0, minI = 0;
                    float maxF = -999.0f;
                    float minF = -999.0f;
                    // A single pass finds the largest and smallest sample. Example: [12, 30, 4]
                    // gives max 30 and min 4.
                    if (carrierOffsetFn != null && carrierOffsetFn.Length > 0)
                    {
                        maxF = carrierOffsetFn[0];
                        minF = carrierOffsetFn[0];

                        for (int i = 1; i < carrierOffsetFn.Length; i++)
                        {
                            if (maxF < carrierOffsetFn[i])
                            {
                                maxF = carrierOffsetFn[i];
                                maxI = i;
                            }
                            if (minF > carrierOffsetFn[i])
                            {
                                minF = carrierOffsetFn[i];
                                minI = i;
                            }
                        }

                        float nMaxF = maxF - avgCarriertFreq;
                        float nMinF = minF - avgCarriertFreq;
                        // The extreme further from F0 wins, and a tie goes to the minimum.
                        // Example: F0 = 10, max 25 and min −5 give +15 and −15, so −15 is stored.
                        if (System.Math.Abs(nMaxF) > System.Math.Abs(nMinF))
                        {
                            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value = nMaxF;
                        }
                        else
                        {
                            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value = nMinF;
                        }
                    }

                    // Drift rate compares samples five positions apart. Example: 8 samples give
                    // three differences, f5−f0, f6−f1 and f7−f2. Values [0, 1, 2, 3, 4, 10, 4, 3]
                    // give 10, 3 and 1, so 10 is kept.
                    int arrayLength = carrierOffsetFn.Length;
                    if (arrayLength >= 6)
                    {
                        float[] diff = new float[arrayLength - 5];
                        for (int i = 0; i < arrayLength - 5; i++)
                        {
                            float fi = carrierOffsetFn[i];
                            float fj = carrierOffsetFn[i + 5];

                            diff[i] = fj - fi;
                        }
                        // maxDiff starts at 0 and is replaced only by a strictly larger magnitude.
                        // The signed value is kept, and all-zero differences give 0.
                        float maxDiff = 0.0f;
                        for (int i = 0; i < arrayLength - 5; i++)
                        {
                            if (System.Math.Abs(diff[i]) > System.Math.Abs(maxDiff))
                            {
                                maxDiff = diff[i];
                            }
                        }
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value = maxDiff;
                    }
                    else
                    {
                        // Fewer than six samples give no five-apart pair, so −999 is stored.
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value = -999.0f;
                    }

                    //MinDriftRes value is not available

                    if (carrierOffsetFn != null && carrierOffsetFn.Length > 0)
                    {
                        // The first sample minus F0, taken as an absolute value. Example: 12 − 10
                        // = 2.
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1F0Res].Value = System.Math.Abs(carrierOffsetFn[0] - (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value);

                        // Seeded with |F0|, so the result is never below it. Example: F0 = −15
                        // with samples [12, −8] gives 15.
                        float maxFreqOffset = System.Math.Abs((float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value);

                        for (int i = 0; i < carrierOffsetFn.Length; i++)
                        {
                            if (maxFreqOffset < System.Math.Abs(carrierOffsetFn[i]))
                            {
                                maxFreqOffset = System.Math.Abs(carrierOffsetFn[i]);
                            }
                        }

                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxFreqOffsetRes].Value = maxFreqOffset;

                    }
                

                }

                // GFSK Avg and Peak power results
                if ((measurementMask & BEBOP_MEASURE_TYPE_AVG_POWER_MASK) != 0)
                {
                    float powerAvg = 0.0f, powerPeak = 0.0f;
                    powerAvg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKAvgPowerResult];
                    // Linear power from the engine goes through 10·log10(p) + 10. Example: p = 1
                    // gives 10.
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgPowerRes].Value = (float)(10 * Math.Log10(powerAvg) + 10);

                    powerPeak = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKPeakPowerResult];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PeakPowerRes].Value = (float)(10 * Math.Log10(powerPeak) + 10);
                }

                // −999 marks a value as not measured for the ratio check after the deltaF2 group.
                // These stay −999 when the F1 bit is clear.
                float deltaF1Min = -999, deltaF1Max = -999, deltaF1Avg = -999;
                if ((measurementMask & BEBOP_MEASURE_TYPE_F1_FREQ_ERROR_MASK) != 0)
                {
                    int maxFreqIndex = 0, minFreqIndex = 0;
                    float[] deltaF1 = (float[])
                      (((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF1VResult]).Data);
                    // An empty vector leaves min and max at −999, while the count and average are
                    // still stored.
                    if (deltaF1 != null && deltaF1.Length > 0)
                    {
                        deltaF1Min = deltaF1[0];
                        deltaF1Max = deltaF1[0];

                        for (int i = 1; i < deltaF1.Length; i++)
                        {
                            if (deltaF1Max < deltaF1[i])
                            {
                                deltaF1Max = deltaF1[i];
                                maxFreqIndex = i;
                            }
                            if (deltaF1Min > deltaF1[i])
                            {
                                deltaF1Min = deltaF1[i];
                                minFreqIndex = i;
                            }
                        }
                    }

                    // The count is the vector length, whatever the sample values are.
                    int deltaF1NumMeas = deltaF1.Length;

                    // The average comes from the engine and is not computed from the vector
                    // scanned above.
                    deltaF1Avg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF1AvgResult];

                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MinRes].Value = deltaF1Min;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MaxRes].Value = deltaF1Max;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1AvgRes].Value = deltaF1Avg;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1NumMeasRes].Value = deltaF1NumMeas;
                }

                float deltaF2Min = -999, deltaF2Max = -999, deltaF2Avg = -999;
                if ((measurementMask & BEBOP_MEASURE_TYPE_F2_FREQ_ERROR_MASK) != 0)
                {
                    int deltaF2MinIndex = 0, deltaF2MaxIndex = 0;

                    int bitsF2 = 0;
                    float[] deltaF2 = (float[])(((ManagedVector)
                             (m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2VResult])).Data);
                    // Only the minimum is found locally. The maximum and average are engine
                    // outputs read after the counting loop.
                    if (deltaF2 != null && deltaF2.Length > 0)
                    {
                        deltaF2Min = deltaF2[0];

                        for (int i = 1; i < deltaF2.Length; i++)
                        {
                            if (deltaF2Min > deltaF2[i])
                            {
                                deltaF2Min = deltaF2[i];
                                deltaF2MinIndex = i;
                            }
                        }
                    }

                    int deltaF2NumMeas = deltaF2.Length;

                    // fill in output variables
                    for (int i = 0; i < deltaF2NumMeas; i++)
                    {
                        // Example: with a limit of 100, samples [120, −90, 150, 99] count 120 and
                        // 150, giving 2.
                        float f = deltaF2[i];
                        if (System.Math.Abs(f) >= DF2MaxLimit)
                        {
                            bitsF2++;
                        }
                    }

                    // The maximum and average come from the engine, independently of the local
                    // scan.
                    deltaF2Max = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2MaxResult];
                    deltaF2Avg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2AvgResult];

                    // set result variables
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MinRes].Value = deltaF2Min;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MaxRes].Value = deltaF2Max;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2AvgRes].Value = deltaF2Avg;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumMeasRes].Value = deltaF2NumMeas;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumPassesRes].Value = bitsF2;
                    // Example: 2 counted out of 4 gives 100 × 2 / 4 = 50. An empty vector gives
                    // NaN instead of dividing by zero.
                    if (deltaF2NumMeas > 0)
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value = 100f * bitsF2 / deltaF2NumMeas;
                    }
                    else
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value = float.NaN;
                    }
                }

                // Both groups must have run and the deltaF1 average must be non-zero. Example: 90
                // / 100 gives 0.9. Otherwise NaN is stored.
                if (deltaF1Avg != -999 && deltaF2Avg != -999 && deltaF1Avg != 0)
                {
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value = deltaF2Avg / deltaF1Avg;
                }
                else
                {
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value = float.NaN;
                }

                // Example: a ratio of 0.01 with a 27-byte payload stores BerRes 1 and ErrorBitsRes
                // 2.16.
                if ((measurementMask & BEBOP_MEASURE_TYPE_BER_MASK) != 0)
                {
                    float ber = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKBERResult];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BerRes].Value = ber * 100;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ErrorBitsRes].Value = ber * payloadLength * 8;
                }
            }

            //BT EDR
            else if (detectedBTPacketType == BEBOP_PACKET_TYPE_GFSK_PLUS_EDR)
            {
                // basicbits is the same detectedBTPacketType output read again. Once the sync word
                // is found it is stored as RadioFormatRes.
                int basicbits = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedBTPacketTypeResult];
                int mainpacket = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedPacketTypeResult];
                // −999 passes through unchanged; any other value is offset by 0x10. Example: 3
                // becomes 19.
                int packettype = mainpacket == -999 ? mainpacket : mainpacket + 0x10;
                // Without a header, only the packet identity entries are written and the method
                // returns before any measurement.
                if (!headerFoundFlag)
                {
                    // A −999 detection clears the identity to NONE, −999 and a zero payload.
                    if (basicbits == -999)
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value = 0;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "NONE";
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = -999;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = -999;
                        int payloadLength = 0;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;
                    }
                    else
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value = 1;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "GFSK";
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = packettype;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = 2;//GFSK
                        int payloadLength = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDetectedPayloadLengthInBytesResult];
                        if (payloadLength == -999) payloadLength = 0;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;
                    }
                    // This return skips the EDR measurement block, so EDR results from an earlier
                    // run stay as they were.
                    return;
                }
                else
                {
                    // With a header but no sync word, the packet is reported as GFSK. The
                    // measurement block below also requires syncWordFound, so no EDR results
                    // change.
                    if (!syncWordFound)
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value = 1;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "GFSK";
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = packettype;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = 2;//GFSK
                        int payloadLength = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDetectedPayloadLengthInBytesResult];
                        if (payloadLength == -999) payloadLength = 0;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;

                    }
                    else
                    {
                        // With the sync word found, the bits per symbol, the modulation string and
                        // the radio format all come from engine detection.
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBitsPerSymbolRes].Value = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedCodeWordLengthResult];
                        string mode = (string)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedModulationFormatResult];
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = mode;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = packettype;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = basicbits;
                        // The EDR payload length comes from a separate output and not from the
                        // GFSK one. The EDR BER below uses this stored value.
                        int payloadLength = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothEdrPayloadLengthInBytesResult];
                        if (payloadLength == -999) payloadLength = 0;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;
                    }
                }

                // The measurement block needs the sync word, a packet kind equal to 3, and a raw
                // detected packet type (without the 0x10 offset) that PacketType_IsValid accepts.
                if (syncWordFound && basicbits == BEBOP_RADIO_FORMAT_BT_DPSK && PacketType_IsValid((DetectedPacketType)mainpacket))
                {
                    int measurementtype = BlueToothMeasurementType;

                    // The mask is read from the property here, and only the power and BER bits are
                    // tested. Frequency error, EVM and guard interval results are written whenever
                    // this block runs.
                    if ((measurementtype & BEBOP_MEASURE_TYPE_AVG_POWER_MASK) != 0)
                    {
                        float EDRGFSKpower = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothEdrGFSKPowerResult];
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGFSKPowerRes].Value = (float)(10 * Math.Log10(EDRGFSKpower) + 10);
                        float EDRDPSKpower = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothEdrPayloadPowerResult];
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRDPSKPowerRes].Value = (float)(10 * Math.Log10(EDRDPSKpower) + 10);
                    }

                    // Get the Frequency Offset
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRHheaderFreqOffsetRes].Value = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.FrequencyOffsetHeaderResult];

                    // Get the frequency error
                    float[] freqErrorArray = (float[])(((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothFrequencyErrorVectorResult]).Data);
                    // Example: [−3, 5, 2] stores 5 as the positive maximum and −3 as the negative
                    // maximum. An empty vector leaves both unchanged.
                    if (freqErrorArray != null && freqErrorArray.Length != 0)
                    {
                        int maxIndex = 0;
                        int minIndex = 0;
                        float max = freqErrorArray[0];
                        float min = freqErrorArray[0];
                        for (int i = 1; i < freqErrorArray.Length; i++)
                        {
                            if (max < freqErrorArray[i])
                            {
                                max = freqErrorArray[i];
                                maxIndex = i;
                            }
                            if (min > freqErrorArray[i])
                            {
                                min = freqErrorArray[i];
                                minIndex = i;
                            }

                        }
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPosBlockFreqErrorRes].Value = max;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxNegBlockFreqErrorRes].Value = min;
                    }

                    // EVM
                    float[] EVMArray = (float[])(((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothRmsEVMVectorResult]).Data);
                    // The largest RMS EVM entry is stored, with ties keeping the earlier index.
                    if (EVMArray != null && EVMArray.Length != 0)
                    {
                        int maxEVMIndex = 0;
                        float maxEVM = EVMArray[0];
                        for (int i = 1; i < EVMArray.Length; i++)
                        {
                            if (maxEVM < EVMArray[i])
                            {
                                maxEVM = EVMArray[i];
                                maxEVMIndex = i;
                            }
                        }
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxRmsDEVMRes].Value = maxEVM;
                    }

                    // peak EVM
                    float[] peakEVM = (float[])(((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPeakEVMVectorResult]).Data);
                    // The peak EVM vector is reduced to its largest entry in the same way.
                    if (peakEVM != null && peakEVM.Length != 0)
                    {
                        int maxPEVMIndex = 0;
                        float maxPEVM = peakEVM[0];
                        for (int i = 1; i < peakEVM.Length; i++)
                        {
                            if (maxPEVM < peakEVM[i])
                            {
                                maxPEVM = peakEVM[i];
                                maxPEVMIndex = i;
                            }
                        }
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRMaxPeakDEVMRes].Value = maxPEVM;
                    }

                    // percentile EVM
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRNinetyNinthPercentileDEVMRes].Value = (float)(double)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.NinetyNinthPercentileEVMResult];
                    
                    // ---------------------------------------------- BITSPASS INSERTION ---------------------------

                  float[] symbolDevmV = (float[])((Managed2DVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.SymbolDEVMV]).Data;
                    // The length comes from the Managed2DVector, and the pass rate is computed
                    // only when it is non-zero. A zero length leaves the previous percentage.
                    int total = ((Managed2DVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.SymbolDEVMV]).Length;
                    if (total != 0)
                    {
                        // The fraction is scaled to a percentage. The next call reads this value
                        // back to rebuild the failing count.
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DEVM99PassPercentRes].Value = 100 * ComputeDEVM99PassPercent(symbolDevmV);
                    }
                    //---------------------------------------------------------------------------------------------------------------------------------------------------- 

                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRBlocksIteratedRes].Value = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.ActualIterationResult];

                    int head_index = 0;
                    int sync_index = 0;
                    // Both indices are sample positions in the acquired record.
                    head_index = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.PacketHeadEndIndexResult];
                    sync_index = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.PayLoadSyncIndexResult];
                    float samplingFreq = 0.0f;
                    samplingFreq = (float)SamplingFrequency;
                    float symbolRate = (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.SymbolRate].Value;
                    // Example: sync 1200, head 1000, samplingFreq 1e7 and symbolRate 1e6 give (200
                    // − 10) / 1e7 = 1.9e-5.
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.EDRGuardIntervalRes].Value = (sync_index - head_index - samplingFreq / symbolRate) / samplingFreq;

                    if ((measurementtype & BEBOP_MEASURE_TYPE_BER_MASK) != 0)
                    {
                        // The error bits use the payload length stored just above. Example: 0.02 ×
                        // 10 bytes × 8 = 1.6.
                        float ber = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothEdrBERResult];
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BerRes].Value = ber * 100;
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ErrorBitsRes].Value = ber * (int)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value * 8;
                    }
                }
            }

            else if (detectedBTPacketType == BEBOP_RADIO_FORMAT_BT_EDR_LE)
            {

                // Low-energy packets get fixed modulation and radio format values. Only the packet
                // type and payload length come from the engine.
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "GFSK";//ulp mode is always modulated as GFSK
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.DetectedPacketTypeResult];
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = 4;//LE 
                int payloadLength = (int)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDetectedPayloadLengthInBytesResult];
                if (payloadLength == -999) payloadLength = 0;
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = payloadLength;
                int measurementMask = BlueToothMeasurementType;
                // This branch does not call ResetFreqDriftResults and does not compute
                // DeltaF1F0Res or MaxFreqOffsetRes, so those keep earlier values.
                if ((measurementMask & BEBOP_MEASURE_TYPE_CARRIER_FREQ_DRIFT_MASK) != 0)
                {
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKInitialCarrierOffsetF0Result];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ICFTCarrierFreqRes].Value = m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value;

                    float[] carrierOffsetFn = (float[])(((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKCarrierOffsetFnVResult]).Data);
                    int maxI = 0, minI = 0, absMaxI = 0;
                    float maxF = -999.0f;
                    float minF = -999.0f;
                    float absMaxF = -999.0f;
                    if (carrierOffsetFn != null && carrierOffsetFn.Length > 0)
                    {
                        maxF = carrierOffsetFn[0];
                        minF = carrierOffsetFn[0];
                        // The absolute maximum is tracked alongside max and min in the same loop.
                        absMaxF = Math.Abs(carrierOffsetFn[0]);
                        for (int i = 1; i < carrierOffsetFn.Length; i++)
                        {
                            if (maxF < carrierOffsetFn[i])
                            {
                                maxF = carrierOffsetFn[i];
                                maxI = i;
                            }
                            if (minF > carrierOffsetFn[i])
                            {
                                minF = carrierOffsetFn[i];
                                minI = i;
                            }
                            if (absMaxF < Math.Abs(carrierOffsetFn[i]))
                            {
                                absMaxF = Math.Abs(carrierOffsetFn[i]); // CC.2.6.4.1.1 ... E1c maximum frequency
                                absMaxI = i;
                            }
                        }
                        // The drift is chosen as in the GFSK branch: the extreme further from F0,
                        // with ties going to the minimum.
                        float nMaxF = maxF - (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value;
                        float nMinF = minF - (float)m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgCarrierFreqRes].Value;
                        if (Math.Abs(nMaxF) > Math.Abs(nMinF))
                        {
                            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value = nMaxF;
                        }
                        else
                        {
                            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value = nMinF;
                        }
                    }
                    // This is −999 when the vector is empty.
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPMaxGroupFreqRes].Value = absMaxF;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ULPNumGroupsRes].Value = carrierOffsetFn.Length;
                    int arrayLength = carrierOffsetFn.Length;
                    // With fewer than six samples, MaxDriftRateRes is left unchanged here instead
                    // of being set to −999.
                    if (arrayLength >= 6)
                    {
                        float[] diff = new float[arrayLength - 5];
                        for (int i = 0; i < arrayLength - 5; i++)
                        {
                            float fi = carrierOffsetFn[i];
                            float fj = carrierOffsetFn[i + 5];

                            diff[i] = fj - fi;
                        }
                        float maxDiff = 0.0f;
                        for (int i = 0; i < arrayLength - 5; i++)
                        {
                            if (Math.Abs(diff[i]) > Math.Abs(maxDiff))
                            {
                                maxDiff = diff[i];
                            }
                        }
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value = maxDiff;
                    }
                }
                if ((measurementMask & BEBOP_MEASURE_TYPE_AVG_POWER_MASK) != 0)
                {
                    float powerAvg = 0.0f, powerPeak = 0.0f;
                    powerAvg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKAvgPowerResult];

                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.AvgPowerRes].Value = (float)(10 * Math.Log10(powerAvg) + 10);

                    powerPeak = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKPeakPowerResult];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PeakPowerRes].Value = (float)(10 * Math.Log10(powerPeak) + 10);
                }

                // The deltaF1, deltaF2, ratio and BER steps that follow repeat the GFSK branch. A
                // change to one copy needs the same change in the other.
                float deltaF1Min = -999, deltaF1Max = -999, deltaF1Avg = -999;
                if ((measurementMask & BEBOP_MEASURE_TYPE_F1_FREQ_ERROR_MASK) != 0)
                {
                    int maxFreqIndex = 0, minFreqIndex = 0;
                    float[] deltaF1 = (float[])
                      (((ManagedVector)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF1VResult]).Data);
                    if (deltaF1 != null && deltaF1.Length > 0)
                    {
                        deltaF1Min = deltaF1[0];
                        deltaF1Max = deltaF1[0];

                        for (int i = 1; i < deltaF1.Length; i++)
                        {
                            if (deltaF1Max < deltaF1[i])
                            {
                                deltaF1Max = deltaF1[i];
                                maxFreqIndex = i;
                            }
                            if (deltaF1Min > deltaF1[i])
                            {
                                deltaF1Min = deltaF1[i];
                                minFreqIndex = i;
                            }
                        }
                    }
                    int deltaF1NumMeas = deltaF1.Length;
                    deltaF1Avg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF1AvgResult];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MinRes].Value = deltaF1Min;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1MaxRes].Value = deltaF1Max;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1AvgRes].Value = deltaF1Avg;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1NumMeasRes].Value = deltaF1NumMeas;
                }

                float deltaF2Min = -999, deltaF2Max = -999, deltaF2Avg = -999;
                if ((measurementMask & BEBOP_MEASURE_TYPE_F2_FREQ_ERROR_MASK) != 0)
                {
                    int deltaF2MinIndex = 0, deltaF2MaxIndex = 0;

                    int bitsF2 = 0;
                    float[] deltaF2 = (float[])(((ManagedVector)
                             (m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2VResult])).Data);

                    if (deltaF2 != null && deltaF2.Length > 0)
                    {
                        deltaF2Min = deltaF2[0];

                        for (int i = 1; i < deltaF2.Length; i++)
                        {
                            if (deltaF2Min > deltaF2[i])
                            {
                                deltaF2Min = deltaF2[i];
                                deltaF2MinIndex = i;
                            }
                        }
                    }

                    int deltaF2NumMeas = deltaF2.Length;

                    // fill in output variables
                    for (int i = 0; i < deltaF2NumMeas; i++)
                    {
                        float f = deltaF2[i];
                        if (Math.Abs(f) >= DF2MaxLimit)
                        {
                            bitsF2++;
                        }
                    }

                    deltaF2Max = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2MaxResult];
                    deltaF2Avg = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKDeltaF2AvgResult];

                    // set result variables
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MinRes].Value = deltaF2Min;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2MaxRes].Value = deltaF2Max;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2AvgRes].Value = deltaF2Avg;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumMeasRes].Value = deltaF2NumMeas;
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2NumPassesRes].Value = bitsF2;
                    if (deltaF2NumMeas > 0)
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value = 100f * bitsF2 / deltaF2NumMeas;
                    }
                    else
                    {
                        m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2PassesRes].Value = float.NaN;
                    }
                }

                if (deltaF1Avg != -999 && deltaF2Avg != -999 && deltaF1Avg != 0)
                {
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value = deltaF2Avg / deltaF1Avg;
                }
                else
                {
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF2F1RatioRes].Value = float.NaN;
                }

                if ((measurementMask & BEBOP_MEASURE_TYPE_BER_MASK) != 0)
                {
                    float ber = (float)m_outputData[LseqBluetoothEvmBebopHandler.NameStrings.GFSKBERResult];
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.BerRes].Value = ber * 100;
                    // payloadLength is the GFSK payload length read at the top of this branch.
                    m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ErrorBitsRes].Value = ber * payloadLength * 8;
                }
                // end result processing for GFSK
            }

            // Else No Packet
            else
            {
                // Only these four identity entries are written. Every measurement result keeps its
                // previous value.
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.ModulationRes].Value = "NONE";
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PacketTypeRes].Value = PacketTypeEnum.Null;
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.RadioFormatRes].Value = 5;//NO_PACKET = 5
                m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.PayloadLengthRes].Value = 0;
            }
            // End result processing for DPSK or nopacket
        }
        /// <summary>
        /// This method determines if packet type passsed into this method is valid or not.
        /// Those packet types without EDR part should be valid.
        /// </summary>
        /// <param name="type">DetectedPacketType type to be evaluated</param>
        /// <returns>If the type is valid</returns>
        private bool PacketType_IsValid(DetectedPacketType type)
        {
            // Returns true only for the six listed DetectedPacketType members; any other value
            // returns false.
            switch (type)
            {
                case DetectedPacketType.BT_2DH1:
                case DetectedPacketType.BT_3DH1:
                case DetectedPacketType.BT_2DH3:
                case DetectedPacketType.BT_3DH3:
                case DetectedPacketType.BT_2DH5:
                case DetectedPacketType.BT_3DH5:
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// reset frequency drift result.
        /// </summary>
        private void ResetFreqDriftResults()
        {
            // Only the four entries the GFSK drift block can write are reset. The caller
            // overwrites AvgCarrierFreqRes and ICFTCarrierFreqRes straight afterwards.
            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRes].Value = -999.0f;
            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxDriftRateRes].Value = -999.0f;
            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.DeltaF1F0Res].Value = -999.0f;
            m_Variables[LseqBluetoothEvmBebopHandler.NameStrings.MaxFreqOffsetRes].Value = -999.0f;
        }


        /// <summary>
        /// Returns the share of all symbols seen since the last init whose DEVM does not exceed the
        /// limit. Example: a first call with 100 symbols, 3 above the limit, returns 0.97. A second
        /// call with 50 symbols, 2 above, adds back 3 from 97 percent and returns 145 / 150 ≈
        /// 0.967.
        /// </summary>
        private float ComputeDEVM99PassPercent(float[] symbolDevmV)
        {
            float limitDEVM;
            // PacketTypeRes holds the value the EDR branch stored, the detected type plus 0x10,
            // cast to PacketTypeEnum.
            string modulation = GetModFormat((PacketTypeEnum)PacketTypeRes);
            if (modulation.Equals("PI_OVER4_DQPSK"))
            {
                limitDEVM = limitDQPSK;
            }
            else
            {
                limitDEVM = limit8DPSK;
            }

            int deltaEdvmVLength = symbolDevmV.Length;
            int Passed = 0;
            for (int i = 0; i < deltaEdvmVLength; i++)
            {
                // Passed counts symbols above the limit. The return value is the share that are
                // not above it.
                if (symbolDevmV[i] > limitDEVM) Passed++;
            }

            if (m_totalDEVMLength > 0)
            {
                // Rebuilds the earlier above-limit count from the stored percentage, truncated to
                // an int. Example: 97 percent of 100 gives 3.
                Passed += (int)((1 - DEVM99PassPercentRes / 100.0) * m_totalDEVMLength);
            }

            m_totalDEVMLength += deltaEdvmVLength;

            // m_totalDEVMLength is updated before the division, so the first call divides by its
            // own symbol count.
            return (m_totalDEVMLength - Passed) / (float)m_totalDEVMLength;
        }

        private string GetModFormat(PacketTypeEnum paketType)
        {
            // The five 2-prefixed EDR types map to PI_OVER4_DQPSK. The 3-prefixed cases fall
            // through to the default, so they and any unlisted value give D8PSK.
            switch (paketType)
            {
                case PacketTypeEnum.EDR2DH1:
                case PacketTypeEnum.EDR2EV5:
                case PacketTypeEnum.EDR2DH3:
                case PacketTypeEnum.EDR2EV3:
                case PacketTypeEnum.EDR2DH5:
                    return "PI_OVER4_DQPSK";
                case PacketTypeEnum.EDR3EV5:
                case PacketTypeEnum.EDR3DH1:
                case PacketTypeEnum.EDR3DH3:
                case PacketTypeEnum.EDR3EV3:
                case PacketTypeEnum.EDR3DH5:

                default:
                    return "D8PSK";
            }
        }

        #region NameStrings
        /// <summary>
        /// Collection of name string constants for Bluetooth
        /// </summary>
        public class NameStrings
        {
            #region Fields

            /// <summary>
            /// These strings are keys into m_Variables, parameter names in the engine's table and
            /// output names in m_outputData. Parameter and output names must match the engine's
            /// spelling exactly, since a missing key leads to a NullReferenceException or an
            /// invalid cast.
            /// </summary>
            public static readonly string BluetoothBebopEVMHandler = "BluetoothBebopEVMHandler";
            /// <summary>
            /// The value starts with a space. It is used only as an m_Variables key through this
            /// field.
            /// </summary>
            public static readonly string BluetoothBebopDiagLog = " BluetoothBebopDiagLog";
            /// <summary>
            /// Written with a lowercase n. The engine lookup in ApplyBebopParameters uses this
            /// exact string.
            /// </summary>
            public static readonly string IterationNumber = "Iterationnumber";
            public static readonly string Alpha = "alpha";
            public static readonly string BDifferential = "bDifferential";
            public static readonly string CodeWordLength = "codeWordLength";
            public static readonly string CompensateDroop = "compensateDroop";
            public static readonly string CompensateIQOffset = "compensateIQOffset";
            public static readonly string FlexModulationFormat = "flexModulationFormat";
            public static readonly string MeasFilterType = "measFilterType";
            public static readonly string RefFilterType = "refFilterType";
            public static readonly string ResultLengthInSymbol = "resultLengthInSymbol";
            public static readonly string SamplesPerSymbol = "samplesPerSymbol";
            public static readonly string SpectralInversionFlag = "spectralInversionFlag";
            public static readonly string SymbolRate = "symbolRate";
            public static readonly string SyncMode = "syncMode";
            public static readonly string BlueToothPulseSearchOn = "BlueToothPulseSearchOn";
            public static readonly string BlueToothPacketType = "BlueToothPacketType";
            public static readonly string BlueToothMeasurementType = "BlueToothMeasurementType";
            public static readonly string BlueToothMeasurementFilteringOn = "BlueToothMeasurementFilteringOn";
            public static readonly string BlueToothPowerMeasurementFilteringOn = "BlueToothPowerMeasurementFilteringOn";
            public static readonly string BlueToothSearchDesiredPattern = "BlueToothSearchDesiredPattern";
            public static readonly string BlueToothPNSequenceLength = "BlueToothPNSequenceLength";
            public static readonly string Reset99PercentEVMFlag = "reset99PercentEVMFlag";
            public static readonly string GfskPowerMeasurementOffset = "GFSKPowerMeasurementOffset";
            public static readonly string GfskPowerMeasurementInterval = "GFSKPowerMeasurementInterval";
            public static readonly string DpskPowerMeasurementOffset = "DPSKPowerMeasurementOffset";
            public static readonly string DpskPowerMeasurementInterval = "DPSKPowerMeasurementInterval";
            public static readonly string BlueToothULPResampleRatio = "BlueToothULPResampleRatio";
            public static readonly string DF2MaxLimit = "DF2MaxLimit";
            public static readonly string BlueToothLongerDesiredPatternSearchFlag = "BlueToothLongerDesiredPatternSearchFlag";
            public static readonly string Init99DEVM = "Init99DEVM";
            public static readonly string LimitDQPSK = "LimitDQPSK";
            public static readonly string Limit8DPSK = "Limit8DPSK";

            // for bebop input results

            public static readonly string HeaderFoundFlagResult = "headerFoundFlag";
            /// <summary>
            /// ProcessResults unboxes each output with a fixed type: bools for flags, ints for
            /// types and indices, floats for scalars and ManagedVector for vectors. The engine must
            /// supply those types.
            /// </summary>
            public static readonly string SyncWordFoundResult = "syncWordFound";
            public static readonly string DetectedModulationFormatResult = "detectedModulationFormat";
            public static readonly string DetectedPacketTypeResult = "detectedPacketType";
            public static readonly string DetectedBTPacketTypeResult = "detectedBTPacketType";
            public static readonly string DetectedCodeWordLengthResult = "detectedCodeWordLength";
            public static readonly string GFSKDetectedPayloadLengthInBytesResult = "GFSKDetectedPayloadLengthInBytes";
            public static readonly string GFSKPeakPowerResult = "GFSKPeakPower";
            public static readonly string GFSKAvgPowerResult = "GFSKAveragePower";
            public static readonly string GFSKDeltaF1AvgResult = "GFSKDeltaF1Average";
            public static readonly string GFSKDeltaF2MaxResult = "GFSKDeltaF2Max";
            public static readonly string GFSKDeltaF2AvgResult = "GFSKDeltaF2Average";
            public static readonly string GFSKDeltaF1VResult = "GFSKDeltaF1V";
            public static readonly string GFSKDeltaF2VResult = "GFSKDeltaF2V";
            public static readonly string GFSKInitialCarrierOffsetF0Result = "GFSKInitialCarrierOffsetF0";
            public static readonly string GFSKCarrierOffsetFnVResult = "GFSKCarrierOffsetFnV";
            public static readonly string GFSKDemodulateBitVResult = "GFSKDemodulateBitV";
            public static readonly string GFSKBERResult = "GFSKBER";
            public static readonly string BlueToothEdrGFSKPowerResult = "BlueToothEdrGFSKPower";
            public static readonly string BlueToothEdrPayloadPowerResult = "BlueToothEdrPayloadPower";
            public static readonly string FrequencyOffsetHeaderResult = "FrequencyOffset_Header";
            public static readonly string BlueToothFrequencyErrorVectorResult = "BlueToothFrequencyError_Vector";
            public static readonly string BlueToothRmsEVMVectorResult = "BlueToothrmsEVM_Vector";
            public static readonly string BlueToothPeakEVMVectorResult = "BlueToothpeakEVM_Vector";
            public static readonly string NinetyNinthPercentileEVMResult = "ninetyNinthPercentileEVM";
            public static readonly string ActualIterationResult = "actualIteration";
            public static readonly string PacketHeadEndIndexResult = "packetHeadEndIndex";
            public static readonly string PayLoadSyncIndexResult = "payLoadSyncIndex";
            public static readonly string BlueToothEdrBERResult = "BlueToothEdrBER";
            /// <summary>
            /// This output is read as a Managed2DVector, unlike the other vector outputs, which are
            /// ManagedVector.
            /// </summary>
            public static readonly string SymbolDEVMV = "BlueToothsymbolEVMV_Vector";
            public static readonly string BlueToothEdrPayloadLengthInBytesResult = "BlueToothEdrPayloadLengthInBytes";

            //for bebop output results
            public static readonly string AvgCarrierFreqRes = "CarrierFreqDriftAvgCarrierFreq";
            /// <summary>
            /// Output result names from here on are m_Variables keys only and are never sent to the
            /// engine.
            /// </summary>
            public static readonly string MaxDriftRes = "CarrierFreqDriftMaxDrift";
            /// <summary>
            /// ProcessResults never writes this key, so the entry keeps its NaN default.
            /// </summary>
            public static readonly string MinDriftRes = "CarrierFreqDriftMinDrift";
            public static readonly string MaxDriftRateRes = "CarrierFreqDriftMaxDriftRate";
            public static readonly string ICFTCarrierFreqRes = "ICFTCarrierFreq";
            public static readonly string DeltaF1F0Res = "DeltaF1F0Res";
            public static readonly string MaxFreqOffsetRes = "MaxFreqOffsetRes";
            public static readonly string AvgPowerRes = "AvgPower";
            public static readonly string PeakPowerRes = "PeakPower";
            public static readonly string DeltaF1MinRes = "DeltaF1Min";
            public static readonly string DeltaF1MaxRes = "DeltaF1Max";
            public static readonly string DeltaF1AvgRes = "DeltaF1Avg";
            public static readonly string DeltaF1NumMeasRes = "DeltaF1NumMeas";
            public static readonly string DeltaF2MinRes = "DeltaF2Min";
            public static readonly string DeltaF2MaxRes = "DeltaF2Max";
            public static readonly string DeltaF2AvgRes = "DeltaF2Avg";
            public static readonly string DeltaF2NumMeasRes = "DeltaF2NumMeas";
            public static readonly string DeltaF2NumPassesRes = "DeltaF2NumPasses";
            public static readonly string DeltaF2PassesRes = "DeltaF2Passes";
            public static readonly string DeltaF2F1RatioRes = "DeltaF2F1Ratio";
            public static readonly string BerRes = "Ber";
            public static readonly string ModulationRes = "Modulation";
            public static readonly string PacketTypeRes = "PacketType";
            public static readonly string RadioFormatRes = "RadioFormat";
            public static readonly string PayloadLengthRes = "PayloadLength";
            public static readonly string ErrorBitsRes = "ErrorBits";
            public static readonly string EDRGFSKPowerRes = "EDRGFSKPower";
            public static readonly string EDRDPSKPowerRes = "EDRDPSKPower";
            /// <summary>
            /// Spelled with a doubled H, both in the field name and in the string.
            /// </summary>
            public static readonly string EDRHheaderFreqOffsetRes = "EDRHheaderFreqOffset";
            public static readonly string EDRMaxPosBlockFreqErrorRes = "EDRMaxPosBlockFreqError";
            public static readonly string EDRMaxNegBlockFreqErrorRes = "EDRMaxNegBlockFreqError";
            public static readonly string EDRMaxRmsDEVMRes = "EDRMaxRmsDEVM";
            public static readonly string EDRMaxPeakDEVMRes = "EDRMaxPeakDEVM";
            public static readonly string EDRNinetyNinthPercentileDEVMRes = "EDRNinetyNinthPercentileDEVM";
            /// <summary>
            /// ComputeDEVM99PassPercent also reads this key back through its property, so renaming
            /// it affects the running DEVM totals.
            /// </summary>
            public static readonly string DEVM99PassPercentRes = "DEVM99PassPercent";
            public static readonly string EDRBlocksIteratedRes = "EDRBlocksIterated";
            public static readonly string EDRGuardIntervalRes = "EDRGuardInterval";
            /// <summary>
            /// Unlike the other result keys, this string keeps the Res suffix.
            /// </summary>
            public static readonly string EDRBitsPerSymbolRes = "EDRBitsPerSymbolRes";
            public static readonly string ULPMaxGroupFreqRes = "ULPMaxGroupFreq";
            /// <summary>
            /// Both ULP keys are written only by the low-energy branch.
            /// </summary>
            public static readonly string ULPNumGroupsRes = "ULPNumGroups";


            #endregion
        }
        #endregion
    }
}
