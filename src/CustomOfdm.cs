/*
 * Drives a sequence of IQ captures, one per acquisition config and repeat, and hands each capture
 * to a Bebop analysis handler together with the demodulation setting for that config. ExecuteTask
 * resets the config counter and starts the first capture. StartAcquisition records which config it
 * applies and advances the counter once that config's run count is met. ExecutePostAcqProcess
 * copies the captured samples into the handler, pushes the settings and runs the analysis. It then
 * files the results in the output table chosen by the setting's CcNum and either starts the next
 * capture or raises completion, with _acqConfigCount and _capturedConfigIndex carrying the state
 * between these steps.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Agilent.SA.MAC.Msr;
using Agilent.SA.RathMath;
using Bebop;

namespace Agilent.SA.MAC
{
    [MacEngine("CustomOfdm Measurement Class", "Measurement")]
    public class CustomOfdm : MccMacIQMeasBase
    {
        /// <summary>
        /// Carries the CcNum of the output table just refreshed, so a subscriber knows which of the
        /// eight tables changed.
        /// </summary>
        public delegate void TraceUpdateOnChanged(int ccIndex);

        /// <summary>
        /// Raised after each analysed capture, once its results and Users string are stored; it is
        /// null when nobody has subscribed, which the raise site checks.
        /// </summary>
        public event TraceUpdateOnChanged DoTraceUpdateOnChanged;
        /// <summary>
        /// Created once by CreateAppBebopHandler and reused for every capture;
        /// ExecutePostAcqProcess and SetupBebopParams assume it already exists.
        /// </summary>
        private CustomOfdmBebopHandler _bebop;
        /// <summary>
        /// Index into AcqConfigs and DemodSettings of the config last applied by StartAcquisition,
        /// kept apart from _acqConfigCount because that counter may already point past the config
        /// when its last repeat starts.
        /// </summary>
        private int _capturedConfigIndex;

        public CustomOfdm()
            : base()
        {
            // Add the capablitiy for having a variable number of outputs for this measurement.
            for(var i = 0; i < 8; i++)
            {
                // Each wrapper holds the same Hashtable instance that GetOutputData later fills,
                // so results written to _outputList[i] show through BebopOutputList[i] without
                // copying. A setting's CcNum indexes these tables, so it has to fall within the
                // eight made here.
                _outputList.Add(new Hashtable());
                BebopOutputList.Add(new CustomOfdmBebopOutput(_outputList[i]));
            }
        }

        internal override MccBebopHandlerBase CreateAppBebopHandler()
        {
            // Lazy creation means repeated calls return the same handler and its parameter table.
            if(_bebop == null)
            {
                _bebop = new CustomOfdmBebopHandler(BebopServer);
            }
            return _bebop;
        }

        protected override void ExecuteTask()
        {
            base.ExecuteTask();
            // Reset so a new task walks the configs from the first one again.
            _acqConfigCount = 0;

            // Only the first capture is started here; each later one is started from
            // ExecutePostAcqProcess, so the configs run one after another. With no configs
            // StartAcquisition does nothing and no capture starts.
            StartAcquisition();
        }

        protected override void ExecutePostAcqProcess()
        {
            // Leaves without analysing, raising completion or starting another capture, so an
            // aborted or disabled measurement ends its chain here.
            if(m_Aborted || !m_Enabled)
                return;

            int actualAcqPts = m_IQAcqHandler.ActualAcquisitionPoints;
            double sampleInterval = m_IQAcqHandler.SampleInterval;
            ActualAquisitionTime = m_IQAcqHandler.ActualAcqTime;

            // Clamped so the copy below never exceeds MaxAcqPoints points, e.g. 120000 captured
            // against a limit of 100000 keeps the first 100000.
            if(actualAcqPts > MaxAcqPoints)
                actualAcqPts = MaxAcqPoints;

            _iqRawDataV.Resize(actualAcqPts * 2);
            _iqRawDataV.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, actualAcqPts * 2);

            _bebop.Variables[CustomOfdmNames.Data].Value = _iqRawDataV;
            _bebop.Variables[CustomOfdmNames.DataLength].Value = actualAcqPts * 2;
            // For example a 100 ns sample interval gives 10 MHz.
            _bebop.SamplingFrequency = 1 / sampleInterval;

            // StartAcquisition records the index of the config it applied before advancing the
            // counter, so the capture just taken is matched to that config on every run.
            CustomOfdmDemodSetting demodSetting = DemodSettings[_capturedConfigIndex] as CustomOfdmDemodSetting;
            // Settings must go into the handler's parameter table before Setup, because Setup
            // sends that table to the engine.
            SetupBebopParams(demodSetting);

            _bebop.Setup();
            _bebop.Execute();

            int ccIndex = demodSetting.CcNum;
            // CcNum picks the table, so two configs with the same CcNum write into the same table,
            // the later capture last.
            _bebop.GetOutputData(_outputList[ccIndex]);
            // Stored beside the engine outputs because CustomOfdmBebopOutput.Users reads it from
            // this same table.
            _outputList[ccIndex]["Users"] = demodSetting.Users;

            if(DoTraceUpdateOnChanged != null)
            {
                DoTraceUpdateOnChanged(ccIndex);
            }

            // The counter reaches AcqConfigs.Count only after the last repeat of the last config
            // has been started, so completion fires once, after that capture is analysed. Example:
            // two configs with RunNumber 3 and 1 and RunCount starting at 0 run config 0 three
            // times, then config 1 once, then complete.
            if(_acqConfigCount == AcqConfigs.Count)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
            else
            {
                StartAcquisition();
            }
        }

        /// <summary>
        /// Copies each demod setting onto the handler, whose setters store it in the parameter
        /// table under the engine's own key; nothing reaches the engine until the handler's Setup
        /// runs. A setting of another type gives null from the as-cast, and the first property read
        /// then throws NullReferenceException.
        /// </summary>
        protected override void SetupBebopParams(IMccDemodSetting ccDemodSetting)
        {
            CustomOfdmDemodSetting demodSetting = ccDemodSetting as CustomOfdmDemodSetting;
            _bebop.FftSize = demodSetting.FftSize;
            _bebop.GuardIntervalPerSymbol = demodSetting.GuardIntervalPerSymbol;
            _bebop.GuardIntervalRepeatIndex = demodSetting.GuardIntervalRepeatIndex;
            _bebop.GuardLowerSubcarriers = demodSetting.GuardLowerSubcarriers;
            _bebop.GuardUpperSubcarriers = demodSetting.GuardUpperSubcarriers;
            _bebop.HalfSubcarrierShift = demodSetting.HalfSubcarrierShift;
            _bebop.OfdmSystemSampleFrequency = demodSetting.OfdmSystemSampleFrequency;
            _bebop.PilotIqValues = demodSetting.PilotIqValues;
            _bebop.PreambleIqValues = demodSetting.PreambleIqValues;
            _bebop.QamIdentifiers = demodSetting.QamIdentifiers;
            _bebop.QamLevels = demodSetting.QamLevels;
            _bebop.ResourceMap = demodSetting.ResourceMap;
            _bebop.ResourceModulation = demodSetting.ResourceModulation;
            _bebop.ResourceRepeatIndex = demodSetting.ResourceRepeatIndex;
            _bebop.IsPulsedSignal = demodSetting.IsPulsedSignal;
            _bebop.TimeGaps = demodSetting.TimeGaps;
            _bebop.TimeGapRepeatIndex = demodSetting.TimeGapRepeatIndex;
            _bebop.NumTxAntennas = demodSetting.NumTxAntennas;
            _bebop.TxWindowBeta = demodSetting.TxWindowBeta;
            _bebop.QamIdBoostLevels = demodSetting.QamIdBoostLevels;
            _bebop.UnknownPilotBoostLevel = demodSetting.UnknownPilotBoostLevel;
            _bebop.UserBoostLevels = demodSetting.UserBoostLevels;
            _bebop.MeasInterval = demodSetting.MeasInterval;
            _bebop.MeasOffset = demodSetting.MeasOffset;
            _bebop.ResultLength = demodSetting.ResultLength;
            _bebop.ResultLengthAuto = demodSetting.ResultLengthAuto;
            _bebop.IsPulseSearchThreshAuto = demodSetting.IsPulseSearchThreshAuto;
            _bebop.IsPulseSearchOn = demodSetting.IsPulseSearchOn;
            _bebop.PulseSearchThreshold = demodSetting.PulseSearchThreshold;
            _bebop.IsEqUseData = demodSetting.IsEqUseData;
            _bebop.IsEqUsePilot = demodSetting.IsEqUsePilot;
            _bebop.IsEqUseDcPilot = demodSetting.IsEqUseDcPilot;
            _bebop.IsEqUsePreamble = demodSetting.IsEqUsePreamble;
            _bebop.EqualizerMode = demodSetting.EqualizerMode;
            _bebop.IsInitEqModeAuto = demodSetting.IsInitEqModeAuto;
            _bebop.InitEqSymblNum = demodSetting.InitEqSymblNum;
            _bebop.IsTrackDataSubcarriers = demodSetting.IsTrackDataSubcarriers;
            _bebop.IsTrackAmplitude = demodSetting.IsTrackAmplitude;
            _bebop.IsTrackPhase = demodSetting.IsTrackPhase;
            _bebop.IsTrackTiming = demodSetting.IsTrackTiming;
            _bebop.MultiCarrierFilterSelection = demodSetting.MultiCarrierFilterSelection;
            _bebop.MultiCarrierFilterArbCoefs = demodSetting.MultiCarrierFilterArbCoefs;
            _bebop.MultiCarrierFilterArbCoefsSampFreq = demodSetting.MultiCarrierFilterArbCoefsSampFreq;
            _bebop.MultiCarrierFilterRemezAtten = demodSetting.MultiCarrierFilterRemezAtten;
            _bebop.MultiCarrierFilterRemezRipple = demodSetting.MultiCarrierFilterRemezRipple;
            _bebop.MultiCarrierFilterPassBw = demodSetting.MultiCarrierFilterPassBw;
            _bebop.MultiCarrierFilterTransBw = demodSetting.MultiCarrierFilterTransBw;
            _bebop.MultiCarrierFilterWndSincLengthMode = demodSetting.MultiCarrierFilterWndSincLengthMode;
            _bebop.MultiCarrierFilterWndSincLength = demodSetting.MultiCarrierFilterWndSincLength;
            _bebop.MultiCarrierFilterWndSincWnd = demodSetting.MultiCarrierFilterWndSincWnd;
            _bebop.ModulationScheme = demodSetting.ModulationScheme;
            _bebop.MultiAccessScheme = demodSetting.MultiAccessScheme;
            _bebop.FilterOverlap = demodSetting.FilterOverlap;
            _bebop.FreqDomainFilterCoefs = demodSetting.FreqDomainFilterCoefs;
            _bebop.NomaQamModIdBoostLvls = demodSetting.NomaQamModIdBoostLvls;
            _bebop.NomaQamModIds = demodSetting.NomaQamModIds;
            _bebop.ScmaCodeWordSize = demodSetting.ScmaCodeWordSize;
            _bebop.ScmaCodeBook = demodSetting.ScmaCodeBook;
            _bebop.ScmaActiveLayers = demodSetting.ScmaActiveLayers;
            _bebop.ScmaLayerNum = demodSetting.ScmaLayerNum;
            _bebop.ScmaSpreadingFactor = demodSetting.ScmaSpreadingFactor;
			_bebop.CompensateSymClockError = demodSetting.CompensateSymClockError;
            _bebop.NormalizeEvmByReference = demodSetting.NormalizeEvmByReference;
            _bebop.IsExtendedFreqLockRange = demodSetting.IsExtendedFreqLockRange;
            _bebop.ExtendedFreqLockRangeWidth = demodSetting.ExtendedFreqLockRangeWidth;
            _bebop.IsMirrorFreqSpectrum = demodSetting.IsMirrorFreqSpectrum;
            _bebop.SymbolTimeAdjust = demodSetting.SymbolTimeAdjust;
            _bebop.IsTimeRefSyncOn = demodSetting.IsTimeRefSyncOn;
            _bebop.DisplayDataSubCarr = demodSetting.DisplayDataSubCarr;
            _bebop.DisplayNullSubCarr = demodSetting.DisplayNullSubCarr;
            _bebop.DisplayPilotSubCarr = demodSetting.DisplayPilotSubCarr;
            _bebop.DisplayPreambleSubCarr = demodSetting.DisplayPreambleSubCarr;
            _bebop.DisplaySubCarrColorByUserId = demodSetting.DisplaySubCarrColorByUserId;
            _bebop.SyncRegionSelection = demodSetting.SyncRegionSelection;
            _bebop.SyncReferenceInterval = demodSetting.SyncReferenceInterval;
            _bebop.SyncReferenceOffset = demodSetting.SyncReferenceOffset;
            _bebop.SyncSearchInterval = demodSetting.SyncSearchInterval;
            _bebop.SyncSearchOffset = demodSetting.SyncSearchOffset;
        }

        /// <summary>
        /// Forwards an abort from the Bebop handler as this measurement's own aborted event.
        /// </summary>
        private void OnBebopAborted(object sender, EventArgs e)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopAborted", "Custom OFDM");
            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each call starts exactly one capture; the counter moves on only once the config's
        /// RunCount reaches RunNumber, so a config with RunNumber 3 is applied on three successive
        /// calls.
        /// </summary>
        private void StartAcquisition()
        {
            if(_acqConfigCount < AcqConfigs.Count)
            {
                IQAcqConfigWithAtten acqConfigWithAtten = AcqConfigs[_acqConfigCount];
                _capturedConfigIndex = _acqConfigCount;

                acqConfigWithAtten.RunCount++;

                // With RunNumber 0 or 1 the first call already advances, so every config is
                // captured at least once.
                if(acqConfigWithAtten.RunCount >= acqConfigWithAtten.RunNumber)
                {
                    _acqConfigCount++;
                }

                // The config is applied before the handler's Setup and Execute, so the capture
                // uses this config's settings.
                acqConfigWithAtten.Apply(m_IQAcqHandler);
                m_IQAcqHandler.Setup();
                m_IQAcqHandler.Execute();
            }
        }
    }
}
