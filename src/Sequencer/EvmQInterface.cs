/*
 * Holds the settings and pass/fail limits of a QPSK EVM measurement as named, typed variables in
 * the store inherited from MeasInterfaceBase. DoConstructVariables registers each name with a type
 * and a default value. Each property then reads or writes its entry through the indexer, casting
 * the value back to the property's type. A property relies on its key having been registered, so a
 * new setting needs both an Add call and an accessor that use the identical key string. The
 * constructor tags the instance with the EvmQ bit of ListSequencerMeasBitMap.
 */
using System.ComponentModel;
using Agilent.SA.Types;
using Agilent.SA.MAC.Sequencer;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common.MemoryManager;
using System.Collections.Concurrent;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>   
    /// Data Interface for Evm Q Measurement.
    /// </summary>
    public class EvmQInterface : MeasInterfaceBase
    {
        #region construct

        /// <summary>
        /// Passing ListSequencerMeasBitMap.EvmQ to the base ties this variable set to the EvmQ
        /// measurement; the class keeps no state of its own outside the registered variables.
        /// </summary>
        public EvmQInterface()
            : base(ListSequencerMeasBitMap.EvmQ)
        {
        }

        #endregion construct

        #region Properties

        /// <summary>
        /// The Category attribute only groups these properties under one heading in a
        /// component-model property browser; it has no effect on the stored values.
        /// </summary>
        [Category("QpskEvm Parameters")]
        public float QpskEvmAlpha
        {
            // The cast must match the type registered for "Alpha" in DoConstructVariables, which
            // is float, so keep the Add call and this cast in step when changing either one.
            get { return (float)this["Alpha"].Value; }
            set { this["Alpha"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public int QpskEvmCodeWordLength
        {
            get { return (int)this["CodeWordLength"].Value; }
            set { this["CodeWordLength"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public string QpskEvmFlexModulationFormat
        {
            get { return (string)this["FlexModulationFormat"].Value; }
            set { this["FlexModulationFormat"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public string QpskEvmMeasFilterType
        {
            get { return (string)this["MeasFilterType"].Value; }
            set { this["MeasFilterType"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public RBWType QpskFilterShape
        {
            get { return (RBWType)this["FilterShape"].Value; }
            set { this["FilterShape"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public string QpskEvmRefFilterType
        {
            get { return (string)this["RefFilterType"].Value; }
            set { this["RefFilterType"].Value = value; }
        }

        [Category("QpskEvm Parameters")]
        public int QpskEvmResultLengthInSymbol
        {
            get { return (int)this["ResultLengthInSymbol"].Value; }
            set { this["ResultLengthInSymbol"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public int QpskEvmSamplesPerSymbol
        {
            get { return (int)this["SamplesPerSymbol"].Value; }
            set { this["SamplesPerSymbol"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public QpskEvmEnum.SpectralInversionType QpskEvmSpectralInversionFlag
        {
            get { return (QpskEvmEnum.SpectralInversionType)this["SpectralInversionFlag"].Value; }
            set { this["SpectralInversionFlag"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public string QpskEvmStandardSetup
        {
            get { return (string)this["StandardSetup"].Value; }
            set { this["StandardSetup"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public float QpskEvmSymbolRate
        {
            get { return (float)this["SymbolRate"].Value; }
            set { this["SymbolRate"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public int QpskEvmSyncMode
        {
            get { return (int)this["SyncMode"].Value; }
            set { this["SyncMode"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public bool QpskEvmResultIQOffset
        {
            // The key "QPSKEvmResultIQOffset" is capitalised differently from the property name,
            // so accessors must use the key exactly as it was registered.
            get { return (bool)this["QPSKEvmResultIQOffset"].Value; }
            set { this["QPSKEvmResultIQOffset"].Value = value; }
        }
        [Category("QpskEvm Parameters")]
        public bool QpskEvmPreFrequencyEstimationFlag
        {
            // From here on the keys come from the ListSequencerMac.NameStrings.EVMQ constants, the
            // same ones passed to Add, so the registered name and the accessor name cannot drift
            // apart.
            get { return (bool)this[ListSequencerMac.NameStrings.EVMQ.PreFrequencyEstimationFlag].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.PreFrequencyEstimationFlag].Value = value; }
        }

        /// <summary>
        /// The limit properties carry no Category attribute, so a property browser lists them under
        /// its default group; each one wraps a double that is registered with 0.0.
        /// </summary>
        public double QpskRmsEvmLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.RmsEvmLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.RmsEvmLimit].Value = value; }
        }
public double QpskPeakEvmLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.PeakEvmLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.PeakEvmLimit].Value = value; }
        }
public double QpskMagErrorLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.MagErrLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.MagErrLimit].Value = value; }
        }
public double QpskPhaseErrorLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.PhaseErrLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.PhaseErrLimit].Value = value; }
        }

public double QpskFreqErrorLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.FreqErrLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.FreqErrLimit].Value = value; }
        }
public double QpskIqOriginOffsetLimit
        {
            get { return (double)this[ListSequencerMac.NameStrings.EVMQ.IqOriginOffsetLimit].Value; }
            set { this[ListSequencerMac.NameStrings.EVMQ.IqOriginOffsetLimit].Value = value; }
        }                                       

      
        #endregion
 

        /// <summary>
        /// Fills the variable store. Each Add pairs a key with a type argument and a default value,
        /// and the getters above cast back to that same type.
        /// </summary>
        protected override void DoConstructVariables()
        {
            this.Add<float>("Alpha", 0.22f);
            this.Add<int>("CodeWordLength", 2);
            this.Add<string>("FlexModulationFormat", "QPSK");
            this.Add<string>("MeasFilterType", "ROOT_RAISED_COSINE");
            this.Add<RBWType>("FilterShape", RBWType.FlatTop);
            this.Add<string>("RefFilterType", "RAISED_COSINE");
            this.Add<int>("ResultLengthInSymbol", 512);
            this.Add<int>("SamplesPerSymbol", 4);
            this.Add<QpskEvmEnum.SpectralInversionType>("SpectralInversionFlag", QpskEvmEnum.SpectralInversionType.Normal);
            this.Add<string>("StandardSetup", "NONSTANDARD");
            // 3.84E6f is the float literal for 3,840,000, and it matches the float type that
            // QpskEvmSymbolRate casts to.
            this.Add<float>("SymbolRate", 3.84E6f);
            this.Add<int>("SyncMode", 0);
            this.Add<bool>("QPSKEvmResultIQOffset", false);

            this.Add<bool>(ListSequencerMac.NameStrings.EVMQ.PreFrequencyEstimationFlag, true);
            this.Add<float>("iqVectorRatio", 0f);
            
            // All six limits start at 0.0; this class only stores whatever callers set and never
            // interprets the values.
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.RmsEvmLimit, 0.0);
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.PeakEvmLimit, 0.0);
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.MagErrLimit, 0.0);
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.PhaseErrLimit, 0.0);
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.FreqErrLimit, 0.0);
            this.Add<double>(ListSequencerMac.NameStrings.EVMQ.IqOriginOffsetLimit, 0.0); 
        }
    }
}
