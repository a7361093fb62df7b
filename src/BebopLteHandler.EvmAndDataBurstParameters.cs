/*
 * Exposes a large set of LTE analysis settings as typed properties on the handler, each a thin
 * view over one entry in the shared m_Variables collection, looked up by a fixed string key. A
 * getter reads the entry's Value and casts it to int, double, bool or float[]. A setter writes the
 * incoming value back to that same entry, with no range check, conversion or side effect in this
 * code. The properties keep no state of their own, so m_Variables is the only store, and each
 * key's entry must already hold a value of the property's type before its getter runs. Every
 * property carries the same Category attribute, which groups them under one heading in a designer
 * property grid; the accessors impose no call order on one another.
 */
namespace Agilent.SA.MAC
{
    public partial class BebopLteHandler : BebopHandlerBase, System.IDisposable
    {
        /// <summary>
        /// Every property below follows one pattern: the getter indexes m_Variables with a fixed
        /// key and casts Value, and the setter stores into that same key. The key string is the
        /// only link between a property and its entry, so renaming a property leaves storage
        /// untouched, but editing a key string changes which entry is read and written.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteEvmWindowLengthMode
        {
            // If Value is an object, the (int) cast unboxes it. A boxed int comes back as is, but
            // a boxed double or long makes the cast throw InvalidCastException, so the entry must
            // be seeded with an int such as 0, not 0.0.
            get { return (int)m_Variables["lteEvmWindowLengthMode"].Value; }
            // Any int is stored exactly as given, with no range check in this setter: setting 7
            // and then reading the property returns 7.
            set { m_Variables["lteEvmWindowLengthMode"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteEvmWindowLengthSamp
        {
            // This length has its own key, apart from lteEvmWindowLengthMode. Setting one here
            // leaves the other unchanged, so keeping the two consistent is up to whoever writes
            // them.
            get { return (int)m_Variables["lteEvmWindowLengthSamp"].Value; }
            set { m_Variables["lteEvmWindowLengthSamp"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteEqTrainingMovingAvgLength
        {
            // Zero or a negative length passes through unchanged. Whatever such a value means is
            // decided by the code that reads the entry, not by this accessor.
            get { return (int)m_Variables["lteEqTrainingMovingAvgLength"].Value; }
            set { m_Variables["lteEqTrainingMovingAvgLength"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteSyncType
        {
            get { return (int)m_Variables["lteSyncType"].Value; }
            set { m_Variables["lteSyncType"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteAntennaPort
        {
            get { return (int)m_Variables["lteAntennaPort"].Value; }
            set { m_Variables["lteAntennaPort"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteNumTxAntenna
        {
            // The antenna count, lteAntennaPort and lteMIMODecoding are each stored independently.
            // Nothing here ties them together, so port 3 alongside a count of 1 is accepted as
            // written.
            get { return (int)m_Variables["lteNumTxAntenna"].Value; }
            set { m_Variables["lteNumTxAntenna"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteMIMODecoding
        {
            get { return (int)m_Variables["lteMIMODecoding"].Value; }
            set { m_Variables["lteMIMODecoding"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LteAntennaDetThresholdDb
        {
            // The setter's parameter is typed double, so LteAntennaDetThresholdDb = -20 stores
            // -20.0, and the getter's (double) cast reads it back. An int written straight into
            // this entry by other code would not unbox as double if Value is an object.
            get { return (double)m_Variables["lteAntennaDetThresholdDb"].Value; }
            set { m_Variables["lteAntennaDetThresholdDb"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePDCCHAllocAutoDetect
        {
            // This key spells PDCCH in capitals, while the next property's key spells it Pdcch.
            // Keep each key exactly as written, because the getter and setter of one property must
            // name the same entry.
            get { return (bool)m_Variables["ltePDCCHAllocAutoDetect"].Value; }
            set { m_Variables["ltePDCCHAllocAutoDetect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePdcchAllocConst
        {
            get { return (bool)m_Variables["ltePdcchAllocConst"].Value; }
            set { m_Variables["ltePdcchAllocConst"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePDCCHSymbolsPerSlotV
        {
            // The cast needs Value to be a float[]. A double[] or int[] throws
            // InvalidCastException, because arrays of different value types don't convert. A null
            // Value yields null without throwing, and a caller that then indexes the result gets
            // NullReferenceException.
            get { return (float[])m_Variables["ltePDCCHSymbolsPerSlotV"].Value; }
            // Only assigning a whole array goes through this setter. Writing
            // LtePDCCHSymbolsPerSlotV[0] = 2f calls the getter and changes an element of the array
            // it returned; this setter never runs.
            set { m_Variables["ltePDCCHSymbolsPerSlotV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteRbAutoDetectMode
        {
            get { return (int)m_Variables["lteRbAutoDetectMode"].Value; }
            set { m_Variables["lteRbAutoDetectMode"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePuschDftSwap
        {
            // If Value is an object, the (bool) cast needs a stored bool. A flag seeded as the int
            // 0 or 1 will not unbox to bool, so these entries must be written as true or false.
            get { return (bool)m_Variables["ltePuschDftSwap"].Value; }
            set { m_Variables["ltePuschDftSwap"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteReportEvmInDb
        {
            // Only this flag is stored here; the getter does no unit conversion. Whichever way EVM
            // is reported is applied by the code that reads lteReportEvmInDb.
            get { return (bool)m_Variables["lteReportEvmInDb"].Value; }
            set { m_Variables["lteReportEvmInDb"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePowerBoostNormalize
        {
            get { return (bool)m_Variables["ltePowerBoostNormalize"].Value; }
            set { m_Variables["ltePowerBoostNormalize"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LtePHICHDespread
        {
            get { return (bool)m_Variables["ltePHICHDespread"].Value; }
            set { m_Variables["ltePHICHDespread"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteExtendFreqLockRange
        {
            get { return (bool)m_Variables["lteExtendFreqLockRange"].Value; }
            set { m_Variables["lteExtendFreqLockRange"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteAutoDetectPowerLevels
        {
            // This flag and the InPwrMode variant below use separate keys, so setting one leaves
            // the other as it was.
            get { return (bool)m_Variables["lteAutoDetectPowerLevels"].Value; }
            set { m_Variables["lteAutoDetectPowerLevels"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteAutoDetectPowerLevelsInPwrMode
        {
            get { return (bool)m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value; }
            set { m_Variables["lteAutoDetectPowerLevelsInPwrMode"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteAutoDetectCtrlChannelLevels
        {
            // Note - unlike the other ones, this uses a different register value (for some reason)
            get { return (bool)m_Variables["ltePwrBstAuto"].Value; }
            // The getter and setter must both keep using ltePwrBstAuto. If only one of them were
            // changed to another key, a value set through this property could no longer be read
            // back through it.
            set { m_Variables["ltePwrBstAuto"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteEVMMinimization
        {
            // This int is stored apart from the five bool keys that follow (Amp, Timing, Freq,
            // IQOffset, IQImb). Setting it does not update them here, and setting them does not
            // change it.
            get { return (int)m_Variables["lteEVMMinimization"].Value; }
            set { m_Variables["lteEVMMinimization"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMMinimizationAmp
        {
            get { return (bool)m_Variables["lteEVMMinimizationAmp"].Value; }
            set { m_Variables["lteEVMMinimizationAmp"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMMinimizationTiming
        {
            get { return (bool)m_Variables["lteEVMMinimizationTiming"].Value; }
            set { m_Variables["lteEVMMinimizationTiming"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMMinimizationFreq
        {
            get { return (bool)m_Variables["lteEVMMinimizationFreq"].Value; }
            set { m_Variables["lteEVMMinimizationFreq"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMMinimizationIQOffset
        {
            get { return (bool)m_Variables["lteEVMMinimizationIQOffset"].Value; }
            set { m_Variables["lteEVMMinimizationIQOffset"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMMinimizationIQImb
        {
            get { return (bool)m_Variables["lteEVMMinimizationIQImb"].Value; }
            set { m_Variables["lteEVMMinimizationIQImb"].Value = value; }
        }


        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteIqImbEstReceiverMode
        {
            // This flag is independent of the lteEVMMinimizationIQImb flag above. Each has its own
            // key and neither accessor reads the other.
            get { return (bool)m_Variables["lteIqImbEstReceiverMode"].Value; }
            set { m_Variables["lteIqImbEstReceiverMode"].Value = value; }
        }

        /// <summary>
        /// From here to lteEVMIncludeInactive, twelve bool flags each keep their own key, with no
        /// shared bit mask. Setting LteEVMIncludeRS = true leaves the other eleven as they were.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePSCH
        {
            get { return (bool)m_Variables["lteEVMIncludePSCH"].Value; }
            set { m_Variables["lteEVMIncludePSCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludeSSCH
        {
            get { return (bool)m_Variables["lteEVMIncludeSSCH"].Value; }
            set { m_Variables["lteEVMIncludeSSCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePBCH
        {
            get { return (bool)m_Variables["lteEVMIncludePBCH"].Value; }
            set { m_Variables["lteEVMIncludePBCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePCFICH
        {
            get { return (bool)m_Variables["lteEVMIncludePCFICH"].Value; }
            set { m_Variables["lteEVMIncludePCFICH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePHICH
        {
            get { return (bool)m_Variables["lteEVMIncludePHICH"].Value; }
            set { m_Variables["lteEVMIncludePHICH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludeRS
        {
            get { return (bool)m_Variables["lteEVMIncludeRS"].Value; }
            set { m_Variables["lteEVMIncludeRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePUCCHRS
        {
            get { return (bool)m_Variables["lteEVMIncludePUCCHRS"].Value; }
            set { m_Variables["lteEVMIncludePUCCHRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePXSCH
        {
            get { return (bool)m_Variables["lteEVMIncludePXSCH"].Value; }
            set { m_Variables["lteEVMIncludePXSCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePXCCH
        {
            get { return (bool)m_Variables["lteEVMIncludePXCCH"].Value; }
            set { m_Variables["lteEVMIncludePXCCH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludePRACH
        {
            get { return (bool)m_Variables["lteEVMIncludePRACH"].Value; }
            set { m_Variables["lteEVMIncludePRACH"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludeSRS
        {
            get { return (bool)m_Variables["lteEVMIncludeSRS"].Value; }
            set { m_Variables["lteEVMIncludeSRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteEVMIncludeInactive
        {
            get { return (bool)m_Variables["lteEVMIncludeInactive"].Value; }
            set { m_Variables["lteEVMIncludeInactive"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteULUserEvmExcludeTranTime
        {
            get { return (bool)m_Variables["lteULUserEvmExcludeTranTime"].Value; }
            set { m_Variables["lteULUserEvmExcludeTranTime"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePDSCHCellSpecificRatio
        {
            get { return (int)m_Variables["ltePDSCHCellSpecificRatio"].Value; }
            set { m_Variables["ltePDSCHCellSpecificRatio"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteDciDetectInclude
        {
            get { return (int)m_Variables["lteDciDetectInclude"].Value; }
            set { m_Variables["lteDciDetectInclude"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePBCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePBCHBitVectorSelect"].Value; }
            set { m_Variables["ltePBCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePCFICHBitVectorSelect
        {
            get { return (int)m_Variables["ltePCFICHBitVectorSelect"].Value; }
            set { m_Variables["ltePCFICHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePDCCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePDCCHBitVectorSelect"].Value; }
            set { m_Variables["ltePDCCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePDSCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePDSCHBitVectorSelect"].Value; }
            set { m_Variables["ltePDSCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteMIMOAnalysis
        {
            get { return (bool)m_Variables["lteMIMOAnalysis"].Value; }
            set { m_Variables["lteMIMOAnalysis"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUseDataBurstAnalysis
        {
            get { return (bool)m_Variables["lteUseDataBurstAnalysis"].Value; }
            set { m_Variables["lteUseDataBurstAnalysis"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUseMcFilt
        {
            get { return (bool)m_Variables["lteUseMcFilt"].Value; }
            set { m_Variables["lteUseMcFilt"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteOppDirectionPresent
        {
            get { return (bool)m_Variables["lteOppDirectionPresent"].Value; }
            set { m_Variables["lteOppDirectionPresent"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public double LteAntennaElementSpacing
        {
            get { return (double)m_Variables["lteAntennaElementSpacing"].Value; }
            set { m_Variables["lteAntennaElementSpacing"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteNumElementsPerAntennaGroup
        {
            get { return (int)m_Variables["lteNumElementsPerAntennaGroup"].Value; }
            set { m_Variables["lteNumElementsPerAntennaGroup"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteUseUESpecificRS
        {
            get { return (bool)m_Variables["lteUseUESpecificRS"].Value; }
            set { m_Variables["lteUseUESpecificRS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool LteCellRSCompForUERS
        {
            get { return (bool)m_Variables["lteCellRSCompForUERS"].Value; }
            set { m_Variables["lteCellRSCompForUERS"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstEnabledV
        {
            // Elements are floats even where a name suggests a flag or count, so callers convert
            // them, for example (int)v[i]. Whole numbers such as 0f and 1f are exact in float.
            get { return (float[])m_Variables["lteDataBurstEnabledV"].Value; }
            set { m_Variables["lteDataBurstEnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorV
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorV"].Value; }
            set { m_Variables["lteDataBurstScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLengthV
        {
            get { return (float[])m_Variables["lteDataBurstLengthV"].Value; }
            set { m_Variables["lteDataBurstLengthV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstRBV
        {
            get { return (float[])m_Variables["lteDataBurstRBV"].Value; }
            set { m_Variables["lteDataBurstRBV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstSlotV
        {
            get { return (float[])m_Variables["lteDataBurstSlotV"].Value; }
            set { m_Variables["lteDataBurstSlotV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstModFormatV
        {
            get { return (float[])m_Variables["lteDataBurstModFormatV"].Value; }
            set { m_Variables["lteDataBurstModFormatV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstUserAllocV
        {
            get { return (float[])m_Variables["lteDataBurstUserAllocV"].Value; }
            set { m_Variables["lteDataBurstUserAllocV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstPrecodingV
        {
            get { return (float[])m_Variables["lteDataBurstPrecodingV"].Value; }
            set { m_Variables["lteDataBurstPrecodingV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstNumLayersV
        {
            get { return (float[])m_Variables["lteDataBurstNumLayersV"].Value; }
            set { m_Variables["lteDataBurstNumLayersV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCodewordsV
        {
            get { return (float[])m_Variables["lteDataBurstCodewordsV"].Value; }
            set { m_Variables["lteDataBurstCodewordsV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCDDV
        {
            get { return (float[])m_Variables["lteDataBurstCDDV"].Value; }
            set { m_Variables["lteDataBurstCDDV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCodebookIdxV
        {
            get { return (float[])m_Variables["lteDataBurstCodebookIdxV"].Value; }
            set { m_Variables["lteDataBurstCodebookIdxV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstScaleFactorCW1V
        {
            get { return (float[])m_Variables["lteDataBurstScaleFactorCW1V"].Value; }
            set { m_Variables["lteDataBurstScaleFactorCW1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstModFormatCW1V
        {
            get { return (float[])m_Variables["lteDataBurstModFormatCW1V"].Value; }
            set { m_Variables["lteDataBurstModFormatCW1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCW0EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstCW0EnabledV"].Value; }
            set { m_Variables["lteDataBurstCW0EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstCW1EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstCW1EnabledV"].Value; }
            set { m_Variables["lteDataBurstCW1EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer1EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer1EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer1EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer2EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer2EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer2EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstLayer3EnabledV
        {
            get { return (float[])m_Variables["lteDataBurstLayer3EnabledV"].Value; }
            set { m_Variables["lteDataBurstLayer3EnabledV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LteUlSelectedUser
        {
            get { return (int)m_Variables["lteUlSelectedUser"].Value; }
            set { m_Variables["lteUlSelectedUser"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public int LtePUSCHBitVectorSelect
        {
            get { return (int)m_Variables["ltePUSCHBitVectorSelect"].Value; }
            set { m_Variables["ltePUSCHBitVectorSelect"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteDataBurstActiveV
        {
            get { return (float[])m_Variables["lteDataBurstActiveV"].Value; }
            set { m_Variables["lteDataBurstActiveV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteULUserCellIDV
        {
            get { return (float[])m_Variables["lteULUserCellIDV"].Value; }
            set { m_Variables["lteULUserCellIDV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteULUserRntiV
        {
            get { return (float[])m_Variables["lteULUserRntiV"].Value; }
            set { m_Variables["lteULUserRntiV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteULUserSystemFrameNumberV
        {
            get { return (float[])m_Variables["lteULUserSystemFrameNumberV"].Value; }
            set { m_Variables["lteULUserSystemFrameNumberV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteULUserGrpHopV
        {
            get { return (float[])m_Variables["lteULUserGrpHopV"].Value; }
            set { m_Variables["lteULUserGrpHopV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LteULUserSeqHopV
        {
            get { return (float[])m_Variables["lteULUserSeqHopV"].Value; }
            set { m_Variables["lteULUserSeqHopV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHUseChannelParamsV
        {
            get { return (float[])m_Variables["ltePUSCHUseChannelParamsV"].Value; }
            set { m_Variables["ltePUSCHUseChannelParamsV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHnDMRS1V
        {
            get { return (float[])m_Variables["ltePUSCHnDMRS1V"].Value; }
            set { m_Variables["ltePUSCHnDMRS1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHnDMRS2V
        {
            get { return (float[])m_Variables["ltePUSCHnDMRS2V"].Value; }
            set { m_Variables["ltePUSCHnDMRS2V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHDeltaSSV
        {
            get { return (float[])m_Variables["ltePUSCHDeltaSSV"].Value; }
            set { m_Variables["ltePUSCHDeltaSSV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingOffsetV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingOffsetV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingOffsetV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHFreqHoppingNsbV
        {
            get { return (float[])m_Variables["ltePUSCHFreqHoppingNsbV"].Value; }
            set { m_Variables["ltePUSCHFreqHoppingNsbV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHSyncSlotModeV
        {
            get { return (float[])m_Variables["ltePUSCHSyncSlotModeV"].Value; }
            set { m_Variables["ltePUSCHSyncSlotModeV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHSyncSlotV
        {
            get { return (float[])m_Variables["ltePUSCHSyncSlotV"].Value; }
            set { m_Variables["ltePUSCHSyncSlotV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsAlphaV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsAlphaV"].Value; }
            set { m_Variables["ltePUSCHDmrsAlphaV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsGroupNumberV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsGroupNumberV"].Value; }
            set { m_Variables["ltePUSCHDmrsGroupNumberV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsSeqNumberV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsSeqNumberV"].Value; }
            set { m_Variables["ltePUSCHDmrsSeqNumberV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHDmrsScaleFactorV
        {
            get { return (float[])m_Variables["ltePUSCHDmrsScaleFactorV"].Value; }
            set { m_Variables["ltePUSCHDmrsScaleFactorV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUSCHMirroringV
        {
            get { return (float[])m_Variables["ltePUSCHMirroringV"].Value; }
            set { m_Variables["ltePUSCHMirroringV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHUseChannelParamsV
        {
            get { return (float[])m_Variables["ltePUCCHUseChannelParamsV"].Value; }
            set { m_Variables["ltePUCCHUseChannelParamsV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHNRB2V
        {
            get { return (float[])m_Variables["ltePUCCHNRB2V"].Value; }
            set { m_Variables["ltePUCCHNRB2V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHNCS1V
        {
            get { return (float[])m_Variables["ltePUCCHNCS1V"].Value; }
            set { m_Variables["ltePUCCHNCS1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHDeltaShiftV
        {
            get { return (float[])m_Variables["ltePUCCHDeltaShiftV"].Value; }
            set { m_Variables["ltePUCCHDeltaShiftV"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHN1V
        {
            get { return (float[])m_Variables["ltePUCCHN1V"].Value; }
            set { m_Variables["ltePUCCHN1V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHN2V
        {
            get { return (float[])m_Variables["ltePUCCHN2V"].Value; }
            set { m_Variables["ltePUCCHN2V"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public float[] LtePUCCHSyncSlotModeV
        {
            get { return (float[])m_Variables["ltePUCCHSyncSlotModeV"].Value; }
            set { m_Variables["ltePUCCHSyncSlotModeV"].Value = value; }
        }
    }
}
