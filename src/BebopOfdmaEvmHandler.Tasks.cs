/*
 * Pushes user measurement settings into the Bebop engine, runs it on captured samples, and copies
 * its results back into the handler's variables. SetupTask starts Bebop once, or again after a
 * failed run, then copies many entries of m_Variables into the shared parameter set under m_lock,
 * clamping several indexes on the way. Every Apply call's boolean is OR-ed into parameterChanged.
 * ExecuteTask adds pre-computed values, and only pushes the set and re-inits Bebop when that flag
 * is set. It then feeds the samples, runs the engine, reads the outputs and writes the results
 * back under the same lock. m_IsBebopSucceeded is chained with &=, so any failed step skips every
 * later one, and an abort can end the run at several points, skipping OnCompleted.
 */
using System;

using Bebop;
using Keysight.SA.Data;
using System.Diagnostics;


namespace Agilent.SA.MAC
{

    /// <summary>
    /// This class is the handler of the WiMAX OFDMA Bebop
    /// </summary>
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// This function sets up the Bebop DLL
        /// and initializes the parameter data and variable data.
        /// </summary>
        private void SetupTask()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "WiMAX-OFDMA Bebop Handler");

            // m_IsBebopSucceeded doubles as the "initialized" flag: it starts Bebop only when it
            // is false, so a run that failed in ExecuteTask makes the next SetupTask call
            // InitializeBebop again and reset the flag to true.
            if (!this.m_IsBebopSucceeded)
            {
                this.InitializeBebop();
                this.m_IsBebopSucceeded = true;
            }

            // This is set optimistically here; ExecuteTask overwrites it with the real outcome,
            // unless it is aborted before that point.
            m_Variables["BebopWorkCorrectly"].Value = true;

            // ExecuteTask later reads and pushes this parameter set, so SetupTask has to fill it
            // before each run.
            this.m_BebopParameters = BebopInterface.ParameterData;

            // The flag is cleared first, so only Apply calls made in this pass and in the
            // following ExecuteTask decide whether the set is pushed to Bebop again.
            this.parameterChanged = false;

            // When aborted, the parameter set is left untouched, and because parameterChanged is
            // already false, ExecuteTask will not push it either.
            if (this.m_aborted == true)
            {
                return;
            }
            // The same lock guards the result write-back in ExecuteTask, so these reads and writes
            // of m_Variables cannot interleave with it.
            lock (this.m_lock)
            {
                // These optional parameters are applied only when the current parameter set
                // contains them; the other names below are applied without such a check.
                if (m_BebopParameters.Contains("enableFastResampler"))
                {
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "enableFastResampler", (bool)m_Variables["enableFastResampler"].Value);
                }

                if (m_BebopParameters.Contains("preambleSyncLengthUseRatio"))
                {
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "preambleSyncLengthUseRatio", (double)m_Variables["preambleSyncLengthUseRatio"].Value);
                }

                // GSW-323986
                bool useBurstAnalysisMeasurement = (bool)m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value;
                // The local copy is kept because the fofdmDataModSel mode below depends on it as
                // well.
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaUseDataBurstAnalysis", useBurstAnalysisMeasurement);

                bool EnforceStdBw = (bool)m_Variables["EnforceStdBw"].Value;
                if (EnforceStdBw)
                {
                    double BW = (double)m_Variables["wmanBW"].Value;
                    double bwRatio = (double)m_Variables["wmanBWRatio"].Value;
                    // The bandwidth times the ratio is rounded down to a whole multiple of 8e3 and
                    // divided back by the ratio. For example, BW 10.005e6 with ratio 1.0 gives
                    // 1250.625, floored to 1250, so the result is 10e6. The 1e-6 keeps a product
                    // such as 1399.9999999 from flooring one step too low.
                    double nBW = Math.Floor(BW * bwRatio / 8.0e3 + 1.0e-6) * 8.0e3 / bwRatio;
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanBW", nBW);
                }
                else
                {
                    // GSW-323979
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanBW", (double)m_Variables["wmanBW"].Value);
                }
                // The ratio is applied in both branches, whether or not the bandwidth was rounded.
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanBWRatio", (double)m_Variables["wmanBWRatio"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(
                    this.m_BebopParameters, "wmanDataMod256QAM",
                    (bool)m_Variables["wmanDataMod256QAM"].Value);

                this.parameterChanged |= this.SetModFmtInBebop(this.m_BebopParameters);

                bool useZoneAutoModDetection = (bool)m_Variables["fofdmDataModSel"].Value;

                // Mode mapping: automatic detection with burst analysis gives 0, automatic
                // detection without burst analysis gives 3, and manual selection gives 1.
                int fofdmDataSelModeOption;
                if (useZoneAutoModDetection)
                {
                    if (useBurstAnalysisMeasurement)
                    {
                        fofdmDataSelModeOption = 0;
                    }
                    else
                    {
                        fofdmDataSelModeOption = 3;
                    }
                }
                else
                {
                    fofdmDataSelModeOption = 1;
                }
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmDataModSel", fofdmDataSelModeOption);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmEqTraining",
                    (WiMaxVsaDigDemodFOFDMEqTraining)m_Variables["fofdmEqTraining"].Value);

                this.parameterChanged |= this.ApplyFftLength(this.m_BebopParameters, "wmanOfdmaFFTLength",
                    (WiMaxVsaOFDMAFftSize)m_Variables["wmanOfdmaFFTLength"].Value);

                WiMaxVsaOFDMASubFrameType subFrameType = (WiMaxVsaOFDMASubFrameType)m_Variables["wmanOfdmaLinkType"].Value;

                // This downlink flag also decides the subframe offset, the fofdmUseMcFilt filter,
                // boosting, matrix demod, the decode and use flags, and the map parameters further
                // down.
                bool downlinkAnalysis = (subFrameType == WiMaxVsaOFDMASubFrameType.vsaOFDMASubFrameTypeDown);
                if (downlinkAnalysis)
                {
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaSubframeOffset",
                        0.0);
                }
                else
                {
                    // For uplink the offset is frame length times downlink ratio. For example,
                    // 5e-3 times 0.6 gives 3e-3.
                    double frameLength = (double)this.m_Variables["WMANOFDMA Frame Length"].Value;
                    double downlinkRatio = (double)this.m_Variables["DownlinkRatio"].Value;
                    double subframeOffSet = frameLength * downlinkRatio;
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaSubframeOffset",
                        subframeOffSet);
                }

                // GSW-261445
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "resamplerFilterLength",
                    (int)m_Variables["resamplerFilterLength"].Value);

                if (m_BebopParameters.Contains("antiAliasFilterEn"))
                {
                    // GSW-297539
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "antiAliasFilterEn",
                        (bool)m_Variables["antiAliasFilterEn"].Value);
                }

                if (downlinkAnalysis)
                {
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmUseMcFilt",
                        (bool)m_Variables["fofdmUseMcFilt"].Value);
                }
                else
                {
                    // 124052
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmUseMcFilt",
                        false);
                }

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaFrameNumber",
                    (int)m_Variables["wmanOfdmaFrameNumber"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmGuardInt",
                    (double)m_Variables["fofdmGuardInt"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmMirrorFreq",
                    (bool)m_Variables["fofdmMirrorFreq"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaPmblIndx",
                    (int)m_Variables["wmanOfdmaPmblIndx"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaPmblAuto",
                    (bool)m_Variables["wmanOfdmaPmblAuto"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaLinkType",
                    (WiMaxVsaOFDMASubFrameType)m_Variables["wmanOfdmaLinkType"].Value);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmTrkAmp",
                    (bool)m_Variables["fofdmTrkAmp"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmTrkPhase",
                    (bool)m_Variables["fofdmTrkPhase"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmTrkTiming",
                    (bool)m_Variables["fofdmTrkTiming"].Value);

                //GSW-260369
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaDetectEmptyAllocatedSlots",
                    (bool)m_Variables["ofdmaDetectEmptyAllocatedSlots"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmSymTimeAdj",
                    (double)m_Variables["fofdmSymTimeAdj"].Value);

                if (downlinkAnalysis)
                {
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaDataBurstUseBoosting",
                        (bool)m_Variables["wmanOfdmaDataBurstUseBoosting"].Value);
                }
                else
                {
                    // Uplink always sends false here, whatever the variable holds.
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaDataBurstUseBoosting",
                        false);
                }

                // GSW-261427
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaUsePreFreqEstimator",
                    (bool)m_Variables["wmanOfdmaUsePreFreqEstimator"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaUseBlindSync",
                    (bool)m_Variables["wmanOfdmaUseBlindSync"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaUseZoneBoosting",
                    (bool)m_Variables["ofdmaUseZoneBoosting"].Value);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaStcDataEqAllow",
                    (bool)m_Variables["ofdmaStcDataEqAllow"].Value);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaUseZoneAntennaIndex",
                    (bool)m_Variables["ofdmaUseZoneAntennaIndex"].Value);
                // The antenna index is clamped to 0..3 and written back, so the variable shows the
                // value actually sent: 5 becomes 3, and -2 becomes 0.
                if ((int)m_Variables["ofdmaZoneAntennaIndex"].Value > 3)
                {
                    m_Variables["ofdmaZoneAntennaIndex"].Value = 3;
                }
                else if ((int)m_Variables["ofdmaZoneAntennaIndex"].Value < 0)
                {
                    m_Variables["ofdmaZoneAntennaIndex"].Value = 0;
                }
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaZoneAntennaIndex",
                    (int)m_Variables["ofdmaZoneAntennaIndex"].Value);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaMimoShowAllPaths",
                    (bool)m_Variables["ofdmaMimoShowAllPaths"].Value);
                // The stream index is clamped to 0..1 and written back, in the same way as the
                // antenna index.
                if ((int)m_Variables["ofdmaStcStreamIndex"].Value > 1)
                {
                    m_Variables["ofdmaStcStreamIndex"].Value = 1;
                }
                if ((int)m_Variables["ofdmaStcStreamIndex"].Value < 0)
                {
                    m_Variables["ofdmaStcStreamIndex"].Value = 0;
                }
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaStcStreamIndex",
                    (int)m_Variables["ofdmaStcStreamIndex"].Value);

                // Any value outside 0..1 is reset to 1 rather than clamped, so 2 and -1 both
                // become 1.
                if ((int)m_Variables["ofdmaInputChannels"].Value < 0 ||
                    (int)m_Variables["ofdmaInputChannels"].Value > 1)
                {
                    m_Variables["ofdmaInputChannels"].Value = 1;
                }
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaInputChannels",
                    (int)m_Variables["ofdmaInputChannels"].Value);
                // The channel index is held below the channel count. With one channel, any index
                // of 1 or more becomes 0. With zero channels, any nonnegative index becomes -1,
                // and the else branch is not reached.
                if ((int)m_Variables["ofdmaInputChanIndex"].Value >= (int)m_Variables["ofdmaInputChannels"].Value)
                {
                    m_Variables["ofdmaInputChanIndex"].Value = (int)m_Variables["ofdmaInputChannels"].Value - 1;
                }
                else if ((int)m_Variables["ofdmaInputChanIndex"].Value < 0)
                {
                    m_Variables["ofdmaInputChanIndex"].Value = 0;
                }
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaInputChanIndex",
                    (int)m_Variables["ofdmaInputChanIndex"].Value);
                // Matrix demod is sent as true only for downlink with the user option on.
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaUseMatrixDemod",
                    (bool)m_Variables["ofdmaUseMatrixDemod"].Value && downlinkAnalysis);

                // Cell ID and segment are recomputed from the preamble index and overwrite the
                // stored variables, so the values sent next come from the preamble index and not
                // from earlier user values.
                m_Variables["wmanOfdmaCellID"].Value = GetIdCell(
                    (int)m_Variables["wmanOfdmaPmblIndx"].Value);
                m_Variables["wmanOfdmaSegNum"].Value = GetSegment(
                    (int)m_Variables["wmanOfdmaPmblIndx"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaCellID",
                    (int)m_Variables["wmanOfdmaCellID"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaSegNum",
                    (int)m_Variables["wmanOfdmaSegNum"].Value);

                // All five decode and use flags below share this one value, which is true only for
                // downlink with auto detection active.
                bool isDLAutoDetectionActive = (bool)m_Variables["IsAutoDetectionActive"].Value && downlinkAnalysis;

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaDecodeFch", isDLAutoDetectionActive);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaDecodeDlMap", isDLAutoDetectionActive);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaDecodeUlMap", isDLAutoDetectionActive);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaUseFch", isDLAutoDetectionActive);
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaUseDlMap", isDLAutoDetectionActive);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaActiveZoneIndex",
                    (int)m_Variables["ofdmaActiveZoneIndex"].Value);

                // The 13 DCD entries are copied into the float array as their numeric enum values.
                // The assert works only in debug builds, and a shorter array throws once k passes
                // its end.
                DcdMcs[] dcdBurstProfiles = (DcdMcs[])m_Variables["ofdmaManualDcdBurstProfiles"].Value;
                Agilent.SA.Utils.AssertUtil.DebugAssert("", dcdBurstProfiles != null && dcdBurstProfiles.Length == 13, "", "", null);
                for (int k = 0; k < 13; k++)
                {
                    m_ManualDcdBurstProfileArray[k] = Convert.ToSingle(dcdBurstProfiles[k]);
                }
                // The result here is not OR-ed into parameterChanged, so a change to these
                // profiles alone does not make ExecuteTask push the set.
                this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaManualDcdBurstProfiles", m_vBManualDcdBurstProfiles);

                // The same copy is done for the 11 UCD entries, under the same length rule as the
                // DCD array above.
                UcdMcs[] ucdBurstProfiles = (UcdMcs[])m_Variables["ofdmaManualUcdBurstProfiles"].Value;
                Agilent.SA.Utils.AssertUtil.DebugAssert("", ucdBurstProfiles != null && ucdBurstProfiles.Length == 11, "", "", null);
                for (int k = 0; k < 11; k++)
                {
                    m_ManualUcdBurstProfileArray[k] = Convert.ToSingle(ucdBurstProfiles[k]);
                }
                // As with the DCD profiles, this result does not join parameterChanged.
                this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaManualUcdBurstProfiles", m_vBManualUcdBurstProfiles);

                // MAC application group parameters
                this.parameterChanged |= ApplyMapParameters(downlinkAnalysis);

                // The same variable read at the start of the lock now chooses between the
                // burst-analysis and zone paths for subcarrier selection.
                bool applyBurstAnalysisSubChannels = (bool)m_Variables["wmanOfdmaUseDataBurstAnalysis"].Value;
                if (applyBurstAnalysisSubChannels)
                {
                    // For per user/carrier measurements (Burst analysis only).  Must check off EVM all subchannels and ignore signaled
                    // min/max carrier for carrier decimation
                    this.parameterChanged |= this.ApplySubcarSel(this.m_BebopParameters, "fofdmSubcarSel",
                        WiMaxVsaOFDMASubCarrierSelect.vsaOFDMASubCarrierSelectAll);

                    // Carrier decimation and subcarrier index
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaSubcarrierInterval",
                        (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value);
                    this.parameterChanged |= this.ApplySubcarIndx(this.m_BebopParameters, "wmanOfdmaSubcarIndx",
                        (int)m_Variables["wmanOfdmaSubcarIndx"].Value);

                    // GSW-325604
                    this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaEVMAllSubchan",
                        (bool)m_Variables["wmanOfdmaEVMAllSubchan"].Value);
                }
                else
                {
                    WiMaxVsaOFDMASubCarrierSelect fofdmSubcarSel = (WiMaxVsaOFDMASubCarrierSelect)
                        m_Variables["fofdmSubcarSel"].Value;
                    if (fofdmSubcarSel == default(WiMaxVsaOFDMASubCarrierSelect))
                    {
                        this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaSubcarrierInterval",
                            (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value);
                        this.parameterChanged |= this.ApplySubcarIndx(this.m_BebopParameters, "wmanOfdmaSubcarIndx",
                            (int)m_Variables["wmanOfdmaSubcarIndx"].Value);
                    }
                    else
                    {
                        this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaSubcarrierInterval",
                            (int)m_Variables["wmanOfdmaSubcarrierInterval"].Value);
                        this.parameterChanged |= this.ApplySubcarIndx(this.m_BebopParameters, "wmanOfdmaSubcarIndx",
                            (int)m_Variables["wmanOfdmaSubcarIndx"].Value);
                    }

                    // Modulation format selection
                    if (useZoneAutoModDetection)
                    {
                        // This if-statement only affects burst samples
                        this.parameterChanged |= this.ApplySubcarSel(this.m_BebopParameters, "fofdmSubcarSel",
                            WiMaxVsaOFDMASubCarrierSelect.vsaOFDMASubCarrierSelectSubset);

                        // The following parameter is zone measurement only
                        this.parameterChanged |= this.ApplyBebopParameter(
                            this.m_BebopParameters,
                            "wmanOfdmaEVMAllSubchan",
                            false);
                    }
                    else
                    {
                        this.parameterChanged |= this.ApplySubcarSel(this.m_BebopParameters, "fofdmSubcarSel",
                        fofdmSubcarSel);

                        // This parameter doesn't affect burst samples measurement
                        this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "wmanOfdmaEVMAllSubchan",
                            (bool)m_Variables["wmanOfdmaEVMAllSubchan"].Value);
                    }
                }

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmUseEqSmoothing",
                    (bool)m_Variables["fofdmUseEqSmoothing"].Value);

                // The variable holds a boxed double, so it is unboxed as double before it is
                // narrowed to float.
                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmEqSmoothingAlpha",
                   (float)(double)m_Variables["fofdmEqSmoothingAlpha"].Value);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "ofdmaCompensateIqMismatch",
                    (bool)m_Variables["ofdmaCompensateIqMismatch"].Value);
            }
        }

        /// <summary>
        /// This function prepares the parameter data and variable data for bebop.
        /// And then it calls the Go function of bebop
        /// </summary>   
        public void ExecuteTask()
        {
            // The trace and speed marks only record progress; the Bebop calls start below.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Begin", "WiMAX-OFDMA Bebop Handler");
            SpeedMarker.Mark("Setup/Initialize Bebop");

            // Pre-Bebop Computations
            if (this.m_aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "WiMAX-OFDMA Bebop Handler");
            }
            else
            {
                // Pre-computed values and the sample frequency are applied after SetupTask, so
                // their changes still count toward the push below.
                this.parameterChanged |= this.PreBebopCompute(this.m_BebopParameters);

                this.parameterChanged |= this.ApplyBebopParameter(this.m_BebopParameters, "fofdmSmpFreq",
                    (double)m_Variables["fofdmSmpFreq"].Value);

                //Set parameters and inputData of Bebop if parameter changed
                if (this.parameterChanged)
                {
                    BebopInterface.setParameterData(this.m_BebopParameters);
                    this.m_IsBebopSucceeded &= BebopInterface.init();
                }

                if (this.m_IsBebopSucceeded)
                {
                    // The ManagedVector stored in the variables is reused; its Data and Type are
                    // set again on each run before it is handed to Bebop.
                    ManagedVector vInSampVariable = (ManagedVector)m_Variables["variableSampledV"].Value;
                    vInSampVariable.Data = m_Variables["Data"].Value;
                    vInSampVariable.Type = "Complex";

                    this.m_IsBebopSucceeded &= BebopInterface.setInputData("variableSampledV", vInSampVariable);
                }
            }

            SpeedMarker.Mark("Go Bebop");

            // An abort here comes after the input is set but before the engine runs, and returns
            // without updating BebopWorkCorrectly.
            if (this.m_aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "WiMAX-OFDMA Bebop Handler");
                return;
            }

            // The engine runs only if the init and input steps all succeeded.
            if (this.m_IsBebopSucceeded)
            {
                //Run the BebopKernel
                this.m_IsBebopSucceeded &= BebopInterface.go();
            }

            SpeedMarker.Mark("Get Output from Bebop");
            // The outputs are read into m_BebopResults, which ApplyBebopResultTable then reads
            // below.
            if (this.m_IsBebopSucceeded)
            {
                this.m_IsBebopSucceeded &= BebopInterface.getOutputData(this.m_BebopResults, true);
            }

            if (this.m_IsBebopSucceeded)
            {
                // An abort at this point throws the fresh outputs away, and BebopWorkCorrectly
                // keeps the value SetupTask gave it.
                if (this.m_aborted == true)
                {
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "WiMAX-OFDMA Bebop Handler");
                    return;
                }

                lock (this.m_lock)
                {
                    // After the table is applied, both peak indexes are shifted by the configured
                    // subcarrier index. For example, a result of 5 with wmanOfdmaSubcarIndx 100 is
                    // stored as 105.
                    this.ApplyBebopResultTable(this.m_BebopResults);

                    // GSW-254107
                    m_Variables["fofdmEVMPkSubcarIdx"].Value =
                        (int)m_BebopResults["fofdmEVMPkSubcarIdx"] + (int)m_Variables["wmanOfdmaSubcarIndx"].Value;
                    m_Variables["ofdmaDataEVMPkSubcarIdx"].Value =
                        (int)m_BebopResults["ofdmaDataEVMPkSubcarIdx"] + (int)m_Variables["wmanOfdmaSubcarIndx"].Value;
                }
            }

            // Any failed step in this run is now published as false.
            m_Variables["BebopWorkCorrectly"].Value = this.m_IsBebopSucceeded;

            // OnCompleted is reached only when no abort happened at any of the checks.
            if (this.m_aborted == true)
            {
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask Aborted", "WiMAX-OFDMA Bebop Handler");
                return;
            }

            this.OnCompleted();

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask End", "WiMAX-OFDMA Bebop Handler");
        }

        /// <summary>
        /// This function constructs the variables for bebop, and initializes the variables.
        /// </summary>
        protected override void ConstructVariables()
        {
            // The handler's variable table is filled by InitializeVariables, which every later
            // read of m_Variables here depends on.
            InitializeVariables(this.m_Variables);
        }
    }
}
