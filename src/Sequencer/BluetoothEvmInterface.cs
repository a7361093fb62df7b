/*
 * Holds the settings of one Bluetooth EVM measurement step as named, typed entries in the store
 * inherited from MeasInterfaceBase, and exposes each entry as a strongly typed property.
 * DoConstructVariables registers every key the properties use, with a type and a default value.
 * Each getter reads its entry through the string indexer and casts Value back to the property
 * type, and each setter writes into the same entry. So the key and the type in a property must
 * match its registration exactly. CategoryAttribute sorts the properties into a measurement group
 * and a limits group, which a PropertyGrid shows as two sections.
 */
using System.ComponentModel;
using Agilent.SA.Types;


namespace Agilent.SA.MAC.Sequencer
{

    /// <summary>
    /// Declares no fields of its own. All state lives in the base-class entry store, keyed by name.
    /// </summary>
    public class BluetoothEvmInterface : MeasInterfaceBase
	{
		/// <summary>
		/// Always passes ListSequencerMeasBitMap.Bluetooth to the base constructor, so callers
		/// cannot choose the bit. BtAcpInterface, by contrast, takes the bit map as a constructor
		/// argument.
		/// </summary>
		public BluetoothEvmInterface() : base( ListSequencerMeasBitMap.Bluetooth ) { }

        /// <summary>
        /// Uses the literal key "AverageMethod" instead of a NameStrings constant. Renaming it
        /// means changing the getter, the setter and the Add call in DoConstructVariables together.
        /// </summary>
        [Category("BT EVM Parameters")]
        public AveragingMethod AverageMethod
        {
            get { return (AveragingMethod)this["AverageMethod"].Value; }
            set { this["AverageMethod"].Value = value; }
        }
        /// <summary>
        /// From here the measurement-parameter keys come from constants on
        /// LseqBluetoothEvmBebopHandler.NameStrings. The getter, setter and registration share one
        /// constant, so they stay in step if its text changes.
        /// </summary>
        [Category("BT EVM Parameters")]
        public string FlexModulationFormat
        {
             // Defaults to "NONFORMAT". A cast to string accepts null, so a null stored here is
             // read back as null without an exception.
             get { return (string)this[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int CodeWordLength
        {
             // The getter uses a direct (int) cast, so the entry must hold an int. A value of
             // another numeric type written through the indexer would fail at this cast.
             get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public bool CompensateIQOffset
        {
             // Defaults to true, while the two filtering flags and the pattern-search flag below
             // default to false.
             get { return (bool)this[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int IterationNumber
        {
             // No range check is made on set, so zero or negative values are stored as given. The
             // default is 1.
             get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int BlueToothPacketType
        {
             // Packet type and measurement type are plain ints, not enums, so any integer is
             // accepted. Their defaults are 1 and 31.
             get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int BlueToothMeasurementType
        {
             get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int BlueToothPNSequenceLength
        {
             get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value; }
             set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength].Value = value; }
        }
        /// <summary>
        /// The four GFSK and DPSK offset and interval entries are plain doubles with no bounds
        /// check. The defaults are GFSK offset 0.2 with interval 0.6, and DPSK offset 0.1 with
        /// interval 0.8.
        /// </summary>
        [Category("BT EVM Parameters")]
        public double GfskPowerMeasurementInterval
        {
            get { return (double)this[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public double GfskPowerMeasurementOffset
        {
            get { return (double)this[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public double DpskPowerMeasurementOffset
        {
            get { return (double)this[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public double DpskPowerMeasurementInterval
        {
            get { return (double)this[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public int BlueToothULPResampleRatio
        {
            // Stored as an int with default 10. Zero or negative values are not rejected here.
            get { return (int)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public bool BlueToothMeasurementFilteringOn
        {
            get { return (bool)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public bool BlueToothPowerMeasurementFilteringOn
        {
            get { return (bool)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn].Value = value; }
        }
        [Category("BT EVM Parameters")]
        public bool BlueToothSearchDesiredPattern
        {
            get { return (bool)this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value; }
            set { this[LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern].Value = value; }
        }
        /// <summary>
        /// Starts the "BT EVM Limits Parameters" category. LimitTestState defaults to false. This
        /// class only stores the limit values below and never compares anything against them.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public bool LimitTestState
        {
            get { return (bool)this["LimitTestState"].Value; }
            set { this["LimitTestState"].Value = value; }
        }
        /// <summary>
        /// Each Upper/Lower pair is registered with Lower below Upper, for example AvgPower 0.0 to
        /// 20.0. Neither setter checks the other, so a caller can store a Lower above its Upper.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double AvgPowerUpper
        {
            get { return (double)this["AvgPowerUpper"].Value; }
            set { this["AvgPowerUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double AvgPowerLower
        {
            get { return (double)this["AvgPowerLower"].Value; }
            set { this["AvgPowerLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double PeakPowerUpper
        {
            // Peak power has only an upper limit, default 23.0. Average power has a full pair.
            get { return (double)this["PeakPowerUpper"].Value; }
            set { this["PeakPowerUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double ICFTUpper
        {
            get { return (double)this["ICFTUpper"].Value; }
            set { this["ICFTUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double ICFTLower
        {
            get { return (double)this["ICFTLower"].Value; }
            set { this["ICFTLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DF1AvgUpper
        {
            get { return (double)this["DF1AvgUpper"].Value; }
            set { this["DF1AvgUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DF1AvgLower
        {
            get { return (double)this["DF1AvgLower"].Value; }
            set { this["DF1AvgLower"].Value = value; }
        }
        /// <summary>
        /// DF2MaxLower and DF2DF1RatioLower have no Upper counterparts; only lower bounds are
        /// registered for them. Their defaults are 115000.0 and 0.8.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double DF2MaxLower
        {
            get { return (double)this["DF2MaxLower"].Value; }
            set { this["DF2MaxLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DF2DF1RatioLower
        {
            get { return (double)this["DF2DF1RatioLower"].Value; }
            set { this["DF2DF1RatioLower"].Value = value; }
        }
        /// <summary>
        /// The DH1, DH3, DH5 and LE groups each have four entries: drift and drift rate, each with
        /// Upper and Lower. The defaults are symmetric around zero: drift ±25000 for DH1, ±40000
        /// for DH3 and DH5, ±50000 for LE, and ±20000 for every drift rate.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double DH1DriftUpper
        {
            get { return (double)this["DH1DriftUpper"].Value; }
            set { this["DH1DriftUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH1DriftLower
        {
            get { return (double)this["DH1DriftLower"].Value; }
            set { this["DH1DriftLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH1DriftRateUpper
        {
            get { return (double)this["DH1DriftRateUpper"].Value; }
            set { this["DH1DriftRateUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH1DriftRateLower
        {
            get { return (double)this["DH1DriftRateLower"].Value; }
            set { this["DH1DriftRateLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH3DriftUpper
        {
            get { return (double)this["DH3DriftUpper"].Value; }
            set { this["DH3DriftUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH3DriftLower
        {
            get { return (double)this["DH3DriftLower"].Value; }
            set { this["DH3DriftLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH3DriftRateUpper
        {
            get { return (double)this["DH3DriftRateUpper"].Value; }
            set { this["DH3DriftRateUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH3DriftRateLower
        {
            get { return (double)this["DH3DriftRateLower"].Value; }
            set { this["DH3DriftRateLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH5DriftUpper
        {
            get { return (double)this["DH5DriftUpper"].Value; }
            set { this["DH5DriftUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH5DriftLower
        {
            get { return (double)this["DH5DriftLower"].Value; }
            set { this["DH5DriftLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH5DriftRateUpper
        {
            get { return (double)this["DH5DriftRateUpper"].Value; }
            set { this["DH5DriftRateUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double DH5DriftRateLower
        {
            get { return (double)this["DH5DriftRateLower"].Value; }
            set { this["DH5DriftRateLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double LEDriftUpper
        {
            get { return (double)this["LEDriftUpper"].Value; }
            set { this["LEDriftUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double LEDriftLower
        {
            get { return (double)this["LEDriftLower"].Value; }
            set { this["LEDriftLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double LEDriftRateUpper
        {
            get { return (double)this["LEDriftRateUpper"].Value; }
            set { this["LEDriftRateUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double LEDriftRateLower
        {
            get { return (double)this["LEDriftRateLower"].Value; }
            set { this["LEDriftRateLower"].Value = value; }
        }
        /// <summary>
        /// Unlike the frequency limits, the relative power defaults are not symmetric: Upper 1.0
        /// and Lower -4.0.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double RelPowerUpper
        {
            get { return (double)this["RelPowerUpper"].Value; }
            set { this["RelPowerUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double RelPowerLower
        {
            get { return (double)this["RelPowerLower"].Value; }
            set { this["RelPowerLower"].Value = value; }
        }
        /// <summary>
        /// Three frequency-offset pairs follow, WI, WO and Total. Their defaults are ±75000, ±10000
        /// and ±75000.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double FreqOffsetWIUpper
        {
            get { return (double)this["FreqOffsetWIUpper"].Value; }
            set { this["FreqOffsetWIUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double FreqOffsetWILower
        {
            get { return (double)this["FreqOffsetWILower"].Value; }
            set { this["FreqOffsetWILower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double FreqOffsetWOUpper
        {
            get { return (double)this["FreqOffsetWOUpper"].Value; }
            set { this["FreqOffsetWOUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double FreqOffsetWOLower
        {
            get { return (double)this["FreqOffsetWOLower"].Value; }
            set { this["FreqOffsetWOLower"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double TotalFreqOffsetUpper
        {
            get { return (double)this["TotalFreqOffsetUpper"].Value; }
            set { this["TotalFreqOffsetUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double TotalFreqOffsetLower
        {
            get { return (double)this["TotalFreqOffsetLower"].Value; }
            set { this["TotalFreqOffsetLower"].Value = value; }
        }
        /// <summary>
        /// The DEVM limits have only Upper entries: RMS, peak and 99 percent, each for DQPSK and
        /// D8PSK. The defaults are 20/13, 35/25 and 30/20, with the DQPSK value first.
        /// </summary>
        [Category("BT EVM Limits Parameters")]
        public double RmsDevmDQPSKUpper
        {
            get { return (double)this["RmsDevmDQPSKUpper"].Value; }
            set { this["RmsDevmDQPSKUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double RmsDevmD8PSKUpper
        {
            get { return (double)this["RmsDevmD8PSKUpper"].Value; }
            set { this["RmsDevmD8PSKUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double PeakDevmDQPSKUpper
        {
            get { return (double)this["PeakDevmDQPSKUpper"].Value; }
            set { this["PeakDevmDQPSKUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double PeakDevmD8PSKUpper
        {
            get { return (double)this["PeakDevmD8PSKUpper"].Value; }
            set { this["PeakDevmD8PSKUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double Pcnt99DevmDQPSKUpper
        {
            get { return (double)this["Pcnt99DevmDQPSKUpper"].Value; }
            set { this["Pcnt99DevmDQPSKUpper"].Value = value; }
        }
        [Category("BT EVM Limits Parameters")]
        public double Pcnt99DevmD8PSKUpper
        {
            get { return (double)this["Pcnt99DevmD8PSKUpper"].Value; }
            set { this["Pcnt99DevmD8PSKUpper"].Value = value; }
        }
        /// <summary>
        /// Registers every entry with Add&lt;T&gt;(key, default). The type argument fixes the type
        /// that the matching property casts to, so changing a property's type means changing its
        /// Add&lt;T&gt; here too. A new property needs an Add here with the same key, because its
        /// getter indexes by that key.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // The entries up to Reset99PercentEVMFlag and the BlueTooth flags use NameStrings
            // constants as keys. From AverageMethod onward the keys are string literals, which
            // must match the literals in the properties character for character.
            this.Add<string>(LseqBluetoothEvmBebopHandler.NameStrings.FlexModulationFormat, "NONFORMAT");
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.CodeWordLength, 2);
            this.Add<bool>(LseqBluetoothEvmBebopHandler.NameStrings.CompensateIQOffset, true);
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.IterationNumber, 1);
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPacketType, 1);
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementType, 31);
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPNSequenceLength, 9);
            // Registered with default true, but this class has no typed property for it. It can
            // only be reached through the string indexer with the NameStrings constant.
            this.Add<bool>(LseqBluetoothEvmBebopHandler.NameStrings.Reset99PercentEVMFlag, true);
            this.Add<double>(LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementOffset, 0.2);
            this.Add<double>(LseqBluetoothEvmBebopHandler.NameStrings.GfskPowerMeasurementInterval, 0.6);
            this.Add<double>(LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementOffset, 0.1);
            this.Add<double>(LseqBluetoothEvmBebopHandler.NameStrings.DpskPowerMeasurementInterval, 0.8);
            this.Add<int>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothULPResampleRatio, 10);
            this.Add<bool>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothMeasurementFilteringOn, false);
            this.Add<bool>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothSearchDesiredPattern, false);
            this.Add<bool>(LseqBluetoothEvmBebopHandler.NameStrings.BlueToothPowerMeasurementFilteringOn, false);
            // Uses the same literal key as the AverageMethod property, with default
            // AveragingMethod.Linear.
            this.Add<AveragingMethod>("AverageMethod", AveragingMethod.Linear);
            this.Add<bool>("LimitTestState", false);
            // The limit entries start here. All of them are doubles except LimitTestState, which
            // is registered just above.
            this.Add<double>("AvgPowerUpper", 20.0);
            this.Add<double>("AvgPowerLower", 0.0);
            this.Add<double>("PeakPowerUpper", 23.0);
            this.Add<double>("ICFTUpper", 75000.0);
            this.Add<double>("ICFTLower", -75000.0);
            this.Add<double>("DF1AvgUpper", 175000.0);
            this.Add<double>("DF1AvgLower", 140000.0);
            this.Add<double>("DF2MaxLower", 115000.0);
            this.Add<double>("DF2DF1RatioLower", 0.8);
            this.Add<double>("DH1DriftUpper", 25000.0);
            this.Add<double>("DH1DriftLower", -25000.0);
            this.Add<double>("DH1DriftRateUpper", 20000.0);
            this.Add<double>("DH1DriftRateLower", -20000.0);
            this.Add<double>("DH3DriftUpper", 40000.0);
            this.Add<double>("DH3DriftLower", -40000.0);
            this.Add<double>("DH3DriftRateUpper", 20000.0);
            this.Add<double>("DH3DriftRateLower", -20000.0);
            this.Add<double>("DH5DriftUpper", 40000.0);
            this.Add<double>("DH5DriftLower", -40000.0);
            this.Add<double>("DH5DriftRateUpper", 20000.0);
            this.Add<double>("DH5DriftRateLower", -20000.0);
            this.Add<double>("LEDriftUpper", 50000.0);
            this.Add<double>("LEDriftLower", -50000.0);
            this.Add<double>("LEDriftRateUpper", 20000.0);
            this.Add<double>("LEDriftRateLower", -20000.0);
            this.Add<double>("RelPowerUpper", 1.0);
            this.Add<double>("RelPowerLower", -4.0);
            this.Add<double>("FreqOffsetWIUpper", 75000.0);
            this.Add<double>("FreqOffsetWILower", -75000.0);
            this.Add<double>("FreqOffsetWOUpper", 10000.0);
            this.Add<double>("FreqOffsetWOLower", -10000.0);
            this.Add<double>("TotalFreqOffsetUpper", 75000.0);
            this.Add<double>("TotalFreqOffsetLower", -75000.0);
            this.Add<double>("RmsDevmDQPSKUpper", 20.0);
            this.Add<double>("RmsDevmD8PSKUpper", 13.0);
            this.Add<double>("PeakDevmDQPSKUpper", 35.0);
            this.Add<double>("PeakDevmD8PSKUpper", 25.0);
            this.Add<double>("Pcnt99DevmDQPSKUpper", 30.0);
            this.Add<double>("Pcnt99DevmD8PSKUpper", 20 );
		}
    }
}
