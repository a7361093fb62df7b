/*
 * Holds the full parameter set for one carrier of a custom OFDM demodulator as a plain settings
 * object that is exposed through the IMccDemodSetting interface. Each demodulator property carries
 * a seealso link to the matching constant in CustomOfdmBebopParamNames, whose string value is the
 * parameter key (FftSize pairs with "fftSize", GuardLowerSubcarriers with "numLeftGrdSc"). The
 * class has no logic and no checks, so any range, length or consistency rule has to be enforced by
 * the code that fills it or by the code that consumes it. Every property sits in one Category,
 * which lets a PropertyGrid show the whole set as a single group.
 */
using System;
using System.ComponentModel;
using System.Design;
using System.Windows.Forms;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// All members are auto-properties with no initializers. Until something assigns them, numbers
    /// read 0, flags read false, and the arrays and Users read null, so readers must handle null
    /// arrays. Array properties store the array reference they are given, which means later changes
    /// to the caller's array also change this setting. Property names do not always match their
    /// constant names (GuardIntervalRepeatIndex links to GuardIntRepeatIndex,
    /// NormalizeEvmByReference to NormalizeEvmByRef, IsMirrorFreqSpectrum to MirrorFreqSpectrum).
    /// Follow the seealso link, not the spelling, when you pair a property with its key.
    /// </summary>
    public class CustomOfdmDemodSetting : IMccDemodSetting
    {
        /// <summary>
        /// This is the only property with no Category attribute, so a PropertyGrid lists it under
        /// its default "Misc" group rather than with the demodulator parameters. It has no seealso
        /// link to a parameter-name constant either. Like the others, it starts at 0 and accepts
        /// any Int32, including negative values.
        /// </summary>
        public Int32 CcNum { get; set; }

        #region FlexOfdm Demodulator Parameters

        /// <seealso cref="CustomOfdmBebopParamNames.FftSize"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 FftSize { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.GuardIntervalPerSymbol"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] GuardIntervalPerSymbol { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.GuardIntRepeatIndex"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 GuardIntervalRepeatIndex { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.GuardLowerSubcarriers"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 GuardLowerSubcarriers { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.GuardUpperSubcarriers"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 GuardUpperSubcarriers { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.HalfSubcarrierShift"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool HalfSubcarrierShift { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.OfdmSystemSampleFrequency"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double OfdmSystemSampleFrequency { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.PilotIqValues"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] PilotIqValues { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.PreambleIqValues"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] PreambleIqValues { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.QamIdentifiers"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] QamIdentifiers { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.QamLevels"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] QamLevels { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ResourceMap"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] ResourceMap { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ResourceModulation"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] ResourceModulation { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ResourceRepeatIndex"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ResourceRepeatIndex { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsPulsedSignal"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsPulsedSignal { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TimeGaps"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] TimeGaps { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TimeGapRepeatIndex"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 TimeGapRepeatIndex { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.NumTxAntennas"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 NumTxAntennas { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TxWindowBeta"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double TxWindowBeta { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.QamIdBoostLevels"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] QamIdBoostLevels { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.UnknownPilotBoostLevel"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double UnknownPilotBoostLevel { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.UserBoostLevels"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] UserBoostLevels { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MeasInterval"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MeasInterval { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MeasOffset"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MeasOffset { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ResultLength"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ResultLength { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ResultLengthAuto"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool ResultLengthAuto { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.PulseSearchThreshAuto"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsPulseSearchThreshAuto { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.PulseSearchOn"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsPulseSearchOn { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.PulseSearchThreshold"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double PulseSearchThreshold { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsEqUseData"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsEqUseData { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsEqUsePilot"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsEqUsePilot { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsEqUseDcPilot"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsEqUseDcPilot { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsEqUsePreamble"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsEqUsePreamble { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.EqualizerMode"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 EqualizerMode { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsInitEqModeAuto"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 IsInitEqModeAuto { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.InitEqSymblNum"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 InitEqSymblNum { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TrackDataSubcarriers"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsTrackDataSubcarriers { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TrackAmplitude"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsTrackAmplitude { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TrackPhase"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsTrackPhase { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.TrackTiming"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsTrackTiming { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterSelection"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MultiCarrierFilterSelection { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterArbCoefs"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] MultiCarrierFilterArbCoefs { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterArbCoefsSampFreq"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double MultiCarrierFilterArbCoefsSampFreq { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterRemezAtten"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double MultiCarrierFilterRemezAtten { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterRemezRipple"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double MultiCarrierFilterRemezRipple { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterPassBw"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double MultiCarrierFilterPassBw { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterTransBw"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double MultiCarrierFilterTransBw { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterWndSincLengthMode"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MultiCarrierFilterWndSincLengthMode { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterWndSincLength"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MultiCarrierFilterWndSincLength { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiCarrierFilterWndSincWnd"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MultiCarrierFilterWndSincWnd { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ModulationScheme"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ModulationScheme { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MultiAccessScheme"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 MultiAccessScheme { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.FilterOverlap"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 FilterOverlap { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.FreqDomainFilterCoefs"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] FreqDomainFilterCoefs { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.NomaQamModIdBoostLvls"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] NomaQamModIdBoostLvls { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.NomaQamModIds"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32[] NomaQamModIds { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ScmaCodeWordSize"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ScmaCodeWordSize { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ScmaCodeBook"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public float[] ScmaCodeBook { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ScmaActiveLayers"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool[] ScmaActiveLayers { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ScmaLayerNum"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ScmaLayerNum { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ScmaSpreadingFactor"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ScmaSpreadingFactor { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.CompensateSymClockError"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool CompensateSymClockError { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.NormalizeEvmByRef"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool NormalizeEvmByReference { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsExtendedFreqLockRange"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsExtendedFreqLockRange { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.ExtendedFreqLockRangeWidth"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 ExtendedFreqLockRangeWidth { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.MirrorFreqSpectrum"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsMirrorFreqSpectrum { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SymTimeAdjust"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public double SymbolTimeAdjust { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.IsTimeRefSyncOn"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool IsTimeRefSyncOn { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.DisplayDataSubCarr"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool DisplayDataSubCarr { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.DisplayNullSubCarr"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool DisplayNullSubCarr { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.DisplayPilotSubCarr"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool DisplayPilotSubCarr { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.DisplayPreambleSubCarr"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool DisplayPreambleSubCarr { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.DisplaySubCarrColorByUserId"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public bool DisplaySubCarrColorByUserId { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SyncRegionSelection"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 SyncRegionSelection { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SyncReferenceInterval"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 SyncReferenceInterval { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SyncReferenceOffset"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 SyncReferenceOffset { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SyncSearchInterval"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 SyncSearchInterval { get; set; }

        /// <seealso cref="CustomOfdmBebopParamNames.SyncSearchOffset"/>
        [Category("Custom Ofdm Bebop Parameters")]
        public Int32 SyncSearchOffset { get; set; }

        /// <summary>
        /// Users is grouped with the demodulator parameters but has no seealso link, so no
        /// parameter-name constant is tied to it here. It is a free-form string that stays null
        /// until assigned, and this class places no rule on its format.
        /// </summary>
        [Category("Custom Ofdm Bebop Parameters")]
        public string Users { get; set; }

        #endregion
    }
}
