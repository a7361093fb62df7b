/*
 * Configures a two-channel hardware receiver for LTE synchronization and turns its results into a
 * time offset. SetupTaskHardbop, or SetupTaskHardbopDiagMode with fixed tables, fills fields with
 * correlation taps, SSS vectors or alpha shift values, sample rates and sample offsets.
 * SetHardbopControlMode then attaches the control to an acquisition handler. The control's events
 * read those fields: late configuration builds register values, trigger setup programs both
 * channels, trigger verification sets the sync scope, and post-acquire reads status over two
 * calls. HardbopTimeOffsetAdjustment combines the reported sync index, delay counter and SF0 flag
 * into an offset within one frame.
 */
using System;
using System.Collections;
using Bebop;
using Agilent.SA.MAC;
using Agilent.SAPhysics.IQPairs;
using Agilent.Physics;

namespace Agilent.SA.MAC
{
	public partial class HardbopControlLteHandler : HardbopControlHandlerBase
	{
        /// <summary>
        /// Builds register values and register access lists; it is created in the constructor body,
        /// after the base constructor has already subscribed the events that use it.
        /// </summary>
        HardbopLteRegisterAccessControl _hardbopRegisterControl;

        //////////////////////////////////////////////////////////
        // control registers
        public const double LTE_FRAME_LENGTH_IN_SEC = 0.01;
        /// <summary>
        /// Used when LinkDirection is 1 to turn HardbopSyncIndexDelayCounter into seconds; other
        /// directions use the full 10 ms frame.
        /// </summary>
        public const double LTE_HALF_FRAME_LENGTH_IN_SEC = 0.005;
        public const double BLOCK_INTERVAL_IN_SEC = 0.010;
        public const int FFT_LENGTH_IN_20MHZ = 2048;
        /// <summary>
        /// Divided by BwDiv for channel A in diag mode; 30.72 MHz times 0.01 s gives the 307200
        /// samples of NUM_OF_SAMPLES_FRAME_20MHZ.
        /// </summary>
        public const double SAMPLE_RATE_IN_20MHZ = 30720000.0;
        /// <summary>
        /// One quarter of the 20 MHz rate; diag mode uses it unchanged for channel B.
        /// </summary>
        public const double SAMPLE_RATE_IN_5MHZ = 7680000.0;
        public const int NUM_OF_SAMPLES_FRAME_20MHZ = 307200;
        public const int SAMPLE_OFFSET_PSS_20MHZ = 13312;        
        /// <summary>
        /// Converts floats to fixed-point register values, so 0.5 becomes 536870912; inputs must
        /// stay below 2 in magnitude to fit an int.
        /// </summary>
        public const int FLOAT_TO_INT_SCALE_HB = 1073741824; //2^30
        public const int NUM_OF_SLOTS_PER_FRAME = 20;
        /// <summary>
        /// Tap count of the channel 1 correlation filter; the tap arrays hold twice this many
        /// doubles because each tap is a real, imaginary pair.
        /// </summary>
        public const int FELDSPAR_CH_FILTER_LENGH = 256;
        /// <summary>
        /// Equals int.MinValue; diag mode stores it in HardbopSyncCorrIndex as a marker value.
        /// </summary>
        public const int INVALID_SYNC_CORRELATION_INDEX = -int.MaxValue - 1;

        /// <summary>
        /// Control register value computed in ConfigureHardbop and passed on inside the data
        /// register parameters.
        /// </summary>
        int _controlRegHBValue;

        /// <summary>
        /// Channel A and B sample rates in hertz, set by SetupTaskHardbop or diag mode and used for
        /// block sizes and trigger delay conversion.
        /// </summary>
        protected double _hbLteResampFreqChA;
        protected double _hbLteResampFreqChB;
        protected int _hbLteDataCaptureAddLength;
        /// <summary>
        /// Sample offset that already includes the correlation vector offset; the SSS start and end
        /// fields bound a window one FFT length long.
        /// </summary>
        protected int _hbLteSyncSymbolOffset;
        protected int _hbLteSssStart;
        protected int _hbLteSssEnd;

        /// <summary>
        /// Output-side register values; diag mode resets _hbLteStatusRegOut to 0.
        /// </summary>
        protected int _hbLteSymbolOffsetOut;
        protected int _hbLteSssStartOut;
        protected int _hbLteSssEndOut;
        protected int _hbLteStatusRegOut;
        protected int _hbLteSF0RegOut;

        /// <summary>
        /// True between the two post-acquire calls of a status read: the first call sets up the
        /// read, the second saves the results.
        /// </summary>
        private bool isReadStatusOnGoing;
        private bool isReadSF0OnGoing;

        /// <summary>
        /// With GetReceiverBlockInterval, 0.02 + 2 × 0.00005 gives 0.0201 s, the block interval
        /// diag mode sets directly.
        /// </summary>
        public const double DIAG_CAPTURETIME_MARGIN = 0.00005;

        //////////////////////////////////////////////////////////////////////
        ////////////////////////// status handling /////////////////////////// 
        
        public int LinkDirection { get; set; }
        /// <summary>
        /// Selects the divider in BwDiv; diag mode uses 0.
        /// </summary>
        public int BandwidthId { get; set; }
        /// <summary>
        /// Maps BandwidthId 5, 4, 3 and 2 to 16, 8, 4 and 2, and any other value, including 0, to
        /// 1. Sample counts for 20 MHz are divided by it, so BandwidthId 3 gives an FFT window of
        /// 2048 / 4 = 512 samples.
        /// </summary>
        public int BwDiv { get
            {
                if (BandwidthId == 5)
                return 16;
                else if (BandwidthId == 4)
                return 8;
                else if (BandwidthId == 3)
                return 4;
                else if (BandwidthId == 2)
                return 2;
                else //BandwidthId == 1
                return 1;
            } 
        }
        /// <summary>
        /// Seconds of data per channel block; block size is sample rate times this, e.g. 30.72 MHz
        /// × 0.0201 s = 617472 samples.
        /// </summary>
        public double ReceiverBlockInterval { get; set; }
        
        //////////////////////////////////////////////////////////////////////
        ////////// register reading and event handling methods ///////////////
        public void HardbopEventLateConfig(ref FeldsparHardbopControl sender, object hardbopInfo)
        {
            FeldsparHardbopControl control = sender;
            // Unboxing throws if hardbopInfo is not a boxed HardbopEventType.
            FeldsparHardbopControl.HardbopEventType info = (FeldsparHardbopControl.HardbopEventType)hardbopInfo;

            ConfigureHardbop(ref control);
        }

        public void HardbopEventSetupTrigger(ref FeldsparHardbopControl sender, object hardbopInfo)
        {
            FeldsparHardbopControl control = sender;
            FeldsparHardbopControl.HardbopEventType info = (FeldsparHardbopControl.HardbopEventType)hardbopInfo;

            SetupRecieverState(ref control);
        }

        public void HardbopEventVerifyTrigger(ref FeldsparHardbopControl sender, object hardbopInfo)
        {
            FeldsparHardbopControl control = sender;
            FeldsparHardbopControl.HardbopEventType info = (FeldsparHardbopControl.HardbopEventType)hardbopInfo;

            SetupHardbopSyncControl(ref control);
        }

        public void HardbopEventPostAcquire(ref FeldsparHardbopControl sender, object hardbopInfo)
        {
            FeldsparHardbopControl control = sender;
            FeldsparHardbopControl.HardbopEventType info = (FeldsparHardbopControl.HardbopEventType)hardbopInfo;

            // Output select 3 takes the symbol path; any other value reads the status register
            // over two calls.
            if (HardbopOutputSelect == 3)  //read symbol
            {
                HardbopEventSubPrcessSSSAligned(ref control);
            }
            else //read status
            {
                if (!isReadStatusOnGoing)
                {
                    // First pass: queue the status register read and request one more post-acquire
                    // call through CallAgain.
                    _hardbopRegisterControl.SetupHardbopStatusRead(ref control); //read status
                    control.CallAgain = true;
                    isReadStatusOnGoing = true;
                }
                else
                {
                    // Second pass: store the register results, clear CallAgain and reset the flag
                    // so the next acquisition starts a new read.
                    SaveHardbopSpecificResults(ref control); //read the data from register
                    control.CallAgain = false;
                    isReadStatusOnGoing = false;
                }
            }
        }
        //////////////////////////////////////////////////////////////////////

        ////////////////////////////////////////
        //event callback methods
        protected override void CreateEventHandlers()
        {
            // Runs from the base constructor, before this class's constructor body; only these
            // four event slots get handlers.
            _eventHandlerLateConfig = HardbopEventHandlerShim.Create(HardbopEventLateConfig);
            _eventHandlerSetupTrigger = HardbopEventHandlerShim.Create(HardbopEventSetupTrigger);
            _eventHandlerVerifyTrigger = HardbopEventHandlerShim.Create(HardbopEventVerifyTrigger);
            _eventHandlerPostAcquire = HardbopEventHandlerShim.Create(HardbopEventPostAcquire);
        }

        protected override void SubscribeEvents()
        {
            // _hardbopControl is already set, because the base constructor creates it before
            // calling this method.
            _hardbopControl.LateConfigureEvent += _eventHandlerLateConfig;
            _hardbopControl.SetupTriggerEvent += _eventHandlerSetupTrigger;
            _hardbopControl.VerifyTriggerEvent += _eventHandlerVerifyTrigger;
            _hardbopControl.PostAcquireEvent += _eventHandlerPostAcquire;
        }

		////////////////////////////

		protected double[] _correlationFiltData = new double[FELDSPAR_CH_FILTER_LENGH * 2];
		/// <summary>
		/// Receives the reversed, conjugated copy of _correlationFiltData when the channel 1 filter
		/// is set.
		/// </summary>
		protected double[] _filtTapsData = new double[FELDSPAR_CH_FILTER_LENGH * 2];
        protected float[] _sssVector0 = new float[FELDSPAR_CH_FILTER_LENGH];
        protected float[] _sssVector5 = new float[FELDSPAR_CH_FILTER_LENGH];
        /// <summary>
        /// Layout after conversion is 128 values each for the even and odd entries of SF0, then the
        /// same for SF5, 512 in all.
        /// </summary>
        protected int[] _sssVectorInt = new int[FELDSPAR_CH_FILTER_LENGH << 1];
        /// <summary>
        /// Ten values, filled from the alpha shift vector when LinkDirection is not 1.
        /// </summary>
        protected int[] _alphaShiftValueVector = new int[10];
        /// <summary>
        /// Set by SetupTaskHardbop and diag mode and passed to register setup.
        /// </summary>
        protected bool _isBopParameterUpdated = true;

        public HardbopControlLteHandler()
		{
            // SetupRecieverState clears this list on every trigger setup, so it must exist before
            // the first event.
            _hardbopControl.RegisterReadWriteAddressValuePairs = new ArrayList();
            _hardbopRegisterControl = new HardbopLteRegisterAccessControl();
		}

        protected override void Initialize()
        {
            // Value 2 makes post-acquire take the status-read path until this is changed.
            HardbopOutputSelect = 2;
            HardbopSyncCorrIndex = 0;
            HardbopSyncSF0 = 0;
            HardbopSyncIndexDelayCounter = 0;
            DiagHardbopNoHW = false;
            DiagHardbopOnly = false;
            DoSaveFileIQRawdata = false;
            ThresholdToSaveIQRawdata = 50.0;

            HardbopRegInputScale = 0;
            HardbopRegAutoScale = 0;
            HardbopRegFFTScale = 2;
            HardbopRegSSSAlign = 0;
            HardbopRegRSTracking = 0;
            HardbopRegEq = 0;
            HardbopRegEqAdapt = 0;
            HardbopRegEqStepSize = 0;

            HardbopReg1 = 0;
            HardbopReg2 = 0;
            HardbopReg3 = 0;
            HardbopReg4 = 0;
        }
     
        /// <summary>
        /// Works in two stages. First it derives the control register value from input mode, output
        /// select, bandwidth, FFT scale and Eq settings. Then it builds the data register
        /// parameters, which embed that value together with offsets, the SSS window, the vectors
        /// and the update flag.
        /// </summary>
        protected void ConfigureHardbop(ref FeldsparHardbopControl control)
        {
            HardbopLteControlRegisterParameters controlRegParam = new HardbopLteControlRegisterParameters();
            controlRegParam.InputSRModeValue = GetInputSRMode();
            controlRegParam.OutputSelect = HardbopOutputSelect;
            controlRegParam.BandwidthId = BandwidthId;
            controlRegParam.HardbopRegFFTScale = HardbopRegFFTScale;
            controlRegParam.HardbopRegEq = HardbopRegEq;
            controlRegParam.HardbopRegEqStepSize = HardbopRegEqStepSize;

            _controlRegHBValue = _hardbopRegisterControl.GetHardbopControlRegValue(controlRegParam);

            HardbopLteDataRegisterParameters dataRegParam = new HardbopLteDataRegisterParameters();
            dataRegParam.ControlRegisterValue = _controlRegHBValue;
            dataRegParam.LinkDirection = LinkDirection;
            dataRegParam.SyncSymbolOffset = _hbLteSyncSymbolOffset;
            dataRegParam.OutputSelect = HardbopOutputSelect;
            dataRegParam.SssStart = _hbLteSssStart;
            dataRegParam.SssEnd = _hbLteSssEnd;
            dataRegParam.SssVectorInt = _sssVectorInt;
            dataRegParam.AlphaShiftValueVector = _alphaShiftValueVector;
            dataRegParam.IsBopParameterUpdated = _isBopParameterUpdated;

            _hardbopRegisterControl.SetupHardbopRegisterAccess(ref control, dataRegParam);
        }

        private void SetupHardbopSyncControl(ref FeldsparHardbopControl control)
        {
            control.NewState.SyncScope = FeldsparHardbopStateHolder.FeldsparSyncScopesEnum.Receiver;
        }

        /// <summary>
        /// Channel 0 runs free at rate A and defines time zero. Channel 1 runs at rate B through
        /// the 256-tap correlation filter with a delay of 255 samples, taking its input sample rate
        /// from channel 0's current state.
        /// </summary>
        protected virtual void SetupRecieverState(ref FeldsparHardbopControl control)
        {
            // Empties the list at the start of each setup so it holds only pairs added after this
            // point.
            control.RegisterReadWriteAddressValuePairs.Clear();
            control.NewState.SyncMode = FeldsparHardbopStateHolder.FeldsparSyncModesEnum.Free;
            control.NewState.Channel[0].InputDataSelect = FeldsparReceiverChannel.FeldsparDataSelectionEnum.ChannelFilter;
            control.NewState.Channel[0].OutputDataType = FeldsparReceiverChannel.FeldsparDataTypesEnum.Int32;
            control.NewState.Channel[0].SampleRate = _hbLteResampFreqChA;
            // The cast truncates to whole samples.
            control.NewState.Channel[0].BlockSize = (int)(_hbLteResampFreqChA * ReceiverBlockInterval);
            control.NewState.Channel[0].BlocksPerCapture = 1;
            control.NewState.Channel[0].AutoDataOutput = true;
            control.NewState.Channel[0].ContinuousMode = true;
            control.NewState.Channel[0].DataSampleSize = FeldsparReceiverChannel.FeldsparDataSizesEnum.Single;
            control.NewState.Channel[0].CenterFrequency = RX_FPGA_CENTER_FREQUENCY;
            control.NewState.Channel[0].TriggerMode = FeldsparReceiverChannel.FeldsparTriggerModesEnum.Free;
            control.NewState.Channel[0].Accumulation.Mode = FeldsparAccumulation.FeldsparAccumulationModeEnum.Off;
            control.NewState.Channel[0].FifoMode = true;
            control.NewState.Channel[0].ChannelFilter.Shape = FeldsparFilter.FeldsparFilterShapeEnum.SpectrumFiltEmphRes;

            control.NewState.Channel[1].InputDataSelect = FeldsparReceiverChannel.FeldsparDataSelectionEnum.ChannelFilter;
            control.NewState.Channel[1].OutputDataType = FeldsparReceiverChannel.FeldsparDataTypesEnum.Int32;
            control.NewState.Channel[1].SampleRate = _hbLteResampFreqChB;
            control.NewState.Channel[1].BlockSize = (int)(_hbLteResampFreqChB * ReceiverBlockInterval);
            control.NewState.Channel[1].BlocksPerCapture = 1;
            control.NewState.Channel[1].AutoDataOutput = true;
            control.NewState.Channel[1].ContinuousMode = true;
            control.NewState.Channel[1].DataSampleSize = FeldsparReceiverChannel.FeldsparDataSizesEnum.Single;
            control.NewState.Channel[1].InputSampleRate = control.CurrentState.Channel[0].InputSampleRate;
            control.NewState.Channel[1].CenterFrequency = RX_FPGA_CENTER_FREQUENCY;
            control.NewState.Channel[1].TriggerSource = FeldsparReceiverChannel.FeldsparTriggerSourcesEnum.TriggerSource1;
            control.NewState.Channel[1].TriggerMode = FeldsparReceiverChannel.FeldsparTriggerModesEnum.Free; //Channel0 defines time zero
            control.NewState.Channel[1].Accumulation.Mode = FeldsparAccumulation.FeldsparAccumulationModeEnum.Off;
            control.NewState.Channel[1].FifoMode = true;
            control.NewState.Channel[1].ChannelFilter.Mode = FeldsparFilter.FeldsparFilterModeEnum.CustomComplexTaps;
            control.NewState.Channel[1].ChannelFilter.Shape = FeldsparFilter.FeldsparFilterShapeEnum.HardbopPssCorr;
            control.NewState.Channel[1].ChannelFilter.TapCount = FELDSPAR_CH_FILTER_LENGH;
            control.NewState.Channel[1].ChannelFilter.Delay = FELDSPAR_CH_FILTER_LENGH - 1;
            SetCorrelationFilter(ref control, 1);

            control.NewState.Channel[1].InputFilter.Shape = FeldsparFilter.FeldsparFilterShapeEnum.HardbopLteSymbolExtract;
                        
            // Delay is applied only when it is enabled, positive and tied to a trigger source.
            // Seconds become samples per channel, e.g. 1 ms is 30720 samples at 30.72 MHz and 7680
            // at 7.68 MHz.
            if (TriggerDelayState && TriggerDelay > 0 && TriggerSource != PhysicsEnums.TriggerSource.None)
            {
                control.NewState.Channel[0].TriggerDelay = (int)(TriggerDelay * _hbLteResampFreqChA);
                control.NewState.Channel[1].TriggerDelay = (int)(TriggerDelay * _hbLteResampFreqChB);
            }

            control.NewState.Options = FeldsparHardbopStateHolder.FeldsparReceiverOptionsEnum.AlignWithAcquisition;
        }

        private void SetCorrelationFilter(ref FeldsparHardbopControl control, int iChan) 
        {
            // Reversing and conjugating the stored taps makes the filter compute a correlation
            // against that sequence; the scale stays 1.0.
            SetChannelFilterForHardbop(ref control, _correlationFiltData, _filtTapsData, iChan, true, true, 1.0);
        }

        /// <summary>
        /// Same copy and zero pad as CopyCorrelationFilterTaps, without an offset; e.g. a 200-value
        /// vector into a 256 array leaves entries 200..255 at 0.
        /// </summary>
        protected virtual void CopyVectorDataToRegisterArray(ManagedVector vectorData, float[] registerArray)
        {
            if (vectorData == null || registerArray == null)
                return;

            int copyCount = Math.Min(vectorData.Length, registerArray.Length);
            float[] srcTemp = (float[])vectorData.Data;
            for (int i = 0; i < copyCount; i++)
            {
                registerArray[i] = srcTemp[i];
            }

            if (vectorData.Length < registerArray.Length)
            {
                for (int i = vectorData.Length; i < registerArray.Length; i++)
                {
                    registerArray[i] = 0;
                }
            }
        }

        public virtual double GetReceiverBlockInterval(double captureMargin)
        {
            // Adds the margin twice to 0.02 s; with DIAG_CAPTURETIME_MARGIN the result is 0.0201
            // s.
            double ret = 0.02 + captureMargin * 2;
            return ret;
        }

        /////////////////////////
		//set up methods
        public void SetHardbopControlMode(RfAndBbIQAcqHandler handler, bool turnOn)
        {
            // Turning on applies the IQ limits first and then hands the control to the acquisition
            // handler; turning off detaches it.
            if (turnOn)
            {
                SetupLimitIQSetting(handler);                
                handler.HardbopControl = _hardbopControl;
            }
            else
            {
                handler.HardbopControl = null;
            }
        }

        public void SetupTaskHardbop(bool isBopParameterUpdated, Hashtable hardbopParam)
        {
            // When false, nothing else changes and the previous values stay in force. Values are
            // unboxed to their exact types, so each key must hold exactly an int or double as
            // cast, and a missing numeric key throws.
            _isBopParameterUpdated = isBopParameterUpdated;
            if (_isBopParameterUpdated)
            {
                ManagedVector syncVector = (ManagedVector)hardbopParam["hbLteSyncV"];
                int hbLteSyncVOffset = (int)hardbopParam["hbLteSyncVOffset"];
                // The offset counts complex pairs and the vector is interleaved, so it is doubled:
                // an offset of 10 skips 20 floats.
                CopyCorrelationFilterTaps(hbLteSyncVOffset * 2, syncVector, _correlationFiltData);

                if (LinkDirection == 1)
                {
                    // SSS vectors are loaded only for LinkDirection 1 with output select 3.
                    if (HardbopOutputSelect == 3) //read symbol
                    {
                        ManagedVector ssch0Vector = (ManagedVector)hardbopParam["hbLteSSCHSf0V"];
                        CopyVectorDataToRegisterArray(ssch0Vector, _sssVector0);

                        ManagedVector ssch5Vector = (ManagedVector)hardbopParam["hbLteSSCHSf5V"];
                        CopyVectorDataToRegisterArray(ssch5Vector, _sssVector5);
                        ConvertHardbopSSSData();
                    }
                }
                else
                {
                    ManagedVector alphaShiftValueVector = (ManagedVector)hardbopParam["hbLteAlphaShiftV"];
                    // Requires the vector to hold at least ten values; the int cast truncates
                    // fractional parts.
                    float[] alphaShiftValueTemp = (float[])alphaShiftValueVector.Data;
                    for(int i = 0; i < 10; i++) // 10 is the number of cell id group : fixed
                    {
                        _alphaShiftValueVector[i] = (int)alphaShiftValueTemp[i];
                    }
                }
                                
                _hbLteResampFreqChA = (double)hardbopParam["hbLteResampFreqChA"];
                _hbLteResampFreqChB = (double)hardbopParam["hbLteResampFreqChB"];
                _hbLteDataCaptureAddLength = (int)hardbopParam["hbLteDataCaptureAddLength"];
                // Adds the same vector offset that shifted the correlation taps.
                _hbLteSyncSymbolOffset = (int)hardbopParam["hbLteSyncSymbolOffset"] + hbLteSyncVOffset;

                int hbLteSSSOffset = (int)hardbopParam["hbLteSSSOffset"];
                _hbLteSssStart = hbLteSSSOffset;
                // The window spans one FFT length: BwDiv 1 and offset 11120 give 11120..13167.
                _hbLteSssEnd = hbLteSSSOffset + FFT_LENGTH_IN_20MHZ / BwDiv - 1;
            }
        }

        /// <summary>
        /// Forces wide IF without automation. A negative TriggerDelay here zeroes the handler's own
        /// delay, and this class then mirrors the handler's delay state, which SetupRecieverState
        /// checks.
        /// </summary>
        protected virtual void SetupLimitIQSetting(RfAndBbIQAcqHandler handler)
        {
            // in hardbop mode, let's eliminate the feature of sweeper acquisition
            handler.IFTypeAuto = MiscEnums.IFAutomationType.None;
            handler.IFType = PhysicsEnums.IFTypes.Wide;                
                        
            if (TriggerDelay < 0)
            {
                //if sample offset is negative, adjust from IQA
                handler.TriggerDelay = 0;
                handler.TriggerDelayPoints = 0;
            }
            TriggerDelayState = handler.TriggerDelayState;
        }

        /// <summary>
        /// Splits each 256-float vector into its 128 even-indexed and 128 odd-indexed entries,
        /// scaled by 2^30. For example, _sssVector0[2] goes to _sssVectorInt[1] and _sssVector0[3]
        /// to _sssVectorInt[129]. SF5 fills entries 256..511 the same way.
        /// </summary>
        private void ConvertHardbopSSSData()
        {
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i] = (int)(_sssVector0[i * 2] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i + (FELDSPAR_CH_FILTER_LENGH >> 1)] = (int)(_sssVector0[i * 2 + 1] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i + FELDSPAR_CH_FILTER_LENGH] = (int)(_sssVector5[i * 2] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i + (FELDSPAR_CH_FILTER_LENGH >> 1) + FELDSPAR_CH_FILTER_LENGH] = (int)(_sssVector5[i * 2 + 1] * FLOAT_TO_INT_SCALE_HB);
            }
        }

        /// <summary>
        /// Override point that feeds the input sample rate mode of the control register; 0 here.
        /// </summary>
        protected virtual int GetInputSRMode()
        {
            return 0;
        }

        /// <summary>
        /// Adds the correlation index in samples and the delay counter in half frames for
        /// LinkDirection 1, or full frames otherwise. For LinkDirection 1 with output select 3 it
        /// also adds a frame offset, then wraps the result into one frame. Example at BwDiv 1:
        /// index 3072 at 1/30.72 MHz is 0.1 ms, and counter 2 adds 10 ms, so the sum of 10.1 ms
        /// wraps to 0.1 ms.
        /// </summary>
        public virtual double HardbopTimeOffsetAdjustment(double resTimeOffset, double sampleInterval)
        {
            double halfFrameCount = HardbopSyncIndexDelayCounter * LTE_HALF_FRAME_LENGTH_IN_SEC;
            if (LinkDirection != 1)
            {
                halfFrameCount = HardbopSyncIndexDelayCounter * LTE_FRAME_LENGTH_IN_SEC;
            }

            resTimeOffset = resTimeOffset + (HardbopSyncCorrIndex * sampleInterval) + halfFrameCount;
            if (LinkDirection == 1)
            {
                if (HardbopOutputSelect == 3)
                {
                    int offset;
                    if (HardbopSyncSF0 == 1)
                        offset = NUM_OF_SAMPLES_FRAME_20MHZ / BwDiv;
                    else
                        offset = NUM_OF_SAMPLES_FRAME_20MHZ / BwDiv / 2;

                    resTimeOffset += offset * sampleInterval;
                }
            }

            resTimeOffset = AdjustToFrameBoundary(resTimeOffset);

            return resTimeOffset;
        }

		protected virtual double AdjustToFrameBoundary(double resTimeOffset)
		{
			// Subtracts whole 10 ms frames while the value is strictly above 10 ms, so exactly
			// 0.01 and negative values come back unchanged, and 25 ms gives about 5 ms. At most
			// 10001 frames are removed.
			int n = 0;
			while (resTimeOffset > LTE_FRAME_LENGTH_IN_SEC)
			{
				resTimeOffset -= LTE_FRAME_LENGTH_IN_SEC;
				n += 1;
				if (n > 10000)
					break;
			}
			return resTimeOffset;
		}

        public virtual void SetupTaskHardbopDiagMode(RfAndBbIQAcqHandler handler)
        {
            // Replaces task parameters with fixed tables and 20 MHz values. BandwidthId 0 gives
            // BwDiv 1, so the rates are 30.72 and 7.68 MHz, and the SSS window 11120..13167 is
            // 2048 samples long.
            _isBopParameterUpdated = true;

            LinkDirection = 1;
            BandwidthId = 0;
            ReceiverBlockInterval = 0.0201;

            //CellId1
            int len = _correlationFiltData.Length;
            // Needs the table to hold at least 512 values.
            for (int i = 0; i < len; i++)
            {
                _correlationFiltData[i] = DiagHardbopLteCevmFDD.DiagDataCorrFilterCoefsCellID1V[i];
            }
            
            ConvertHardbopSSSDataDiagMode();

            _hbLteResampFreqChA = SAMPLE_RATE_IN_20MHZ / BwDiv;
            _hbLteResampFreqChB = SAMPLE_RATE_IN_5MHZ;
            _hbLteDataCaptureAddLength = 288 / BwDiv;
            _hbLteSyncSymbolOffset = SAMPLE_OFFSET_PSS_20MHZ / BwDiv;
            _hbLteSssStart = 11120 / BwDiv;
            _hbLteSssEnd = 13167 / BwDiv;
            // in hardbop mode, let's eliminate the feature of sweeper acquisition
            handler.IFTypeAuto = MiscEnums.IFAutomationType.None;
            handler.IFType = PhysicsEnums.IFTypes.Wide;            
            // Disables the handler's trigger delay outright, not only when it is negative.
            handler.TriggerDelayState = false;
            handler.TriggerDelay = 0;
            handler.TriggerDelayPoints = 0;

            _hbLteStatusRegOut = 0;

            HardbopSyncCorrIndex = INVALID_SYNC_CORRELATION_INDEX;
        }

        public virtual void SetupTaskHardbopDiagModeAndSetControl(RfAndBbIQAcqHandler handler)
        {
            // Setup must come before attaching, so that SetupLimitIQSetting copies the delay state
            // this call has just cleared.
            SetupTaskHardbopDiagMode(handler);
            SetHardbopControlMode(handler, true);
        }

        /// <summary>
        /// Same layout as ConvertHardbopSSSData, but the SF0 and SF5 halves both come from the
        /// single SF0 table, so entries 256..511 repeat entries 0..255.
        /// </summary>
        protected void ConvertHardbopSSSDataDiagMode()
        {
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i] = (int)(DiagHardbopLteCevmFDD.DiagDataSschSf0CellID1V[i * 2] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i + (FELDSPAR_CH_FILTER_LENGH >> 1)] = (int)(DiagHardbopLteCevmFDD.DiagDataSschSf0CellID1V[i * 2 + 1] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++)
            {
                _sssVectorInt[i + FELDSPAR_CH_FILTER_LENGH] = (int)(DiagHardbopLteCevmFDD.DiagDataSschSf0CellID1V[i * 2] * FLOAT_TO_INT_SCALE_HB);
            }
            for (int i = 0; i < (FELDSPAR_CH_FILTER_LENGH >> 1); i++) 
            {
                _sssVectorInt[i + (FELDSPAR_CH_FILTER_LENGH >> 1) + FELDSPAR_CH_FILTER_LENGH] = (int)(DiagHardbopLteCevmFDD.DiagDataSschSf0CellID1V[i * 2 + 1] * FLOAT_TO_INT_SCALE_HB);
            }
        }

        /////////////////////////
        //set up properties
        public int HardbopOutputSelect { get; set; }
        /// <summary>
        /// Correlation index in samples, read by HardbopTimeOffsetAdjustment; diag mode sets it to
        /// INVALID_SYNC_CORRELATION_INDEX.
        /// </summary>
        public int HardbopSyncCorrIndex { get; set; }
        /// <summary>
        /// A value of 1 selects the full-frame offset in HardbopTimeOffsetAdjustment; any other
        /// value selects the half-frame offset.
        /// </summary>
        public int HardbopSyncSF0 { get; set; }
        /// <summary>
        /// Counted in half frames for LinkDirection 1 and in full frames otherwise.
        /// </summary>
        public int HardbopSyncIndexDelayCounter { get; set; }
        public bool DiagHardbopNoHW { get; set; }
        public bool DiagHardbopOnly { get; set; }
        public bool DoSaveFileIQRawdata { get; set; }
        public double ThresholdToSaveIQRawdata { get; set; }
        public int HardbopRegInputScale { get; set; }
        public int HardbopRegAutoScale { get; set; }
        /// <summary>
        /// FFT scale, Eq and Eq step size feed the control register in ConfigureHardbop.
        /// </summary>
        public int HardbopRegFFTScale { get; set; }
        public int HardbopRegSSSAlign { get; set; }
        public int HardbopRegRSTracking { get; set; }
        public int HardbopRegEq { get; set; }
        public int HardbopRegEqAdapt { get; set; }
        public int HardbopRegEqStepSize { get; set; }
        public int HardbopReg1 { get; set; }
        public int HardbopReg2 { get; set; }
        public int HardbopReg3 { get; set; }
        public int HardbopReg4 { get; set; }
    }
}
