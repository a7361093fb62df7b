/*
 * Drives an EVM measurement on a flexible OFDM signal through the BebopInterface inherited from
 * MccBebopHandlerBase. PrepareResources and Initialize select the "flexofdm" mediator and the
 * "evm" measurement, then fetch parameters into _parameterData with getParameterData. Every public
 * property is write-only and just stores one entry of that collection. Within this class only
 * Setup hands the collection to setParameterData and then calls init, so a property change reaches
 * the interface only through a later Setup. Execute loads input data, runs go and reads results
 * into the _outputData entries that AddAppOutputDataElements registered.
 */
using Agilent.SA.GpsaTypes;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC
{
    public class NR5GEvmBebopHandler : MccBebopHandlerBase
    {
        #region Private Fields ========================================================

        /// <summary>
        /// Success flag of the latest interface call that stored it: getParameterData in
        /// Initialize, go and then getOutputData in Execute, and setParameterData in Setup. Each
        /// check reads it right after the call it came from.
        /// </summary>
        private bool _noError;
        /// <summary>
        /// Per-instance lock taken only in Setup around setParameterData, so it only keeps two
        /// Setup calls on the same handler from sending _parameterData at once; the property
        /// setters do not take it.
        /// </summary>
        private object _lock = new object();

        #endregion

        #region Construction and Destruction ==============================================

        /// <summary>
        /// Constructor.
        /// </summary>
        public NR5GEvmBebopHandler(IBebopServer bebopServer) : base(bebopServer) {}

        #endregion

        #region Public Properties =====================================================

        /// <summary>
        /// Like every scalar property below, a write-only setter that stores its value, with its C#
        /// type (int here), in _parameterData under the matching NR5GEvmBebopParamNames key. Within
        /// this class the value reaches the interface only when Setup sends the collection.
        /// </summary>
        public int FftSize
        {
            set {_parameterData[NR5GEvmBebopParamNames.FftSize] = value;}
        }

        /// <summary>
        /// Writes two entries from one array: the whole array as the per-symbol guard vector, and
        /// its first element, widened from float to double, as the single guard interval. An empty
        /// array makes value[0] throw IndexOutOfRangeException, so callers must pass at least one
        /// element.
        /// </summary>
        public float[] GuardIntervalPerSymbol
        {
            set
            {
                PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.GuardIntervalPerSymbol, _parameterData, false);
                // Example: {0.125f, 0.0625f} stores both values under guardIntsV and 0.125 under
                // guardInt; later elements never affect the scalar.
                _parameterData[NR5GEvmBebopParamNames.GuradInt] = (double)value[0];
            }
        }

        public int GuardIntervalRepeatIndex
        {
            set {_parameterData[NR5GEvmBebopParamNames.GuardIntRepeatIndex] = value;}
        }

        public int GuardLowerSubcarriers
        {
            set {_parameterData[NR5GEvmBebopParamNames.GuardLowerSubcarriers] = value;}
        }

        public int GuardUpperSubcarriers
        {
            set {_parameterData[NR5GEvmBebopParamNames.GuardUpperSubcarriers] = value;}
        }

        public double OfdmSystemSampleFrequency
        {
            set {_parameterData[NR5GEvmBebopParamNames.OfdmSystemSampleFrequency] = value;}
        }

        public float[] PilotIqValues
        {
            // Pilot and preamble IQ arrays are the only vectors passed with true as the last
            // PutVectorIntoBebopVector argument; every other float array here passes false, so
            // moving an array to a different property changes that argument.
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.PilotIqValues, _parameterData, true);}
        }

        public float[] PreambleIqValues
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.PreambleIqValues, _parameterData, true);}
        }

        public int[] QamIdentifiers
        {
            // Integer arrays, here and in the other int[] properties, use the
            // PutVectorIntoBebopVector overload without the trailing flag.
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.QamIdentifiers, _parameterData);}
        }

        public int[] QamLevels
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.QamLevels, _parameterData);}
        }

        public int[] ResourceMap
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.ResourceMap, _parameterData);}
        }

        public int[] ResourceModulation
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.ResourceModulation, _parameterData);}
        }

        public int ResourceRepeatIndex
        {
            set {_parameterData[NR5GEvmBebopParamNames.ResourceRepeatIndex] = value;}
        }

        public bool IsPulsedSignal
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsPulsedSignal] = value;}
        }

        public int[] TimeGaps
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.TimeGaps, _parameterData);}
        }

        public int TimeGapRepeatIndex
        {
            set {_parameterData[NR5GEvmBebopParamNames.TimeGapRepeatIndex] = value;}
        }

        public int NumTxAntennas
        {
            set {_parameterData[NR5GEvmBebopParamNames.NumTxAntennas] = value;}
        }

        public double TxWindowBeta
        {
            set {_parameterData[NR5GEvmBebopParamNames.TxWindowBeta] = value;}
        }

        public float[] QamIdBoostLevels
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.QamIdBoostLevels, _parameterData, false);}
        }

        public double UnknownPilotBoostLevel
        {
            set {_parameterData[NR5GEvmBebopParamNames.UnknownPilotBoostLevel] = value;}
        }

        public float[] UserBoostLevels
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.UserBoostLevels, _parameterData, false);}
        }

        public int MeasInterval
        {
            set {_parameterData[NR5GEvmBebopParamNames.MeasInterval] = value;}
        }

        public int MeasOffset
        {
            set {_parameterData[NR5GEvmBebopParamNames.MeasOffset] = value;}
        }

        public int ResultLength
        {
            set {_parameterData[NR5GEvmBebopParamNames.ResultLength] = value;}
        }

        public bool ResultLengthAuto
        {
            set {_parameterData[NR5GEvmBebopParamNames.ResultLengthAuto] = value;}
        }

        public bool IsPulseSearchThreshAuto
        {
            set {_parameterData[NR5GEvmBebopParamNames.PulseSearchThreshAuto] = value;}
        }

        public bool IsPulseSearchOn
        {
            set {_parameterData[NR5GEvmBebopParamNames.PulseSearchOn] = value;}
        }

        public double PulseSearchThreshold
        {
            set {_parameterData[NR5GEvmBebopParamNames.PulseSearchThreshold] = value;}
        }

        public bool IsEqUseData
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsEqUseData] = value;}
        }

        public bool IsEqUsePilot
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsEqUsePilot] = value;}
        }

        public bool IsEqUseDcPilot
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsEqUseDcPilot] = value;}
        }

        public bool IsEqUsePreamble
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsEqUsePreamble] = value;}
        }

        public int EqualizerMode
        {
            set {_parameterData[NR5GEvmBebopParamNames.EqualizerMode] = value;}
        }

        /// <summary>
        /// Takes and stores an int, unlike every other Is property, which takes a bool, so the
        /// entry under initEqSymNumAuto holds an integer.
        /// </summary>
        public int IsInitEqModeAuto
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsInitEqModeAuto] = value;}
        }

        public int InitEqSymblNum
        {
            set {_parameterData[NR5GEvmBebopParamNames.InitEqSymblNum] = value;}
        }

        public bool IsTrackAmplitude
        {
            set {_parameterData[NR5GEvmBebopParamNames.TrackAmplitude] = value;}
        }

        public bool IsTrackPhase
        {
            set {_parameterData[NR5GEvmBebopParamNames.TrackPhase] = value;}
        }

        public bool IsTrackTiming
        {
            set {_parameterData[NR5GEvmBebopParamNames.TrackTiming] = value;}
        }

        public int MultiCarrierFilterSelection
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterSelection] = value;}
        }

        public float[] MultiCarrierFilterArbCoefs
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.MultiCarrierFilterArbCoefs, _parameterData, false);}
        }

        public double MultiCarrierFilterArbCoefsSampFreq
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterArbCoefsSampFreq] = value;}
        }

        public double MultiCarrierFilterRemezAtten
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterRemezAtten] = value;}
        }

        public double MultiCarrierFilterRemezRipple
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterRemezRipple] = value;}
        }

        public double MultiCarrierFilterPassBw
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterPassBw] = value;}
        }

        public double MultiCarrierFilterTransBw
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterTransBw] = value;}
        }

        public int MultiCarrierFilterWndSincLengthMode
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterWndSincLengthMode] = value;}
        }

        public int MultiCarrierFilterWndSincLength
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterWndSincLength] = value;}
        }

        public int MultiCarrierFilterWndSincWnd
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiCarrierFilterWndSincWnd] = value;}
        }

        public int ModulationScheme
        {
            set {_parameterData[NR5GEvmBebopParamNames.ModulationScheme] = value;}
        }

        public int MultiAccessScheme
        {
            set {_parameterData[NR5GEvmBebopParamNames.MultiAccessScheme] = value;}
        }

        public int FilterOverlap
        {
            set {_parameterData[NR5GEvmBebopParamNames.FilterOverlap] = value;}
        }

        public float[] FreqDomainFilterCoefs
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.FreqDomainFilterCoefs, _parameterData, false);}
        }

        public float[] NomaQamModIdBoostLvls
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.NomaQamModIdBoostLvls, _parameterData, false);}
        }

        public int[] NomaQamModIds
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.NomaQamModIds, _parameterData);}
        }

        public int ScmaCodeWordSize
        {
            set {_parameterData[NR5GEvmBebopParamNames.ScmaCodeWordSize] = value;}
        }

        public float[] ScmaCodeBook
        {
            set {PutVectorIntoBebopVector(value, NR5GEvmBebopParamNames.ScmaCodeBook, _parameterData, false);}
        }

        public bool[] ScmaActiveLayers
        {
            // The only bool array: it goes through PutVectorIntoBebopBitVector with 1 as the last
            // argument, instead of the vector helper used for the numeric arrays.
            set {PutVectorIntoBebopBitVector(value, NR5GEvmBebopParamNames.ScmaActiveLayers, _parameterData, 1);}
        }

        public int ScmaLayerNum
        {
            set {_parameterData[NR5GEvmBebopParamNames.ScmaLayerNum] = value;}
        }

        public int ScmaSpreadingFactor
        {
            set {_parameterData[NR5GEvmBebopParamNames.ScmaSpreadingFactor] = value;}
        }

        public bool CompensateSymClockError
        {
            set {_parameterData[NR5GEvmBebopParamNames.CompensateSymClockError] = value;}
        }

        public bool NormalizeEvmByReference
        {
            set {_parameterData[NR5GEvmBebopParamNames.NormalizeEvmByRef] = value;}
        }

        public bool IsExtendedFreqLockRange
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsExtendedFreqLockRange] = value;}
        }

        public int ExtendedFreqLockRangeWidth
        {
            set {_parameterData[NR5GEvmBebopParamNames.ExtendedFreqLockRangeWidth] = value;}
        }

        public bool IsMirrorFreqSpectrum
        {
            set {_parameterData[NR5GEvmBebopParamNames.MirrorFreqSpectrum] = value;}
        }

        public double SymbolTimeAdjust
        {
            set {_parameterData[NR5GEvmBebopParamNames.SymTimeAdjust] = value;}
        }

        public bool IsTimeRefSyncOn
        {
            set {_parameterData[NR5GEvmBebopParamNames.IsTimeRefSyncOn] = value;}
        }

        public bool DisplayDataSubCarr
        {
            set {_parameterData[NR5GEvmBebopParamNames.DisplayDataSubCarr] = value;}
        }

        public bool DisplayNullSubCarr
        {
            set {_parameterData[NR5GEvmBebopParamNames.DisplayNullSubCarr] = value;}
        }

        public bool DisplayPilotSubCarr
        {
            set {_parameterData[NR5GEvmBebopParamNames.DisplayPilotSubCarr] = value;}
        }

        public bool DisplayPreambleSubCarr
        {
            set {_parameterData[NR5GEvmBebopParamNames.DisplayPreambleSubCarr] = value;}
        }

        public bool DisplaySubCarrColorByUserId
        {
            set {_parameterData[NR5GEvmBebopParamNames.DisplaySubCarrColorByUserId] = value;}
        }

        public int SyncRegionSelection
        {
            set {_parameterData[NR5GEvmBebopParamNames.SyncRegionSelection] = value;}
        }

        public int SyncReferenceInterval
        {
            set {_parameterData[NR5GEvmBebopParamNames.SyncReferenceInterval] = value;}
        }

        public int SyncReferenceOffset
        {
            set {_parameterData[NR5GEvmBebopParamNames.SyncReferenceOffset] = value;}
        }

        public int SyncSearchInterval
        {
            set {_parameterData[NR5GEvmBebopParamNames.SyncSearchInterval] = value;}
        }

        public int SyncSearchOffset
        {
            set {_parameterData[NR5GEvmBebopParamNames.SyncSearchOffset] = value;}
        }

        public double SamplingFrequency
        {
            // samplingFrequency is a separate key from systemSampFreq, which
            // OfdmSystemSampleFrequency writes; setting either one leaves the other unchanged.
            set {_parameterData[NR5GEvmBebopParamNames.SamplingFrequency] = value;}
        }

        #endregion

        #region Public Methods ======================================================

        /// <summary>
        /// Prepare Resources.
        /// </summary>
        public override void PrepareResources()
        {
            // Base preparation runs first. When BebopInterface is null, all interface calls are
            // skipped and _parameterData is left as it was. Otherwise the result of
            // getParameterData is discarded here, whereas Initialize keeps it in _noError.
            base.PrepareResources();
            if(BebopInterface != null)
            {
                // The mediator and then the measurement are selected before getParameterData, the
                // same order Initialize uses, so the fetch follows the selection.
                BebopInterface.setMediator("flexofdm");
                BebopInterface.setMeasurement("evm");
                BebopInterface.getParameterData(_parameterData, true);
            }
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // Runs the same selection and fetch as PrepareResources, after base initialization
            // with the given handler, and records the fetch result in _noError.
            base.Initialize(handler);
            if(BebopInterface != null)
            {
                BebopInterface.setMediator("flexofdm");
                BebopInterface.setMeasurement("evm");
                _noError = BebopInterface.getParameterData(_parameterData, true);
            }
        }

        /// <summary>
        /// Execute.
        /// </summary>
        public override void Execute()
        {
            // Requires BebopInterface to be non-null; unlike PrepareResources and Initialize,
            // nothing in this method tests it.
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "NR5GEvmBebopHandler");
            SetInputData();
            _noError = BebopInterface.go();
            // A failed go only leads to a reportError call and the method carries on. Unless
            // aborted, getOutputData still runs, and _noError ends up holding its result rather
            // than the result of go.
            if(!_noError)
            {
                int error = BebopInterface.reportError();
            }
            // If the abort flag is set by the time go returns, the method exits before
            // getOutputData and before the closing trace, so this call leaves _outputData
            // untouched.
            if(m_aborted) {return;}
            // Reads results into the containers registered by AddAppOutputDataElements, keyed by
            // NR5GEvmBebopOutputNames; false is passed here, while both parameter fetches pass
            // true.
            _noError = BebopInterface.getOutputData(_outputData, false);
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "NR5GEvmBebopHandler");
        }

        /// <summary>
        /// Setup.
        /// </summary>
        public override void Setup()
        {
            // A disabled handler returns before any tracing, and an aborted one returns after the
            // trace line, so neither sends parameters or calls init.
            if(!m_Enabled)
            {
                return;
            }
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "NR5GEvmBebopHandler");
            if(m_aborted)
            {
                return;
            }
            if(!m_aborted)
            {
                lock(_lock) // important to lock _parameterData
                {
                    // Sends the whole collection: the values fetched earlier together with every
                    // entry set through the properties since then. A failure only leads to
                    // reportError and does not stop the init call below.
                    _noError = BebopInterface.setParameterData(_parameterData);
                    if(!_noError)
                    {
                        int error = BebopInterface.reportError();
                    }
                }
                // init runs after the lock is released, whether or not setParameterData succeeded.
                BebopInterface.init();
            }
        }

        /// <summary>
        /// Registers sixteen named result slots in _outputData, each holding a preallocated
        /// container that Execute later passes to getOutputData. The measured and reference 2D
        /// vectors take the inherited _measV and _refV arrays as their Data. The burst info vector
        /// starts with zero elements, the symbol clock error vector holds one float, and the other
        /// ten vectors hold four floats each.
        /// </summary>
        protected override void AddAppOutputDataElements()
        {
            Bebop.Managed2DVector meas_V = new Bebop.Managed2DVector() {Data = _measV};
            Bebop.Managed2DVector ref_V = new Bebop.Managed2DVector() {Data = _refV};
            Bebop.ManagedVector burstInfoV = new Bebop.ManagedVector() {Data = new float[0]};
            Bebop.ManagedVector evm = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector evmPk = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector pilotEVM = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector dataEVM = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector pmblEVM = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector cpe = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector symClkErr = new Bebop.ManagedVector() {Data = new float[1]};
            Bebop.ManagedVector iqOffset = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector iqQuadErr = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector iqGainImb = new Bebop.ManagedVector() {Data = new float[4]};
            Bebop.ManagedVector iqTimeSkew = new Bebop.ManagedVector() {Data = new float[4]};

            _outputData.Add(NR5GEvmBebopOutputNames.FOfmdMeasV, meas_V);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmRefV, ref_V);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmBurstInfoV, burstInfoV);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmEvm, evm);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmPeakEvm, evmPk);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmPilotEvm, pilotEVM);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmDataEvm, dataEVM);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmPmblEvm, pmblEVM);
            // Frequency error, like sync correction below, is added as the double 0.0 rather than
            // a ManagedVector, so code that reads these two keys should expect a number, not a
            // vector.
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmFreqError, 0.0);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmSymClkError, symClkErr);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmCpe, cpe);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmSyncCorrection, 0.0);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmIqOffset, iqOffset);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmIqQuadError, iqQuadErr);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmIqGainImb, iqGainImb);
            _outputData.Add(NR5GEvmBebopOutputNames.FOfdmIqTimeSkew, iqTimeSkew);
        }

        #endregion
    }
}
