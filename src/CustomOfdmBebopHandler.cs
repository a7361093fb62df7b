/*
 * Adapts one run of the Bebop flexofdm evm measurement. Settings arrive through write-only
 * properties that store each value, or a converted vector, in _parameterData under the engine's
 * key, and results come back in _outputData. PrepareResources and Initialize select the mediator
 * and measurement and load the engine's parameter table into _parameterData. Setup sends the whole
 * table back and calls init, and Execute hands over the input data, runs go and reads the outputs.
 * AddAppOutputDataElements registers typed placeholders in _outputData under the names that
 * CustomOfdmBebopOutput later reads.
 */
using System.Diagnostics;
using Bebop;
using Agilent.SA.InstInterfaces;
using Agilent.SA.RathMath;
using Agilent.SA.MAC.Msr;

namespace Agilent.SA.MAC
{
    public class CustomOfdmBebopHandler : MccBebopHandlerBase
    {
        /// <summary>
        /// Holds the result of the last engine call: go, setParameterData, getOutputData and the
        /// getParameterData in Initialize store their success flag here, and a false from go or
        /// setParameterData leads to reportError.
        /// </summary>
        private bool _noError;

        /// <summary>
        /// Private to this instance and taken only in Setup, so it serializes concurrent Setup
        /// calls on one handler; the property setters write _parameterData without it.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// None of these properties has a getter; each value stays in _parameterData until
        /// overwritten, so a setting not assigned before Setup is sent with whatever value the
        /// table last held.
        /// </summary>
        public double SamplingFrequency { set { _parameterData["samplingFrequency"] = value; } }
        public int FftSize { set { _parameterData["fftSize"] = value; } }
        /// <summary>
        /// Sends the whole per-symbol guard interval vector and also its first element as the
        /// scalar guardInt, so the array needs at least one element; an empty array throws
        /// IndexOutOfRangeException after the vector has been stored.
        /// </summary>
        public float[] GuardIntervalPerSymbol { set { PutVectorIntoBebopVector(value, "guardIntsV", _parameterData, false); _parameterData["guardInt"] = (double)value[0]; } }
        public int GuardIntervalRepeatIndex { set { _parameterData["GuardIntRepeatIndex"] = value; } }
        public int GuardLowerSubcarriers { set { _parameterData["numLeftGrdSc"] = value; } }
        public int GuardUpperSubcarriers { set { _parameterData["numRightGrdSc"] = value; } }
        public bool HalfSubcarrierShift { set { _parameterData["halfSubcarShift"] = value; } }
        public double OfdmSystemSampleFrequency { set { _parameterData["systemSampFreq"] = value; } }
        /// <summary>
        /// The pilot and preamble IQ value vectors are the only float vectors passed with a final
        /// argument of true; every other float vector here passes false.
        /// </summary>
        public float[] PilotIqValues { set { PutVectorIntoBebopVector(value, "pilotValueV", _parameterData, true); } }
        public float[] PreambleIqValues { set { PutVectorIntoBebopVector(value, "pmblValueV", _parameterData, true); } }
        /// <summary>
        /// Integer vectors go through the overload without that flag.
        /// </summary>
        public int[] QamIdentifiers { set { PutVectorIntoBebopVector(value, "qamModIDV", _parameterData); } }
        public int[] QamLevels { set { PutVectorIntoBebopVector(value, "qamLevelV", _parameterData); } }
        public int[] ResourceMap { set { PutVectorIntoBebopVector(value, "resrcUnitMappingV", _parameterData); } }
        public int[] ResourceModulation { set { PutVectorIntoBebopVector(value, "resrcUnitModV", _parameterData); } }
        /// <summary>
        /// The guard interval, resource map and time gap vectors each have a separate plain-integer
        /// RepeatIndex key sent alongside them.
        /// </summary>
        public int ResourceRepeatIndex { set { _parameterData["RUMapRepeatIndex"] = value; } }
        public bool IsPulsedSignal { set { _parameterData["isBurst"] = value; } }
        public int[] TimeGaps { set { PutVectorIntoBebopVector(value, "timeGapsV", _parameterData); } }
        public int TimeGapRepeatIndex { set { _parameterData["TimeGapRepeatIndex"] = value; } }
        public int NumTxAntennas { set { _parameterData["numTxAnt"] = value; } }
        public double TxWindowBeta { set { _parameterData["windowBeta"] = value; } }
        public float[] QamIdBoostLevels { set { PutVectorIntoBebopVector(value, "boostQamModIDV", _parameterData, false); } }
        public double UnknownPilotBoostLevel { set { _parameterData["boostUnknownPilots"] = value; } }
        public float[] UserBoostLevels { set { PutVectorIntoBebopVector(value, "boostingPwrV", _parameterData, false); } }
        /// <summary>
        /// Interval, offset and result length are whole numbers here, with ResultLengthAuto sent as
        /// its own flag.
        /// </summary>
        public int MeasInterval { set { _parameterData["measInt"] = value; } }
        public int MeasOffset { set { _parameterData["measOffset"] = value; } }
        public int ResultLength { set { _parameterData["resLen"] = value; } }
        public bool ResultLengthAuto { set { _parameterData["autoResLenOn"] = value; } }
        public bool IsPulseSearchThreshAuto { set { _parameterData["pulseThreshAuto"] = value; } }
        public bool IsPulseSearchOn { set { _parameterData["pulseSearchOn"] = value; } }
        public double PulseSearchThreshold { set { _parameterData["pulseThreshIndB"] = value; } }
        public bool IsEqUseData { set { _parameterData["eqUseData"] = value; } }
        public bool IsEqUsePilot { set { _parameterData["eqUsePilot"] = value; } }
        public bool IsEqUseDcPilot { set { _parameterData["useDcPilot"] = value; } }
        public bool IsEqUsePreamble { set { _parameterData["eqUsePmbl"] = value; } }
        public int EqualizerMode { set { _parameterData["eqMode"] = value; } }
        public int IsInitEqModeAuto { set { _parameterData["initEqSymNumAuto"] = value; } }
        public int InitEqSymblNum { set { _parameterData["initEqSymNum"] = value; } }
        public bool IsTrackDataSubcarriers { set { _parameterData["pilotTrkData"] = value; } }
        public bool IsTrackAmplitude { set { _parameterData["pilotTrkAmp"] = value; } }
        public bool IsTrackPhase { set { _parameterData["pilotTrkPhase"] = value; } }
        public bool IsTrackTiming { set { _parameterData["pilotTrkTiming"] = value; } }
        /// <summary>
        /// All flexOfdmMulticarrierFilt keys are sent on every Setup, whichever filter selection is
        /// made, so each filter design value must hold something acceptable to the engine.
        /// </summary>
        public int MultiCarrierFilterSelection { set { _parameterData["flexOfdmMulticarrierFiltSel"] = value; } }
        public float[] MultiCarrierFilterArbCoefs { set { PutVectorIntoBebopVector(value, "flexOfdmMulticarrierFiltArbCoefs", _parameterData, false); } }
        public double MultiCarrierFilterArbCoefsSampFreq { set { _parameterData["flexOfdmMulticarrierFiltArbCoefsSampFreq"] = value; } }
        public double MultiCarrierFilterRemezAtten { set { _parameterData["flexOfdmMulticarrierFiltRemezAttenuation"] = value; } }
        public double MultiCarrierFilterRemezRipple { set { _parameterData["flexOfdmMulticarrierFiltRemezRipple"] = value; } }
        public double MultiCarrierFilterPassBw { set { _parameterData["flexOfdmMulticarrierFiltPassBW"] = value; } }
        public double MultiCarrierFilterTransBw { set { _parameterData["flexOfdmMulticarrierFiltTransitionBW"] = value; } }
        public int MultiCarrierFilterWndSincLengthMode { set { _parameterData["flexOfdmMulticarrierFiltWndSincLenMode"] = value; } }
        public int MultiCarrierFilterWndSincLength { set { _parameterData["flexOfdmMulticarrierFiltWndSincLen"] = value; } }
        public int MultiCarrierFilterWndSincWnd { set { _parameterData["flexOfdmMulticarrierFiltWndSincWnd"] = value; } }
        public int ModulationScheme { set { _parameterData["ModulationScheme"] = value; } }
        public int MultiAccessScheme { set { _parameterData["multipleAccessMode"] = value; } }
        public int FilterOverlap { set { _parameterData["filteroverlap"] = value; } }
        public float[] FreqDomainFilterCoefs { set { PutVectorIntoBebopVector(value, "filtercoefficientV", _parameterData, false); } }
        public float[] NomaQamModIdBoostLvls { set { PutVectorIntoBebopVector(value, "nomaBoostQamModIDV", _parameterData, false); } }
        public int[] NomaQamModIds { set { PutVectorIntoBebopVector(value, "nomaQamModIDV", _parameterData); } }
        public int ScmaCodeWordSize { set { _parameterData["scmaCodewordSize"] = value; } }
        public float[] ScmaCodeBook { set { PutVectorIntoBebopVector(value, "scmaCodebookV", _parameterData, false); } }
        /// <summary>
        /// The only boolean vector, sent through the bit-vector helper with a final argument of 1.
        /// </summary>
        public bool[] ScmaActiveLayers { set { PutVectorIntoBebopBitVector(value, "scmaActiveLayerV", _parameterData, 1); } }
        public int ScmaLayerNum { set { _parameterData["scmaLayerNum"] = value; } }
        public int ScmaSpreadingFactor { set { _parameterData["scmaSpreadFactor"] = value; } }
        public bool CompensateSymClockError { set { _parameterData["smpClkErrComp"] = value; } }
        public bool NormalizeEvmByReference { set { _parameterData["flexOfdmNormEVMByRef"] = value; } }
        public bool IsExtendedFreqLockRange { set { _parameterData["extFreqLock"] = value; } }
        public int ExtendedFreqLockRangeWidth { set { _parameterData["maxFreqLock"] = value; } }
        public bool IsMirrorFreqSpectrum { set { _parameterData["mirrorFreq"] = value; } }
        public double SymbolTimeAdjust { set { _parameterData["symTimeAdj"] = value; } }
        public bool IsTimeRefSyncOn { set { _parameterData["timeRefSyncOn"] = value; } }
        public bool DisplayDataSubCarr { set { _parameterData["flexOfdmDisplayData"] = value; } }
        public bool DisplayNullSubCarr { set { _parameterData["flexOfdmDisplayZero"] = value; } }
        public bool DisplayPilotSubCarr { set { _parameterData["flexOfdmDisplayPilot"] = value; } }
        public bool DisplayPreambleSubCarr { set { _parameterData["flexOfdmDisplayPmbl"] = value; } }
        public bool DisplaySubCarrColorByUserId { set { _parameterData["flexOfdmDisplayColorByUser"] = value; } }
        /// <summary>
        /// The sync region keys are counted in symbols, going by their engine key names.
        /// </summary>
        public int SyncRegionSelection { set { _parameterData["flexOfdmSyncRegionSelection"] = value; } }
        public int SyncReferenceInterval { set { _parameterData["flexOfdmReferenceRangeSym"] = value; } }
        public int SyncReferenceOffset { set { _parameterData["flexOfdmReferenceOffsetSym"] = value; } }
        public int SyncSearchInterval { set { _parameterData["flexOfdmSearchRangeSym"] = value; } }
        public int SyncSearchOffset { set { _parameterData["flexOfdmSearchOffsetSym"] = value; } }

        public CustomOfdmBebopHandler(IBebopServer bebopServer)
            : base(bebopServer)
        { }

        /// <summary>
        /// The mediator and measurement are selected first so that the table loaded into
        /// _parameterData belongs to flexofdm evm; with no BebopInterface the table is left
        /// untouched, and unlike Initialize the success flag is discarded.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            if(BebopInterface != null)
            {
                BebopInterface.setMediator("flexofdm");
                BebopInterface.setMeasurement("evm");
                BebopInterface.getParameterData(_parameterData, true);
            }
        }

        /// <summary>
        /// Performs the same selection and load as PrepareResources, but keeps the success flag in
        /// _noError.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);
            if(BebopInterface != null)
            {
                BebopInterface.setMediator("flexofdm");
                BebopInterface.setMeasurement("evm");
                _noError = BebopInterface.getParameterData(_parameterData, true);
            }
        }

        /// <summary>
        /// Parameters are not sent here; they reach the engine in Setup, which CustomOfdm calls
        /// immediately before this.
        /// </summary>
        public override void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "CustomOfdmBebopHandler");

            SetInputData();

            //run bebop
            _noError = BebopInterface.go();

            // A failed go only fetches the error code; the output read below still runs unless the
            // run was aborted.
            if(!_noError)
            {
                int errorCode = BebopInterface.reportError();
            }

            // On abort, _outputData keeps whatever an earlier read left in it.
            if(m_aborted)
                return;

            // Reads the engine's results into _outputData, the table AddAppOutputDataElements
            // seeds with named entries.
            _noError = BebopInterface.getOutputData(_outputData, false);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "CustomOfdmBebopHandler");
        }

        /// <summary>
        /// Returns without sending anything when the handler is disabled or aborted; otherwise the
        /// parameters go over before init is called.
        /// </summary>
        public override void Setup()
        {
            if(!m_Enabled)
                return;

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Apply", "CustomOfdmBebopHandler");

            if(m_aborted)
                return;

            if(!m_aborted)
            {
                lock(_lock)
                {
                    // The whole table is sent, not only changed entries, so every setter value and
                    // every entry loaded by getParameterData reaches the engine.
                    _noError = BebopInterface.setParameterData(_parameterData);
                    if(!_noError)
                    {
                        int errorCode = BebopInterface.reportError();
                    }
                }
                // init runs even when setParameterData reported failure; that case only fetches
                // the error code.
                BebopInterface.init();
            }
        }

        /// <summary>
        /// Registers one entry per engine output name: 4 floats for the EVM, CPE and IQ impairment
        /// vectors, 1 for the symbol clock error, 0 for the burst info and 0.0 for the two scalars.
        /// The names match the keys CustomOfdmBebopOutput reads, apart from Users, which CustomOfdm
        /// adds.
        /// </summary>
        protected override void AddAppOutputDataElements()
        {
            // The measured and reference entries wrap the existing _measV and _refV buffers rather
            // than new arrays.
            Managed2DVector measVector = new Managed2DVector();
            measVector.Data = _measV;
            Managed2DVector refVector = new Managed2DVector();
            refVector.Data = _refV;

            ManagedVector flexOfdmBurstInfoV, fofdmEvm, fofdmEVMPk, fofdmPilotEvm, fofdmDataEvm, flexofdmPmblEvm;
            ManagedVector fofdmCpe, fofdmSyncClkErr, fofdmIqOffset, fofdmIqQuadErr, fofdmIqGainImb, fofdmIqTimeSkew;
            double fofdmFreqErr, fofdmSyncCorr;

            flexOfdmBurstInfoV = new ManagedVector { Data = new float[0] };
            fofdmFreqErr = 0;
            fofdmEvm = new ManagedVector { Data = new float[4] };
            fofdmEVMPk = new ManagedVector { Data = new float[4] };
            fofdmPilotEvm = new ManagedVector { Data = new float[4] };
            fofdmDataEvm = new ManagedVector { Data = new float[4] };
            flexofdmPmblEvm = new ManagedVector { Data = new float[4] };
            fofdmCpe = new ManagedVector { Data = new float[4] };
            fofdmSyncCorr = 0;
            fofdmSyncClkErr = new ManagedVector { Data = new float[1] };
            fofdmIqOffset = new ManagedVector { Data = new float[4] };
            fofdmIqQuadErr = new ManagedVector { Data = new float[4] };
            fofdmIqGainImb = new ManagedVector { Data = new float[4] };
            fofdmIqTimeSkew = new ManagedVector { Data = new float[4] };

            _outputData.Add("fofdmMeasV", measVector);
            _outputData.Add("fofdmRefV", refVector);
            _outputData.Add("flexOfdmBurstInfoV", flexOfdmBurstInfoV);
            _outputData.Add("fofdmEVM", fofdmEvm);
            _outputData.Add("fofdmEVMPk", fofdmEVMPk);
            _outputData.Add("fofdmPilotEVM", fofdmPilotEvm);
            _outputData.Add("fofdmDataEVM", fofdmDataEvm);
            _outputData.Add("flexofdmPmblEVM", flexofdmPmblEvm);
            // The frequency error and sync correction are stored as boxed double values, not
            // vectors.
            _outputData.Add("fofdmFreqErr", fofdmFreqErr);
            _outputData.Add("fofdmSymClkErr", fofdmSyncClkErr);
            _outputData.Add("fofdmCPE", fofdmCpe);
            _outputData.Add("fofdmSyncCorr", fofdmSyncCorr);
            _outputData.Add("fofdmIQOffset", fofdmIqOffset);
            _outputData.Add("fofdmIQQuadErr", fofdmIqQuadErr);
            _outputData.Add("fofdmIQGainImb", fofdmIqGainImb);
            _outputData.Add("fofdmIQTimingSkew", fofdmIqTimeSkew);

        }
    }
}
