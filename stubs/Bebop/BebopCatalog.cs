// Stand-in for the VSA engine's declared tables: the entries a mediator's parameter, output and hardware-setup
// tables hold before anything is measured (the names and types the callers read; values zero or empty).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Bebop
{
    internal static class BebopCatalog
    {
        private sealed class Declared
        {
            public readonly Hashtable Parameters = new Hashtable();
            public readonly Hashtable Outputs = new Hashtable();
            public readonly Hashtable HWSetup = new Hashtable();
            // Outputs whose length the engine takes from its parameters: name to the length.
            public readonly Dictionary<string, Func<Hashtable, int>> Lengths = new Dictionary<string, Func<Hashtable, int>>();
            // Scalar outputs whose value the engine takes from its parameters: name to the value.
            public readonly Dictionary<string, Func<Hashtable, object>> Values = new Dictionary<string, Func<Hashtable, object>>();
        }

        private static readonly Dictionary<string, Declared> Mediators = Build();

        private static Dictionary<string, Declared> Build()
        {
            Dictionary<string, Declared> mediators = new Dictionary<string, Declared>();

            // Analog demodulation: scalar results of the AM/FM/PM measurement.
            Declared gelato = new Declared();
            foreach (string name in new[] { "amDepth", "analogCarrierPower", "analogModulationDistortion",
                "analogModulationRate", "analogModulationTHD", "analogSINAD", "analogSNR", "fmpmDeviation",
                "fmpmFreqOffset", "negPeakLevel", "negPeakLevelHold", "posPeakLevel", "posPeakLevelHold",
                "requiredDataLen", "rmsLevel" })
            {
                gelato.Outputs[name] = 0.0f;
            }
            gelato.Outputs["spanFilterSamplingRate"] = 0.0;
            mediators.Add("GelatoDemod", gelato);

            // FM stereo demodulation: scalar results of the MPX, mono, stereo, left, right, pilot and RDS signals (the
            // waveforms are the caller's own buffers).
            Declared fmStereo = new Declared();
            foreach (string name in new[] { "analogCarrierPower", "carrierFreqOffset", "LeftToRightInDB",
                "MonoToStereoInDB", "MPXModFreq", "MPXSINAD", "MPXDistortion", "monoModFreq", "monoSINAD",
                "monoDistortion", "stereoModFreq", "stereoPhaseOffset", "stereoFreqError", "leftModFreq", "leftSINAD",
                "leftDistortion", "leftTHD", "rightModFreq", "rightSINAD", "rightDistortion", "rightTHD", "pilotFreq" })
            {
                fmStereo.Outputs[name] = 0.0f;
            }
            foreach (string signal in new[] { "MPX", "mono", "stereo", "left", "right", "pilot", "RDS" })
            {
                foreach (string detector in new[] { "PosPeakHold", "PosPeakAvg", "NegPeakHold", "NegPeakAvg",
                    "PosNegPeakAvg", "RMS" })
                {
                    fmStereo.Outputs[signal + detector + "Dev"] = 0.0f;
                }
            }
            foreach (string name in new[] { "pilotDetected", "RDSDetected", "RDSGroupSyncFlag" })
            {
                fmStereo.Outputs[name] = false;
            }
            foreach (string name in new[] { "RDSFreqError", "RDSPhaseError", "RDSTimingOffset" })
            {
                fmStereo.Outputs[name] = 0.0;
            }
            fmStereo.Outputs["RDSBlockErrorCount"] = 0;
            fmStereo.Outputs["RDSTotalBlockCount"] = 0;
            mediators.Add("FMStereo", fmStereo);

            // Pulse analysis: settling samples the engine asks for ahead of the data.
            Declared pulse = new Declared();
            pulse.HWSetup["hwsettlingLengthInSample"] = 0;
            // FM curve fitting: the fitted polynomial's order and its coefficients, order after order a point.
            pulse.Parameters["pulseFmCurveFittingPolynomialMaxOrder"] = 0;
            pulse.Outputs["pulseMetricFmCurveFittingPolynomialCoefsV"] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            pulse.Outputs["pulseAcqDetectedPulseCount"] = 0;
            mediators.Add("Pulse", pulse);

            // Flexible digital demodulation: user filter and custom APSK vectors.
            Declared flex = new Declared();
            foreach (string name in new[] { "udMeasFilterV", "udRefFilterV", "customAPSKRelRingMagnitudesV",
                "customAPSKinitialPhasePerRingV", "customAPSKnumStatesPerRingV" })
            {
                flex.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            // The scalar EVM results (doubles), which the cdma2000 RC1/RC2 handler reads without asking for them.
            foreach (string name in new[] { "symbolRmsEVM", "symbolPeakEVM", "symbolRmsMagnitudeError", "symbolRmsPhaseError",
                "symbolRmsFrequencyError", "symbolIQOffset", "symbolRho", "timeOffset" })
            {
                flex.Outputs[name] = 0.0;
            }
            mediators.Add("FlexDemod", flex);

            // GSM burst demodulation: the traces of the phase and frequency error measurement.
            Declared gsm = new Declared();
            foreach (string name in new[] { "phaseErrorV", "phaseErrorWithFrequencyV", "IQConstellationV",
                "demodDataBitsV" })
            {
                gsm.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            foreach (string name in new[] { "rmsPhase", "peakPhase", "peakPhasePosition", "frequencyError", "iqOffset",
                "GSMT0" })
            {
                gsm.Outputs[name] = 0.0f;
            }
            foreach (string name in new[] { "midambleOffset", "midambleLength", "TSC", "usedBurstOffsetInSamples",
                "usedBurstWidthInSamples" })
            {
                gsm.Outputs[name] = 0;
            }
            mediators.Add("GSM", gsm);

            // TD-SCDMA code domain: the per-channel and per-user entry vectors the caller fills.
            Declared tdscdma = new Declared();
            foreach (string name in new[] { "activeFlagUserEntryV", "eUCCHLengthV", "midambleShiftsCodeChannelEntryV",
                "midambleShiftsUserEntryV", "modFormatUserEntryV", "phaseRotateCodeChannelEntryV" })
            {
                tdscdma.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            mediators.Add("TDSCDMA", tdscdma);

            // WiMAX OFDMA: peak-EVM subcarrier indices the handler offsets by the first subcarrier.
            Declared wmanOfdma = new Declared();
            wmanOfdma.Outputs["fofdmEVMPkSubcarIdx"] = 0;
            wmanOfdma.Outputs["ofdmaDataEVMPkSubcarIdx"] = 0;
            mediators.Add("wman_ofdma", wmanOfdma);

            // W-CDMA code domain (down and up link) and EV-DO reverse link: channel and capture-through analysis
            // results.
            foreach (string link in new[] { "WCDMADownlink", "WCDMAUplink", "EVDOUplink" })
            {
                Declared wcdma = new Declared();
                foreach (string name in new[] { "channelAnalysisDemodulatedSymbolBV", "symbolPowerOnOffBV" })
                {
                    wcdma.Outputs[name] = new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = 1 };
                }
                foreach (string name in new[] { "channelAnalysisDespreadSymbolPowerV", "channelAnalysisDespreadSymbolV",
                    "symbolDecisionPointV", "symbolEVMV", "symbolErrorV", "symbolMagnitudeErrorV", "symbolPhaseErrorV",
                    "symbolReferenceV", "descrambledChipV", "normalizedCDPV", "unnormalizedCDPV" })
                {
                    wcdma.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
                }
                foreach (string name in new[] { "burstedChannelFlag", "burstedChannelFlagI", "burstedChannelFlagQ",
                    "pschIsInverted", "sschIsInverted" })
                {
                    wcdma.Outputs[name] = false;
                }
                foreach (string name in new[] { "channelAnalysisModFormat", "symbolPeakEVMIndex",
                    "symbolPeakMagErrorIndex", "symbolPeakPhaseErrorIndex", "tDPCHNumPilotBits", "tDPCHValue",
                    "detectedPreambleSignature", "3gppDownlinkPrimaryScramblingCodeNoDetected", "firstPcgIndex",
                    "syncSlotFormatUsed" })
                {
                    wcdma.Outputs[name] = 0;
                }
                foreach (string name in new[] { "symbolPeakEVM", "symbolPeakMagnitudeError", "symbolPeakPhaseError",
                    "symbolRho", "symbolRmsEVM", "symbolRmsMagnitudeError", "symbolRmsPhaseError",
                    "tDPCHConfidenceLevelInPercent", "syncFrequencyErrorInHz", "timeOffset" })
                {
                    wcdma.Outputs[name] = 0.0;
                }
                wcdma.Outputs["normalizedPSCHPowerInDB"] = 0.0f;
                wcdma.Outputs["normalizedSSCHPowerInDB"] = 0.0f;
                wcdma.Outputs["tDPCHStatus"] = string.Empty;
                // The peak of an all-zero code domain is its first entry, on the lowest code level analysed.
                wcdma.Values["peakActiveCdeCodeLevel"] = p => Number(p, "minimumCodeLevel");
                mediators.Add(link, wcdma);
            }

            // EV-DO reverse link: the long-code mask and the user entry vectors the caller fills.
            Declared evdoUp = mediators["EVDOUplink"];
            evdoUp.Parameters["EVDOUpLongCodeMaskBV"] = new ManagedBitVector { Data = new bool[0], Length = 0,
                CodeWordLength = 2 };
            foreach (string name in new[] { "activeFlagUserEntryV", "modFormatUserEntryV" })
            {
                evdoUp.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            // The analysed channel's demodulated bits cover every slot: 1024 chips spread by 2^codeLevel, two bits
            // (one QPSK code word) a symbol.
            evdoUp.Outputs["channelAnalysisDemodulatedSymbolBV"] = new ManagedBitVector { Data = new bool[0], Length = 0,
                CodeWordLength = 2 };
            evdoUp.Lengths["channelAnalysisDemodulatedSymbolBV"] = p =>
                Number(p, "totalNumSlots") * (1024 >> Number(p, "demodAnalysisCodeLevel")) * 2;

            // cdma2000 reverse link: the long-code mask (one bit a code word) the caller fills.
            Declared cdma2kUp = new Declared();
            cdma2kUp.Parameters["c2kUplinkLongCodeMask"] = new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = 1 };
            mediators.Add("cdma2kUplink", cdma2kUp);

            // EDGE (EVM, PvT, ORFS, loopback BER): the bit patterns the BER caller fills in the declared parameter vectors.
            Declared edge2 = new Declared();
            foreach (string name in new[] { "bitPatternID1", "bitPatternID2", "bitPatternID3", "bitPatternID4" })
            {
                edge2.Parameters[name] = new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = 1 };
            }
            // The training sequence found in each of a frame's eight timeslots (no burst timing is found: GSMT0V
            // stays empty).
            edge2.Outputs["tscIndexFoundV"] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            edge2.Lengths["tscIndexFoundV"] = p => 8;
            mediators.Add("EDGE2", edge2);

            // Flexible OFDM (5G NR and custom OFDM EVM): the per-symbol, pilot, QAM and resource vectors the caller fills.
            Declared flexOfdm = new Declared();
            foreach (string name in new[] { "guardIntsV", "pilotValueV", "pmblValueV", "qamModIDV", "qamLevelV",
                "resrcUnitMappingV", "resrcUnitModV", "timeGapsV", "boostQamModIDV", "boostingPwrV",
                "flexOfdmMulticarrierFiltArbCoefs", "filtercoefficientV", "nomaBoostQamModIDV", "nomaQamModIDV",
                "scmaCodebookV" })
            {
                flexOfdm.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            flexOfdm.Parameters["scmaActiveLayerV"] = new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = 1 };
            mediators.Add("flexofdm", flexOfdm);

            // List-sequencer basic EVM (flex demodulation, evm facade): its settings and scalar results.
            Declared basicEvm = new Declared();
            foreach (string name in new[] { "samplingFrequency", "symbolRate", "alpha" })
            {
                basicEvm.Parameters[name] = 0.0f;
            }
            foreach (string name in new[] { "clockErrorEstimationFlag", "preFrequencyEstimationFlag", "autoSync",
                "bDifferential", "compensateDroop", "clockErrorCompensationFlag", "compensateIQOffset",
                "demodBitsComputeFlag", "IQConstellationComputeFlag", "spectralInversionFlag" })
            {
                basicEvm.Parameters[name] = false;
            }
            foreach (string name in new[] { "refFilterType", "measFilterType", "flexModulationFormat" })
            {
                basicEvm.Parameters[name] = string.Empty;
            }
            foreach (string name in new[] { "codeWordLength", "carrierMode", "minBurstLengthSymbols",
                "resultLengthInSymbol", "samplesPerSymbol", "syncMode" })
            {
                basicEvm.Parameters[name] = 0;
            }
            foreach (string name in new[] { "symbolRmsEVM", "symbolPeakEVM", "symbolOffsetRmsEVM", "symbolOffsetPeakEVM",
                "symbolRmsFrequencyError" })
            {
                basicEvm.Outputs[name] = 0.0;
            }
            basicEvm.Outputs["clkDrift"] = 0.0f;
            basicEvm.Outputs["frequencyDeviation"] = 0.0f;
            mediators.Add("flexdemod", basicEvm);

            // List-sequencer Bluetooth EVM: its settings and the packet, power, frequency and EVM results.
            Declared bluetooth = new Declared();
            foreach (string name in new[] { "alpha", "symbolRate", "samplingFrequency", "GFSKPowerMeasurementOffset",
                "GFSKPowerMeasurementInterval", "DPSKPowerMeasurementOffset", "DPSKPowerMeasurementInterval" })
            {
                bluetooth.Parameters[name] = 0.0f;
            }
            foreach (string name in new[] { "bDifferential", "compensateDroop", "spectralInversionFlag",
                "BlueToothPulseSearchOn", "BlueToothMeasurementFilteringOn", "BlueToothPowerMeasurementFilteringOn",
                "BlueToothSearchDesiredPattern", "compensateIQOffset", "reset99PercentEVMFlag",
                "BlueToothLongerDesiredPatternSearchFlag" })
            {
                bluetooth.Parameters[name] = false;
            }
            foreach (string name in new[] { "measFilterType", "refFilterType", "flexModulationFormat" })
            {
                bluetooth.Parameters[name] = string.Empty;
            }
            foreach (string name in new[] { "resultLengthInSymbol", "samplesPerSymbol", "syncMode", "codeWordLength",
                "Iterationnumber", "BlueToothPacketType", "BlueToothMeasurementType", "BlueToothPNSequenceLength",
                "BlueToothULPResampleRatio" })
            {
                bluetooth.Parameters[name] = 0;
            }
            bluetooth.Outputs["headerFoundFlag"] = false;
            bluetooth.Outputs["syncWordFound"] = false;
            bluetooth.Outputs["detectedModulationFormat"] = string.Empty;
            foreach (string name in new[] { "detectedPacketType", "detectedBTPacketType", "detectedCodeWordLength",
                "GFSKDetectedPayloadLengthInBytes", "actualIteration", "packetHeadEndIndex", "payLoadSyncIndex",
                "BlueToothEdrPayloadLengthInBytes" })
            {
                bluetooth.Outputs[name] = 0;
            }
            foreach (string name in new[] { "GFSKPeakPower", "GFSKAveragePower", "GFSKDeltaF1Average", "GFSKDeltaF2Max",
                "GFSKDeltaF2Average", "GFSKInitialCarrierOffsetF0", "GFSKBER", "BlueToothEdrGFSKPower",
                "BlueToothEdrPayloadPower", "FrequencyOffset_Header", "BlueToothEdrBER" })
            {
                bluetooth.Outputs[name] = 0.0f;
            }
            bluetooth.Outputs["ninetyNinthPercentileEVM"] = 0.0;
            foreach (string name in new[] { "GFSKDeltaF1V", "GFSKDeltaF2V", "GFSKCarrierOffsetFnV",
                "BlueToothFrequencyError_Vector", "BlueToothrmsEVM_Vector", "BlueToothpeakEVM_Vector" })
            {
                bluetooth.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            // EDR DEVM (EVM facade): its timing settings and the per-symbol DEVM and decision-point matrices.
            foreach (string name in new[] { "useClientCodeWords", "timingEstMethod", "secondTimingEst" })
            {
                bluetooth.Parameters[name] = false;
            }
            foreach (string name in new[] { "BlueToothsymbolEVMV_Vector", "BlueToothnormalizedMeasV_Vector" })
            {
                bluetooth.Outputs[name] = new Managed2DVector { Data = new float[0], Length = 0 };
            }
            mediators.Add("BlueTooth", bluetooth);

            // WLAN modulation accuracy (all WLAN mediators): the results the caller's output table leaves empty,
            // with the types its readers take (enumerations as their integer codes).
            Declared wlan = new Declared();
            foreach (string name in new[] { "fofdmIQTimingSkew", "fofdmIQOffset", "fofdmEVM", "fofdmEVMPk",
                "fofdmIQGainImb", "fofdmIQQuadErr", "fofdmPilotEVM", "fofdmDataEVM", "fofdmCPE", "fofdmCPEDegree",
                "ofdm11acAvgPower", "ofdm11acPeakPower", "ofdm11axAvgInBandEmission", "ofdm11axMaxInBandEmission",
                "ofdm11axMaxInBandEmissionIdx", "ofdm11ahSIGBStat", "ofdm11ahAvgPower", "ofdm11ahPeakPower" })
            {
                wlan.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            foreach (string name in new[] { "fofdmGuardIntOut", "fofdmNormFactor", "ofdm11acTXBFGain", "ofdm11axTPE",
                "fofdmTimeOffset", "ofdmTimeOffset", "wlanFreqErr", "wlanSymClkErr", "wlanEvmPk", "wlanEvmRms",
                "wlanIqOffset", "wlanIqGainImb", "wlanIqQuadErr", "wlanMagErrRms", "wlanMagErrPk", "wlanPhaseErrRms",
                "wlanPhaseErrPk", "wlan802112007EvmPk", "wlan80211bEvmPk", "wlanNormFactor", "wlanBitRate",
                "wlanTimeOffset", "fofdmFreqErr", "fofdmSymClkErr" })
            {
                wlan.Outputs[name] = 0.0;
            }
            foreach (string name in new[] { "ofdmRMSFrequencyErrorInHz",
                "ofdmSymbolClockError", "ofdmIQOffset", "ofdmIQGainImb", "ofdmIQQuadErr", "ofdmRMSEVM", "ofdmPeakEVM",
                "ofdmAveragePower", "ofdmPeakPower", "ofdmNormalizationFactor", "ofdmPilotRMSEvm", "ofdmDataRMSEvm",
                "wlanAveragePwr", "wlanPeakPwr" })
            {
                wlan.Outputs[name] = 0.0f;
            }
            foreach (string name in new[] { "fofdmEVMPkIdx", "fofdmMeasIntOut", "ofdm11acStreamsOut", "ofdm11acMCS",
                "ofdm11axIbemActRuIdx", "ofdm11ahStreamsOut", "ofdm11ahMCS", "ofdmPeakEVMIndex", "ofdmDataRate",
                "ofdmAnalysisResultLength", "ofdmSignalSymbolLength", "ofdmSignalSymbolBurstLength", "wlanEvmPkIndex",
                "wlanMagErrPkIndex", "wlanPhaseErrPkIndex", "wlanResLenOut", "wlanHdrStat", "wlanOctets",
                "ofdm11acHTSIGstat", "ofdm11acVHTSIGAStat", "ofdm11acVHTSIGBStat", "ofdm11acLSIGstat", "ofdm11acStd",
                "ofdm11acSubcarStdData", "ofdm11acStdMode", "ofdm11axHESIGAStat", "ofdm11axHESIGBStat",
                "ofdm11ahSIGStat", "ofdm11ahSIGAStat", "ofdm11ahStdMode", "ofdm11ahSubcarStdData",
                "wlanDataModFmtOut", "fofdmDataModFmtOut" })
            {
                wlan.Outputs[name] = 0;
            }
            foreach (string name in new[] { "ofdm11acStrmEVM", "ofdm11acStrmEVMPk", "ofdm11acStrmPilotEVM",
                "ofdm11acStrmDataEVM", "ofdm11acCrossPwr", "ofdm11acChannelMatrix" })
            {
                wlan.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            // Equalizer responses: one vector a stream and input channel pair (one pair without MIMO).
            foreach (string name in new[] { "fofdmEqChanFreqV", "fofdmEqImpV" })
            {
                wlan.Outputs[name] = new ManagedVector[0];
                wlan.Lengths[name] = p => Math.Max(1, Number(p, "ofdm11acInChans")) * Math.Max(1, Number(p, "ofdm11acStreams"));
            }
            wlan.Outputs["ofdm11ahTravelPilot"] = false;
            // Switched-MIMO EVM (11n/11ac): the parameters its caller compares before it sets them.
            foreach (string name in new[] { "fofdmDataModSel", "fofdmDataModFmt", "fofdmEqTraining",
                "ofdm11acGuardIntervalSel", "fofdmResLenMax", "fofdmMeasInt", "fofdmMeasOffset", "fofdmResLen",
                "fofdmResLenSel", "ofdm11acFFTLen", "fofdmSubcarNum", "fofdmSubcarSel", "fofdmSymTimeAdjSel",
                "ofdm11acTrkMIMOType", "ofdm11acFreqEstOpt", "ofdm11acUserSel", "ofdm11acInChans", "ofdm11acStreams",
                "ofdm11acStreamsSel", "ofdm11acMatrixType" })
            {
                wlan.Parameters[name] = 0;
            }
            foreach (string name in new[] { "fofdmDoBurstSearch", "fofdmBurstMode", "fofdmMirrorFreq", "fofdmTrkAmp",
                "fofdmTrkPhase", "fofdmTrkTiming", "ofdm11acIQCompen" })
            {
                wlan.Parameters[name] = false;
            }
            foreach (string name in new[] { "fofdmGuardInt", "fofdmSmpFreq", "fofdmSrchLen", "fofdmSubcarSpacing",
                "fofdmSymTimeAdj" })
            {
                wlan.Parameters[name] = 0.0;
            }
            foreach (string name in new[] { "OFDM", "OFDM11ac", "OFDM11ah", "OFDM11ax", "WLAN" })
            {
                mediators.Add(name, wlan);
            }

            // LTE and LTE-Advanced: the carrier parameters the calc engines read; the link direction is the
            // mediator's own (1 down link, 2 up link).
            foreach (string name in new[] { "LTEDownlink", "LTEUplink", "LTEAdvDownlink", "LTEAdvUplink" })
            {
                Declared lte = new Declared();
                foreach (string parameter in new[] { "lteAntennaPort", "lteDuplexMode", "lteMeasIntInSlots",
                    "lteMeasIntInSymbols", "lteMeasOffsetInSlots", "lteMeasOffsetInSymbols", "lteNumCarriers",
                    "ltePilotPRS", "lteRbAutoDetectMode", "lteSyncType", "lteTransmissionBW", "nbiotRbAutoDetectMode" })
                {
                    lte.Parameters[parameter] = 0;
                }
                lte.Parameters["lteLinkDirection"] = name.EndsWith("Downlink") ? 1 : 2;
                foreach (string parameter in new[] { "lteCSIActive", "lteMTCAnalysis", "lteMbsfnActive",
                    "lteNonAllocatedCarrier", "ltePRACHActive", "ltePositioningRsActive", "nbiotNprachActive" })
                {
                    lte.Parameters[parameter] = false;
                }
                foreach (string parameter in new[] { "fofdmSmpFreq", "lteCarrierFreqCenter", "lteCarrierFreqOffset" })
                {
                    lte.Parameters[parameter] = 0.0;
                }
                foreach (string parameter in new[] { "ltePRACHActiveV", "ltePRACHConfigIdxV", "lteDataBurstEnabledV",
                    "LocalLteUserEnbaledV", "nbiotDataBurstEnabledV", "nbiotEVMIncludeUserV" })
                {
                    lte.Parameters[parameter] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
                }
                // The EVM results the calc engines read (vectors empty).
                foreach (string output in new[] { "fofdmSyncCorr", "fofdmEVM", "fofdmEVMPk", "fofdmDataEVM",
                    "fofdmPilotEVM", "lte3gppPxschQpskEVM", "lte3gppPxschQam16EVM", "lte3gppPxschQam64EVM",
                    "lte3gppPxschQam256EVM", "lteRSTP", "lteOSTP", "lteRSRP", "lteRSSI", "lteRSRQ", "fofdmFreqErr",
                    "fofdmCPE", "fofdmSymClkErr", "fofdmPreDemodStart", "fofdmIQOffset", "fofdmIOffset", "fofdmQOffset",
                    "fofdmIQGainImb", "fofdmIQQuadErr", "fofdmIQTimingSkew", "ltePowerInTimeDomain" })
                {
                    lte.Outputs[output] = 0.0;
                }
                foreach (string output in new[] { "lteReportedEvmSymTimeAdj", "lteAnalysisStartSlotIdx", "fofdmEVMPkIdx",
                    "fofdmEVMSubcarPkIdx", "lteDetCellIdGroup", "lteDetCellIdSector", "lteDetCellId", "lteDetCpLengthMode" })
                {
                    lte.Outputs[output] = 0;
                }
                foreach (string output in new[] { "lteInbandEmissionsPwrPerRBLayer0V", "lteInbandEmissionsTestLimitPerRBLayer0V",
                    "lteChanTypePerRBLayer0V", "lteAveInbandEmissionsPwrPerRBLayer0V",
                    "lteAveInbandEmissionsTestLimitPerRBLayer0V", "lteActiveNumPerRBLayer0V", "lteSpectrumFlatnessTestLimitV",
                    "fofdmEqFreqV", "lteAveragedSpectrumRippleV" })
                {
                    lte.Outputs[output] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
                }
                mediators.Add(name, lte);
            }

            // LTE up link BER: the PUSCH bits of code word 0 demapped over the measurement interval (soft values and
            // hard bits). The stand-in detects no allocation, so it demaps every resource block of the transmission
            // bandwidth as QPSK: 12 subcarriers by 6 data symbols a slot (5 with extended CP), two bits each. The next
            // analysis starts where the interval ends.
            Declared lteUp = mediators["LTEUplink"];
            lteUp.Outputs["lteDecodedSymSoftCW0V"] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            lteUp.Outputs["lteDecodedSymCW0BV"] = new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = 2 };
            foreach (string name in new[] { "lteDecodedSymSoftCW0V", "lteDecodedSymCW0BV" })
            {
                lteUp.Lengths[name] = p => ResourceBlocks(Number(p, "lteTransmissionBW")) * 12
                    * (Number(p, "lteCpLengthMode") == 3 ? 5 : 6) * 2 * Number(p, "lteMeasIntInSlots");
            }
            lteUp.Outputs["lteNextAnalysisStartIndex"] = 0;
            lteUp.Values["lteNextAnalysisStartIndex"] = p =>
                (int)Math.Round(Number(p, "lteMeasIntInSlots") * 0.5e-3 * Convert.ToDouble(p["fofdmSmpFreq"]));

            return mediators;
        }

        /// <summary>Puts the mediator's declared entries into fresh tables (vectors are new copies).</summary>
        public static void Fill(string mediator, Hashtable parameters, Hashtable outputs, Hashtable hwSetup)
        {
            Declared declared;
            if (mediator == null || !Mediators.TryGetValue(mediator, out declared))
            {
                return;
            }
            Copy(declared.Parameters, parameters);
            Copy(declared.Outputs, outputs);
            Copy(declared.HWSetup, hwSetup);
        }

        /// <summary>Gives the outputs whose length follows the parameters that length, in zeros, and the scalar
        /// outputs that follow them their value.</summary>
        public static void Size(string mediator, Hashtable parameters, Hashtable outputs)
        {
            Declared declared;
            if (mediator == null || !Mediators.TryGetValue(mediator, out declared))
            {
                return;
            }
            foreach (KeyValuePair<string, Func<Hashtable, int>> rule in declared.Lengths)
            {
                int length = Math.Max(0, rule.Value(parameters));
                ManagedBitVector bits = outputs[rule.Key] as ManagedBitVector;
                ManagedVector vector = outputs[rule.Key] as ManagedVector;
                ManagedVector[] vectors = outputs[rule.Key] as ManagedVector[];
                if (vectors != null)
                {
                    vectors = new ManagedVector[length];
                    for (int i = 0; i < length; i++)
                        vectors[i] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
                    outputs[rule.Key] = vectors;
                }
                else if (bits != null)
                {
                    bits.Data = new bool[length];
                    bits.Length = length;
                }
                else if (vector != null && (vector.Data == null || vector.Data is Array))
                {
                    vector.Data = new float[length];
                    vector.Length = length;
                }
            }
            foreach (KeyValuePair<string, Func<Hashtable, object>> rule in declared.Values)
            {
                if (outputs.ContainsKey(rule.Key))
                    outputs[rule.Key] = rule.Value(parameters);
            }
        }

        /// <summary>Resource blocks of an LTE transmission bandwidth code (1 to 6: 1.4, 3, 5, 10, 15, 20 MHz).</summary>
        private static int ResourceBlocks(int bandwidth)
        {
            return bandwidth >= 1 && bandwidth <= 6 ? new[] { 6, 15, 25, 50, 75, 100 }[bandwidth - 1] : 0;
        }

        private static int Number(Hashtable parameters, string name)
        {
            object value = parameters[name];
            return value == null ? 0 : Convert.ToInt32(value);
        }

        private static void Copy(Hashtable source, Hashtable target)
        {
            foreach (DictionaryEntry entry in source)
            {
                ManagedVector vector = entry.Value as ManagedVector;
                ManagedBitVector bits = entry.Value as ManagedBitVector;
                target[entry.Key] = vector != null
                    ? new ManagedVector { Data = new float[0], Length = 0, Type = vector.Type }
                    : bits != null ? new ManagedBitVector { Data = new bool[0], Length = 0, CodeWordLength = bits.CodeWordLength }
                    : entry.Value;
            }
        }
    }
}
