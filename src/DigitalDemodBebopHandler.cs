/*
 * Runs a digital demodulation engine reached through BebopInterface. Settings and results are kept
 * as named entries in m_Variables. Settings are copied into the engine's parameter table, one
 * complex sample record is fed in per run, and results are copied back out. Setup rebuilds the
 * output and hardware-setup tables and marks a restart; the next ExecuteTask then runs Apply
 * (measurement selection, parameter upload, init, settling read) before SetInputData, go and
 * getOutputData. Result vectors live in preallocated ArraySegmentEx fields that the output table
 * wraps in ManagedVector or ManagedBitVector objects, and GetBebopOutputResults republishes them
 * through m_Variables for the read-only properties. m_lock guards the parameter upload, result
 * copying and resource changes, while m_aborted lets AbortTask cut Apply and ExecuteTask short.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Bebop;

namespace Agilent.SA.MAC
{
    using NameStrings = DigitalDemodCommon.NameStrings;

    /// <summary>Handler to connect to Bebop DigitalDemod FW</summary>
    public class DigitalDemodBebopHandler : BebopHandlerBase
    {
        #region class-scope variables

        /// <summary>
        /// Capacity, in floats, given to each of the seven spectrum segments in
        /// DoOnAllocateArraySegments. Together they reserve 7 × 1048576 = 7,340,032 floats whatever
        /// maxNumberOfSymbols is, so this constant dominates the handler's memory once it is
        /// enabled.
        /// </summary>
        private const int MaxNumberOfFftSize = 1048576;
        /// <summary></summary>
        public const int MaxNumberOfEqResponsePoints = 1980;
        /// <summary></summary>
        public const int MaxNumberOfChanFreqResponsePoints = 2048;

        /// <summary></summary>
        protected object m_lock = new object();
        /// <summary></summary>
        public bool m_isRestarted = true;
        /// <summary></summary>
        protected int m_error;
        /// <summary></summary>
        protected bool _noError;
        /// <summary></summary>
        protected Hashtable _parameterData = new Hashtable();
        /// <summary></summary>
        protected Hashtable _outputData = new Hashtable();
        /// <summary></summary>
        protected Hashtable _hwSetupData = new Hashtable();
        /// <summary></summary>
        protected ManagedVector _inputDataVector = new ManagedVector();

        /// <summary>
        /// Result buffers. DoOnAllocateArraySegments gives each of these 27 segments its storage,
        /// and AddOutputDataElements wraps it in a ManagedVector or ManagedBitVector so it can be
        /// offered to the engine as an output. ClearArrayElements empties it again. The fields are
        /// never reassigned in this class, so the wrappers and m_Variables keep referring to the
        /// same instances across Setup, runs and disable/enable cycles.
        /// </summary>
        private ArraySegmentEx<float> _symbolNormalizationV = new ArraySegmentEx<float>();
        /// <summary>
        /// Reserved at 2 × 4096 = 8192 floats, twice the normalization segment above. Like that
        /// segment, its capacity is fixed and does not scale with maxNumberOfSymbols.
        /// </summary>
        private ArraySegmentEx<float> _symbolModulationMapV = new ArraySegmentEx<float>();
        /// <summary>
        /// Capacity is 2 × MaxNumberOfSymbols, so a handler built for 1000 symbols reserves 2000
        /// floats here. _symbolOffsetDecisionPointV is sized identically, and both are the only
        /// result segments that scale directly with the symbol limit rather than with
        /// MaxNumberOfPoints.
        /// </summary>
        private ArraySegmentEx<float> _symbolDecisionPointV = new ArraySegmentEx<float>();
        /// <summary>
        /// The largest symbol-based buffer, at 2 × MaxNumberOfPoints. With 1000 symbols,
        /// MaxNumberOfPoints is 20000, so this reserves 40000 floats. The reference and both
        /// normalized segments share that size.
        /// </summary>
        private ArraySegmentEx<float> _symbolCompensatedMeasuredV = new ArraySegmentEx<float>();
        /// <summary>
        /// One of the MaxNumberOfPoints-sized segments (20000 floats for 1000 symbols), together
        /// with the magnitude error, phase error and symbol error segments and their offset
        /// counterparts.
        /// </summary>
        private ArraySegmentEx<float> _symbolEvmV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolMagnitudeErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolPhaseErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolReferenceV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolNormalizedMeasV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolNormalizedRefV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolErrorV = new ArraySegmentEx<float>();
        /// <summary>
        /// Refreshed only while EqualizerOn is true. Setup removes its wrapper from _outputData
        /// when EqualizerOn is false, together with the wrappers of _channelResponseV and
        /// _eqResponseV, and GetBebopOutputResults also checks the flag before copying.
        /// </summary>
        private ArraySegmentEx<float> _channelFrequencyResponseV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _channelResponseV = new ArraySegmentEx<float>();
        /// <summary>
        /// Published under the EqualizerV key rather than a name matching the field. Its capacity
        /// is 2 × MaxNumberOfEqResponsePoints = 3960 floats.
        /// </summary>
        private ArraySegmentEx<float> _eqResponseV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolOffsetDecisionPointV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolOffsetEvmV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolOffsetMagnitudeErrorV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolOffsetPhaseErrorV = new ArraySegmentEx<float>();
        /// <summary>
        /// Published under the InstSpectrumV key. This segment and the six spectrum segments after
        /// it each receive MaxNumberOfFftSize floats.
        /// </summary>
        private ArraySegmentEx<float> _iqRawSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _measSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _normalizedMeasSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _refSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _normalizedRefSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolEvmSpectrumV = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> _symbolNormalizedEvmSpectrumV = new ArraySegmentEx<float>();
        /// <summary>
        /// Wrapped in a ManagedBitVector rather than a ManagedVector and published under
        /// DemodBitsBV. Its capacity is MaxNumberOfDemodBits, 12 floats per symbol, so 1000 symbols
        /// reserve 12000.
        /// </summary>
        private ArraySegmentEx<float> _demodBitsV = new ArraySegmentEx<float>();
        /// <summary>
        /// Same size and wrapper type as _demodBitsV, published under BurstDemodBitsBV.
        /// </summary>
        private ArraySegmentEx<float> _burstDemodBitsV = new ArraySegmentEx<float>();

        #endregion

        #region Parameters

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            // ConstructVariables registers this entry as null. At ExecuteTask time, whatever
            // object is stored here is passed to the engine as the input record by SetInputData.
            // The record length is not read from this segment: it comes from the separate
            // DataLength entry, which has no property in this class.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.Data].Value;
            }
            set
            {
                // Assigning Data leaves DataLength untouched. SetInputData reads the two entries
                // independently, so a new record of a different size needs DataLength updated
                // through m_Variables as well, or the engine is told the old length.
                m_Variables[NameStrings.Data].Value = value;
            }
        }
        
        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int AcquisitionPoints
        {
            // Defaults to 20000. The cast is an unboxing, so it succeeds only while the entry
            // holds a boxed int. Going through the typed setter below guarantees that, whereas
            // writing m_Variables directly with another numeric type would make this getter throw
            // InvalidCastException.
            get
            {
                return (int)m_Variables[NameStrings.AcquisitionPoints].Value;
            }
            set
            {
                m_Variables[NameStrings.AcquisitionPoints].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float Alpha
        {
            // Defaults to 0.15f and must stay a boxed float for this unboxing to work.
            // SetBebopParams forwards the entry under the same key next to the filter types it
            // shapes.
            get
            {
                return (float)m_Variables[NameStrings.Alpha].Value;
            }
            set
            {
                // Like each parameter setter in this class, this only stores the boxed value in
                // m_Variables. SetBebopParams copies it into _parameterData during Apply, and
                // ExecuteTask runs Apply only after Setup or IsRestart = true has set
                // m_isRestarted. A change made between two runs without a restart leaves the
                // engine using the old value.
                m_Variables[NameStrings.Alpha].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool AntiAliasingFilterFlag
        {
            // Backed by the AntiAliasingFilteringFlag key, whose spelling differs from the
            // property name. It defaults to false and is forwarded by SetBebopParams next to the
            // IF filter bandwidth and flag.
            get
            {
                return (bool)m_Variables[NameStrings.AntiAliasingFilteringFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.AntiAliasingFilteringFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool AutoCarrierFreqFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.AutoCarrierFreq].Value;
            }
            set
            {
                m_Variables[NameStrings.AutoCarrierFreq].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool AutoCarrierPhaseFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.AutoCarrierPhase].Value;
            }

            set
            {
                m_Variables[NameStrings.AutoCarrierPhase].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool AutoSyncFlag
        {
            // Defaults to false. It is forwarded alongside SyncMode, which on its own decides
            // whether burst start and end indices are copied back after a run.
            get
            {
                return (bool)m_Variables[NameStrings.AutoSync].Value;
            }
            set
            {
                m_Variables[NameStrings.AutoSync].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int AvgNumber
        {
            get
            {
                return (int)m_Variables[NameStrings.AvgNumber].Value;
            }
            set
            {
                m_Variables[NameStrings.AvgNumber].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool AvgOnFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.AvgOn].Value;
            }
            set
            {
                m_Variables[NameStrings.AvgOn].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float BurstSearchThreshold
        {
            // Defaults to -15f and is stored as a float. The separate BurstThresholdInDB entry is
            // a double defaulting to -30.0, so the two thresholds need different boxed types when
            // written through m_Variables directly.
            get
            {
                return (float)m_Variables[NameStrings.BurstSearchThreshold].Value;
            }
            set
            {
                m_Variables[NameStrings.BurstSearchThreshold].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int CarrierMode
        {
            // Defaults to 1. It is passed to the engine as a plain int, with no range check in
            // this class.
            get
            {
                return (int)m_Variables[NameStrings.CarrierMode].Value;
            }
            set
            {
                m_Variables[NameStrings.CarrierMode].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int CodeWordLength
        {
            // Defaults to 2. Besides being sent as a parameter, SetBebopParams uses it as the
            // group size when packing StateCodeWordBitV and SyncWordBitV: an 8-bit array with
            // length 2 becomes a bit vector of Length 4. A value of 0 would throw
            // DivideByZeroException in PutVectorIntoBebopBitVector.
            get
            {
                return (int)m_Variables[NameStrings.CodeWordLength].Value;
            }
            set
            {
                m_Variables[NameStrings.CodeWordLength].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool CompensateDroopFlag
        {
            // Defaults to false. The SymbolDroopRate output is copied back after each successful
            // run whatever this flag holds.
            get
            {
                return (bool)m_Variables[NameStrings.CompensateDroop].Value;
            }
            set
            {
                m_Variables[NameStrings.CompensateDroop].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool CompensateIQOffsetFlag
        {
            // Defaults to false. SymbolIQOffset is read back on each successful run independently
            // of this setting.
            get
            {
                return (bool)m_Variables[NameStrings.CompensateIQOffset].Value;
            }
            set
            {
                m_Variables[NameStrings.CompensateIQOffset].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool DemodBitsComputeFlag
        {
            // Defaults to false. GetBebopOutputResults still copies DemodBitsBV and
            // BurstDemodBitsBV on every successful run, whatever this flag holds.
            get
            {
                return (bool)m_Variables[NameStrings.DemodBitsComputeFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.DemodBitsComputeFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool DerivedSpecFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.DerivedSpecFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.DerivedSpecFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool DerotateIQConstellationFlag
        {
            // Backed by the DerotateIqConstellation key, default false, and forwarded at Apply
            // next to DoSpectrumCalculation.
            get
            {
                return (bool)m_Variables[NameStrings.DerotateIqConstellation].Value;
            }
            set
            {
                m_Variables[NameStrings.DerotateIqConstellation].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool DoSpectrumCalculationFlag
        {
            // Defaults to false. The spectrum vectors and their RBW and ENBW scalars are copied
            // back on each successful run whatever this is set to.
            get
            {
                return (bool)m_Variables[NameStrings.DoSpectrumCalculation].Value;
            }
            set
            {
                m_Variables[NameStrings.DoSpectrumCalculation].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float EqualizerAdaptationConstant
        {
            // Defaults to 0.1f, so the entry is a boxed float. Storing a double through
            // m_Variables would make this unboxing throw InvalidCastException.
            get
            {
                return (float)m_Variables[NameStrings.EqualizerAdaptationConstant].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerAdaptationConstant].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool EqualizerHoldFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.EqualizerHold].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerHold].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int EqualizerLengthInSymbol
        {
            // Defaults to 11 symbols. It is forwarded at Apply together with the other equalizer
            // settings.
            get
            {
                return (int)m_Variables[NameStrings.EqualizerLengthInSymbol].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerLengthInSymbol].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool EqualizerOnFlag
        {
            // Read straight from m_Variables in two places. Setup drops the three equalizer
            // outputs from _outputData when this is false, and GetBebopOutputResults copies them
            // only when it is true. If it is turned on after Setup without another Setup, those
            // keys stay absent and the equalizer vectors are not refreshed.
            get
            {
                return (bool)m_Variables[NameStrings.EqualizerOn].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerOn].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool EqualizerOutputOnFlag
        {
            // Defaults to true in ConstructVariables.
            get
            {
                return (bool)m_Variables[NameStrings.EqualizerOutputOn].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerOutputOn].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool EqualizerResetFlag
        {
            // Defaults to false. Like every equalizer setting, it reaches the engine once per
            // Apply rather than once per ExecuteTask, so a reset request takes effect only with a
            // restart.
            get
            {
                return (bool)m_Variables[NameStrings.EqualizerReset].Value;
            }
            set
            {
                m_Variables[NameStrings.EqualizerReset].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public string ErrorVectorSpectrumWindow
        {
            // Defaults to HANNING. The string is passed to the engine as is, with no validation in
            // this class.
            get
            {
                return (string)m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value;
            }
            set
            {
                m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool EvmRefPowerAsRMS
        {
            get
            {
                return (bool)m_Variables[NameStrings.EvmRefPowerAsRMS].Value;
            }
            set
            {
                m_Variables[NameStrings.EvmRefPowerAsRMS].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public string FlexModulationFormat
        {
            // Defaults to OQPSK. SetBebopParams and GetBebopOutputResults compare it with ==, an
            // ordinal case-sensitive match, against NFSK, HCPM, CPM, APSK, ASK and PSKEDGE to
            // choose extra parameters and outputs. Any other value, including a lower-case
            // spelling, exchanges only the common set.
            get
            {
                return (string)m_Variables[NameStrings.FlexModulationFormat].Value;
            }
            set
            {
                // A null format makes every string comparison false rather than throwing, so the
                // run proceeds with only the common parameters and outputs.
                m_Variables[NameStrings.FlexModulationFormat].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float IfFilterBandwidth
        {
            // Defaults to 1e6f, a boxed float, and is forwarded with IfFilteringFlag.
            get
            {
                return (float)m_Variables[NameStrings.IfFilterBandwidth].Value;
            }
            set
            {
                m_Variables[NameStrings.IfFilterBandwidth].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool IfFilteringFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.IfFilteringFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.IfFilteringFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool IQContellationComputeFlag
        {
            // Defaults to false and is forwarded at Apply under the IQConstellationComputeFlag
            // key.
            get
            {
                return (bool)m_Variables[NameStrings.IQConstellationComputeFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.IQConstellationComputeFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool LeastSignificantBitFirstFlag
        {
            // Defaults to false. SetBebopParams writes it just before packing the code word bit
            // vectors.
            get
            {
                return (bool)m_Variables[NameStrings.LeastSignificantBitFirst].Value;
            }
            set
            {
                m_Variables[NameStrings.LeastSignificantBitFirst].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        [Description("Allows client to rotate the IQ constellation by the specified amount in radians.")]
        public double MAryModemPhaseOffset
        {
            // Defaults to 0.0 as a double, so the entry must stay a boxed double for this unboxing
            // to succeed.
            get
            {
                return (double)m_Variables[NameStrings.MAryModemPhaseOffset].Value;
            }
            set
            {
                m_Variables[NameStrings.MAryModemPhaseOffset].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int MaxBurstLengthSymbols
        {
            // Defaults to 100000, and MinBurstLengthSymbols defaults to 1. No ordering between the
            // two is checked here: both are sent to the engine as given.
            get
            {
                return (int)m_Variables[NameStrings.MaxBurstLengthSymbols].Value;
            }
            set
            {
                m_Variables[NameStrings.MaxBurstLengthSymbols].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public string MeasFilterType
        {
            // Defaults to ROOT_RAISED_COSINE, and RefFilterType defaults to RAISED_COSINE. The
            // user-defined filter arrays UdMeasFilterV and UdRefFilterV are sent at every Apply
            // regardless of the chosen type.
            get
            {
                return (string)m_Variables[NameStrings.MeasFilterType].Value;
            }
            set
            {
                m_Variables[NameStrings.MeasFilterType].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int MinBurstLengthSymbols
        {
            get
            {
                return (int)m_Variables[NameStrings.MinBurstLengthSymbols].Value;
            }
            set
            {
                m_Variables[NameStrings.MinBurstLengthSymbols].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool PreFrequencyEstimationFlag
        {
            // Defaults to false. The PreFrequencyEstimation result is copied back after each
            // successful run whatever this flag holds.
            get
            {
                return (bool)m_Variables[NameStrings.PreFrequencyEstimationFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.PreFrequencyEstimationFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int PreTriggerPoints
        {
            // Defaults to 0 and is forwarded at Apply.
            get
            {
                return (int)m_Variables[NameStrings.PreTriggerPoints].Value;
            }
            set
            {
                m_Variables[NameStrings.PreTriggerPoints].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public string RefFilterType
        {
            get
            {
                return (string)m_Variables[NameStrings.RefFilterType].Value;
            }
            set
            {
                m_Variables[NameStrings.RefFilterType].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int resultLengthInSymbol
        {
            // The requested result length, default 800. The length the engine actually produced
            // comes back separately as ActualResultLengthInSymbol.
            get
            {
                return (int)m_Variables[NameStrings.ResultLengthInSymbol].Value;
            }
            set
            {
                m_Variables[NameStrings.ResultLengthInSymbol].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SamplesPerSymbol
        {
            // Defaults to 1 and is forwarded at Apply.
            get
            {
                return (int)m_Variables[NameStrings.SamplesPerSymbol].Value;
            }
            set
            {
                m_Variables[NameStrings.SamplesPerSymbol].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float SamplingFrequency
        {
            // Defaults to 7.5e6f. It is the first entry SetBebopParams writes.
            get
            {
                return (float)m_Variables[NameStrings.SamplingFrequency].Value;
            }
            set
            {
                m_Variables[NameStrings.SamplingFrequency].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool SpectralInversionFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.SpectralInversionFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.SpectralInversionFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float SymbolRate
        {
            // Defaults to 6.9e6f, stored as a boxed float.
            get
            {
                return (float)m_Variables[NameStrings.SymbolRate].Value;
            }
            set
            {
                m_Variables[NameStrings.SymbolRate].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SyncMode
        {
            // Defaults to 0. GetBebopOutputResults copies BurstStartIndex and BurstEndIndex only
            // when this is non-zero. With 0, those outputs keep whatever they held before, which
            // is 0 until a run in another mode updates them.
            get
            {
                return (int)m_Variables[NameStrings.SyncMode].Value;
            }
            set
            {
                m_Variables[NameStrings.SyncMode].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SyncSearchSymbolOffset
        {
            // Defaults to 0 and is forwarded at Apply.
            get
            {
                return (int)m_Variables[NameStrings.SyncSearchSymbolOffset].Value;
            }
            set
            {
                m_Variables[NameStrings.SyncSearchSymbolOffset].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float SyncTimingAdjust
        {
            // Defaults to 0.0f, a boxed float.
            get
            {
                return (float)m_Variables[NameStrings.SyncTimingAdjust].Value;
            }
            set
            {
                m_Variables[NameStrings.SyncTimingAdjust].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool UseClientCodeWordsFlag
        {
            // Defaults to false. The StateCodeWordBitV and SyncWordBitV arrays are packed and sent
            // on every Apply whatever this flag says.
            get
            {
                return (bool)m_Variables[NameStrings.UseClientCodeWords].Value;
            }
            set
            {
                m_Variables[NameStrings.UseClientCodeWords].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool T0OnlyComputeFlag
        {
            // Defaults to false and is forwarded at Apply.
            get
            {
                return (bool)m_Variables[NameStrings.T0OnlyComputeFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.T0OnlyComputeFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool BDifferential
        {
            // Defaults to false and is forwarded at Apply.
            get
            {
                return (bool)m_Variables[NameStrings.BDifferential].Value;
            }
            set
            {
                m_Variables[NameStrings.BDifferential].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool BurstAlignGSMHalfBitOffsetFlag
        {
            // Defaults to false and is forwarded at Apply.
            get
            {
                return (bool)m_Variables[NameStrings.BurstAlignGSMHalfBitOffsetFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.BurstAlignGSMHalfBitOffsetFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool GatedAnalysisFlag
        {
            // Defaults to false and is forwarded at Apply.
            get
            {
                return (bool)m_Variables[NameStrings.GatedAnalysisFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.GatedAnalysisFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float IqVectorRatio
        {
            // Defaults to 1.0f and is forwarded at Apply.
            get
            {
                return (float)m_Variables[NameStrings.IqVectorRatio].Value;
            }
            set
            {
                m_Variables[NameStrings.IqVectorRatio].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool MultiCarrierTolerantFilterOnFlag
        {
            // Defaults to false and is forwarded at Apply.
            get
            {
                return (bool)m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int TimeSlotNumber
        {
            // Backed by the TimeSlotNo key, default 0, and forwarded with TimeSlotOnFlag and
            // TimeSlotType.
            get
            {
                return (int)m_Variables[NameStrings.TimeSlotNo].Value;
            }
            set
            {
                m_Variables[NameStrings.TimeSlotNo].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool TimeSlotOnFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.TimeSlotOnFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.TimeSlotOnFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int TimeSlotType
        {
            get
            {
                return (int)m_Variables[NameStrings.TimeSlotType].Value;
            }
            set
            {
                m_Variables[NameStrings.TimeSlotType].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double BurstThresholdInDB
        {
            // A boxed double with default -30.0, unlike the float BurstSearchThreshold.
            get
            {
                return (double)m_Variables[NameStrings.BurstThresholdInDB].Value;
            }
            set
            {
                m_Variables[NameStrings.BurstThresholdInDB].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float PreFrequencyEstimationMaxFreq
        {
            // Defaults to 0.0f and is sent with PreFrequencyEstimationFlag on every Apply.
            get
            {
                return (float)m_Variables[NameStrings.PreFrequencyEstimationMaxFreq].Value;
            }
            set
            {
                m_Variables[NameStrings.PreFrequencyEstimationMaxFreq].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float AskRefModulationDepth
        {
            // Backed by the RefModulationDepth key, default 100.0f. SetBebopParams sends it only
            // when FlexModulationFormat is exactly ASK, together with ASKEncoding.
            get
            {
                return (float)m_Variables[NameStrings.RefModulationDepth].Value;
            }
            set
            {
                m_Variables[NameStrings.RefModulationDepth].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool ClockErrorEstimationFlag
        {
            // Defaults to true, while ClockErrorCompensationFlag defaults to false. ClkErrorInHz
            // and ClkDrift are read back after each successful run independently of either flag.
            get
            {
                return (bool)m_Variables[NameStrings.ClockErrorEstimationFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.ClockErrorEstimationFlag].Value = value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool ClockErrorCompensationFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.ClockErrorCompensationFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.ClockErrorCompensationFlag].Value = value;
            }
        }
        #endregion

        #region Outputs

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int ActualResultLengthInSymbol
        {
            // Output properties have no setter. GetBebopOutputResults overwrites the entry from
            // _outputData only after a run in which both go and getOutputData succeeded. Otherwise
            // the previous value stays, which for this property starts at 1.
            get
            {
                return (int)m_Variables[NameStrings.ActualResultLengthInSymbol].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int BurstEndIndex
        {
            // Refreshed only when SyncMode is non-zero.
            get
            {
                return (int)m_Variables[NameStrings.BurstEndIndex].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool BurstFoundFlag
        {
            // Copied back with the other status flags at the start of GetBebopOutputResults. The
            // cast needs the engine to leave a boxed bool under this key.
            get
            {
                return (bool)m_Variables[NameStrings.BurstFound].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int BurstStartIndex
        {
            // Like BurstEndIndex, left untouched by runs with SyncMode 0.
            get
            {
                return (int)m_Variables[NameStrings.BurstStartIndex].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> ChannelFrequencyResponseVector
        {
            // After a successful run with EqualizerOn, this is the Data of the ManagedVector
            // stored in _outputData, which AddOutputDataElements set to
            // _channelFrequencyResponseV. The cast throws if that Data object is something other
            // than an ArraySegmentEx<float>.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.ChannelFrequencyResponseV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> ChannelResponseVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.ChannelResponseV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> EqualizerV
        {
            // Reads the same EqualizerV entry as EqualizerVector. Its segment is _eqResponseV.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.EqualizerV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float EqualizerRmsError
        {
            // Seeded as 0.0f in both m_Variables and _outputData, so this float unboxing holds
            // until the engine places another type under the key.
            get
            {
                return (float)m_Variables[NameStrings.EqualizerRmsError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> EqualizerRmsErrorVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.EqualizerRmsErrorV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> EqualizerVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.EqualizerV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool InsufficientInputDataFlag
        {
            // Copied back with BurstFound and SyncWordFound on each successful run.
            get
            {
                return (bool)m_Variables[NameStrings.InsufficientInputData].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float IQGainImbalanceInDb
        {
            get
            {
                return (float)m_Variables[NameStrings.IqGainImbalanceInDb].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float IQQuadratureSkewInDegs
        {
            get
            {
                return (float)m_Variables[NameStrings.IqQuadratureSkewInDegs].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> MagnitudeNoiseSpectrumVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.MagnitudeNoiseSpectrumV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> MeasuredSpectrumVector
        {
            // Wraps _measSpectrumV. ReleaseResources points it back at that segment with length
            // zero.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.MeasuredSpectrumV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> ModulationSymbolMapVector
        {
            // Wraps _symbolModulationMapV, whose capacity is 8192 floats.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.ModulationSymbolMapV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> PhaseNoiseSpectrumVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.PhaseNoiseSpectrumV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolCompensateMeasuredVector
        {
            // Backed by the SymbolCompensatedMeasuredV key and the segment of the same name.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolCompensatedMeasuredV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolDecisionPointVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolDecisionPointV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolDroopRate
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolDroopRate].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolErrorVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolErrorV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolErrorVectorSpectrumVector
        {
            // Wraps _symbolEvmSpectrumV. Its resolution bandwidth is copied into the separate
            // SymbolErrorVectorSpectrumRBW entry, which has no property here.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolErrorVectorSpectrumV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SymbolEVMPointsPerDecision
        {
            get
            {
                return (int)m_Variables[NameStrings.SymbolEVMPointsPerDecision].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolEVMVector
        {
            // Wraps _symbolEvmV. The entry under SymbolOffsetEVMV holds the offset variant in
            // _symbolOffsetEvmV.
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolEVMV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolFrequencOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolFrequencyOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolGainImbalance
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolGainImbalance].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolIQOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolIQOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolMagnitudeErrorVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolMagnitudeErrorV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolMagnitudeOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolMagnitudeOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolNormalizedMeasVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolNormalizedMeasV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolNormalizedRefVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolNormalizedRefV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolPeakEVM
        {
            // A double copied back on each successful run, with its position available through
            // SymbolPeakEVMIndex.
            get
            {
                return (double)m_Variables[NameStrings.SymbolPeakEVM].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SymbolPeakEVMIndex
        {
            get
            {
                return (int)m_Variables[NameStrings.SymbolPeakEVMIndex].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SymbolPeakMagErrorIndex
        {
            get
            {
                return (int)m_Variables[NameStrings.SymbolPeakMagErrorIndex].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolPeakMagnitudeError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolPeakMagnitudeError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolPeakPhaseError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolPeakPhaseError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int SymbolPeakPhaseErrorIndex
        {
            get
            {
                return (int)m_Variables[NameStrings.SymbolPeakPhaseErrorIndex].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolPhaseErrorVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolPhaseErrorV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolPhaseOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolPhaseOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolQuadError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolQuadError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public ArraySegmentEx<float> SymbolReferenceVector
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolReferenceV].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRho
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolRho].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRmsEVM
        {
            // Copied from the engine's double placeholder. The offset variant is stored under
            // SymbolOffsetRmsEVM without a property.
            get
            {
                return (double)m_Variables[NameStrings.SymbolRmsEVM].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRmsFrequencyError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolRmsFrequencyError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRmsMagnitudeError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolRmsMagnitudeError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRmsPhaseError
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolRmsPhaseError].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolRmsPhaseError2007
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolRmsPhaseError2007].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double SymbolSNR
        {
            get
            {
                return (double)m_Variables[NameStrings.SymbolSNR].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public bool SyncWordFoundFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.SyncWordFound].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double TimingEstimationOffset
        {
            get
            {
                return (double)m_Variables[NameStrings.TimingEstimationOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double TotalFrequencyEstimation
        {
            get
            {
                return (double)m_Variables[NameStrings.TotalFrequencyEstimation].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public double TotalPhaseEstimation
        {
            get
            {
                return (double)m_Variables[NameStrings.TotalPhaseEstimation].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int UsedBurstOffsetInSamples
        {
            get
            {
                return (int)m_Variables[NameStrings.UsedBurstOffsetInSamples].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public int UsedBurstWidthInSamples
        {
            get
            {
                return (int)m_Variables[NameStrings.UsedBurstWidthInSamples].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float CarrierFrequencyOffset
        {
            // Updated only when FlexModulationFormat is NFSK, HCPM or CPM. For other formats it
            // keeps its last value, which is initially 0.0f.
            get
            {
                return (float)m_Variables[NameStrings.CarrierFrequencyOffset].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler Parameters")]
        public float FrequencyDeviation
        {
            // Follows the same format rule as CarrierFrequencyOffset.
            get
            {
                return (float)m_Variables[NameStrings.FrequencyDeviation].Value;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler HW Setup Data")]
        public Hashtable HwSetupData
        {
            // Returns the live table rather than a copy. Setup, Initialize and PrepareResources
            // clear and reseed it, and GetBebopSettlingTime fills it, so a caller holding the
            // reference sees those changes.
            get
            {
                return _hwSetupData;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler HW Setup Data")]
        public int Error
        {
            // m_error is written only when go fails, and nothing in this class clears it. After a
            // later successful run it therefore still shows the earlier failure's code.
            get
            {
                // This returns the engine error code reported by the last failed run.
                return m_error;
            }
        }

        /// <summary></summary>
        [Category("DigitalDemod Handler HW Setup Data")]
        public bool IsRestart
        {
            get
            {
                return m_isRestarted;
            }
            set
            {
                // Setting true makes the next ExecuteTask run Apply again, re-sending every
                // parameter and re-running init. ExecuteTask sets it back to false right after.
                m_isRestarted = value;
            }
        }

        /// <summary></summary>
        public int HwSettlintLengthInSymbol { get; private set; }

        /// <summary></summary>
        public int HwSettlintLengthInSample { get; private set; }

        /// <summary></summary>
        public int HwMinimumRecordLengthInSamples { get; private set; }

        /// <summary></summary>
        public int SettlingLengthInSymbol { get; private set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bebopServer"></param>
        /// <param name="maxNumberOfSymbols"></param>
        public DigitalDemodBebopHandler(IBebopServer bebopServer, int maxNumberOfSymbols) 
            : base(bebopServer)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Constructor", "DigitalDemodBebopHandler");
            // The derived limits size the result segments in DoOnAllocateArraySegments. With
            // maxNumberOfSymbols = 1000, MaxNumberOfPoints is 20000 and MaxNumberOfDemodBits is
            // 12000.
            MaxNumberOfSymbols = maxNumberOfSymbols;
            // Plain int arithmetic. In the default unchecked context, a limit above int.MaxValue /
            // 20 (about 107 million symbols) wraps to a wrong, possibly negative capacity. The 2 ×
            // MaxNumberOfPoints sizes in DoOnAllocateArraySegments wrap at half that.
            MaxNumberOfPoints = maxNumberOfSymbols * 20;
            MaxNumberOfDemodBits = maxNumberOfSymbols * 12;
        }

        /// <summary>
        /// Capacity limits assigned once in the constructor and read only by
        /// DoOnAllocateArraySegments.
        /// </summary>
        readonly int MaxNumberOfSymbols;
        readonly int MaxNumberOfPoints;
        readonly int MaxNumberOfDemodBits;

        /// <summary></summary>
        protected override void ConstructVariables()
        {
            // One-element placeholder arrays. The same instances are registered under several keys
            // below: the float array under the filter, custom APSK and SymbolNormalizationV keys,
            // and the bool array under both code word keys. Writing into one in place would
            // therefore change every entry sharing it, so assign a new array instead.
            double[] dblArrayDummy = new double[1];
            float[] fltArrayDummy = new float[1];
            int[] intArrayDummy = new int[1];
            bool[] boolArrayDummy = new bool[1];

            // A local ArrayManager over the one-element float array gives initArraySegF a single
            // float of storage. Each output vector entry seeded with initArraySegF below then
            // starts as that same one-element segment until a run or ClearArrayElements replaces
            // it.
            var mgr = new ArrayManager<float>(fltArrayDummy);
            mgr.AllocSegment(initArraySegF, fltArrayDummy.Length);

            //#0 -HM2558 -GD051.TDemod.Input -Data (read V input "Data" returns array)
            m_Variables.Add(NameStrings.Data, null);

            //#0 -HM2558 -GD051.TDemod.Input -Data Length
            //#0 -HM2558 -GD053.TDemod.Input -Pass IQ data vector length to handler
            m_Variables.Add(NameStrings.DataLength, -999);

            //#0 -HM2558 -GD051.TDemod.Input -Acquisition Points
            m_Variables.Add(NameStrings.AcquisitionPoints, 20000);

            //#0 -HM2558 -GD051.TDemod.Input -Anti-aliasing Filter On
            m_Variables.Add(NameStrings.AntiAliasingFilteringFlag, false);

            //#0 -HM2558 -GD051.TDemod.Input -IF Filter Bandwidth
            m_Variables.Add(NameStrings.IfFilterBandwidth, 1e6f);

            //#0 -HM2558 -GD051.TDemod.Input -IF Filter On
            m_Variables.Add(NameStrings.IfFilteringFlag, false);

            //#0 -HM2558 -GD051.TDemod.Format -Format = Nonstandard
            m_Variables.Add(NameStrings.StandardSetup, "NONSTANDARD");

            //#0 -HM2558 -GD051.TDemod.Format -Flex Modulation Format
            m_Variables.Add(NameStrings.FlexModulationFormat, "OQPSK");

            //#0 -HM2558 -GD051.TDemod.Format -Code Word Length
            m_Variables.Add(NameStrings.CodeWordLength, 2);

            //#0 -HM2558 -GD051.TDemod.Modulation -Meas Filter -Root_raised_cosine
            m_Variables.Add(NameStrings.MeasFilterType, "ROOT_RAISED_COSINE");

            //#0 -HM2558 -GD051.TDemod.Modulation -Reference Filter -You control these with root raised cosine
            m_Variables.Add(NameStrings.RefFilterType, "RAISED_COSINE");

            //#0 -HM2558 -GD051.TDemod.Modulation -Filter Alpha
            m_Variables.Add(NameStrings.Alpha, 0.15f);

            //#0 -HM2558 -GD051.TDemod.Modulation -Symbol Rate
            m_Variables.Add(NameStrings.SymbolRate, 6.9e6f);

            //#0 -HM2558 -GD051.TDemod.Modulation -Result Length, 800
            m_Variables.Add(NameStrings.ResultLengthInSymbol, 800);

            //#0 -HM2558 -GD051.TDemod.Modulation -Auto Sync
            m_Variables.Add(NameStrings.AutoSync, false);

            //#0 -HM2558 -GD051.TDemod.Modulation -Sync Mode
            m_Variables.Add(NameStrings.SyncMode, 0);

            //#0 -HM2558 -GD051.TDemod.Modulation -Sampling Frequency
            m_Variables.Add(NameStrings.SamplingFrequency, 7.5e6f);

            //#0 -HM2558 -GD051.TDemod.Modulation -Samples / Symbol
            m_Variables.Add(NameStrings.SamplesPerSymbol, 1);

            //#0 -HM2558 -GD051.TDemod.Equalizer -Equalizer
            m_Variables.Add(NameStrings.EqualizerOn, false);

            //#0 -HM2558 -GD051.TDemod.Equalizer -Equalizer Out On
            m_Variables.Add(NameStrings.EqualizerOutputOn, true);

            //#0 -HM2558 -GD051.TDemod.Equalizer -HOLD
            m_Variables.Add(NameStrings.EqualizerHold, false);

            //#0 -HM2558 -GD051.TDemod.Equalizer -Equ. Length
            m_Variables.Add(NameStrings.EqualizerLengthInSymbol, 11);

            //#0 -HM2558 -GD051.TDemod.Equalizer -Reset
            m_Variables.Add(NameStrings.EqualizerReset, false);

            //#0 -HM2558 -GD051.TDemod.Equalizer -Adaptation constant
            m_Variables.Add(NameStrings.EqualizerAdaptationConstant, 0.1f); // 1.0 LS # GSM needs this value 0.1

            //#0 -HM2558 -GD051.TDemod.SignalNorm -Meas. TX Power
            m_Variables.Add(NameStrings.EvmRefPowerAsRMS, true);

            //#0 -HM2558 -GD051.TDemod.Input -Spectral Inversion
            m_Variables.Add(NameStrings.SpectralInversionFlag, false);

            //#0 -HM2558 -GD051.TDemod.? -Sync Timing Adjust
            m_Variables.Add(NameStrings.SyncTimingAdjust, 0.0f);

            //#0 -HM2558 -GD051.TDemod.? -M-ary modem phase offset
            m_Variables.Add(NameStrings.MAryModemPhaseOffset, 0.0);

            // LowSNREnhancementOn has no property in this class but is forwarded by
            // SetBebopParams, so it can be changed only through m_Variables.
            m_Variables.Add(NameStrings.LowSNREnhancementOn, false);
            m_Variables.Add(NameStrings.EnableDataSplitForSync, true);
            m_Variables.Add(NameStrings.DataBlockSizeInSymbol, 4000);
            m_Variables.Add(NameStrings.SkipEvmCalculation, false);

            //#0 -HM2558 -GD051.TDemod.Spectrum param -iq spectrum estimatation flag
            m_Variables.Add(NameStrings.SpectrumEstimationFlag, true);

            //***** Extra BebopParameters
            m_Variables.Add(NameStrings.ClockErrorEstimationFlag, true);
            // Compensation starts off while estimation starts on.
            m_Variables.Add(NameStrings.ClockErrorCompensationFlag, false);

            m_Variables.Add(NameStrings.IQConstellationComputeFlag, false);
            m_Variables.Add(NameStrings.T0OnlyComputeFlag, false);
            m_Variables.Add(NameStrings.BDifferential, false);
            m_Variables.Add(NameStrings.BurstAlignGSMHalfBitOffsetFlag, false);
            // BurstSearchThreshold is boxed as a float and BurstThresholdInDB as a double. Each
            // property getter unboxes to exactly that type.
            m_Variables.Add(NameStrings.BurstSearchThreshold, -15f);
            m_Variables.Add(NameStrings.BurstThresholdInDB, -30.0);
            m_Variables.Add(NameStrings.CarrierMode, 1);
            m_Variables.Add(NameStrings.CompensateDroop, false);
            m_Variables.Add(NameStrings.CompensateIQOffset, false);
            m_Variables.Add(NameStrings.DemodBitsComputeFlag, false);
            m_Variables.Add(NameStrings.DerivedSpecFlag, false);
            m_Variables.Add(NameStrings.DerotateIqConstellation, false);
            m_Variables.Add(NameStrings.DoSpectrumCalculation, false);
            // Window name sent as a plain string. The engine interprets it.
            m_Variables.Add(NameStrings.ErrorVectorSpectrumWindow, "HANNING");
            m_Variables.Add(NameStrings.GatedAnalysisFlag, false);
            m_Variables.Add(NameStrings.IqVectorRatio, 1.0f);
            m_Variables.Add(NameStrings.LeastSignificantBitFirst, false);
            m_Variables.Add(NameStrings.MaxBurstLengthSymbols, 100000);
            m_Variables.Add(NameStrings.MinBurstLengthSymbols, 1);
            m_Variables.Add(NameStrings.MultiCarrierTolerantFilterOnFlag, false);
            m_Variables.Add(NameStrings.PreFrequencyEstimationFlag, false);
            m_Variables.Add(NameStrings.PreFrequencyEstimationMaxFreq, 0.0f);
            m_Variables.Add(NameStrings.PreTriggerPoints, 0);
            m_Variables.Add(NameStrings.SyncSearchSymbolOffset, 0);
            m_Variables.Add(NameStrings.TimeSlotNo, 0);
            m_Variables.Add(NameStrings.TimeSlotOnFlag, false);
            m_Variables.Add(NameStrings.TimeSlotType, 0);
            m_Variables.Add(NameStrings.UseClientCodeWords, false);
            // Both code word entries start as the same one-element bool array. With the default
            // CodeWordLength of 2, SetBebopParams packs each into a bit vector of Length 1 / 2 =
            // 0.
            m_Variables.Add(NameStrings.StateCodeWordBitV, boolArrayDummy);
            m_Variables.Add(NameStrings.SyncWordBitV, boolArrayDummy);
            // The filter entries start as the one-element float array. PutVectorIntoBebopVector
            // copies their contents into arrays owned by the parameter table's vectors, so the
            // engine never holds these arrays themselves.
            m_Variables.Add(NameStrings.UdMeasFilterV, fltArrayDummy);
            m_Variables.Add(NameStrings.UdRefFilterV, fltArrayDummy);

            // Sent only when FlexModulationFormat is NFSK, HCPM or CPM. ClientFMFreqDev is a boxed
            // double.
            m_Variables.Add(NameStrings.UseClientFMFreqDevFlag, false);
            m_Variables.Add(NameStrings.ClientFMFreqDev, 0.0);

            // These three have no property but are forwarded on every Apply, so they are set
            // through m_Variables.
            m_Variables.Add(NameStrings.EnableBurstDemodBits, false);
            m_Variables.Add(NameStrings.UseDefaultGrayCodeWords, false);
            m_Variables.Add(NameStrings.CoupleSPStoGainImbQuadSkew, false);

            // APSK ring description, sent only when FlexModulationFormat is APSK. The three
            // vectors share the placeholder float array until replaced, and CustomAPSKnumRings
            // starts at 0.
            m_Variables.Add(NameStrings.CustomAPSKRelRingMagnitudesV, fltArrayDummy);
            m_Variables.Add(NameStrings.CustomAPSKinitialPhasePerRingV, fltArrayDummy);
            m_Variables.Add(NameStrings.CustomAPSKnumStatesPerRingV, fltArrayDummy);
            m_Variables.Add(NameStrings.CustomAPSKnumRings, 0);

            // CPM settings, sent only for HCPM and CPM. CPM_H_Indices is an input here; the
            // engine's index result comes back into the separate Res_CPM_H_Indices entry.
            m_Variables.Add(NameStrings.OutputFMVectors, false);
            m_Variables.Add(NameStrings.CPM_autoDetect_H_Indices, false);
            m_Variables.Add(NameStrings.CPM_H_Indices, 0);

            // ASK settings, sent only when the format is ASK. RefModulationDepth backs the
            // AskRefModulationDepth property.
            m_Variables.Add(NameStrings.ASKEncoding, "NONE");
            m_Variables.Add(NameStrings.RefModulationDepth, 100.0f);
            //***** End of Extra BEbop Parameters

            //#0 -HM2558 -GD051.TDemod.Output -Settling length of output data in symbol
            m_Variables.Add(NameStrings.SettlingLengthInSymbol, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Actual Result Length
            m_Variables.Add(NameStrings.ActualResultLengthInSymbol, 1);

            //#0 -HM2558 -GD051.TDemod.Output -Burst End Index
            m_Variables.Add(NameStrings.BurstEndIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Burst Found Flag
            m_Variables.Add(NameStrings.BurstFound, false);

            //#0 -HM2558 -GD051.TDemod.Output -Burst Start Index
            m_Variables.Add(NameStrings.BurstStartIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -EVM Calc End Index
            m_Variables.Add(NameStrings.EvmCalcEndIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -EVM Calc Start  Index
            m_Variables.Add(NameStrings.EvmCalcStartIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Demodulated bits
            m_Variables.Add(NameStrings.DemodulatedBitV, null);

            //#0 -HM2558 -GD051.TDemod.Output -Insufficient Input Data
            m_Variables.Add(NameStrings.InsufficientInputData, false);

            //#0 -HM2558 -GD051.TDemod.Output -Overall IQ Gain Imbalance (dB)
            m_Variables.Add(NameStrings.IqGainImbalanceInDb, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Overall IQ Quadrature Offset (deg)
            m_Variables.Add(NameStrings.IqQuadratureSkewInDegs, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Magnitude Noise Spectrum Array
            m_Variables.Add(NameStrings.MagnitudeNoiseSpectrumV, initArraySegF);

            //#0 -HM2558 -GD051.TDemod.Output -Phase Noise Spectrum Array
            m_Variables.Add(NameStrings.PhaseNoiseSpectrumV, initArraySegF);

            //#0 -HM2558 -GD051.TDemod.Output -Overall Symbol Droop Rate
            m_Variables.Add(NameStrings.SymbolDroopRate, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Symbol EVM Points Per Decision
            m_Variables.Add(NameStrings.SymbolEVMPointsPerDecision, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Frequency Offset [Hz]
            m_Variables.Add(NameStrings.SymbolFrequencyOffset, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Magnitude Offset [value]
            m_Variables.Add(NameStrings.SymbolMagnitudeOffset, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Phase Offset [deg]
            m_Variables.Add(NameStrings.SymbolPhaseOffset, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Symbol Reference Bits Bead Vector
            m_Variables.Add(NameStrings.SymbolReferenceBitsBV, null);

            //#0 -HM2558 -GD051.TDemod.Output -Overall RHO
            m_Variables.Add(NameStrings.SymbolRho, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -RMS Phase Error (Rev C)
            m_Variables.Add(NameStrings.SymbolRmsPhaseError2007, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Sync Word Found
            m_Variables.Add(NameStrings.SyncWordFound, false);

            //#0 -HM2558 -GD051.TDemod.Output -Timing Estimation Offset[smp]
            m_Variables.Add(NameStrings.TimingEstimationOffset, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Total Frequency Estimation
            m_Variables.Add(NameStrings.TotalFrequencyEstimation, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Burst Offset In Samples
            m_Variables.Add(NameStrings.UsedBurstOffsetInSamples, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Burst Width In Samples
            m_Variables.Add(NameStrings.UsedBurstWidthInSamples, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Overall RMS EVM%
            m_Variables.Add(NameStrings.SymbolRmsEVM, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Overall Peak EVM%
            m_Variables.Add(NameStrings.SymbolPeakEVM, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak EVM Index
            m_Variables.Add(NameStrings.SymbolPeakEVMIndex, 0); //some kind of index

            //#0 -HM2558 -GD051.TDemod.Output -RMS EVM without frequency offset%
            m_Variables.Add(NameStrings.SymbolOffsetRmsEVM, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak EVM without frequency offset%
            m_Variables.Add(NameStrings.SymbolOffsetPeakEVM, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak EVM without frequency offset Index
            m_Variables.Add(NameStrings.SymbolOffsetPeakEVMIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -RMS Magnitude Error[]
            m_Variables.Add(NameStrings.SymbolRmsMagnitudeError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak Magnitude Error Index
            m_Variables.Add(NameStrings.SymbolPeakMagErrorIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak Magnitude Error[]
            m_Variables.Add(NameStrings.SymbolPeakMagnitudeError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -RMS Phase Error[deg]
            m_Variables.Add(NameStrings.SymbolRmsPhaseError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak Phase Error[deg]
            m_Variables.Add(NameStrings.SymbolPeakPhaseError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Peak Phase Error Index
            m_Variables.Add(NameStrings.SymbolPeakPhaseErrorIndex, 0);

            //#0 -HM2558 -GD051.TDemod.Output -RMS Frequency Error[Hz]
            m_Variables.Add(NameStrings.SymbolRmsFrequencyError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Quadrature Error[deg]
            m_Variables.Add(NameStrings.SymbolQuadError, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -IQ Origin Offset[dB]
            m_Variables.Add(NameStrings.SymbolIQOffset, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -SNR[dB]
            m_Variables.Add(NameStrings.SymbolSNR, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Gain Imbalance[dB]
            m_Variables.Add(NameStrings.SymbolGainImbalance, 0.0);

            //****************** New Meas Features ******
            // #HM2062

            //#0 -HM2558 -GD051.TDemod.Output -Equalizer RMS Error
            m_Variables.Add(NameStrings.EqualizerRmsError, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Clock Error (Hz)
            m_Variables.Add(NameStrings.ClkErrorInHz, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Clock Drift (Hz/Symbol)
            m_Variables.Add(NameStrings.ClkDrift, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Pre Frequency Estimation
            m_Variables.Add(NameStrings.PreFrequencyEstimation, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Carrier Frequency Offset (Hz)
            m_Variables.Add(NameStrings.CarrierFrequencyOffset, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Frequency Deviation (Hz)
            m_Variables.Add(NameStrings.FrequencyDeviation, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Averaged Envelope (Hz)
            m_Variables.Add(NameStrings.FskAveragedEnvelope, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Zero Crossing Error (Rms) (Hz)
            m_Variables.Add(NameStrings.FskZeroCrossErrorRms, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Zero Crossing Error (Peak) (Hz)
            m_Variables.Add(NameStrings.FskZeroCrossErrorPeak, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Deviation Offset (Rms) (Hz)
            m_Variables.Add(NameStrings.FskDevOffsetRms, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Deviation Offset (Peak) (Hz)
            m_Variables.Add(NameStrings.FskDevOffsetPeak, 0.0f);

            //Spectrum Estimation
            m_Variables.Add(NameStrings.SymbolNormalizationV, fltArrayDummy);
            // These start as the shared initArraySegF. GetBebopOutputResults replaces them with
            // wrapper data after a successful run, and ClearArrayElements replaces them with the
            // emptied segment fields. SymbolNormalizationV, just above, differs: it starts as the
            // float placeholder array.
            m_Variables.Add(NameStrings.ModulationSymbolMapV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolDecisionPointV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolCompensatedMeasuredV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEVMV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolPhaseErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolReferenceV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolNormalizedMeasV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolNormalizedRefV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolErrorV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelFrequencyResponseV, initArraySegF);
            m_Variables.Add(NameStrings.ChannelResponseV, initArraySegF);
            m_Variables.Add(NameStrings.EqualizerV, initArraySegF);

            // Spectrum Calculation
            m_Variables.Add(NameStrings.InstSpectrumV, initArraySegF);
            // Resolution and equivalent noise bandwidth of the instrument spectrum, seeded as
            // floats. After a run they hold whatever boxed type the engine left in _outputData.
            m_Variables.Add(NameStrings.InstSpectrumRBW, 0.0f);
            m_Variables.Add(NameStrings.InstSpectrumENBW, 0.0f);
            m_Variables.Add(NameStrings.MeasuredSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.NormalizedMeasuredSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.ReferenceSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.NormalizedReferenceSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolErrorVectorSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolNormalizedErrorVectorSpectrumV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolErrorVectorSpectrumRBW, 0.0f);

            // Sync Word
            m_Variables.Add(NameStrings.DemodBitsBV, initArraySegF);
            // Bit outputs, also seeded with initArraySegF. After a run they hold the
            // ManagedBitVector wrappers' Data.
            m_Variables.Add(NameStrings.BurstDemodBitsBV, initArraySegF);

            //#0 -HM2558 -GD051.TDemod.Limits -Offset nmeas.
            m_Variables.Add(NameStrings.SymbolOffsetDecisionPointV, initArraySegF);
            // Offset result vectors, refreshed on each successful run like the main symbol
            // vectors.
            m_Variables.Add(NameStrings.SymbolOffsetEVMV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolOffsetMagnitudeErrorV, initArraySegF);
            m_Variables.Add(NameStrings.SymbolOffsetPhaseErrorV, initArraySegF);

            //#HM2065
            m_Variables.Add(NameStrings.Res_CPM_H_Indices, 0);

            //#0 -HM2558 -GD051.TDemod.Output -PSKEDGE 95% EVM
            m_Variables.Add(NameStrings.NinetyFifthPercentileEVM, 0.0);

            //#0 -HM2558 -GD051.TDemod.Output -Estimated Carrier Amplitude
            m_Variables.Add(NameStrings.EstimatedCarrierAmplitude, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Modulation Depth [%]
            m_Variables.Add(NameStrings.ModulationDepth, 0.0f);

            //#0 -HM2558 -GD051.TDemod.Output -Pilot Level
            m_Variables.Add(NameStrings.PilotLevel, 0.0f);
        }

        /// <summary></summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                // The base setter runs first and outside m_lock. The resource change then happens
                // under m_lock, so it cannot interleave with SetBebopParams or the result copy in
                // ExecuteTask, which take the same lock.
                base.Enabled = value;
                lock (m_lock)
                {
                    if (value == true)
                    {
                        // Enabling allocates the result segments and rebuilds the hardware-setup
                        // and output tables that wrap them.
                        PrepareResources();
                    }
                    else
                    {
                        // Disabling empties the engine tables and shrinks every result segment to
                        // length zero. The emptied segments are republished so output properties
                        // stop returning the last run's data.
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary></summary>
        protected override void AbortTask()
        {
            // m_aborted stays set until the next Setup clears it. Until then Execute returns at
            // once, and Apply, SetInputData and ExecuteTask skip their remaining engine calls at
            // their abort checks.
            m_aborted = true;

            // stop any on-going initCal processing
            if (BebopInterface != null)
            {
                // Guarded against a missing interface, so aborting a handler constructed without a
                // live engine does not throw here.
                BebopInterface.abortMeas();
            }
        }

        /// <summary></summary>
        public override void Initialize(IMac obj)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "DigitalDemodBebopHandler");

            // Rebuilds all three tables from scratch and selects the mediator. Unlike
            // PrepareResources, it does not call DoOnAllocateArraySegments, so the segments'
            // storage comes only from enabling the handler.
            ClearBebopInterfaceHashtable();
            AddHwSetupDataElements();
            AddOutputDataElements();
            InitBebopInterface();
        }

        /// <summary>
        /// Reserves capacity for each result segment from the shared float ArrayManager, then
        /// resizes each to length zero so it reports no data until filled. Capacities are either
        /// fixed (4096, 8192, 3960 or 1048576 floats) or scale with the constructor limits. With
        /// 1000 symbols, the EVM, magnitude, phase and error segments get 20000 floats each, and
        /// the reference and normalized segments get 40000.
        /// </summary>
        private void DoOnAllocateArraySegments()
        {
            // Fixed capacity of 4096 floats, independent of the symbol limit. The two channel
            // response segments use the same figure.
            GetArrayManager<float>().AllocSegment(_symbolNormalizationV, 4096);
            _symbolNormalizationV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolModulationMapV, 2 * 4096);
            _symbolModulationMapV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolDecisionPointV, 2 * MaxNumberOfSymbols);
            _symbolDecisionPointV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolCompensatedMeasuredV, 2 * MaxNumberOfPoints);
            _symbolCompensatedMeasuredV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolEvmV, MaxNumberOfPoints);
            _symbolEvmV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolMagnitudeErrorV, MaxNumberOfPoints);
            _symbolMagnitudeErrorV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolPhaseErrorV, MaxNumberOfPoints);
            _symbolPhaseErrorV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolReferenceV, 2 * MaxNumberOfPoints);
            _symbolReferenceV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolNormalizedMeasV, 2 * MaxNumberOfPoints);
            _symbolNormalizedMeasV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolNormalizedRefV, 2 * MaxNumberOfPoints);
            _symbolNormalizedRefV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolErrorV, MaxNumberOfPoints);
            _symbolErrorV.Resize(0);

            GetArrayManager<float>().AllocSegment(_channelFrequencyResponseV, 4096);
            _channelFrequencyResponseV.Resize(0);

            GetArrayManager<float>().AllocSegment(_channelResponseV, 4096);
            _channelResponseV.Resize(0);

            GetArrayManager<float>().AllocSegment(_eqResponseV, 2 * MaxNumberOfEqResponsePoints);
            _eqResponseV.Resize(0);

            // Seven spectrum segments of MaxNumberOfFftSize floats each follow. At 4 bytes per
            // float that is 4 MiB apiece, about 28 MiB in total.
            GetArrayManager<float>().AllocSegment(_iqRawSpectrumV, MaxNumberOfFftSize);
            _iqRawSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_measSpectrumV, MaxNumberOfFftSize);
            _measSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_normalizedMeasSpectrumV, MaxNumberOfFftSize);
            _normalizedMeasSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_refSpectrumV, MaxNumberOfFftSize);
            _refSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_normalizedRefSpectrumV, MaxNumberOfFftSize);
            _normalizedRefSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolEvmSpectrumV, MaxNumberOfFftSize);
            _symbolEvmSpectrumV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolNormalizedEvmSpectrumV, MaxNumberOfFftSize);
            _symbolNormalizedEvmSpectrumV.Resize(0);

            // One float per demodulated bit, 12 per symbol through MaxNumberOfDemodBits.
            GetArrayManager<float>().AllocSegment(_demodBitsV, MaxNumberOfDemodBits);
            _demodBitsV.Resize(0);

            GetArrayManager<float>().AllocSegment(_burstDemodBitsV, MaxNumberOfDemodBits);
            _burstDemodBitsV.Resize(0);

            // The offset group mirrors the main decision point and EVM segment sizes.
            GetArrayManager<float>().AllocSegment(_symbolOffsetDecisionPointV, 2 * MaxNumberOfSymbols);
            _symbolOffsetDecisionPointV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolOffsetEvmV, MaxNumberOfPoints);
            _symbolOffsetEvmV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolOffsetMagnitudeErrorV, MaxNumberOfPoints);
            _symbolOffsetMagnitudeErrorV.Resize(0);

            GetArrayManager<float>().AllocSegment(_symbolOffsetPhaseErrorV, MaxNumberOfPoints);
            _symbolOffsetPhaseErrorV.Resize(0);
        }

        /// <summary></summary>
        public override void Setup()
        {
            // A disabled handler skips setup entirely, leaving m_aborted and m_isRestarted as they
            // were.
            if (m_Enabled == false)
            {
                return;
            }

            lock (m_lock)
            {
                // Clearing m_aborted here is the only reset after AbortTask in this class. Setting
                // m_isRestarted forces the next ExecuteTask to run Apply.
                m_aborted = false;
                m_isRestarted = true;
                // Rebuilding both tables discards whatever the engine left in them during the
                // previous run and re-wraps the same segment fields with fresh wrapper objects.
                AddHwSetupDataElements();
                AddOutputDataElements();
                // EqualizerOn is read at Setup time. The removal below lasts until the next Setup,
                // Initialize or PrepareResources rebuilds the output table.
                if ((bool)m_Variables[NameStrings.EqualizerOn].Value == false)
                {
                    // Without these entries, PutBebopVectorIntoVariable finds no data for the
                    // equalizer keys and leaves their m_Variables entries unchanged.
                    if (_outputData.Contains(NameStrings.ChannelFrequencyResponseV))
                    {
                        _outputData.Remove(NameStrings.ChannelFrequencyResponseV);
                    }

                    if (_outputData.Contains(NameStrings.ChannelResponseV))
                    {
                        _outputData.Remove(NameStrings.ChannelResponseV);
                    }

                    if (_outputData.Contains(NameStrings.EqualizerV))
                    {
                        _outputData.Remove(NameStrings.EqualizerV);
                    }
                }
            }
        }

        /// <summary></summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute", "DigitalDemodBebopHandler");
            // Returns silently while disabled, or after an abort that no Setup has cleared.
            // OnCompleted is not raised in either case.
            if ((m_Enabled == false) || m_aborted)
            {
                return;
            }

            // Called with isRegularRun left at its default of true, so results are copied and
            // OnCompleted is raised.
            ExecuteTask();
        }

        /// <summary></summary>
        public void ExecuteTask(bool isRegularRun = true)
        {
            // Runs one measurement: Apply if a restart is pending, load the input record, call go,
            // fetch outputs, then copy results and raise OnCompleted. It does not check m_Enabled,
            // so a direct caller bypasses the guard in Execute. Passing isRegularRun = false stops
            // after getOutputData, without copying results into m_Variables or raising
            // OnCompleted.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "DigitalDemodBebopHandler");

            // m_isRestarted starts true, so the first run of a new handler always applies
            // parameters.
            if (m_isRestarted)
            {
                Apply();
            }
            // Cleared even when Apply returned early because of an abort. Those parameters are
            // then not re-sent until another Setup or IsRestart = true.
            m_isRestarted = false;

            // Input is sent on every run and after the parameters, so a new record can be analysed
            // without re-sending the settings.
            SetInputData();
            // _noError here reflects only go, and getOutputData overwrites it below.
            // burstAnalysisFailed therefore carries the go outcome forward.
            _noError = RunBebopGo();
            bool burstAnalysisFailed = false;

            if (!_noError)
            {
                // The engine's error code is queried right after the failing go and kept in
                // m_error for the Error property.
                m_error = BebopInterface.reportError();
                burstAnalysisFailed = true;
            }
            
            // An abort during go ends the run here, with no output fetch and no OnCompleted.
            if (m_aborted)
            {
                return;
            }

            // Outputs are fetched even after a failed go, so _outputData is refreshed. Results
            // reach m_Variables only if go also succeeded.
            _noError = BebopInterface.getOutputData(_outputData, false);

            // Non-regular runs leave the fetched values in _outputData for the caller and skip
            // both the result copy and OnCompleted.
            if (!isRegularRun) // for spectrum measurement
            {
                return;
            }

            if (_noError)
            {
                // Copying under m_lock keeps a concurrent Enabled change from clearing the tables
                // or segments part way through.
                lock (m_lock)
                {
                    if (!burstAnalysisFailed)
                    {
                        GetBebopOutputResults();
                    }
                }
            }
            
            // Raised for every regular run that was not aborted, even if go or getOutputData
            // failed. Handlers should check Error or the status outputs rather than assume new
            // results.
            OnCompleted();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "DigitalDemodBebopHandler");
        }

        /// <summary>
        /// Apply params
        /// </summary>
        public void Apply()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "DigitalDemodBebopHandler");

            // Returns before any engine call if an abort is pending.
            if (m_aborted)
            {
                return;
            }

            // need to set this if not measurement case...
            _noError = BebopInterface.setMeasurement("EVM");

            // This must come before SetBebopParams. PutVectorIntoBebopVector throws unless the
            // table already holds a ManagedVector under each filter key, and nothing in this class
            // creates those entries. Each engine call here overwrites _noError.
            _noError = BebopInterface.getParameterData(_parameterData, true);
            
            // An abort that arrives after the first check skips the parameter upload, init and
            // settling read.
            if (!m_aborted)
            {
                lock (m_lock)
                {
                    // The parameter upload is the only Apply step under m_lock, because it reads
                    // m_Variables entries that the locked result copy also writes.
                    SetBebopParams();
                }
                // init runs after the parameters have been handed over with setParameterData.
                RunBebopInit();

                // Refreshes HwSettlintLengthInSample, HwSettlintLengthInSymbol and
                // HwMinimumRecordLengthInSamples after init.
                GetBebopSettlingTime();
            }
        }

        /// <summary>
        /// Copies each setting from m_Variables into _parameterData under the same key. The boxed
        /// objects are shared, not converted, so the engine receives exactly the type each entry
        /// holds. Format-specific groups are added only when FlexModulationFormat matches, and the
        /// table is handed over once, in setParameterData at the end.
        /// </summary>
        private void SetBebopParams()
        {
            // Hashtable's indexer adds a key that is not yet present instead of throwing, so
            // parameters the engine did not list are simply added.
            _parameterData[NameStrings.SamplingFrequency] = m_Variables[NameStrings.SamplingFrequency].Value;
            _parameterData[NameStrings.BurstSearchThreshold] = m_Variables[NameStrings.BurstSearchThreshold].Value;
            _parameterData[NameStrings.MaxBurstLengthSymbols] = m_Variables[NameStrings.MaxBurstLengthSymbols].Value;
            _parameterData[NameStrings.MinBurstLengthSymbols] = m_Variables[NameStrings.MinBurstLengthSymbols].Value;
            _parameterData[NameStrings.FlexModulationFormat] = m_Variables[NameStrings.FlexModulationFormat].Value;
            _parameterData[NameStrings.StandardSetup] = m_Variables[NameStrings.StandardSetup].Value;
            _parameterData[NameStrings.SymbolRate] = m_Variables[NameStrings.SymbolRate].Value;
            _parameterData[NameStrings.AntiAliasingFilteringFlag] = m_Variables[NameStrings.AntiAliasingFilteringFlag].Value;
            _parameterData[NameStrings.IfFilterBandwidth] = m_Variables[NameStrings.IfFilterBandwidth].Value;
            _parameterData[NameStrings.IfFilteringFlag] = m_Variables[NameStrings.IfFilteringFlag].Value;
            _parameterData[NameStrings.SamplesPerSymbol] = m_Variables[NameStrings.SamplesPerSymbol].Value;
            _parameterData[NameStrings.ResultLengthInSymbol] = m_Variables[NameStrings.ResultLengthInSymbol].Value;
            _parameterData[NameStrings.MeasFilterType] = m_Variables[NameStrings.MeasFilterType].Value;
            _parameterData[NameStrings.RefFilterType] = m_Variables[NameStrings.RefFilterType].Value;
            _parameterData[NameStrings.Alpha] = m_Variables[NameStrings.Alpha].Value;
            _parameterData[NameStrings.SpectralInversionFlag] = m_Variables[NameStrings.SpectralInversionFlag].Value;
            _parameterData[NameStrings.IQConstellationComputeFlag] = m_Variables[NameStrings.IQConstellationComputeFlag].Value;
            _parameterData[NameStrings.T0OnlyComputeFlag] = m_Variables[NameStrings.T0OnlyComputeFlag].Value;
            _parameterData[NameStrings.SyncMode] = m_Variables[NameStrings.SyncMode].Value;
            _parameterData[NameStrings.AutoSync] = m_Variables[NameStrings.AutoSync].Value;
            _parameterData[NameStrings.BDifferential] = m_Variables[NameStrings.BDifferential].Value;
            _parameterData[NameStrings.BurstAlignGSMHalfBitOffsetFlag] = m_Variables[NameStrings.BurstAlignGSMHalfBitOffsetFlag].Value;
            _parameterData[NameStrings.BurstThresholdInDB] = m_Variables[NameStrings.BurstThresholdInDB].Value;
            _parameterData[NameStrings.CarrierMode] = m_Variables[NameStrings.CarrierMode].Value;
            _parameterData[NameStrings.CodeWordLength] = m_Variables[NameStrings.CodeWordLength].Value;
            _parameterData[NameStrings.CompensateDroop] = m_Variables[NameStrings.CompensateDroop].Value;
            _parameterData[NameStrings.CompensateIQOffset] = m_Variables[NameStrings.CompensateIQOffset].Value;
            _parameterData[NameStrings.DemodBitsComputeFlag] = m_Variables[NameStrings.DemodBitsComputeFlag].Value;
            _parameterData[NameStrings.DerivedSpecFlag] = m_Variables[NameStrings.DerivedSpecFlag].Value;
            _parameterData[NameStrings.DerotateIqConstellation] = m_Variables[NameStrings.DerotateIqConstellation].Value;
            _parameterData[NameStrings.DoSpectrumCalculation] = m_Variables[NameStrings.DoSpectrumCalculation].Value;
            _parameterData[NameStrings.EqualizerOn] = m_Variables[NameStrings.EqualizerOn].Value;
            _parameterData[NameStrings.EqualizerReset] = m_Variables[NameStrings.EqualizerReset].Value;
            _parameterData[NameStrings.EqualizerHold] = m_Variables[NameStrings.EqualizerHold].Value;
            _parameterData[NameStrings.EqualizerLengthInSymbol] = m_Variables[NameStrings.EqualizerLengthInSymbol].Value;
            _parameterData[NameStrings.EqualizerAdaptationConstant] = m_Variables[NameStrings.EqualizerAdaptationConstant].Value;
            _parameterData[NameStrings.ErrorVectorSpectrumWindow] = m_Variables[NameStrings.ErrorVectorSpectrumWindow].Value;
            _parameterData[NameStrings.EvmRefPowerAsRMS] = m_Variables[NameStrings.EvmRefPowerAsRMS].Value;
            _parameterData[NameStrings.LowSNREnhancementOn] = m_Variables[NameStrings.LowSNREnhancementOn].Value;
            _parameterData[NameStrings.GatedAnalysisFlag] = m_Variables[NameStrings.GatedAnalysisFlag].Value;
            _parameterData[NameStrings.IqVectorRatio] = m_Variables[NameStrings.IqVectorRatio].Value;
            _parameterData[NameStrings.MAryModemPhaseOffset] = m_Variables[NameStrings.MAryModemPhaseOffset].Value;
            _parameterData[NameStrings.MultiCarrierTolerantFilterOnFlag] = m_Variables[NameStrings.MultiCarrierTolerantFilterOnFlag].Value;
            _parameterData[NameStrings.PreFrequencyEstimationFlag] = m_Variables[NameStrings.PreFrequencyEstimationFlag].Value;
            _parameterData[NameStrings.PreFrequencyEstimationMaxFreq] = m_Variables[NameStrings.PreFrequencyEstimationMaxFreq].Value;
            _parameterData[NameStrings.PreTriggerPoints] = m_Variables[NameStrings.PreTriggerPoints].Value;
            _parameterData[NameStrings.SyncSearchSymbolOffset] = m_Variables[NameStrings.SyncSearchSymbolOffset].Value;
            _parameterData[NameStrings.SyncTimingAdjust] = m_Variables[NameStrings.SyncTimingAdjust].Value;
            _parameterData[NameStrings.TimeSlotNo] = m_Variables[NameStrings.TimeSlotNo].Value;
            _parameterData[NameStrings.TimeSlotOnFlag] = m_Variables[NameStrings.TimeSlotOnFlag].Value;
            _parameterData[NameStrings.TimeSlotType] = m_Variables[NameStrings.TimeSlotType].Value;
            _parameterData[NameStrings.ClockErrorEstimationFlag] = m_Variables[NameStrings.ClockErrorEstimationFlag].Value;
            _parameterData[NameStrings.ClockErrorCompensationFlag] = m_Variables[NameStrings.ClockErrorCompensationFlag].Value;

            //Filters
            PutVectorIntoBebopVector((float[])m_Variables[NameStrings.UdMeasFilterV].Value, NameStrings.UdMeasFilterV, _parameterData);
            // The filter arrays are copied, not shared: with the default one-element placeholder,
            // each engine vector ends up with Length 1. The cast needs a float[]; any other object
            // type throws InvalidCastException, and a null array fails when its Length is read.
            PutVectorIntoBebopVector((float[])m_Variables[NameStrings.UdRefFilterV].Value, NameStrings.UdRefFilterV, _parameterData);

            _parameterData[NameStrings.UseClientCodeWords] = m_Variables[NameStrings.UseClientCodeWords].Value;
            _parameterData[NameStrings.LeastSignificantBitFirst] = m_Variables[NameStrings.LeastSignificantBitFirst].Value;
            // Code word bits are grouped by CodeWordLength: a 16-bit array with CodeWordLength 4
            // yields Length 4. Unlike the float filters, a missing bit vector is created here
            // rather than causing an exception.
            PutVectorIntoBebopBitVector((bool[])m_Variables[NameStrings.StateCodeWordBitV].Value, NameStrings.StateCodeWordBitV, _parameterData, (int)m_Variables[NameStrings.CodeWordLength].Value);
            PutVectorIntoBebopBitVector((bool[])m_Variables[NameStrings.SyncWordBitV].Value, NameStrings.SyncWordBitV, _parameterData, (int)m_Variables[NameStrings.CodeWordLength].Value);

            // Sent on every Apply whatever the format.
            _parameterData[NameStrings.EnableBurstDemodBits] = m_Variables[NameStrings.EnableBurstDemodBits].Value;
            _parameterData[NameStrings.UseDefaultGrayCodeWords] = m_Variables[NameStrings.UseDefaultGrayCodeWords].Value;
            _parameterData[NameStrings.CoupleSPStoGainImbQuadSkew] = m_Variables[NameStrings.CoupleSPStoGainImbQuadSkew].Value;
                        
            // FSK
            if (FlexModulationFormat == "NFSK" || FlexModulationFormat == "HCPM" || FlexModulationFormat == "CPM")
            {
                // Sent only for NFSK, HCPM and CPM. For other formats, this method does not write
                // these keys.
                _parameterData[NameStrings.UseClientFMFreqDevFlag] = m_Variables[NameStrings.UseClientFMFreqDevFlag].Value;
                _parameterData[NameStrings.ClientFMFreqDev] = m_Variables[NameStrings.ClientFMFreqDev].Value;
            }

            // APSK
            if (FlexModulationFormat == "APSK")
            {
                // The APSK ring vectors throw if getParameterData supplied no ManagedVector for
                // them, since PutVectorIntoBebopVector never creates one.
                PutVectorIntoBebopVector((float[])m_Variables[NameStrings.CustomAPSKRelRingMagnitudesV].Value, NameStrings.CustomAPSKRelRingMagnitudesV, _parameterData);
                PutVectorIntoBebopVector((float[])m_Variables[NameStrings.CustomAPSKinitialPhasePerRingV].Value, NameStrings.CustomAPSKinitialPhasePerRingV, _parameterData);
                PutVectorIntoBebopVector((float[])m_Variables[NameStrings.CustomAPSKnumStatesPerRingV].Value, NameStrings.CustomAPSKnumStatesPerRingV, _parameterData);
                _parameterData[NameStrings.CustomAPSKnumRings] = m_Variables[NameStrings.CustomAPSKnumRings].Value;
            }

            // HCPM and CPM also matched the frequency deviation group above, so they receive both
            // groups.
            if (FlexModulationFormat == "HCPM" || FlexModulationFormat == "CPM")
            {
                _parameterData[NameStrings.OutputFMVectors] = m_Variables[NameStrings.OutputFMVectors].Value;
                _parameterData[NameStrings.CPM_autoDetect_H_Indices] = m_Variables[NameStrings.CPM_autoDetect_H_Indices].Value;
                _parameterData[NameStrings.CPM_H_Indices] = m_Variables[NameStrings.CPM_H_Indices].Value;
            }

            // Only an exact, upper-case ASK match sends the encoding and modulation depth.
            if (FlexModulationFormat == "ASK")
            {
                _parameterData[NameStrings.ASKEncoding] = m_Variables[NameStrings.ASKEncoding].Value;
                _parameterData[NameStrings.RefModulationDepth] = m_Variables[NameStrings.RefModulationDepth].Value;
            }

            // Only this final call's status remains in _noError when the method returns.
            _noError = BebopInterface.setParameterData(_parameterData);
        }

        /// <summary>
        /// runs at Apply time
        /// </summary>
        public void GetBebopSettlingTime()
        {
            // Fills _hwSetupData in place. The three keys were seeded with a boxed 0 by
            // AddHwSetupDataElements during Setup, Initialize or PrepareResources.
            BebopInterface.getHWSetupData(_hwSetupData, false);

            // Each property is updated only if its key is present, so a missing key leaves the
            // value from the previous Apply. The unboxing casts need boxed ints from the engine.
            if (_hwSetupData.Contains("hwsettlingLengthInSample"))
            {
                HwSettlintLengthInSample = (int)_hwSetupData["hwsettlingLengthInSample"];
            }
            if (_hwSetupData.Contains("hwsettlingLengthInSymbol"))
            {
                HwSettlintLengthInSymbol = (int)_hwSetupData["hwsettlingLengthInSymbol"];
            }
            if (_hwSetupData.Contains("hwMinimumRecordLengthInSamples"))
            {
                HwMinimumRecordLengthInSamples = (int)_hwSetupData["hwMinimumRecordLengthInSamples"];
            }
        }

        /// <summary>
        /// Set input array to measurement server.
        /// </summary>
        public void SetInputData()
        {
            // The same _inputDataVector instance is refilled on every run. Data is whatever object
            // the Data entry holds, possibly null.
            _inputDataVector.Data = m_Variables[NameStrings.Data].Value;
            // Marks the samples as complex. Length comes from DataLength, not from the Data
            // object, so the caller keeps the two consistent; the default -999 is passed on
            // unchanged.
            _inputDataVector.Type = "Complex";
            _inputDataVector.Length = (int)m_Variables[NameStrings.DataLength].Value;
            // The engine reads from element 0 of the supplied data.
            _inputDataVector.DataStartIndex = 0;

            object boxedDataVector = _inputDataVector;

            if (!m_aborted)
            {
                // The input key is variableSampledV. On abort nothing is sent and _noError is left
                // unchanged.
                _noError = BebopInterface.setInputData("variableSampledV", boxedDataVector);
            }
        }

        /// <summary></summary>
        public bool RunBebopInit()
        {
            // Public wrapper that Apply calls after the parameter upload.
            return BebopInterface.init();
        }

        /// <summary></summary>
        public bool RunBebopGo()
        {
            // Processes the record loaded by SetInputData. A false result makes ExecuteTask record
            // reportError and skip the result copy.
            return BebopInterface.go();
        }

        /// <summary>
        /// Moves results from _outputData into m_Variables after a successful run. Each helper
        /// copies only when both tables hold the key, so outputs absent from _outputData keep their
        /// old values rather than being cleared. An example is the equalizer vectors after a Setup
        /// with EqualizerOn false.
        /// </summary>
        private void GetBebopOutputResults()
        {
            // Status scalars come first: result length, settling length and the insufficient-data,
            // burst-found and sync-found flags.
            PutBebopOutputScalarIntoVariable(NameStrings.ActualResultLengthInSymbol, NameStrings.ActualResultLengthInSymbol);
            PutBebopOutputScalarIntoVariable(NameStrings.SettlingLengthInSymbol, NameStrings.SettlingLengthInSymbol);
            PutBebopOutputScalarIntoVariable(NameStrings.InsufficientInputData, NameStrings.InsufficientInputData);
            PutBebopOutputScalarIntoVariable(NameStrings.BurstFound, NameStrings.BurstFound);
            PutBebopOutputScalarIntoVariable(NameStrings.SyncWordFound, NameStrings.SyncWordFound);
            // Burst indices are copied only in a sync mode other than 0.
            if ((int)m_Variables[NameStrings.SyncMode].Value != 0)
            {
                PutBebopOutputScalarIntoVariable(NameStrings.BurstStartIndex, NameStrings.BurstStartIndex);
                PutBebopOutputScalarIntoVariable(NameStrings.BurstEndIndex, NameStrings.BurstEndIndex);
            }

            // Vector outputs are unwrapped, so m_Variables holds the wrapper's Data.
            // AddOutputDataElements set that to the matching segment field unless getOutputData
            // replaced it.
            PutBebopVectorIntoVariable(NameStrings.SymbolNormalizationV, NameStrings.SymbolNormalizationV);
            PutBebopVectorIntoVariable(NameStrings.ModulationSymbolMapV, NameStrings.ModulationSymbolMapV);
            PutBebopVectorIntoVariable(NameStrings.SymbolDecisionPointV, NameStrings.SymbolDecisionPointV);
            PutBebopVectorIntoVariable(NameStrings.SymbolCompensatedMeasuredV, NameStrings.SymbolCompensatedMeasuredV);
            PutBebopVectorIntoVariable(NameStrings.SymbolReferenceV, NameStrings.SymbolReferenceV);
            PutBebopVectorIntoVariable(NameStrings.SymbolNormalizedMeasV, NameStrings.SymbolNormalizedMeasV);
            PutBebopVectorIntoVariable(NameStrings.SymbolNormalizedRefV, NameStrings.SymbolNormalizedRefV);
            PutBebopVectorIntoVariable(NameStrings.SymbolEVMV, NameStrings.SymbolEVMV);
            PutBebopVectorIntoVariable(NameStrings.SymbolMagnitudeErrorV, NameStrings.SymbolMagnitudeErrorV);
            PutBebopVectorIntoVariable(NameStrings.SymbolPhaseErrorV, NameStrings.SymbolPhaseErrorV);
            PutBebopVectorIntoVariable(NameStrings.SymbolErrorV, NameStrings.SymbolErrorV);

            // Double-guarded: EqualizerOn must be true now, and the keys must have survived the
            // last Setup.
            if ((bool)m_Variables[NameStrings.EqualizerOn].Value)
            {
                PutBebopVectorIntoVariable(NameStrings.ChannelFrequencyResponseV, NameStrings.ChannelFrequencyResponseV);
                PutBebopVectorIntoVariable(NameStrings.ChannelResponseV, NameStrings.ChannelResponseV);
                PutBebopVectorIntoVariable(NameStrings.EqualizerV, NameStrings.EqualizerV);
            }
            // Spectrum outputs and their bandwidth scalars are copied whatever
            // DoSpectrumCalculation is set to.
            PutBebopVectorIntoVariable(NameStrings.InstSpectrumV, NameStrings.InstSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.MeasuredSpectrumV, NameStrings.MeasuredSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.NormalizedMeasuredSpectrumV, NameStrings.NormalizedMeasuredSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.ReferenceSpectrumV, NameStrings.ReferenceSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.NormalizedReferenceSpectrumV, NameStrings.NormalizedReferenceSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.SymbolErrorVectorSpectrumV, NameStrings.SymbolErrorVectorSpectrumV);
            PutBebopVectorIntoVariable(NameStrings.SymbolNormalizedErrorVectorSpectrumV, NameStrings.SymbolNormalizedErrorVectorSpectrumV);
            PutBebopOutputScalarIntoVariable(NameStrings.InstSpectrumRBW, NameStrings.InstSpectrumRBW);
            PutBebopOutputScalarIntoVariable(NameStrings.InstSpectrumENBW, NameStrings.InstSpectrumENBW);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolErrorVectorSpectrumRBW, NameStrings.SymbolErrorVectorSpectrumRBW);

            // Bit outputs arrive in ManagedBitVector wrappers, which PutBebopVectorIntoVariable
            // unwraps the same way.
            PutBebopVectorIntoVariable(NameStrings.DemodBitsBV, NameStrings.DemodBitsBV);
            PutBebopVectorIntoVariable(NameStrings.BurstDemodBitsBV, NameStrings.BurstDemodBitsBV);

            PutBebopVectorIntoVariable(NameStrings.SymbolOffsetDecisionPointV, NameStrings.SymbolOffsetDecisionPointV);
            PutBebopVectorIntoVariable(NameStrings.SymbolOffsetEVMV, NameStrings.SymbolOffsetEVMV);
            PutBebopVectorIntoVariable(NameStrings.SymbolOffsetMagnitudeErrorV, NameStrings.SymbolOffsetMagnitudeErrorV);
            PutBebopVectorIntoVariable(NameStrings.SymbolOffsetPhaseErrorV, NameStrings.SymbolOffsetPhaseErrorV);

            // EVM calculation start and end indices are stored in m_Variables only; no property
            // exposes them in this class.
            PutBebopOutputScalarIntoVariable(NameStrings.EvmCalcStartIndex, NameStrings.EvmCalcStartIndex);
            PutBebopOutputScalarIntoVariable(NameStrings.EvmCalcEndIndex, NameStrings.EvmCalcEndIndex);

            // Scalar quality figures, each copied as the boxed object the engine left in
            // _outputData.
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolRmsEVM, NameStrings.SymbolRmsEVM);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakEVM, NameStrings.SymbolPeakEVM);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakEVMIndex, NameStrings.SymbolPeakEVMIndex);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolOffsetRmsEVM, NameStrings.SymbolOffsetRmsEVM);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolOffsetPeakEVM, NameStrings.SymbolOffsetPeakEVM);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolOffsetPeakEVMIndex, NameStrings.SymbolOffsetPeakEVMIndex);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolRmsMagnitudeError, NameStrings.SymbolRmsMagnitudeError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakMagnitudeError, NameStrings.SymbolPeakMagnitudeError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakMagErrorIndex, NameStrings.SymbolPeakMagErrorIndex);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolRmsPhaseError, NameStrings.SymbolRmsPhaseError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakPhaseError, NameStrings.SymbolPeakPhaseError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolPeakPhaseErrorIndex, NameStrings.SymbolPeakPhaseErrorIndex);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolRmsFrequencyError, NameStrings.SymbolRmsFrequencyError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolIQOffset, NameStrings.SymbolIQOffset);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolQuadError, NameStrings.SymbolQuadError);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolGainImbalance, NameStrings.SymbolGainImbalance);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolSNR, NameStrings.SymbolSNR);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolRho, NameStrings.SymbolRho);
            PutBebopOutputScalarIntoVariable(NameStrings.SymbolDroopRate, NameStrings.SymbolDroopRate);
            // Clock error and drift were seeded as floats, so they stay floats unless the engine
            // changes the type.
            PutBebopOutputScalarIntoVariable(NameStrings.ClkErrorInHz, NameStrings.ClkErrorInHz);
            PutBebopOutputScalarIntoVariable(NameStrings.ClkDrift, NameStrings.ClkDrift);

            PutBebopOutputScalarIntoVariable(NameStrings.EqualizerRmsError, NameStrings.EqualizerRmsError);

            PutBebopOutputScalarIntoVariable(NameStrings.PreFrequencyEstimation, NameStrings.PreFrequencyEstimation);

            // NFSK adds the carrier offset, the deviation and five envelope, zero-crossing and
            // deviation-offset figures.
            if (FlexModulationFormat == "NFSK")
            {
                PutBebopOutputScalarIntoVariable(NameStrings.CarrierFrequencyOffset, NameStrings.CarrierFrequencyOffset);
                PutBebopOutputScalarIntoVariable(NameStrings.FrequencyDeviation, NameStrings.FrequencyDeviation);
                PutBebopOutputScalarIntoVariable(NameStrings.FskAveragedEnvelope, NameStrings.FskAveragedEnvelope);
                PutBebopOutputScalarIntoVariable(NameStrings.FskZeroCrossErrorRms, NameStrings.FskZeroCrossErrorRms);
                PutBebopOutputScalarIntoVariable(NameStrings.FskZeroCrossErrorPeak, NameStrings.FskZeroCrossErrorPeak);
                PutBebopOutputScalarIntoVariable(NameStrings.FskDevOffsetRms, NameStrings.FskDevOffsetRms);
                PutBebopOutputScalarIntoVariable(NameStrings.FskDevOffsetPeak, NameStrings.FskDevOffsetPeak);
            }

            // HCPM and CPM share three of the NFSK scalars. The engine's CPM_H_Indices output goes
            // into Res_CPM_H_Indices, which keeps the CPM_H_Indices input setting intact.
            if (FlexModulationFormat == "HCPM" || FlexModulationFormat == "CPM")
            {
                PutBebopOutputScalarIntoVariable(NameStrings.CarrierFrequencyOffset, NameStrings.CarrierFrequencyOffset);
                PutBebopOutputScalarIntoVariable(NameStrings.FrequencyDeviation, NameStrings.FrequencyDeviation);
                PutBebopOutputScalarIntoVariable(NameStrings.FskAveragedEnvelope, NameStrings.FskAveragedEnvelope);
                PutBebopOutputScalarIntoVariable(NameStrings.Res_CPM_H_Indices, NameStrings.CPM_H_Indices);
            }

            // The 95th percentile EVM is copied only for PSKEDGE.
            if (FlexModulationFormat == "PSKEDGE")
            {
                PutBebopOutputScalarIntoVariable(NameStrings.NinetyFifthPercentileEVM, NameStrings.NinetyFifthPercentileEVM);
            }
            // The carrier amplitude and modulation depth are copied only for ASK.
            if (FlexModulationFormat == "ASK")
            {
                PutBebopOutputScalarIntoVariable(NameStrings.EstimatedCarrierAmplitude, NameStrings.EstimatedCarrierAmplitude);
                PutBebopOutputScalarIntoVariable(NameStrings.ModulationDepth, NameStrings.ModulationDepth);
            }

            // The pilot level is copied for every format.
            PutBebopOutputScalarIntoVariable(NameStrings.PilotLevel, NameStrings.PilotLevel);
        }
        /// <summary>
        /// Called when Enabled becomes true. The segments are allocated before the output table
        /// wraps them, and the tables are cleared and reseeded before the mediator is selected.
        /// </summary>
        public override void PrepareResources()
        {
            DoOnAllocateArraySegments();
            ClearBebopInterfaceHashtable();
            AddHwSetupDataElements();
            AddOutputDataElements();
            InitBebopInterface();
        }

        /// <summary>
        /// Called when Enabled becomes false. Clearing the tables drops the wrappers;
        /// ClearArrayElements then resets every segment's length and republishes it.
        /// </summary>
        public override void ReleaseResources()
        {
            ClearBebopInterfaceHashtable();
            ClearArrayElements();
        }

        #region Bebop interface utilities

        /// <summary>
        /// Seeds _hwSetupData with the three settling keys, each holding a boxed int 0. Because the
        /// table is cleared first, each of the three Add calls runs, and GetBebopSettlingTime reads
        /// 0 for any key the engine does not overwrite.
        /// </summary>
        private void AddHwSetupDataElements()
        {
            _hwSetupData.Clear();

            if (!_hwSetupData.Contains("hwsettlingLengthInSample"))
            {
                _hwSetupData.Add("hwsettlingLengthInSample", 0);
            }

            if (!_hwSetupData.Contains("hwsettlingLengthInSymbol"))
            {
                _hwSetupData.Add("hwsettlingLengthInSymbol", 0);
            }

            if (!_hwSetupData.Contains("hwMinimumRecordLengthInSamples"))
            {
                _hwSetupData.Add("hwMinimumRecordLengthInSamples", 0);
            }
        }

        /// <summary>
        /// Rebuilds _outputData. It creates one new wrapper per result segment (ManagedBitVector
        /// for the two bit outputs, ManagedVector otherwise) and points its Data at the segment
        /// field. It also adds scalar placeholders typed to match the property getters.
        /// Hashtable.Add throws on a duplicate key, which is why the table is cleared first.
        /// </summary>
        private void AddOutputDataElements()
        {
            _outputData.Clear();

            ManagedVector symbolNormalizationV = new ManagedVector();
            ManagedVector modulationsSymbolMapV = new ManagedVector();
            ManagedVector symbolDecisionPointV = new ManagedVector();
            ManagedVector symbolCompMeasumbolCompMeasV = new ManagedVector();
            ManagedVector symbolEvmV = new ManagedVector();
            ManagedVector symbolMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolPhaseErrorV = new ManagedVector();
            ManagedVector symbolReferenceV = new ManagedVector();
            ManagedVector symbolNormalizedMeasV = new ManagedVector();
            ManagedVector symbolNormalizedRefV = new ManagedVector();
            ManagedVector channelFrequencyResponseV = new ManagedVector();
            ManagedVector channelResponseV = new ManagedVector();
            ManagedVector eqResponseV = new ManagedVector();
            ManagedVector symbolErrorV = new ManagedVector();
            ManagedVector iqRawSpectrumV = new ManagedVector();
            ManagedVector measSpectrumV = new ManagedVector();
            ManagedVector normalizedMeasSpectrumV = new ManagedVector();
            ManagedVector refSpectrumV = new ManagedVector();
            ManagedVector normalizedRefSpectrumV = new ManagedVector();
            ManagedVector symbolEvmSpectrumV = new ManagedVector();
            ManagedVector symbolNormalizedEvmSpectrumV = new ManagedVector();
            ManagedBitVector demodBitsBV = new ManagedBitVector();
            ManagedBitVector burstDemodBitsBV = new ManagedBitVector();
            ManagedVector symbolOffsetDecisionPointV = new ManagedVector();
            ManagedVector symbolOffsetEVMV = new ManagedVector();
            ManagedVector symbolOffsetMagnitudeErrorV = new ManagedVector();
            ManagedVector symbolOffsetPhaseErrorV = new ManagedVector();



            // Tying each wrapper to its persistent segment field means the same storage is offered
            // to the engine each time this table is rebuilt.
            symbolNormalizationV.Data = _symbolNormalizationV;
            modulationsSymbolMapV.Data = _symbolModulationMapV;
            symbolDecisionPointV.Data = _symbolDecisionPointV;
            symbolCompMeasumbolCompMeasV.Data = _symbolCompensatedMeasuredV;
            symbolEvmV.Data = _symbolEvmV;
            symbolMagnitudeErrorV.Data = _symbolMagnitudeErrorV;
            symbolPhaseErrorV.Data = _symbolPhaseErrorV;
            symbolReferenceV.Data = _symbolReferenceV;
            symbolNormalizedMeasV.Data = _symbolNormalizedMeasV;
            symbolNormalizedRefV.Data = _symbolNormalizedRefV;
            channelFrequencyResponseV.Data = _channelFrequencyResponseV;
            channelResponseV.Data = _channelResponseV;
            eqResponseV.Data = _eqResponseV;
            symbolErrorV.Data = _symbolErrorV;
            iqRawSpectrumV.Data = _iqRawSpectrumV;
            measSpectrumV.Data = _measSpectrumV;
            normalizedMeasSpectrumV.Data = _normalizedMeasSpectrumV;
            refSpectrumV.Data = _refSpectrumV;
            normalizedRefSpectrumV.Data = _normalizedRefSpectrumV;
            symbolEvmSpectrumV.Data = _symbolEvmSpectrumV;
            symbolNormalizedEvmSpectrumV.Data = _symbolNormalizedEvmSpectrumV;
            demodBitsBV.Data = _demodBitsV;
            burstDemodBitsBV.Data = _burstDemodBitsV;
            symbolOffsetDecisionPointV.Data = _symbolOffsetDecisionPointV;
            symbolOffsetEVMV.Data = _symbolOffsetEvmV;
            symbolOffsetMagnitudeErrorV.Data = _symbolOffsetMagnitudeErrorV;
            symbolOffsetPhaseErrorV.Data = _symbolOffsetPhaseErrorV;

            // Keys match the NameStrings that GetBebopOutputResults reads. InstSpectrumV maps to
            // _iqRawSpectrumV, and EqualizerV maps to _eqResponseV.
            _outputData.Add(NameStrings.SymbolNormalizationV, symbolNormalizationV);
            _outputData.Add(NameStrings.ModulationSymbolMapV, modulationsSymbolMapV);
            _outputData.Add(NameStrings.SymbolDecisionPointV, symbolDecisionPointV);
            _outputData.Add(NameStrings.SymbolCompensatedMeasuredV, symbolCompMeasumbolCompMeasV);
            _outputData.Add(NameStrings.SymbolEVMV, symbolEvmV);
            _outputData.Add(NameStrings.SymbolMagnitudeErrorV, symbolMagnitudeErrorV);
            _outputData.Add(NameStrings.SymbolPhaseErrorV, symbolPhaseErrorV);
            _outputData.Add(NameStrings.SymbolReferenceV, symbolReferenceV);
            _outputData.Add(NameStrings.SymbolNormalizedMeasV, symbolNormalizedMeasV);
            _outputData.Add(NameStrings.SymbolNormalizedRefV, symbolNormalizedRefV);
            _outputData.Add(NameStrings.ChannelFrequencyResponseV, channelFrequencyResponseV);
            _outputData.Add(NameStrings.ChannelResponseV, channelResponseV);
            _outputData.Add(NameStrings.EqualizerV, eqResponseV);
            _outputData.Add(NameStrings.SymbolErrorV, symbolErrorV);
            _outputData.Add(NameStrings.InstSpectrumV, iqRawSpectrumV);
            // Scalar placeholders use float (0.0f), double (0.0), int (0) or bool to match the
            // unboxing casts in the properties. An engine value of another type would make those
            // getters throw.
            _outputData.Add(NameStrings.InstSpectrumRBW, 0.0f);
            _outputData.Add(NameStrings.InstSpectrumENBW, 0.0f);
            _outputData.Add(NameStrings.MeasuredSpectrumV, measSpectrumV);
            _outputData.Add(NameStrings.NormalizedMeasuredSpectrumV, normalizedMeasSpectrumV);
            _outputData.Add(NameStrings.ReferenceSpectrumV, refSpectrumV);
            _outputData.Add(NameStrings.NormalizedReferenceSpectrumV, normalizedRefSpectrumV);
            _outputData.Add(NameStrings.SymbolErrorVectorSpectrumV, symbolEvmSpectrumV);
            _outputData.Add(NameStrings.SymbolNormalizedErrorVectorSpectrumV, symbolNormalizedEvmSpectrumV);
            _outputData.Add(NameStrings.SymbolErrorVectorSpectrumRBW, 0.0f);
            _outputData.Add(NameStrings.DemodBitsBV, demodBitsBV);
            _outputData.Add(NameStrings.BurstDemodBitsBV, burstDemodBitsBV);
            _outputData.Add(NameStrings.SymbolOffsetDecisionPointV, symbolOffsetDecisionPointV);
            _outputData.Add(NameStrings.SymbolOffsetEVMV, symbolOffsetEVMV);
            _outputData.Add(NameStrings.SymbolOffsetMagnitudeErrorV, symbolOffsetMagnitudeErrorV);
            _outputData.Add(NameStrings.SymbolOffsetPhaseErrorV, symbolOffsetPhaseErrorV);

            // EVM, magnitude and phase statistics are seeded as doubles, and their peak indices as
            // ints.
            _outputData.Add(NameStrings.SymbolRmsEVM, 0.0);
            _outputData.Add(NameStrings.SymbolPeakEVM, 0.0);
            _outputData.Add(NameStrings.SymbolPeakEVMIndex, 0);
            _outputData.Add(NameStrings.SymbolOffsetRmsEVM, 0.0);
            _outputData.Add(NameStrings.SymbolOffsetPeakEVM, 0.0);
            _outputData.Add(NameStrings.SymbolOffsetPeakEVMIndex, 0);
            _outputData.Add(NameStrings.SymbolRmsMagnitudeError, 0.0);
            _outputData.Add(NameStrings.SymbolPeakMagnitudeError, 0.0);
            _outputData.Add(NameStrings.SymbolPeakMagErrorIndex, 0);
            _outputData.Add(NameStrings.SymbolRmsPhaseError, 0.0);
            _outputData.Add(NameStrings.SymbolPeakPhaseError, 0.0);
            _outputData.Add(NameStrings.SymbolPeakPhaseErrorIndex, 0);
            _outputData.Add(NameStrings.SymbolRmsFrequencyError, 0.0);
            _outputData.Add(NameStrings.SymbolQuadError, 0.0);
            _outputData.Add(NameStrings.SymbolGainImbalance, 0.0);
            _outputData.Add(NameStrings.SymbolIQOffset, 0.0);
            _outputData.Add(NameStrings.SymbolRho, 0.0);
            _outputData.Add(NameStrings.SymbolSNR, 0.0);
            _outputData.Add(NameStrings.ClkErrorInHz, 0.0f);
            _outputData.Add(NameStrings.ClkDrift, 0.0f);
            _outputData.Add(NameStrings.SymbolDroopRate, 0.0);
            _outputData.Add(NameStrings.EqualizerRmsError, 0.0f);
            _outputData.Add(NameStrings.PreFrequencyEstimation, 0.0f);
            _outputData.Add(NameStrings.ActualResultLengthInSymbol, 0);
            _outputData.Add(NameStrings.SettlingLengthInSymbol, 0);
            _outputData.Add(NameStrings.InsufficientInputData, false);
            _outputData.Add(NameStrings.BurstFound, false);
            _outputData.Add(NameStrings.SyncWordFound, false);
            _outputData.Add(NameStrings.BurstStartIndex, 0);
            _outputData.Add(NameStrings.BurstEndIndex, 0); //CAM vector
            _outputData.Add(NameStrings.EvmCalcStartIndex, 0);  //CAM vector
            _outputData.Add(NameStrings.EvmCalcEndIndex, 0);  //CAM vector
            _outputData.Add(NameStrings.CarrierFrequencyOffset, 0.0f);
            _outputData.Add(NameStrings.FrequencyDeviation, 0.0f);
            _outputData.Add(NameStrings.FskAveragedEnvelope, 0.0f);
            _outputData.Add(NameStrings.FskZeroCrossErrorRms, 0.0f);
            _outputData.Add(NameStrings.FskZeroCrossErrorPeak, 0.0f);
            _outputData.Add(NameStrings.FskDevOffsetRms, 0.0f);
            _outputData.Add(NameStrings.FskDevOffsetPeak, 0.0f);
            // CPM_H_Indices here is the output key. GetBebopOutputResults stores its value under
            // Res_CPM_H_Indices.
            _outputData.Add(NameStrings.CPM_H_Indices, 0);
            _outputData.Add(NameStrings.NinetyFifthPercentileEVM, 0.0);
            _outputData.Add(NameStrings.EstimatedCarrierAmplitude, 0.0f);
            _outputData.Add(NameStrings.ModulationDepth, 0.0f);
            _outputData.Add(NameStrings.PilotLevel, 0.0f);
        }

        /// <summary>
        /// Shrinks every result segment to length zero and points the matching m_Variables entries
        /// back at the segment fields, replacing whatever Data object a run left there. The storage
        /// reserved by DoOnAllocateArraySegments is not returned in this method.
        /// </summary>
        private void ClearArrayElements()
        {
            _symbolNormalizationV.Resize(0);
            _symbolModulationMapV.Resize(0);
            _symbolDecisionPointV.Resize(0);
            _symbolCompensatedMeasuredV.Resize(0);
            _symbolEvmV.Resize(0);
            _symbolMagnitudeErrorV.Resize(0);
            _symbolPhaseErrorV.Resize(0);
            _symbolReferenceV.Resize(0);
            _symbolNormalizedMeasV.Resize(0);
            _symbolNormalizedRefV.Resize(0);
            _symbolErrorV.Resize(0);
            _channelFrequencyResponseV.Resize(0);
            _channelResponseV.Resize(0);
            _eqResponseV.Resize(0);
            // Republishing is needed because the output properties read m_Variables, not the
            // fields, and after a run those entries may hold different objects.
            m_Variables[NameStrings.SymbolNormalizationV].Value = _symbolNormalizationV;
            m_Variables[NameStrings.ModulationSymbolMapV].Value = _symbolModulationMapV;
            m_Variables[NameStrings.SymbolDecisionPointV].Value = _symbolDecisionPointV;
            m_Variables[NameStrings.SymbolCompensatedMeasuredV].Value = _symbolCompensatedMeasuredV;
            m_Variables[NameStrings.SymbolEVMV].Value = _symbolEvmV;
            m_Variables[NameStrings.SymbolMagnitudeErrorV].Value = _symbolMagnitudeErrorV;
            m_Variables[NameStrings.SymbolPhaseErrorV].Value = _symbolPhaseErrorV;
            m_Variables[NameStrings.SymbolReferenceV].Value = _symbolReferenceV;
            m_Variables[NameStrings.SymbolNormalizedMeasV].Value = _symbolNormalizedMeasV;
            m_Variables[NameStrings.SymbolNormalizedRefV].Value = _symbolNormalizedRefV;
            m_Variables[NameStrings.ChannelFrequencyResponseV].Value = _channelFrequencyResponseV;
            m_Variables[NameStrings.ChannelResponseV].Value = _channelResponseV;
            m_Variables[NameStrings.EqualizerV].Value = _eqResponseV;
            m_Variables[NameStrings.SymbolErrorV].Value = _symbolErrorV;

            _iqRawSpectrumV.Resize(0);
            _measSpectrumV.Resize(0);
            _normalizedMeasSpectrumV.Resize(0);
            _refSpectrumV.Resize(0);
            _normalizedRefSpectrumV.Resize(0);
            _symbolEvmSpectrumV.Resize(0);
            _symbolNormalizedEvmSpectrumV.Resize(0);
            m_Variables[NameStrings.InstSpectrumV].Value = _iqRawSpectrumV;
            m_Variables[NameStrings.MeasuredSpectrumV].Value = _measSpectrumV;
            m_Variables[NameStrings.NormalizedMeasuredSpectrumV].Value = _normalizedMeasSpectrumV;
            m_Variables[NameStrings.ReferenceSpectrumV].Value = _refSpectrumV;
            m_Variables[NameStrings.NormalizedReferenceSpectrumV].Value = _normalizedRefSpectrumV;
            m_Variables[NameStrings.SymbolErrorVectorSpectrumV].Value = _symbolEvmSpectrumV;
            m_Variables[NameStrings.SymbolNormalizedErrorVectorSpectrumV].Value = _symbolNormalizedEvmSpectrumV;

            // Each bit segment is emptied and republished under its BV key, just like the float
            // segments.
            _demodBitsV.Resize(0);
            m_Variables[NameStrings.DemodBitsBV].Value = _demodBitsV;

            _burstDemodBitsV.Resize(0);
            m_Variables[NameStrings.BurstDemodBitsBV].Value = _burstDemodBitsV;

            // The offset group is reset last, in the same way.
            _symbolOffsetDecisionPointV.Resize(0);
            _symbolOffsetEvmV.Resize(0);
            _symbolOffsetMagnitudeErrorV.Resize(0);
            _symbolOffsetPhaseErrorV.Resize(0);
            m_Variables[NameStrings.SymbolOffsetDecisionPointV].Value = _symbolOffsetDecisionPointV;
            m_Variables[NameStrings.SymbolOffsetEVMV].Value = _symbolOffsetEvmV;
            m_Variables[NameStrings.SymbolOffsetMagnitudeErrorV].Value = _symbolOffsetMagnitudeErrorV;
            m_Variables[NameStrings.SymbolOffsetPhaseErrorV].Value = _symbolOffsetPhaseErrorV;
        }

        private void InitBebopInterface()
        {
            // Mediator selection is skipped when no interface exists. AbortTask makes the same
            // check, whereas the run methods call BebopInterface directly.
            if (BebopInterface != null)
            {
                // FlexDemod is selected again each time Initialize or PrepareResources rebuilds
                // the tables.
                BebopInterface.setMediator("FlexDemod");
            }
        }

        /// <summary></summary>
        public void ClearBebopInterfaceHashtable()
        {
            // Empties all three engine tables. Afterwards SetBebopParams would throw at the filter
            // vectors until getParameterData refills _parameterData, which Apply does first.
            _parameterData.Clear();
            _outputData.Clear();
            _hwSetupData.Clear();
        }

        private void PutBebopOutputScalarIntoVariable(string variableKey, string bebopString)
        {
            // Copies the boxed object as is, so the variable takes on the engine's type. A key
            // missing from either table is skipped silently. For example, SymbolRmsEVM, seeded as
            // 0.0 in both tables, is replaced by the engine's value after a successful run.
            if (m_Variables.Contains(variableKey) && _outputData.Contains(bebopString))
            {
                m_Variables[variableKey].Value = _outputData[bebopString];
            }
        }

        private void PutBebopVectorIntoVariable(string variableKey, string bebopString)
        {
            if (m_Variables.Contains(variableKey) && _outputData.Contains(bebopString))
            {
                // ManagedVector and ManagedBitVector are unwrapped to their Data. Any other
                // object, such as a scalar, is stored unchanged.
                if (_outputData[bebopString] is ManagedVector)
                {
                    m_Variables[variableKey].Value = ((ManagedVector)_outputData[bebopString]).Data;
                }
                else if (_outputData[bebopString] is ManagedBitVector)
                {
                    m_Variables[variableKey].Value = ((ManagedBitVector)_outputData[bebopString]).Data;
                }
                else
                {
                    m_Variables[variableKey].Value = _outputData[bebopString];
                }
            }
        }

        /// <summary>
        /// Packs a bool array into the ManagedBitVector under bebopString, creating and inserting
        /// one if the table lacks it. The existing array is reused only when its bit count (Length
        /// × CodeWordLength) equals the source length. For example, a previous 4 × 2 vector reuses
        /// its array for an 8-bit source, while a 9-bit source with CodeWordLength 2 gets a new
        /// array and Length 9 / 2 = 4.
        /// </summary>
        private void PutVectorIntoBebopBitVector(bool[] srcArray, string bebopString, Hashtable paramTable, int codeWordLength = 1)
        {
            bool[] dstArray;
            ManagedBitVector bitVector = paramTable[bebopString] as ManagedBitVector;

            if (bitVector == null)
            {
                bitVector = new ManagedBitVector();
                paramTable[bebopString] = bitVector;
            }

            // A null Data or a mismatched bit count allocates a fresh array. A null source throws
            // here, or when the new array is sized, as soon as its Length is read.
            if (bitVector.Data == null || bitVector.Length * bitVector.CodeWordLength != srcArray.Length)
            {
                dstArray = new bool[srcArray.Length];
            }
            else
            {
                // Reuse assumes the stored Data is a bool[]; any other type makes this cast throw.
                dstArray = (bool[])bitVector.Data;
            }

            // Only the copy reaches the table; the caller's array is never stored in it.
            Array.Copy(srcArray, dstArray, srcArray.Length);

            bitVector.Data = dstArray;
            // Integer division truncates the bit count to whole code words, and CodeWordLength 0
            // throws DivideByZeroException.
            bitVector.Length = dstArray.Length / codeWordLength;
            bitVector.CodeWordLength = codeWordLength;
        }

        /// <summary>
        /// Copies a float array into an existing ManagedVector in the parameter table. The vector's
        /// array is reused when the lengths match and a new one is allocated otherwise, and
        /// DataStartIndex is reset to 0.
        /// </summary>
        private void PutVectorIntoBebopVector(float[] srcArray, string bebopString, Hashtable paramTable)
        {
            float[] dstArray;
            ManagedVector vector = paramTable[bebopString] as ManagedVector;

            // Unlike the bit-vector helper, a missing or non-ManagedVector entry is an error here,
            // so the entry has to come from getParameterData beforehand.
            if (vector == null)
            {
                throw new Exception("Don't find " + bebopString + "in Bebop.");
            }

            // A length change, for instance from the one-element placeholder to a 64-tap filter,
            // allocates a new 64-element array. Equal lengths overwrite the existing array in
            // place.
            if (vector.Data == null || vector.Length != srcArray.Length)
            {
                dstArray = new float[srcArray.Length];
            }
            else
            {
                dstArray = (float[])vector.Data;
            }

            Array.Copy(srcArray, dstArray, srcArray.Length);

            vector.Data = dstArray;
            // Length always equals the copied element count, so a later call with the same size
            // takes the reuse path.
            vector.Length = dstArray.Length;
            vector.DataStartIndex = 0;
        }

        #endregion Bebop interface utilities
    }
}
