namespace Agilent.SA.MAC
{
    /// <summary>
    /// Data-list key names for a TD-SCDMA demodulation. They are kept in this namespace and are
    /// internal to the assembly.
    /// </summary>
    internal class TdscdmaDemodNameStrings
    {
        #region Input data

        /// <summary>
        /// Raw IQ data
        /// </summary>
        public const string IqRawData = "IqRawData";
        /// <summary>
        /// Sample rate
        /// </summary>
        public const string SampleRate = "SampleRate";
        /// <summary>
        /// Trigger interpolator time
        /// </summary>
        public const string TriggerInterpolatorTimeSr = "TriggerInterpolatorTimeSr";
        /// <summary>
        /// Analysis subframe
        /// </summary>
        public const string AnalysisSubFrame = "AnalysisSubFrame";
        /// <summary>
        /// Time slot
        /// </summary>
        public const string TdTimeSlot = "TdTimeSlot";
        /// <summary>
        /// Normalize
        /// </summary>
        public const string Normalize = "Normalize";
        /// <summary>
        /// Interpolation
        /// </summary>
        public const string Interpolation = "Interpolation";
        /// <summary>
        /// IQ points offset
        /// </summary>
        public const string IQPointsOffset = "IQPointsOffset";
        /// <summary>
        /// IQ points
        /// </summary>
        public const string IQPoints = "IQPoints";
        /// <summary>
        /// IQ rotation
        /// </summary>
        public const string IQRotation = "IQRotation";
        /// <summary>
        /// IQ back trace
        /// </summary>
        public const string IQBackTrace = "IQBackTrace";
        /// <summary>
        /// Spread code length
        /// </summary>
        public const string SpreadCodeLen = "SpreadCodeLen";
        /// <summary>
        /// Displayed spread code length
        /// </summary>
        public const string DispSpreadCodeLen = "DispSpreadCodeLen";
        /// <summary>
        /// Code channel
        /// </summary>
        public const string CodeChannel = "CodeChannel";
        /// <summary>
        /// Composite
        /// </summary>
        public const string Composite = "Composite";

        #endregion

        #region Composite data

        /// <summary>
        /// Calculated normalized CDP array
        /// </summary>
        public const string CalculatedNormalizeCDP = "CalculatedNormalizeCDP";
        /// <summary>
        /// Calculated unnormalized CDP array
        /// </summary>
        public const string CalculatedUnnormalizeCDP = "CalculatedUnnormalizeCDP";
        /// <summary>
        /// Calculated normalized CDE array
        /// </summary>
        public const string CalculatedNormalizeCDE = "CalculatedNormalizeCDE";
        /// <summary>
        /// Calculated unnormalized CDE array
        /// </summary>
        public const string CalculatedUnnormalizeCDE = "CalculatedUnnormalizeCDE";
        /// <summary>
        /// Calculated CD Active flag array
        /// </summary>
        public const string CalculatedActiveCdFlag = "CalculatedActiveCdFlag";
        /// <summary>
        /// Calculated code length
        /// </summary>
        public const string CalculatedCodeLength = "CalculatedCodeLength";
        /// <summary>
        /// Calculated displayed CDP array
        /// </summary>
        public const string CalculatedDispCDP = "CalculatedDispCDP";
        /// <summary>
        /// Calculated displayed CDE array
        /// </summary>
        public const string CalculatedDispCDE = "CalculatedDispCDE";
        /// <summary>
        /// Calculated displayed CD Act Flag
        /// </summary>
        public const string CalculatedDispActFlag = "CalculatedDispActFlag";
        /// <summary>
        /// Calculated displayed code color
        /// </summary>
        public const string CalculatedCodeColor = "CalculatedCodeColor";
        /// <summary>
        /// Calculated display code bar width
        /// </summary>
        public const string CalculatedCodeBarWidth = "CalculatedCodeBarWidth";
        /// <summary>
        /// Calculated CDP in dBm value
        /// </summary>
        public const string CalculatedCdpIndBm = "CalculatedCdpIndBm";
        /// <summary>
        /// Calculated CDP in dB value
        /// </summary>
        public const string CalculatedCdpIndB = "CalculatedCdpIndB";
        /// <summary>
        /// Calculated CDE in dBm value
        /// </summary>
        public const string CalculatedCdeIndBm = "CalculatedCdeIndBm";
        /// <summary>
        /// Calculated CDE in dB value
        /// </summary>
        public const string CalculatedCdeIndB = "CalculatedCdeIndB";
        /// <summary>
        /// Calculated Number of Active channels
        /// </summary>
        public const string CalculatedNumOfActiveChannel = "CalculatedNumOfActiveChannel";
        /// <summary>
        /// Calculated Total Power
        /// </summary>
        public const string CalculatedTotalPower = "CalculatedTotalPower";
        /// <summary>
        /// Calculated Value of Peak Active CDE
        /// </summary>
        public const string CalculatedValueOfPeakActiveCDE = "CalculatedValueOfPeakActiveCDE";
        /// <summary>
        /// Calculated Level of Peak Active CDE
        /// </summary>
        public const string CalculatedLevelOfPeakActiveCDE = "CalculatedLevelOfPeakActiveCDE";
        /// <summary>
        /// Calculated Number of Peak Active CDE
        /// </summary>
        public const string CalculatedNoOfPeakActiveCDE = "CalculatedNoOfPeakActiveCDE";
        /// <summary>
        /// Calculated Value of Peak CDE
        /// </summary>
        public const string CalculatedValueOfPeakCDE = "CalculatedValueOfPeakCDE";
        /// <summary>
        /// Calculated Level of Peak CDE
        /// </summary>
        public const string CalculatedLevelOfPeakCDE = "CalculatedLevelOfPeakCDE";
        /// <summary>
        /// Calculated Number of Peak CDE
        /// </summary>
        public const string CalculatedNoOfPeakCDE = "CalculatedNoOfPeakCDE";
        /// <summary>
        /// Calculated Number of Codes
        /// </summary>
        public const string CalculatedNumUser = "CalculatedNumUser";
        /// <summary>
        /// Calculated midamble shift
        /// </summary>
        public const string CalculatedMidambleShift = "CalculatedMidambleShift";

        #endregion

        #region Non-Composite DataList

        /// <summary>
        /// Calculated code level
        /// </summary>
        public const string CalculatedChannelListCodeLevelV = "CalculatedChannelListCodeLevelV";
        /// <summary>
        /// Calculated code index
        /// </summary>
        public const string CalculatedChannelListCodeIndexV = "CalculatedChannelListCodeIndexV";
        /// <summary>
        /// Calculated CDP in dBm value
        /// </summary>
        public const string CalculatedChannelListCdpInDbmV = "CalculatedChannelListCdpInDbmV";
        /// <summary>
        /// Calculated CDP in dB value
        /// </summary>
        public const string CalculatedChannelListCdpInDbV = "CalculatedChannelListCdpInDbV";
        /// <summary>
        /// Calculated CDE in dB value
        /// </summary>
        public const string CalculatedChannelListCdeInDbV = "CalculatedChannelListCdeInDbV";
        /// <summary>
        /// Calculated phase shift value
        /// </summary>
        public const string CalculatedPhaseShiftV = "CalculatedPhaseShiftV";
        /// <summary>
        /// Calculated Active Flag value
        /// </summary>
        public const string CalculatedActiveFlag = "CalculatedActiveFlag";

        #endregion

        #region EVM

        /// <summary>
        /// Calculated symbol EVM RMS
        /// </summary>
        public const string CalculatedSymbolEvmRms = "CalculatedSymbolEvmRms";
        /// <summary>
        /// Calculated symbol EVM peak
        /// </summary>
        public const string CalculatedSymbolEvmPk = "CalculatedSymbolEvmPk";
        /// <summary>
        /// Calculated symbol EVM peak position
        /// </summary>
        public const string CalculatedSymbolEvmPkPos = "CalculatedSymbolEvmPkPos";
        /// <summary>
        /// Calculated symbol Magnitude RMS
        /// </summary>
        public const string CalculatedSymbolMagRms = "CalculatedSymbolMagRms";
        /// <summary>
        /// Calculated symboll Manitude peak value
        /// </summary>
        public const string CalculatedSymbolMagPk = "CalculatedSymbolMagPk";
        /// <summary>
        /// Calculated symbol Magnitude error peak position
        /// </summary>
        public const string CalculatedSymbolMagPkPos = "CalculatedSymbolMagPkPos";
        /// <summary>
        /// Calculated symbol phase error RMS
        /// </summary>
        public const string CalculatedSymbolPhaseRms = "CalculatedSymbolPhaseRms";
        /// <summary>
        /// Calculated symbol phase error peak value
        /// </summary>
        public const string CalculatedSymbolPhasePk = "CalculatedSymbolPhasePk";
        /// <summary>
        /// Calculated symbol phase error peak position
        /// </summary>
        public const string CalculatedSymbolPhasePkPos = "CalculatedSymbolPhasePkPos";
        /// <summary>
        /// Calculated modulation Mode
        /// </summary>
        public const string CalculatedModMode = "CalculatedModMode";
        /// <summary>
        /// Calculated Code domain rho phase error
        /// </summary>
        public const string CalculatedCodePhaseErr = "CalculatedCodePhaseErr";
        /// <summary>
        /// Calculated Error Vector waveform trace.
        /// </summary>
        public const string CalculatedSymbolEvmV = "CalculatedSymbolEvmV";
        /// <summary>
        /// Calculated Magnitude error trace.
        /// </summary>
        public const string CalculatedSymbolMagErrV = "CalculatedSymbolMagErrV";
        /// <summary>
        /// Calculated Phase error trace.
        /// </summary>
        public const string CalculatedSymbolPhaseErrV = "CalculatedSymbolPhaseErrV";
        /// <summary>
        /// Calculated Unnormalized I symbol Trace.
        /// </summary>
        public const string CalculatedSymbolUnnormalizedIV = "CalculatedSymbolUnnormalizedIV";
        /// <summary>
        /// Calculated Unnormalized Q symbol Trace.
        /// </summary>
        public const string CalculatedSymbolUnnormalizedQV = "CalculatedSymbolUnnormalizedQV";
        /// <summary>
        /// Calculated Normalized I symbol Trace.
        /// </summary>
        public const string CalculatedSymbolNormalizedIV = "CalculatedSymbolNormalizedIV";
        /// <summary>
        /// Calculated Normalized Q symbol Trace.
        /// </summary>
        public const string CalculatedSymbolNormalizedQV = "CalculatedSymbolNormalizedQV";
        /// <summary>
        /// Calculated Corrected I symbol Trace.
        /// </summary>
        public const string CalculatedSymbolCorrectedIV = "CalculatedSymbolCorrectedIV";
        /// <summary>
        /// Calculated Corrected Q symbol Trace.
        /// </summary>
        public const string CalculatedSymbolCorrectedQV = "CalculatedSymbolCorrectedQV";
        /// <summary>
        /// Calculated I symbol Power vs Time Trace.
        /// </summary>
        public const string CalculatedSymbolPowerVsTimeV = "CalculatedSymbolPowerVsTimeV";
        /// <summary>
        /// Calculated I symbol Power vs Time Display Trace.
        /// </summary>
        public const string CalculatedSymbolPowerVsTimeDispV = "CalculatedSymbolPowerVsTimeDispV";
        /// <summary>
        /// Calculated I chip Power vs Time Trace.
        /// </summary>
        public const string CalculatedChipPowerVsTimeV = "CalculatedChipPowerVsTimeV";
        /// <summary>
        /// Calculated I symbol Power vs Time Trace.
        /// </summary>
        public const string CalculatedSymbolPowerVsTimeBebopV = "CalculatedSymbolPowerVsTimeBebopV";
        /// <summary>
        /// Calculated I chip Power vs Time Trace.
        /// </summary>
        public const string CalculatedChipPowerVsTimeBebopV = "CalculatedChipPowerVsTimeBebopV";
        /// <summary>
        /// Decode bits.
        /// </summary>
        public const string CalculatedDecoderBitsV = "CalculatedDecoderBitsV";

        #endregion

        #region IQ

        /// <summary>
        /// Calculated normalized I trace
        /// </summary>
        public const string CalculatedNormalizedITraceV = "CalculatedNormalizedITraceV";
        /// <summary>
        /// Calculated normalized Q trace
        /// </summary>
        public const string CalculatedNormalizedQTraceV = "CalculatedNormalizedQTraceV";
        /// <summary>
        /// Calculated unnormalized I trace
        /// </summary>
        public const string CalculatedUnnormalizedITraceV = "CalculatedUnnormalizedITraceV";
        /// <summary>
        /// Calculated unnormalized Q trace
        /// </summary>
        public const string CalculatedUnnormalizedQTraceV = "CalculatedUnnormalizedQTraceV";
        /// <summary>
        /// Calculated time domain subframe trace
        /// </summary>
        public const string CalculatedFilteredSubFrameV = "CalculatedFilteredSubFrameV";
        /// <summary>
        /// Calculated total power trace
        /// </summary>
        public const string CalculatedTotalPwrV = "CalculatedTotalPwrV";
        /// <summary>
        /// Calculated middle power trace
        /// </summary>
        public const string CalculatedMidPwrV = "CalculatedMidPwrV";
        /// <summary>
        /// Calculated left data power trace
        /// </summary>
        public const string CalculatedLHDatPwrV = "CalculatedLHDatPwrV";
        /// <summary>
        /// Calculated right data power trace
        /// </summary>
        public const string CalculatedRHDatPwrV = "CalculatedRHDatPwrV";
        /// <summary>
        /// Calculated time offset trace
        /// </summary>
        public const string CalculatedTimeOffsetV = "CalculatedTimeOffsetV";
        /// <summary>
        /// Calculated time offset absolute trace
        /// </summary>
        public const string CalculatedTimeOffsetAbsV = "CalculatedTimeOffsetAbsV";
        /// <summary>
        /// Calculated active slot flag trace
        /// </summary>
        public const string CalculatedActiveSlotFlagV = "CalculatedActiveSlotFlagV";
        /// <summary>
        /// Calculated DwPTS active flag
        /// </summary>
        public const string CalculatedDwptsActiveFlag = "CalculatedDwptsActiveFlag";
        /// <summary>
        /// Calculated UpPTS active flag
        /// </summary>
        public const string CalculatedUpptsActiveFlag = "CalculatedUpptsActiveFlag";
        /// <summary>
        /// Calculated timeslot index
        /// </summary>
        public const string CalculatedTimeSlotIndex = "CalculatedTimeSlotIndex";
        /// <summary>
        /// Calculated I data in Volts trace
        /// </summary>
        public const string CalculatedIDataVoltsV = "CalculatedIDataVoltsV";
        /// <summary>
        /// Calculated Q data in Volts trace
        /// </summary>
        public const string CalculatedQDataVoltsV = "CalculatedQDataVoltsV";
        /// <summary>
        /// Calculated IQ data magnitude squared trace
        /// </summary>
        public const string CalculatedIQDataMagSqrV = "CalculatedIQDataMagSqrV";
        /// <summary>
        /// Calculated IQ data magnitude squared in log scale trace
        /// </summary>
        public const string CalculatedIQDataMagSqrLogV = "CalculatedIQDataMagSqrLogV";
        /// <summary>
        /// Calculated maximum current RF envelope power
        /// </summary>
        public const string CalculatedMaxCurRfEnvPwr = "CalculatedMaxCurRfEnvPwr";
        /// <summary>
        /// Calculated maximum current IQ power
        /// </summary>
        public const string CalculatedMaxCurIQPwr = "CalculatedMaxCurIQPwr";
        /// <summary>
        /// Calculated global IQ offset
        /// </summary>
        public const string CalculatedGlobalIQOffset = "CalculatedGlobalIQOffset";
        /// <summary>
        /// Calculated global gain imbalance
        /// </summary>
        public const string CalculatedGlobalGainImb = "CalculatedGlobalGainImb";

        #endregion

        #region Value text overlay

        /// <summary>
        /// Calculated peak CDE value
        /// </summary>
        public const string CalculatedPeakCdeValue = "CalculatedPeakCdeValue";
        /// <summary>
        /// Calculated peak CDE code level
        /// </summary>
        public const string CalculatedPeakCdeCodeLevel = "CalculatedPeakCdeCodeLevel";
        /// <summary>
        /// Calculated peak CDE code index
        /// </summary>
        public const string CalculatedPeakCdeCodeIndex = "CalculatedPeakCdeCodeIndex";
        /// <summary>
        /// Calculated peak active CDE value
        /// </summary>
        public const string CalculatedPeakActiveCdeValue = "CalculatedPeakActiveCdeValue";
        /// <summary>
        /// Calculated peak active CDE code level
        /// </summary>
        public const string CalculatedPeakActiveCdeCodeLevel = "CalculatedPeakActiveCdeCodeLevel";
        /// <summary>
        /// Calculated peak active CDE code index
        /// </summary>
        public const string CalculatedPeakActiveCdeCodeIndex = "CalculatedPeakActiveCdeCodeIndex";
        /// <summary>
        /// Calculated peak slot timing offset
        /// </summary>
        public const string CalculatedSlotTimeOffset = "CalculatedSlotTimeOffset";

        #endregion

        #region Interpolated IQ

        /// <summary>
        /// Calculated interpolated I trace
        /// </summary>
        public const string CalculatedITrace = "CalculatedITrace";
        /// <summary>
        /// Calculated interpolated Q trace
        /// </summary>
        public const string CalculatedQTrace = "CalculatedQTrace";
        /// <summary>
        /// Calculated interpolated I full trace
        /// </summary>
        public const string CalculatedIFullTrace = "CalculatedIFullTrace";
        /// <summary>
        /// Calculated interpolated Q full trace
        /// </summary>
        public const string CalculatedQFullTrace = "CalculatedQFullTrace";

        #endregion

        #region Error

        /// <summary>
        /// Calculated Error code
        /// </summary>
        public const string CalculatedError = "CalculatedError";

        #endregion

        #region Other output element

        /// <summary>
        /// Interpolated I trace
        /// </summary>
        public const string IInterpolatedTraceV = "IInterpolatedTraceV";
        /// <summary>
        /// Interpolated Q trace
        /// </summary>
        public const string QInterpolatedTraceV = "QInterpolatedTraceV";
        /// <summary>
        /// Residual Trace to show symbol point locations
        /// </summary>
        public const string SymbolDecisionPoints = "SymbolDecisionPoints";
        /// <summary>
        /// Locations of where the reference points are for SVM and Summary
        /// </summary>
        public const string SymbolReferencePoints = "SymbolReferencePoints";

        #endregion
    }
}
