/*
 * Runs the IQ method of a channel power measurement. Setup copies the instrument settings from
 * AcpVariables into the IQ acquisition handler, sizes the acquisition to a power of two, and
 * creates or reconfigures one channel power engine per channel. Execute only starts the
 * acquisition. OnIQAcqHandlerComplete then copies the interleaved I/Q floats into IqAcqData and
 * signals the engine thread. PostProcess windows and transforms those floats, turns each bin into
 * linear power, runs every enabled engine over that array, averages in linear units when asked,
 * and passes per-channel results to the calc engine before raising the completed event. Abort only
 * sets a flag, which PostProcess checks between stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.GPSA;
using Agilent.SA.MathLib;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Agilent.SA.MAC;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Setup must run before PostProcess. Setup fills the engine dictionary and both average tables
    /// for every channel name, and PostProcess reads them with plain indexers, so a channel added
    /// after Setup throws KeyNotFoundException.
    /// </summary>
    public class MeasurementMethodStrategyIq : MeasurementMethodStrategy
    {
        /// <summary>
        /// Running linear power average per channel name. It is reset to 0 in Setup and updated in
        /// PostProcess only while averaging is on and the first stored average type is not
        /// MaximumHold.
        /// </summary>
        private Dictionary<string, double> _averageChannelPowerWattTable = new Dictionary<string, double>();
        /// <summary>
        /// Same as the power table, but for power spectral density.
        /// </summary>
        private Dictionary<string, double> _averagePsdWattTable = new Dictionary<string, double>();

        public Aclr AcpMac { get; private set; }
        public IEngineThread EngineThread { get; private set; }
        public IAcpVariables AcpVariables { get; private set; }
        public IAcpArraySegmentVariables AcpArraySegmentVariables { get; private set; }
        public Hashtable ChannelParametersTable { get; private set; }
        public IAclrCalcSetupAssistant SetupAssistant { get; private set; }
        public IAclrCalcEngine AcpCalcEngine { get; private set; }
        public Dictionary<string, IChannelPowerEngine> ChannelPowerEnginesTable { get; private set; }
        public ActiveInputWrapper ActiveInputWrapper { get; set; }
        public IIQAcqHandler IqAcquisitionHandler { get; private set; }

        public Dictionary<string, double> AverageChannelPowerWattTable
        {
            get { return this._averageChannelPowerWattTable; }
        }

        public Dictionary<string, double> AveragePsdWattTable
        {
            get { return this._averagePsdWattTable; }
        }

        public EventHandler IqAcquisitionHandlerCompletedEventHandler { get; set; }

        public override MeasurementMethodType MeasurementMethodValue()
        {
            return MeasurementMethodType.IQ;
        }

        /// <summary>
        /// Copies every reference from the bundle, so the tables and dictionaries remain shared
        /// with whoever built it.
        /// </summary>
        public MeasurementMethodStrategyIq(InitializeParamsIq initializeParamsIq)
        {
            AcpMac = initializeParamsIq.AcpMac;
            EngineThread = initializeParamsIq.EngineThread;
            AcpVariables = initializeParamsIq.AcpVariables;
            AcpArraySegmentVariables = initializeParamsIq.AcpArraySegmentVariables;
            ChannelParametersTable = initializeParamsIq.ChannelParametersTable;
            SetupAssistant = initializeParamsIq.SetupAssistant;
            AcpCalcEngine = initializeParamsIq.AcpCalcEngine;
            ChannelPowerEnginesTable = initializeParamsIq.ChannelPowerEnginesTable;
            ActiveInputWrapper = initializeParamsIq.ActiveInputWrapper;
            IqAcquisitionHandler = initializeParamsIq.IqAcquisitionHandler;
        }

        /// <summary>
        /// Only raises the flag and does not stop a running acquisition. PostProcess tests it
        /// before the FFT, after the engines run, before the calc engine and before raising the
        /// completed event; Setup clears it again.
        /// </summary>
        public override void Abort()
        {
            IsAborted = true;
        }

        public override void Setup(Aclr acpMac)
        {
            SpeedMarker.Mark("Enter SetupIQMethod");
            IsAborted = false;

            // The handler is configured first because each channel engine below reads the
            // handler's SampleInterval and AcquisitionPoints and also uses the returned span.
            double fftSpan = SetupIqAcquisitionHandler(acpMac, AcpVariables, IqAcquisitionHandler);
            //配置IQ信道功率计算引擎
            foreach (DictionaryEntry eachChannel in ChannelParametersTable)
            {
                // Every value must be an AcpChannelParameters, or this cast throws
                // InvalidCastException.
                AcpChannelParameters eachChannelParameters = (AcpChannelParameters)eachChannel.Value;
                SetupChannelPowerEngine(acpMac, AcpVariables, fftSpan, eachChannelParameters, IqAcquisitionHandler, ChannelPowerEnginesTable);
                // Averages restart at zero on every Setup, so a new measurement does not continue
                // the previous run's averages.
                AverageChannelPowerWattTable[eachChannelParameters.Name] = 0;
                AveragePsdWattTable[eachChannelParameters.Name] = 0;
            }

            // Only when raw trace 0 is empty are the first three averaged traces resized to
            // DataAmount and filled with -999.0. ActualAveragedTrace is filled too but keeps its
            // current length. AveragedTraces must hold at least three entries.
            if (AcpArraySegmentVariables.RawDataTraces[0].Length == 0)
            {
                for(int i = 0; i < 3; i++)
                {
                   AcpArraySegmentVariables.AveragedTraces[i].Resize(AcpVariables.DataAmount);
                   
                   for(int j = 0; j < AcpArraySegmentVariables.AveragedTraces[i].Length; j++)
                   {
                       AcpArraySegmentVariables.AveragedTraces[i][j] = (float)-999.0;
                   }
                }
                
                for(int j = 0; j < AcpArraySegmentVariables.ActualAveragedTrace.Length; j++)
                {
                    AcpArraySegmentVariables.ActualAveragedTrace[j] = (float) -999.0;
                }
            }
            
        }

        /// <summary>
        /// Returns the FFT span, which is the handler's sample rate (1 / SampleInterval), read
        /// after PreviewSettings has run.
        /// </summary>
        public double SetupIqAcquisitionHandler(Aclr acpMac, IAcpVariables acpVariables, IIQAcqHandler iqAcquisitionHandler)
        {
            iqAcquisitionHandler.DataSourceLocation = acpVariables.DataSourceLocation;
            iqAcquisitionHandler.DataSourceLocationType = acpVariables.DataSourceLocationType;
            //sim: added to get the simulation type 
            iqAcquisitionHandler.DataSourceSimulationType = acpVariables.DataSourceSimulationType;
            iqAcquisitionHandler.ResourceLock = acpVariables.ResourceLock;
            iqAcquisitionHandler.PreSelectorOffset = acpVariables.PreSelectorOffset;
            iqAcquisitionHandler.PreAmpMode = acpVariables.PreAmpMode;

            // Any filter type other than Flattop, including values not listed, becomes Gaussian.
            switch (acpVariables.ResolutionBwType)
            {
                case AclrEnum.FilterType.Gaussian:
                    iqAcquisitionHandler.FilterShape = PhysicsEnums.RBWType.Gaussian;
                    break;
                case AclrEnum.FilterType.Flattop:
                    iqAcquisitionHandler.FilterShape = PhysicsEnums.RBWType.FlatTop;
                    break;
                default:
                    iqAcquisitionHandler.FilterShape = PhysicsEnums.RBWType.Gaussian;
                    break;
            }
            iqAcquisitionHandler.MechAttenuation = acpVariables.MechanicalAttenuation;
            iqAcquisitionHandler.ElecAttenuation = acpVariables.ElectricalAttenuation;
            iqAcquisitionHandler.SecondInputAttenuation = acpVariables.SecondInputAttenuation;

            iqAcquisitionHandler.FeGain = acpVariables.FeGain;
            iqAcquisitionHandler.FeGainMode = acpVariables.FeGainMode;

            iqAcquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            // Each source copies only the trigger settings it uses. Line takes slope and delay but
            // no level, and the two protocol sources take delay only. Period and Frame both become
            // Period with the frame trigger settings. A source not listed here leaves the
            // handler's TriggerSource unchanged.
            switch (acpVariables.TriggerSource)
            {
                case PhysicsEnums.TriggerSource.Free:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.Free;
                    break;
                case PhysicsEnums.TriggerSource.Line:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.Line;
                    iqAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.ExtFront:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.ExtFront;
                    iqAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    iqAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.ExtRear:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.ExtRear;
                    iqAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    iqAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.RFBurst:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.RFBurst;
                    iqAcquisitionHandler.TriggerLevel = acpVariables.TriggerLevel;
                    iqAcquisitionHandler.TriggerSlope = acpVariables.TriggerSlope;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.ProtocolChanDetection:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.ProtocolChanDetection;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.ProtocolFrameDataAligned:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.ProtocolFrameDataAligned;
                    iqAcquisitionHandler.TriggerDelay = acpVariables.TriggerDelay;
                    iqAcquisitionHandler.TriggerDelayState = acpVariables.TriggerDelayState;
                    break;
                case PhysicsEnums.TriggerSource.Period:
                case PhysicsEnums.TriggerSource.Frame:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.Period;
                    iqAcquisitionHandler.FrameTriggerPeriod = acpVariables.FrameTriggerPeriod;
                    iqAcquisitionHandler.FrameTrigOffsetOnce = acpVariables.FrameTriggerOffsetOnce;
                    iqAcquisitionHandler.FrameTriggerSync = acpVariables.FrameTriggerSyncSource;
                    break;
                case PhysicsEnums.TriggerSource.LxiAlarm:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.LxiAlarm;
                    break;
                case PhysicsEnums.TriggerSource.LxiLanEvent:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.LxiLanEvent;
                    break;
                case PhysicsEnums.TriggerSource.TV:
                    iqAcquisitionHandler.TriggerSource = PhysicsEnums.TriggerSource.TV;
                    break;
            }
            // These auto-trigger, holdoff and RF burst settings are copied whatever the trigger
            // source.
            iqAcquisitionHandler.AutoTriggerTime = acpVariables.TriggerAutoTime;
            iqAcquisitionHandler.AutoTrigger = acpVariables.TriggerAutoState;
            iqAcquisitionHandler.TriggerHoldoff = acpVariables.TriggerHoldoff;
            iqAcquisitionHandler.RfBurstTriggerBandwidth = acpVariables.RFBurstTriggerBandwidth;
            iqAcquisitionHandler.RfBurstTriggerLevelType = acpVariables.RFBurstTriggerLevelType;

            iqAcquisitionHandler.CenterFrequency = acpVariables.CenterFrequency;
            // IF bandwidth and video decimation are fixed values here and are not taken from
            // AcpVariables.
            iqAcquisitionHandler.IFBW = 5E6;
            iqAcquisitionHandler.VideoDecimation = 2;
            iqAcquisitionHandler.LowBandSwitchBypass = acpVariables.LowBandSwitchBypass;
            iqAcquisitionHandler.UsePreSelector = acpVariables.UsePreselector;

            // Runs after all the settings above and before SampleInterval is read. The handler's
            // own Setup is called only at the very end, after the point count and the correction
            // handlers are assigned.
            iqAcquisitionHandler.PreviewSettings();

            double fftSpan = 1 / iqAcquisitionHandler.SampleInterval;
            // Rounds fftSpan / 1E3 up to the next power of two. For example, SampleInterval 1e-7 s
            // gives fftSpan 1e7, and 1e7 / 1E3 = 1e4. Its log2 is about 13.29, the ceiling is 14,
            // and so 16384 points.
            iqAcquisitionHandler.AcquisitionPoints = (int)(Math.Pow(2, Math.Ceiling(Math.Log(fftSpan / 1E3, 2))));

            // Exactly one correction path is taken. The normal ampcor handler is used when it
            // applies and no MP adapter is in use. The MP adapter handler is used when it applies
            // and the adapter is in use. In every other case the external attenuation is passed to
            // the handler directly.
            if (acpMac.AmpcorHandlerIQ.ApplyCorrections && !acpMac.IoSettings.UseMPAdapter)
            {
                iqAcquisitionHandler.AmpcorHandler = acpMac.AmpcorHandlerIQ;
            }
            else if (acpMac.MPAdapterAmpcorHandlerIQ.ApplyCorrections && acpMac.IoSettings.UseMPAdapter)
            {
                iqAcquisitionHandler.MPAdapterAmpcorHandler = acpMac.MPAdapterAmpcorHandlerIQ;
            }
            else
            {
                iqAcquisitionHandler.ExternalAtten = acpVariables.ExternalAtten;
                // This writes into AcpVariables' own power range object before that object is
                // reassigned, so the zeroed first entry stays in AcpVariables after this call.
                acpVariables.RFInputPowerRange.ExternalAtten[0] = 0.0;
                iqAcquisitionHandler.RFInputPowerRange = acpVariables.RFInputPowerRange;
            }
            iqAcquisitionHandler.Setup();
            return fftSpan;
        }

        public void SetupChannelPowerEngine(Aclr acpMac, IAcpVariables acpVariables, double fftSpan, AcpChannelParameters channelParameters, 
            IIQAcqHandler iqAcquisitionHandler, Dictionary<string, IChannelPowerEngine> channelPowerEnginesTable)
        {
            IChannelPowerEngine channelPowerEngine;
            // Engines are created once per channel name and reused by later Setups. The observer
            // and the Completed handler are attached only at creation, so a reused engine is not
            // subscribed twice.
            if (!channelPowerEnginesTable.ContainsKey(channelParameters.Name))
            {
                channelPowerEngine = new ChannelPowerEngine(channelParameters.Name);
                channelPowerEngine.AddParentArrayManagerObserver(acpMac.ArrayManagerObserver);
                channelPowerEngine.Completed += acpMac.ChannelPowerEngineCompletedEventHandler;
                channelPowerEngine.Name = channelParameters.Name;
                channelPowerEnginesTable.Add(channelParameters.Name, channelPowerEngine);
            }
            else
                channelPowerEngine = channelPowerEnginesTable[channelParameters.Name];

            // Everything from here on is reapplied on every Setup, for new and reused engines
            // alike.
            channelPowerEngine.IbwCenterFrequency = channelParameters.CenterFrequency;
            channelPowerEngine.Enabled = channelParameters.IsEnable;
            // The trace spans fftSpan around the measurement centre. For example, a 1 GHz centre
            // with a 10 MHz fftSpan gives 995 MHz to 1005 MHz.
            channelPowerEngine.TraceStartFrequency = acpVariables.CenterFrequency - fftSpan / 2;
            channelPowerEngine.TraceStopFrequency = acpVariables.CenterFrequency + fftSpan / 2;
            channelPowerEngine.IntegrationBW = channelParameters.IntegBW;
            // Bin width is the sample rate divided by one less than the point count. For example,
            // 1e7 / (16384 - 1) gives about 610.4 Hz.
            channelPowerEngine.ResolutionBW = 1 / iqAcquisitionHandler.SampleInterval / 
                (iqAcquisitionHandler.AcquisitionPoints - 1);

            // Sets the noise bandwidth variable to a value based on the number of input points and using the Flat top filter
            channelPowerEngine.NoiseBW =  DspVector.Misc_WindowEnbw(WindowType.FlatTop, iqAcquisitionHandler.AcquisitionPoints / 2);
            // The conversion factor is read once here, so it reflects the active input as it was
            // at Setup time.
            channelPowerEngine.VoltsSqToDbmForIQData = this.ActiveInputWrapper.GetVoltsSqToDbm();

            // Watts match the linear power bins that PostProcess gives the engines.
            channelPowerEngine.TraceAmpltdUnit = ChannelPowerEngine.AmpltdUnit.Watt;
            channelPowerEngine.Setup();
        }

        /// <summary>
        /// Gets total amplitude correction value from amplitude correction handler.
        /// </summary>
        /// <remarks>
        /// This method returns the sum of amplitude correction values of all applied table.
        /// </remarks>
        /// <param name="ampcorHandler">Amplitude Correction Handler object.</param>
        /// <returns>A double indicates the sum of amplitude correction values of all applied table.</returns>
        private double GetAmpCorValue(IAmpcorHandler ampcorHandler)
        {
            double ampcorCorValue = 0.0;
            int bucket = 0;
            for (int tableIndex = 0; tableIndex < ampcorHandler.Length; tableIndex++)
            {
                // Only tables that are On, applied to the port and holding a Spectrum count. Each
                // adds the Y value at the bucket that FindBucket returns for its CenterFreq,
                // truncated to int. With no qualifying table the sum stays 0.0.
                if (ampcorHandler[tableIndex].On &&
                    ampcorHandler[tableIndex].AppliedToPort &&
                    ampcorHandler[tableIndex].Spectrum != null)
                {
                    bucket = (int)ampcorHandler[tableIndex].Spectrum.FindBucket(ampcorHandler[tableIndex].CenterFreq);
                    ampcorCorValue += ampcorHandler[tableIndex].Spectrum.Y[bucket];
                }
            }
            return ampcorCorValue;
        }

        /// <summary>
        /// Same summation as GetAmpCorValue: for each MP adapter table that is On, applied to the
        /// port and has a Spectrum, the Y value at its CenterFreq bucket is added; with no such
        /// table the result is 0.0.
        /// </summary>
        private double GetMPAdapterAmpCorValue(IMPAdapterAmpcorHandler mpAdapterAmpcorHandler)
        {
            double ampcorCorValue = 0.0;
            int bucket = 0;
            for (int tableIndex = 0; tableIndex < mpAdapterAmpcorHandler.Length; tableIndex++)
            {
                if (mpAdapterAmpcorHandler[tableIndex].On &&
                    mpAdapterAmpcorHandler[tableIndex].AppliedToPort &&
                    mpAdapterAmpcorHandler[tableIndex].Spectrum != null)
                {
                    bucket =(int) (mpAdapterAmpcorHandler[tableIndex].Spectrum.FindBucket(mpAdapterAmpcorHandler[tableIndex].CenterFreq));
                    ampcorCorValue += mpAdapterAmpcorHandler[tableIndex].Spectrum.Y[bucket];
                }
            }
            return ampcorCorValue;
        }

        public override void Execute()
        {
            // For RFBurst the trigger level is copied again before each acquisition, so a level
            // changed in AcpVariables after Setup is used without rerunning Setup.
            if (AcpVariables.TriggerSource == PhysicsEnums.TriggerSource.RFBurst)
                 IqAcquisitionHandler.TriggerLevel = AcpVariables.TriggerLevel;
            // Only starts the acquisition. The samples arrive through OnIQAcqHandlerComplete,
            // which then signals the engine thread.
            IqAcquisitionHandler.Execute();
        }
        public override void PostProcess(Aclr acpMac)
        {
            // An abort before post-processing leaves the previous results in place and raises no
            // completed event.
            if (IsAborted)
                return;
            acpMac.DspVec.SetData(AcpArraySegmentVariables.IqAcqData.InnerObject, true, AcpArraySegmentVariables.IqAcqData.Length / 2);
            acpMac.DspVec.Inplace_Window2(WindowType.FlatTop, WindowCorrType.Field, AcpArraySegmentVariables.IqAcqData.Length / 2.0);
            acpMac.DspVec.Inplace_FFT(DirectionType.Forward);
            // After the forward FFT, swapping the halves moves the negative-frequency bins in
            // front of the DC bin. The bins then run upward from TraceStartFrequency to
            // TraceStopFrequency, as SetupChannelPowerEngine set them.
            acpMac.DspVec.Inplace_SwapHalves();

            SpeedMarker.Mark("End of FFT");
            /*************
             * Calculate Linear power of an IQ data 
             ***********/
            for (int i = 0; i < AcpArraySegmentVariables.IqAcqData.Length / 2; i++)
            {
                // Bin i has its real part at position 2i and its imaginary part at 2i + 1 of the
                // transformed array; MathUtilities.Power turns that pair into one linear power
                // value.
                AcpArraySegmentVariables.IqPowerData[i] =
                    (float)MathUtilities.Power(
                    (double)acpMac.DspVec.ArraySegmentFloat[i * 2],
                    (double)acpMac.DspVec.ArraySegmentFloat[i * 2 + 1]);
            }
            SpeedMarker.Mark("End of calc lin pow");

            // All enabled engines read the same shared power array, each with its own settings
            // from SetupChannelPowerEngine; disabled engines are skipped.
            foreach (KeyValuePair<string, IChannelPowerEngine> entry in ChannelPowerEnginesTable)
            {
                IChannelPowerEngine engine = entry.Value;
                if (engine.Enabled)
                {
                    engine.TraceDataArraySegmentFloat = AcpArraySegmentVariables.IqPowerData.InnerObject;
                    engine.Execute(typeof(ArraySegmentEx<float>));
                }
            }
            SpeedMarker.Mark("End of BandPower Calculation");

            if (IsAborted)
                return;

            AcpChannelResults acpChannelResults;
            ArrayList channelResultsTable = new ArrayList();
            // Collects the carrier indices of enabled reference channels. Every result gets this
            // list in auto reference mode, and null indices are kept as null.
            List<int?> channelIndex = new List<int?>();

            foreach (DictionaryEntry chan in this.ChannelParametersTable)
            {
                AcpChannelParameters acpChannelParameters = (AcpChannelParameters)chan.Value;
                // The dictionary indexer throws if Setup never created an engine under this name;
                // the null check only guards against a null stored value.
                IChannelPowerEngine channelPowerEngine = this.ChannelPowerEnginesTable[acpChannelParameters.Name];
                if (channelPowerEngine == null || channelPowerEngine.Enabled == false) continue;

                acpChannelResults = new AcpChannelResults();
                // The result name comes from the Hashtable key, while engines and averages were
                // created under the parameters' Name. The key and Name must therefore be equal, or
                // the average lookup below throws.
                acpChannelResults.Name = (string)chan.Key;
                acpChannelResults.Enabled = channelPowerEngine.Enabled;
                acpChannelResults.IsCarrier = acpChannelParameters.IsCarrier;
                acpChannelResults.CarrierIndex = acpChannelParameters.CarrierIndex;
                acpChannelResults.IsReference = acpChannelParameters.IsReference;
                acpChannelResults.IsCarrierPowerPresent = acpChannelParameters.IsCarrierPowerPresent;
                acpChannelResults.ContributeToCarrierTotalPower = acpChannelParameters.ContributeToCarrierTotalPower;
                acpChannelResults.BlockInformationsTable = acpChannelParameters.BlockInformationsTable;
                acpChannelResults.IntegBw = acpChannelParameters.IntegBW;

                if (acpChannelResults.IsReference) channelIndex.Add(acpChannelResults.CarrierIndex);

                // With averaging off, or MaximumHold as the first stored average type, the
                // engine's current values are used directly without any averaging.
                if (!AcpVariables.AverageState || AcpVariables.StoredAverageType[0] == AclrEnum.AverageType.MaximumHold)
                {
                    acpChannelResults.AbsolutePower = channelPowerEngine.ChannelPower;
                    acpChannelResults.AbsolutePsd = channelPowerEngine.PowerSpectralDensity;
                }
                else
                {
                    double refLev = this.ActiveInputWrapper.GetVoltsSqToDbm();
                    refLev = 0.0;
                    // Averaging is done in linear units. For example, a value of -30 becomes
                    // 10^(-30/10) = 0.001.
                    double basePowWatt = Math.Pow(10.0, (channelPowerEngine.ChannelPower - refLev) / 10.0);
                    double basePsdWatt = Math.Pow(10.0, (channelPowerEngine.PowerSpectralDensity - refLev) / 10.0);

                    // In EXP mode, once AverageCounter passes AverageNumber, the count given to
                    // NumericAverage stays at AverageNumber; otherwise the running counter is
                    // used. For example, counter 12 with number 10 passes 10, while counter 5
                    // passes 5.
                    if (this.AcpVariables.AverageMode == Aclr.AverageModeSelection.EXP &&
                        this.AcpVariables.AverageCounter > this.AcpVariables.AverageNumber)
                    {
                        AverageChannelPowerWattTable[acpChannelResults.Name] =
                            (double)(Averaging.NumericAverage(basePowWatt,
                                                              AverageChannelPowerWattTable[acpChannelResults.Name],
                                                              this.AcpVariables.AverageNumber));
                        AveragePsdWattTable[acpChannelResults.Name] =
                            (double)(Averaging.NumericAverage(basePsdWatt,
                                                              AveragePsdWattTable[acpChannelResults.Name],
                                                              this.AcpVariables.AverageNumber));
                    }
                    else
                    {
                        AverageChannelPowerWattTable[acpChannelResults.Name] =
                            (double)(Averaging.NumericAverage(basePowWatt,
                                                              AverageChannelPowerWattTable[acpChannelResults.Name],
                                                              this.AcpVariables.AverageCounter));
                        AveragePsdWattTable[acpChannelResults.Name] =
                            (double)(Averaging.NumericAverage(basePsdWatt, AveragePsdWattTable[acpChannelResults.Name],
                                                              this.AcpVariables.AverageCounter));
                    }

                    // Converts the averaged linear value back; for example, 0.001 gives 10 *
                    // log10(0.001) = -30.
                    acpChannelResults.AbsolutePower = 10 * Math.Log10(AverageChannelPowerWattTable[acpChannelResults.Name]) + refLev;
                    acpChannelResults.AbsolutePsd = 10 * Math.Log10(AveragePsdWattTable[acpChannelResults.Name]) + refLev;
                }
                channelResultsTable.Add(acpChannelResults);
            }

            // In auto reference mode, every result points at all collected reference carrier
            // indices. In manual mode, the stored power and PSD references are stamped on each
            // result.
            foreach (AcpChannelResults acpChanResults in channelResultsTable)
            {
                if (this.AcpVariables.StoredReferenceAutoMode)
                {
                    acpChanResults.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;
                    acpChanResults.ReferenceCarrierIndices = channelIndex;
                }
                else
                {
                    acpChanResults.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Manual;
                    acpChanResults.ReferenceManualPowerInDbm = this.AcpVariables.StoredPowerReference;
                    acpChanResults.ReferenceManualPsdInDbmPerHz = this.AcpVariables.StoredPsdReference;
                }
            }

            // The calc engine receives the list before the abort check, even if this pass then
            // stops.
            AcpCalcEngine.ChannelResultsTable = channelResultsTable;
            if (IsAborted)
                return;
            AcpCalcEngine.Execute();

            ConfigureEngineSetupAssistantIq();

            // If Abort arrives after the previous check, results are still copied here and only
            // the completed event is skipped.
            acpMac.CopyResults();

            SpeedMarker.Mark("End of PostProcess in MAC");

            if (!IsAborted)
                acpMac.SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// For each enabled reference channel, writes the reference type, carrier index (null
        /// becomes -1) and power and PSD into the setup assistant. With several reference channels,
        /// the one enumerated last overwrites the others, and Hashtable enumeration order is not
        /// defined.
        /// </summary>
        private void ConfigureEngineSetupAssistantIq()
        {
            foreach (DictionaryEntry chan in this.ChannelParametersTable)
            {
                AcpChannelParameters acpChannelParameters = (AcpChannelParameters)chan.Value;
                IChannelPowerEngine channelPowerEngine = this.ChannelPowerEnginesTable[acpChannelParameters.Name];
                if (channelPowerEngine == null || channelPowerEngine.Enabled == false) continue;

                if (acpChannelParameters.IsReference)
                {
                    if (this.AcpVariables.StoredReferenceAutoMode)
                    {
                        this.SetupAssistant.PowerRefType = AclrPowerRefTypeSelection.CarrierIndex;
                        this.SetupAssistant.ReferenceCarrierIndex = acpChannelParameters.CarrierIndex ?? -1;
                        this.SetupAssistant.ReferenceCarrierPower = channelPowerEngine.ChannelPower;
                        this.SetupAssistant.ReferenceCarrierPsd = channelPowerEngine.PowerSpectralDensity;
                    }
                    else
                    {
                        this.SetupAssistant.PowerRefType = AclrPowerRefTypeSelection.Manual;
                        this.SetupAssistant.ReferenceCarrierIndex = -1;
                        this.SetupAssistant.ReferenceCarrierPower = AcpVariables.StoredPowerReference;
                        this.SetupAssistant.ReferenceCarrierPsd = AcpVariables.StoredPsdReference;
                    }
                }
            }
        }

        /// <summary>
        /// This strategy supports only PostProcess; calling this method always throws
        /// InvalidOperationException.
        /// </summary>
        public override void SyncPostProcess(Aclr acpMac)
        {
            throw new InvalidOperationException(
               "Syncronized Post Process is not supported in current method: IQ");
        }
        public void OnIQAcqHandlerComplete(Object sender, EventArgs args)
        {
            foreach (DictionaryEntry bit in IqAcquisitionHandler.StatusBits)
            {
                if (!AcpMac.LocalStatusBits.Contains(bit.Key))
                {
                    AcpMac.LocalStatusBits.Add(bit.Key, bit.Value);
                }
            }
            AcpVariables.StatusBits = AcpMac.LocalStatusBits;

            AcpArraySegmentVariables.IqAcqData.CopyFrom(IqAcquisitionHandler.DataFloat, 0, 0, IqAcquisitionHandler.AcquisitionPoints * 2);
            // Signals only after the copy has finished, so anything this event starts sees
            // complete data in IqAcqData.
            EngineThread.SignalEvent("PostProcIQ");
        }
        /// <summary>
        /// Parameterless entry point that runs PostProcess with the MAC given at construction.
        /// </summary>
        public void PostProcessIQMethod()
        {
            PostProcess(AcpMac);
        }
    }
}
