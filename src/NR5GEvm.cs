/*
 * Runs a sequence of IQ acquisitions, one for each entry in AcqConfigs, and analyses each capture
 * before starting the next. ExecuteTask resets the sequence and starts the first acquisition.
 * After each capture, the post-acquisition override copies the IQ samples into the analysis
 * handler and loads the matching demod setting. It then runs the analysis and stores the results
 * in the output table for that setting's carrier. It then either starts the next acquisition or
 * raises the completed event. _acqConfigCount marks the next config to acquire and
 * _curAcqConfigIndex marks the config whose capture is being processed.
 */
using System;
using System.Collections;
using System.Linq;
using Agilent.SA.MAC.Msr;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
	[MacEngineAttribute("NR5GEvm Measurement Class", "Measurement")]
	public class NR5GEvm : MccMacIQMeasBase
	{
		/// <summary>
		/// Created on first call to CreateAppBebopHandler; the post-acquisition code uses it
		/// without a null check, so that method must have run first.
		/// </summary>
		private NR5GEvmBebopHandler _bebop;
		/// <summary>
		/// Index of the config whose capture is in flight, used to pick the demod setting once the
		/// data arrives; it can lag _acqConfigCount by one.
		/// </summary>
		private int _curAcqConfigIndex;
		/// <summary>
		/// Raised with the carrier index once that carrier's output table has been refreshed, so
		/// listeners can redraw only that carrier.
		/// </summary>
		public delegate void TraceUpdateOnChanged(int ccIndex);
		public event TraceUpdateOnChanged DoTraceUpdateOnChanged;

		public NR5GEvm()
			: base()
		{
			// Pre-allocates one output table and one output wrapper for each of the 16 possible
			// carriers; CcNum from a demod setting indexes _outputList, so it must be 0 to 15.
			for(int i = 0; i < MaxCarrierNum; i++)
			{
				_outputList.Add(new Hashtable());
				this.BebopOutputList.Add(new NR5GEvmBebopOutput(this._outputList[i]));
			}
		}
		public const int MaxCarrierNum = 16;

		/// <summary>
		/// Create NR5G Evm Bebop handler
		/// </summary>
		/// <returns></returns>
		internal override MccBebopHandlerBase CreateAppBebopHandler()
		{
			// Builds the handler once and returns the same instance on every later call.
			if (_bebop == null)
			{
				_bebop = new NR5GEvmBebopHandler(this.BebopServer);
			}

			return _bebop;
		}
		/// <summary>
		/// Execute the task (override)
		/// </summary>
		protected override void ExecuteTask()
		{
			base.ExecuteTask();

			// Resets the position so the sequence always begins at the first config.
			_acqConfigCount = 0;
			this.StartAcquisition();
		}
		/// <summary>
		/// Post acquisition process
		/// </summary>
		protected override void ExecutePostAcqProcess()
		{
			// Returning here neither starts another acquisition nor raises the completed event, so
			// the chain stops.
			if (this.m_Aborted || !this.m_Enabled)
			{
				return;
			}

			int actualAcqPoints = this.m_IQAcqHandler.ActualAcquisitionPoints;
			double actualSampleInterval = this.m_IQAcqHandler.SampleInterval;
			this.ActualAquisitionTime = this.m_IQAcqHandler.ActualAcqTime;

			// Caps the sample count so the copy below never exceeds MaxAcqPoints.
			if (actualAcqPoints > MaxAcqPoints)
			{
				actualAcqPoints = MaxAcqPoints;
			}

			// Each sample is two floats, so 1000 points resize the buffer to 2000 floats and copy
			// 2000 values.
			this._iqRawDataV.Resize(actualAcqPoints * 2);
			this._iqRawDataV.CopyFrom(this.m_IQAcqHandler.DataFloat, 0, 0, actualAcqPoints * 2);

			this._bebop.Variables[NR5GEvmNames.Data].Value = this._iqRawDataV;
			this._bebop.Variables[NR5GEvmNames.DataLength].Value = actualAcqPoints * 2;
			// The handler takes a rate, not an interval: a 1e-8 s interval gives 1e8 samples per
			// second.
			this._bebop.SamplingFrequency = 1.0 / actualSampleInterval;

			// StartAcquisition records the index of the config just acquired before it may advance
			// _acqConfigCount. This assumes DemodSettings lines up index for index with AcqConfigs.
			NR5GEvmDemodSetting thisCcDemodSetting = this.DemodSettings[this._curAcqConfigIndex] as NR5GEvmDemodSetting;
			// Parameters must be loaded before Setup, and Setup must precede Execute.
			this.SetupBebopParams(thisCcDemodSetting);
			this._bebop.Setup();
			this._bebop.Execute();
			int carrierIndex = thisCcDemodSetting.CcNum;
			// Results are filed by the setting's CcNum, not by config index, so two configs with
			// the same CcNum write into the same table and the later one wins.
			this._bebop.GetOutputData(this._outputList[carrierIndex]);

			if (DoTraceUpdateOnChanged != null)
			{
				DoTraceUpdateOnChanged(carrierIndex);

			}

			// Equality means StartAcquisition has already moved past the last config. With two
			// configs each having RunNumber 1, the count is 1 after the first capture, so the
			// second is started; after that capture the count is 2 and the completed event fires.
			if (this._acqConfigCount == this.AcqConfigs.Count)
			{
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
			else
			{
				// Starts the next capture, which may repeat the current config if its run count is
				// not yet reached.
				this.StartAcquisition();
			}
		}
		/// <summary>
		/// Set bebop params
		/// </summary>
		/// <param name="ccDemodSetting"></param>
		protected override void SetupBebopParams(IMccDemodSetting ccDemodSetting)
		{
			// Copies every demod field one to one onto the handler; nothing is validated or
			// converted here.
			NR5GEvmDemodSetting curCcDemodSetting = ccDemodSetting as NR5GEvmDemodSetting;

			this._bebop.FftSize = curCcDemodSetting.FftSize;
			this._bebop.GuardIntervalPerSymbol = curCcDemodSetting.GuardIntervalPerSymbol;
			this._bebop.GuardIntervalRepeatIndex = curCcDemodSetting.GuardIntervalRepeatIndex;
			this._bebop.GuardLowerSubcarriers = curCcDemodSetting.GuardLowerSubcarriers;
			this._bebop.GuardUpperSubcarriers = curCcDemodSetting.GuardUpperSubcarriers;
			this._bebop.OfdmSystemSampleFrequency = curCcDemodSetting.OfdmSystemSampleFrequency;
			this._bebop.PilotIqValues = curCcDemodSetting.PilotIqValues;
			this._bebop.PreambleIqValues = curCcDemodSetting.PreambleIqValues;
			this._bebop.QamIdentifiers = curCcDemodSetting.QamIdentifiers;
			this._bebop.QamLevels = curCcDemodSetting.QamLevels;
			this._bebop.ResourceMap = curCcDemodSetting.ResourceMap;
			this._bebop.ResourceModulation = curCcDemodSetting.ResourceModulation;
			this._bebop.ResourceRepeatIndex = curCcDemodSetting.ResourceRepeatIndex;
			this._bebop.IsPulsedSignal = curCcDemodSetting.IsPulsedSignal;
			this._bebop.TimeGaps = curCcDemodSetting.TimeGaps;
			this._bebop.TimeGapRepeatIndex = curCcDemodSetting.TimeGapRepeatIndex;
			this._bebop.NumTxAntennas = curCcDemodSetting.NumTxAntennas;
			this._bebop.TxWindowBeta = curCcDemodSetting.TxWindowBeta;
			this._bebop.QamIdBoostLevels = curCcDemodSetting.QamIdBoostLevels;
			this._bebop.UnknownPilotBoostLevel = curCcDemodSetting.UnknownPilotBoostLevel;
			this._bebop.UserBoostLevels = curCcDemodSetting.UserBoostLevels;
			this._bebop.MeasInterval = curCcDemodSetting.MeasInterval;
			this._bebop.MeasOffset = curCcDemodSetting.MeasOffset;
			this._bebop.ResultLength = curCcDemodSetting.ResultLength;
			this._bebop.ResultLengthAuto = curCcDemodSetting.ResultLengthAuto;
			this._bebop.IsPulseSearchThreshAuto = curCcDemodSetting.IsPulseSearchThreshAuto;
			this._bebop.IsPulseSearchOn = curCcDemodSetting.IsPulseSearchOn;
			this._bebop.PulseSearchThreshold = curCcDemodSetting.PulseSearchThreshold;
			this._bebop.IsEqUseData = curCcDemodSetting.IsEqUseData;
			this._bebop.IsEqUsePilot = curCcDemodSetting.IsEqUsePilot;
			this._bebop.IsEqUseDcPilot = curCcDemodSetting.IsEqUseDcPilot;
			this._bebop.IsEqUsePreamble = curCcDemodSetting.IsEqUsePreamble;
			this._bebop.EqualizerMode = curCcDemodSetting.EqualizerMode;
			this._bebop.IsInitEqModeAuto = curCcDemodSetting.IsInitEqModeAuto;
			this._bebop.InitEqSymblNum = curCcDemodSetting.InitEqSymblNum;
			this._bebop.IsTrackAmplitude = curCcDemodSetting.IsTrackAmplitude;
			this._bebop.IsTrackPhase = curCcDemodSetting.IsTrackPhase;
			this._bebop.IsTrackTiming = curCcDemodSetting.IsTrackTiming;
			this._bebop.MultiCarrierFilterSelection = curCcDemodSetting.MultiCarrierFilterSelection;
			this._bebop.MultiCarrierFilterArbCoefs = curCcDemodSetting.MultiCarrierFilterArbCoefs;
			this._bebop.MultiCarrierFilterArbCoefsSampFreq = curCcDemodSetting.MultiCarrierFilterArbCoefsSampFreq;
			this._bebop.MultiCarrierFilterRemezAtten = curCcDemodSetting.MultiCarrierFilterRemezAtten;
			this._bebop.MultiCarrierFilterRemezRipple = curCcDemodSetting.MultiCarrierFilterRemezRipple;
			this._bebop.MultiCarrierFilterPassBw = curCcDemodSetting.MultiCarrierFilterPassBw;
			this._bebop.MultiCarrierFilterTransBw = curCcDemodSetting.MultiCarrierFilterTransBw;
			this._bebop.MultiCarrierFilterWndSincLengthMode = curCcDemodSetting.MultiCarrierFilterWndSincLengthMode;
			this._bebop.MultiCarrierFilterWndSincLength = curCcDemodSetting.MultiCarrierFilterWndSincLength;
			this._bebop.MultiCarrierFilterWndSincWnd = curCcDemodSetting.MultiCarrierFilterWndSincWnd;
			this._bebop.ModulationScheme = curCcDemodSetting.ModulationScheme;
			this._bebop.MultiAccessScheme = curCcDemodSetting.MultiAccessScheme;
			this._bebop.FilterOverlap = curCcDemodSetting.FilterOverlap;
			this._bebop.FreqDomainFilterCoefs = curCcDemodSetting.FreqDomainFilterCoefs;
			this._bebop.NomaQamModIdBoostLvls = curCcDemodSetting.NomaQamModIdBoostLvls;
			this._bebop.NomaQamModIds = curCcDemodSetting.NomaQamModIds;
			this._bebop.ScmaCodeWordSize = curCcDemodSetting.ScmaCodeWordSize;
			this._bebop.ScmaCodeBook = curCcDemodSetting.ScmaCodeBook;
			this._bebop.ScmaActiveLayers = curCcDemodSetting.ScmaActiveLayers;
			this._bebop.ScmaLayerNum = curCcDemodSetting.ScmaLayerNum;
			this._bebop.ScmaSpreadingFactor = curCcDemodSetting.ScmaSpreadingFactor;
			this._bebop.CompensateSymClockError = curCcDemodSetting.CompensateSymClockError;
			this._bebop.NormalizeEvmByReference = curCcDemodSetting.NormalizeEvmByReference;
			this._bebop.IsExtendedFreqLockRange = curCcDemodSetting.IsExtendedFreqLockRange;
			this._bebop.ExtendedFreqLockRangeWidth = curCcDemodSetting.ExtendedFreqLockRangeWidth;
			this._bebop.IsMirrorFreqSpectrum = curCcDemodSetting.IsMirrorFreqSpectrum;
			this._bebop.SymbolTimeAdjust = curCcDemodSetting.SymbolTimeAdjust;
			this._bebop.IsTimeRefSyncOn = curCcDemodSetting.IsTimeRefSyncOn;
			this._bebop.DisplayDataSubCarr = curCcDemodSetting.DisplayDataSubCarr;
			this._bebop.DisplayNullSubCarr = curCcDemodSetting.DisplayNullSubCarr;
			this._bebop.DisplayPilotSubCarr = curCcDemodSetting.DisplayPilotSubCarr;
			this._bebop.DisplayPreambleSubCarr = curCcDemodSetting.DisplayPreambleSubCarr;
			this._bebop.DisplaySubCarrColorByUserId = curCcDemodSetting.DisplaySubCarrColorByUserId;
			this._bebop.SyncRegionSelection = curCcDemodSetting.SyncRegionSelection;
			this._bebop.SyncReferenceInterval = curCcDemodSetting.SyncReferenceInterval;
			this._bebop.SyncReferenceOffset = curCcDemodSetting.SyncReferenceOffset;
			this._bebop.SyncSearchInterval = curCcDemodSetting.SyncSearchInterval;
			this._bebop.SyncSearchOffset = curCcDemodSetting.SyncSearchOffset;
		}

		/// <summary>
		/// Start acquition
		/// </summary>
		private void StartAcquisition()
		{
			// Once every config has been consumed this does nothing, so no capture starts.
			if (this._acqConfigCount < this.AcqConfigs.Count)
			{
				// Recorded before the count may advance, so post-processing still finds the config
				// that produced the data.
				this._curAcqConfigIndex = this._acqConfigCount;
				IQAcqConfigWithAtten thisConfig = this.AcqConfigs[this._acqConfigCount];
				// The count advances only after a config has run RunNumber times. With RunNumber
				// 3, config 0 is captured three times (RunCount 1, 2, 3) before the next config is
				// used.
				thisConfig.RunCount++;
				if (thisConfig.RunCount >= thisConfig.RunNumber)
				{
					this._acqConfigCount++;
				}

				// The config is applied to the acquisition handler before Setup and Execute, so
				// each capture uses that config's settings.
				thisConfig.Apply(m_IQAcqHandler);
				this.m_IQAcqHandler.Setup();
				this.m_IQAcqHandler.Execute();
			}
		}
	}
}
