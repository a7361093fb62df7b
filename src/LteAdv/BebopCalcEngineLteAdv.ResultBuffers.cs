/*
 * Allocates and resets the float and double buffers a partial calc engine class uses to hold its
 * measurement results, and holds the engine's execute entry point. AllocationResultBuffer works
 * through the raw time and spectrum buffers first, then goes through many state flags, each of
 * which gates a group of trace or table buffers. Every buffer goes through AllocOneArraySegment,
 * which reuses an existing segment and only calls _arrayManagerObserver.AllocSegment when the
 * requested capacity differs. Each segment it returns is resized to zero length. Execute hands
 * control to DoExecute(true).
 */
using Agilent.SA.MAC;
using Agilent.SA.MAC.Msr;
using Agilent.SA.Types;
using Agilent.SA.BackusDsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.LteAdv;
using Agilent.SA.Utils;
using Agilent.Physics;
using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC.LteAdv
{	
	//******************************************************************************
	//
	//******************************************************************************
	public partial class BebopCalcEngineLteAdv: BebopCalcEngine
    {
		#region Interface Member Functions

        /// <summary>
        /// Sets up every result buffer that the current flags need before a measurement run. The
        /// init argument is passed to each AllocOneArraySegment call, and true forces a fresh
        /// segment object for every buffer touched. Buffers whose flag is off are not touched, so
        /// they keep whatever segment and length an earlier call left them with. The
        /// arrayManagerObserver parameter only goes to FftConductor. The buffers themselves are
        /// allocated through the _arrayManagerObserver field, so the two can differ.
        /// </summary>
        public void AllocationResultBuffer(IArrayManagerObserverImpl arrayManagerObserver, bool isAcqInAggregatedBW, int sampleNumberMax, int sampleNumberMaxAggregated, int totalNumRBs, bool init, bool allocRawMainTime)
        {
            // The observer is registered before any branch below calls PrepareResources or
            // ReleaseResources on the conductor.
            FftConductor.AddParentArrayManagerObserver(arrayManagerObserver);

            // The capacity for the raw time and FFT input buffers defaults to the non-aggregated
            // maximum and is replaced only for aggregated-bandwidth acquisition.
            int sampleNumber = sampleNumberMax;
            // In aggregated-bandwidth mode only the IsMaster instance allocates the raw time,
            // spectrum and FFT input buffers and prepares the conductor. A non-master instance
            // skips all of these and neither prepares nor releases conductor resources.
            if (isAcqInAggregatedBW)
            {
                // For example, with sampleNumberMaxAggregated of 100000, the raw time and FFT
                // input buffers below are sized 2 * 100000 = 200000 floats.
                sampleNumber = sampleNumberMaxAggregated;
                //Only allocate it when it's at the master slice board!
                if (IsMaster)
                {
                    // allocRawMainTime forces RawMainTimeV through AllocOneArraySegment. Without
                    // it, the buffer is only created when it is still null. An existing
                    // RawMainTimeV is then left as it is, with its old capacity and length, even
                    // if sampleNumber has changed.
                    if (allocRawMainTime)
                        RawMainTimeV = AllocOneArraySegment(init, RawMainTimeV, 2 * sampleNumber);
                    else if (RawMainTimeV == null)
                        RawMainTimeV = AllocOneArraySegment(init, RawMainTimeV, 2 * sampleNumber);
                    // SpectrumV has a fixed capacity that does not depend on the sample count.
                    SpectrumV = AllocOneArraySegment(init, SpectrumV, 1048576);
                    // FftData_InputIq uses the same doubled sample count as RawMainTimeV.
                    FftData_InputIq = AllocOneArraySegment(init, FftData_InputIq, 2 * sampleNumber);

                    // Allocate Conductor memories for analysis data
                    FftConductor.PrepareResources();
                }
            }
            else
            {
                // The rule is the same as in the aggregated branch: a forced reallocation, or else
                // creation only when RawMainTimeV is null. Here sampleNumber is still
                // sampleNumberMax.
                if (allocRawMainTime)
                    RawMainTimeV = AllocOneArraySegment(init, RawMainTimeV, 2 * sampleNumber);
                else if (RawMainTimeV == null)
                    RawMainTimeV = AllocOneArraySegment(init, RawMainTimeV, 2 * sampleNumber);

                //Only allocate the memory when PreDemodSpectrum is on. 
                if (IsPreDemodSpectrumActive || IsPreDemodSpectrumInstActive)
                {
                    // The spectrum and FFT input buffers are prepared when either the averaged or
                    // the instantaneous pre-demod spectrum is on.
                    SpectrumV = AllocOneArraySegment(init, SpectrumV, 1048576);
                    // Sized at twice sampleNumberMax, matching RawMainTimeV in this branch.
                    FftData_InputIq = AllocOneArraySegment(init, FftData_InputIq, 2 * sampleNumber);
                    // Allocate Conductor memories for analysis data
                    FftConductor.PrepareResources();
                }
                else
                {
                    // When neither pre-demod spectrum is active, the conductor's resources are
                    // released. SpectrumV and FftData_InputIq are not released here and keep their
                    // previous segments.
                    FftConductor.ReleaseResources();
                }
            }

            // InstSpectrumV is created only once, when it is null. It is made with new rather than
            // AllocOneArraySegment, so no capacity is requested from the observer here, and later
            // calls do not reset its length or replace it even when init is true.
            if (IsPreDemodSpectrumInstActive && (InstSpectrumV == null))
            {
                InstSpectrumV = new ArraySegmentEx<float>();
            }

            #region conditional allocations

            // Buffers for the frame summary trace. Most are sized per user with MaxUserNumber.
            if (IsFrameSummaryTraceActive)
            {
                // Each per-user buffer holds MaxUserNumber entries, one slot per user index.
                EvmPerUserV = AllocOneArraySegment(init, EvmPerUserV, MaxUserNumber);
                EvmPerUserLayer0V = AllocOneArraySegment(init, EvmPerUserLayer0V, MaxUserNumber);
                EvmPerUERSV = AllocOneArraySegment(init, EvmPerUERSV, MaxUserNumber);

                // PowerPerUserV is also allocated in the combined block further down. When both
                // flags are on and init is false, the second call finds the same capacity and only
                // resets the length to zero.
                PowerPerUserV = AllocOneArraySegment(init, PowerPerUserV, MaxUserNumber);
                PwrPerUESpecificRSV = AllocOneArraySegment(init, PwrPerUESpecificRSV, MaxUserNumber);
                PowerPerUserLayer0V = AllocOneArraySegment(init, PowerPerUserLayer0V, MaxUserNumber);
                ModFormatPerUserV = AllocOneArraySegment(init, ModFormatPerUserV, MaxUserNumber);
                ModFormatPerUserLayer0V = AllocOneArraySegment(init, ModFormatPerUserLayer0V, MaxUserNumber);
                NumRbPerUserV = AllocOneArraySegment(init, NumRbPerUserV, MaxUserNumber);
                NumRbPerUESpecificRSV = AllocOneArraySegment(init, NumRbPerUESpecificRSV, MaxUserNumber);
                NumRbPerUserLayer0V = AllocOneArraySegment(init, NumRbPerUserLayer0V, MaxUserNumber);

                // This buffer is sized by MaxUserNumber, not by MaxNumSlots like the per-slot
                // buffers in the next block.
                DetectedPUCCHFormatPerSlotV = AllocOneArraySegment(init, DetectedPUCCHFormatPerSlotV, MaxUserNumber);

                // This buffer has a fixed capacity of 3 entries.
                DetSIB1BRRepetitionNumPerFrameV = AllocOneArraySegment(init, DetSIB1BRRepetitionNumPerFrameV, 3);
            }

            // Detected-parameter vectors are allocated when IsCopyAutoToManualVectorsCached is
            // set. They come in three groups: per-user vectors, per-allocation vectors sized by
            // MaxNumOfDetectedAllocations, and per-slot vectors sized by MaxNumSlots.
            if (IsCopyAutoToManualVectorsCached)
            {
                // Per-user detected values, with one entry per user index up to MaxUserNumber.
                DetectedNumCodewordsPerUserV = AllocOneArraySegment(init, DetectedNumCodewordsPerUserV, MaxUserNumber);
                DetectedCDDPerUserV = AllocOneArraySegment(init, DetectedCDDPerUserV, MaxUserNumber);
                DetectedCodebookIdxPerUserV = AllocOneArraySegment(init, DetectedCodebookIdxPerUserV, MaxUserNumber);
                DetectedCW0EnabledPerUserV = AllocOneArraySegment(init, DetectedCW0EnabledPerUserV, MaxUserNumber);
                DetectedCW1EnabledPerUserV = AllocOneArraySegment(init, DetectedCW1EnabledPerUserV, MaxUserNumber);
                DetectedNumAllocsPerUserV = AllocOneArraySegment(init, DetectedNumAllocsPerUserV, MaxUserNumber);
                // Per-allocation vectors share one index: entry i of the start, end, modulation,
                // power and frame-index buffers describes the same allocation.
                DetectedRbStartPerAllocV = AllocOneArraySegment(init, DetectedRbStartPerAllocV, MaxNumOfDetectedAllocations);
                DetectedRbEndPerAllocV = AllocOneArraySegment(init, DetectedRbEndPerAllocV, MaxNumOfDetectedAllocations);
                DetectedSlotStartPerAllocV = AllocOneArraySegment(init, DetectedSlotStartPerAllocV, MaxNumOfDetectedAllocations);
                DetectedSlotEndPerAllocV = AllocOneArraySegment(init, DetectedSlotEndPerAllocV, MaxNumOfDetectedAllocations);
                DetectedModTypePerAllocV = AllocOneArraySegment(init, DetectedModTypePerAllocV, MaxNumOfDetectedAllocations);
                DetectedCW1ModTypePerAllocV = AllocOneArraySegment(init, DetectedCW1ModTypePerAllocV, MaxNumOfDetectedAllocations);
                DetectedPowerPerAllocV = AllocOneArraySegment(init, DetectedPowerPerAllocV, MaxNumOfDetectedAllocations);
                DetectedPowerCW1PerAllocV = AllocOneArraySegment(init, DetectedPowerCW1PerAllocV, MaxNumOfDetectedAllocations);
                DetectedFrameIndexPerAllocV = AllocOneArraySegment(init, DetectedFrameIndexPerAllocV, MaxNumOfDetectedAllocations);
                
                DetUserSpecificRSPowerV = AllocOneArraySegment(init, DetUserSpecificRSPowerV, MaxUserNumber);
                DetUserSpecificRSAntennaPortIndexV = AllocOneArraySegment(init, DetUserSpecificRSAntennaPortIndexV, MaxUserNumber);
                DetNscidV = AllocOneArraySegment(init, DetNscidV, MaxUserNumber);
                // The PMCH vectors hold one entry per subframe of a radio frame.
                DetPmchActiveV = AllocOneArraySegment(init, DetPmchActiveV, NumberOfSubframesPerRadioFrame);
                DetPmchModTypeV = AllocOneArraySegment(init, DetPmchModTypeV, NumberOfSubframesPerRadioFrame);

                // This buffer has a fixed capacity of 80 entries.
                PuschMirrorV = AllocOneArraySegment(init, PuschMirrorV, 80);
                detCurTxNBPerSlotV = AllocOneArraySegment(init, detCurTxNBPerSlotV, MaxNumSlots);
                // The start/end buffer is twice MaxNumSlots, two values per slot, while the other
                // per-slot buffers hold one value per slot.
                detRbStartEndPerSlotV = AllocOneArraySegment(init, detRbStartEndPerSlotV, MaxNumSlots * 2);
                detPuschScalerPerSlotV = AllocOneArraySegment(init, detPuschScalerPerSlotV, MaxNumSlots);
                detPuschDmrsScalerPerSlotV = AllocOneArraySegment(init, detPuschDmrsScalerPerSlotV, MaxNumSlots);
                detPucchFormatPerSlotV = AllocOneArraySegment(init, detPucchFormatPerSlotV, MaxNumSlots);
                detPucchN1PerSlotV = AllocOneArraySegment(init, detPucchN1PerSlotV, MaxNumSlots);
                detPucchScalerPerSlotV = AllocOneArraySegment(init, detPucchScalerPerSlotV, MaxNumSlots);
                detPucchDmrsScalerPerSlotV = AllocOneArraySegment(init, detPucchDmrsScalerPerSlotV, MaxNumSlots);
                detPucchN3PerSlotV = AllocOneArraySegment(init, detPucchN3PerSlotV, MaxNumSlots);
                detSrsScalerPerSlotV = AllocOneArraySegment(init, detSrsScalerPerSlotV, MaxNumSlots);
            }

            // These per-user buffers are needed by both the auto-to-manual copy and the frame
            // summary. Allocating them under either flag keeps them available when only one of the
            // two is on.
            if(IsCopyAutoToManualVectorsCached || IsFrameSummaryTraceActive)
            {
                DetectedPrecodingPerUserV = AllocOneArraySegment(init, DetectedPrecodingPerUserV, MaxUserNumber);
                DetectedNumLayersPerUserV = AllocOneArraySegment(init, DetectedNumLayersPerUserV, MaxUserNumber);
                DetActivePerUESpecificRSV = AllocOneArraySegment(init, DetActivePerUESpecificRSV, MaxUserNumber);
                DetectedRNTIPerUserV = AllocOneArraySegment(init, DetectedRNTIPerUserV, MaxUserNumber);
                RntiPerUserV = AllocOneArraySegment(init, RntiPerUserV, MaxUserNumber);
                PowerPerUserV = AllocOneArraySegment(init, PowerPerUserV, MaxUserNumber);
            }

            // DetAntennaV is shared by the MIMO info table and all four MIMO trace flags, so any
            // one of them allocates it, with 32 entries.
            if (IsMimoInfoTableActive ||IsMimoEqChFreqRespActive || IsMimoEqChFreqRespDiffActive ||
                IsMimoEqImplsRespActive || IsMimoCTEActive)
            {
                DetAntennaV = AllocOneArraySegment(init, DetAntennaV, 32);
            }

            // Per-antenna scalar results for the MIMO info table, each with a fixed capacity of 16
            // entries.
            if (IsMimoInfoTableActive)
            {
                PowerPerAntennaV = AllocOneArraySegment(init, PowerPerAntennaV, 16);
                TimingOffsetPerAntennaV = AllocOneArraySegment(init, TimingOffsetPerAntennaV, 16);
                PhaseOffsetPerAntennaV = AllocOneArraySegment(init, PhaseOffsetPerAntennaV, 16);
                FreqOffsetPerAntennaV = AllocOneArraySegment(init, FreqOffsetPerAntennaV, 16);
                SymClkOffsetPerAntennaV = AllocOneArraySegment(init, SymClkOffsetPerAntennaV, 16);
                RSEvmPerAntennaV = AllocOneArraySegment(init, RSEvmPerAntennaV, 16);
                CpePerAntennaV = AllocOneArraySegment(init, CpePerAntennaV, 16);
                IQGainImbV = AllocOneArraySegment(init, IQGainImbV, 16);
                IQQuadErrV = AllocOneArraySegment(init, IQQuadErrV, 16);
                IQTimingSkewV = AllocOneArraySegment(init, IQTimingSkewV, 16);
            }

            if (IsMimoEqChFreqRespActive)
            {
                // Each 2-D trace buffer is paired with a color buffer of half its capacity: 9608
                // against 4804.
                ChanEstPerAntennaV2D = AllocOneArraySegment(init, ChanEstPerAntennaV2D, 9608);
                ChanEstPerAntennaV2DColor = AllocOneArraySegment(init, ChanEstPerAntennaV2DColor, 4804);
            }

            if (IsMimoEqChFreqRespDiffActive)
            {
                // Same capacities and the same 2:1 ratio as the equalizer channel frequency
                // response buffers above.
                ChanEstDiffPerAntennaV2D = AllocOneArraySegment(init, ChanEstDiffPerAntennaV2D, 9608);
                ChanEstDiffPerAntennaV2DColor = AllocOneArraySegment(init, ChanEstDiffPerAntennaV2DColor, 4804);
            }

            if (IsMimoEqImplsRespActive)
            {
                // The averaged and instantaneous impulse response buffers each take 65536 entries,
                // and the color buffer takes half that, 32768.
                ChanEstImpPerAntennaV2D = AllocOneArraySegment(init, ChanEstImpPerAntennaV2D, 65536);
                ChanEstImpPerAntennaInstV2D = AllocOneArraySegment(init, ChanEstImpPerAntennaInstV2D, 65536);
                ChanEstImpPerAntennaV2DColor = AllocOneArraySegment(init, ChanEstImpPerAntennaV2DColor, 32768);
            }

            if (IsMimoCTEActive)
            {
                // The 2-D buffer is twice the color buffer: 2240 against 1120.
                CpePerAntennaV2D = AllocOneArraySegment(init, CpePerAntennaV2D, 2240);
                CpePerAntennaV2DColor = AllocOneArraySegment(init, CpePerAntennaV2DColor, 1120);
            }

            // All four equalizer channel frequency response buffers are allocated together when
            // the averaged, instantaneous or per-slot view is on. The color buffer is sized by
            // MaxNumOfSubcarriersPrach, while the others have a fixed 28800.
            if (IsEqChanFreqRespActive || IsEqChanFreqRespInstActive || IsPerSlotEqChanFreqRespActive)
            {
                EqChanFreqRespV = AllocOneArraySegment(init, EqChanFreqRespV, 28800);
                EqChanFreqRespVColor = AllocOneArraySegment(init, EqChanFreqRespVColor, MaxNumOfSubcarriersPrach);
                EqChanFreqRespInstV = AllocOneArraySegment(init, EqChanFreqRespInstV, 28800);
                EqChanFreqRespInstVColor = AllocOneArraySegment(init, EqChanFreqRespInstVColor, 28800);
            }
            
            if(IsEqChanFreqRespDiffActive || IsEqChanFreqRespDiffInstActive)
            {
                // The difference buffers, including their color buffers, are all sized by
                // MaxNumOfSubcarriersPrach.
                EqChanFreqRespDiffV = AllocOneArraySegment(init, EqChanFreqRespDiffV, MaxNumOfSubcarriersPrach);
                EqChanFreqRespDiffVColor = AllocOneArraySegment(init, EqChanFreqRespDiffVColor, MaxNumOfSubcarriersPrach);
                EqChanFreqRespDiffInstV = AllocOneArraySegment(init, EqChanFreqRespDiffInstV, MaxNumOfSubcarriersPrach);
                EqChanFreqRespDiffInstVColor = AllocOneArraySegment(init, EqChanFreqRespDiffInstVColor, MaxNumOfSubcarriersPrach);
            }

            if (IsEqImpulseResponseActive)
            {
                // The averaged and instantaneous impulse responses take 196608 entries each, and
                // the color buffer is sized by MaxFFTSizePrach.
                EqImpulseResponseV = AllocOneArraySegment(init, EqImpulseResponseV, 196608);
                EqImpulseResponseVColor = AllocOneArraySegment(init, EqImpulseResponseVColor, MaxFFTSizePrach);
                EqImpulseResponseInstV = AllocOneArraySegment(init, EqImpulseResponseInstV, 196608);
            }

            // Only the color buffer of the per-slot response depends on the flag. The buffers in
            // the three statements after this one are allocated on every call.
            if (IsPerSlotEqChanFreqRespActive)
                PerSlotEqChanFreqRespV2DColor = AllocOneArraySegment(init, PerSlotEqChanFreqRespV2DColor, 96080);

            PerSlotEqChanFreqRespV2D = AllocOneArraySegment(init, PerSlotEqChanFreqRespV2D, 96080);
            // The temporary buffer has half the capacity of PerSlotEqChanFreqRespV2D: 48040
            // against 96080.
            PerSlotEqChanFreqRespV2DTemp = AllocOneArraySegment(init, PerSlotEqChanFreqRespV2DTemp, 48040);
            // The spectrum flatness limit buffer is allocated whatever the flags are, with the
            // same capacity as the per-slot 2-D buffer.
            SpectrumFlatnessTestLimitV = AllocOneArraySegment(init, SpectrumFlatnessTestLimitV, 96080);
            
            // CPE buffer for the common tracking error trace, with a fixed 560 entries.
            if (IsCTEActive)
                CpeV = AllocOneArraySegment(init, CpeV, 560);

            // The per-slot frequency error and IQ offset buffers each hold a fixed 80 entries.
            if (IsFreqErrPerSlotActive)
                FreqErrPerSlotV = AllocOneArraySegment(init, FreqErrPerSlotV, 80);

            if (IsIQOffsetPerSlotActive)
                IQOffsetPerSlotV = AllocOneArraySegment(init, IQOffsetPerSlotV, 80);
            
            // The in-band emission buffers, its limit, the layer-0 power per RB and the three
            // channel-type-per-RB buffers are allocated on every call. Only the x-axis buffer
            // waits for IsInBandEmissionActive.
            InBandEmissionV = AllocOneArraySegment(init, InBandEmissionV, MaxDecodedPhich);
            PwrPerRBLayer0V = AllocOneArraySegment(init, PwrPerRBLayer0V, 16000);
            InBandEmissionLimitV = AllocOneArraySegment(init, InBandEmissionLimitV, MaxDecodedPhich);
            if (IsInBandEmissionActive)
            {
                // The x-axis buffer is sized by MaxNumOfRBs, while the emission values above use
                // MaxDecodedPhich.
                InBandEmissionArbXV = AllocOneArraySegment(init, InBandEmissionArbXV, MaxNumOfRBs);
            }
            // The channel-type buffer, its temporary copy and its in-band-emission copy all share
            // the capacity MaxDecodedPhich, so they can be indexed alike.
            ChanTypePerRBLayer0V = AllocOneArraySegment(init, ChanTypePerRBLayer0V, MaxDecodedPhich);
            ChanTypePerRBLayer0VTemp = AllocOneArraySegment(init, ChanTypePerRBLayer0VTemp, MaxDecodedPhich);
            ChanTypePerRBLayer0VInbandEmission = AllocOneArraySegment(init, ChanTypePerRBLayer0VInbandEmission, MaxDecodedPhich);

            // One RB error magnitude buffer of 16000 entries serves the spectrum and time views
            // for both downlink and uplink.
            if (IsDLRbErrorMagSpectrum1Active || IsULRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active || IsULRbErrorMagTime1Active)
            {
                RbErrorMagV = AllocOneArraySegment(init, RbErrorMagV, 16000);
            }
            // The channel-type and format buffer and its temporary copy are sized alike at 672560
            // entries.
            if(IsChanTypeNeeded)
            {
                FofdmModFmt = AllocOneArraySegment(init, FofdmModFmt, 672560);
                FofdmModFmtTemp = AllocOneArraySegment(init, FofdmModFmtTemp, 672560);
            }

            // The ideal constellation positions are sized by IdealConstellationPositionNumber.
            if(IsConstellationNeeded)
            {
                FofdmStatePos = AllocOneArraySegment(init, FofdmStatePos, IdealConstellationPositionNumber);

                // The NB-IoT derotated positions are allocated only when the constellation is
                // needed and one of the derotated traces is on. A derotated trace with
                // IsConstellationNeeded false gets no buffer here.
                if (IsDerotatedIqMeasTraceActive || IsDerotatedIqMeasTimeTraceActive || IsDerotatedIqRefTraceActive || IsDerotatedIqRefTimeTraceActive)
                {
                    NBIotDerotatedStatePos = AllocOneArraySegment(init, NBIotDerotatedStatePos, IdealConstellationPositionNumber);
                }
            }

            // Each I/Q trace family gets its own 1345120-entry buffer, and each is allocated only
            // when its own trace or its time view is active.
            if(IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                IqMeas = AllocOneArraySegment(init, IqMeas, 1345120);

            if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                IqRef = AllocOneArraySegment(init, IqRef, 1345120);

            if (IsDerotatedIqMeasTraceActive || IsDerotatedIqMeasTimeTraceActive)
                DerotatedIqMeas = AllocOneArraySegment(init, DerotatedIqMeas, 1345120); 

            if (IsDerotatedIqRefTraceActive || IsDerotatedIqRefTimeTraceActive)
                DerotatedIqRef = AllocOneArraySegment(init, DerotatedIqRef, 1345120); 

            if (IsIqFreqMeasTraceActive)
                IqFreqMeas = AllocOneArraySegment(init, IqFreqMeas, 1345120);

            if (IsIqFreqRefTraceActive)
                IqFreqRef = AllocOneArraySegment(init, IqFreqRef, 1345120); 

            // ErrorVectorV is shared by all four error vector traces. The RMS traces also get the
            // smaller reduced buffers that follow.
            if (IsErrorVectorSpectrumTraceActive || IsErrorVectorTimeTraceActive || IsRmsErrorVectorSpectrumTraceActive || IsRmsErrorVectorTimeTraceActive)
                ErrorVectorV = AllocOneArraySegment(init, ErrorVectorV, 1345120);

            // The RMS spectrum buffer has a fixed 2402 entries.
            if (IsRmsErrorVectorSpectrumTraceActive)
                RmsErrorVectorSpectrumV = AllocOneArraySegment(init, RmsErrorVectorSpectrumV, 2402);

            // The RMS time buffer has a fixed 560 entries, the same as CpeV.
            if (IsRmsErrorVectorTimeTraceActive)
                RmsErrorVectorTimeV = AllocOneArraySegment(init, RmsErrorVectorTimeV, 560);

            #endregion

            #region dl info table
            // Downlink decode info table. Per-frame fields are sized by
            // NumberOfFramesPerOrigAcquisition, PDCCH symbols per slot by MaxNumSlots, PHICH
            // ACK/NACK by MaxDecodedPhich, and every PDCCH field by MaxDecodedPdcch.
            if (IsDlDecodeInfoTableActive)
            {
                DetNumTxAntennaPerFrameV = AllocOneArraySegment(init, DetNumTxAntennaPerFrameV, NumberOfFramesPerOrigAcquisition);
                DetTransmissionBWPerFrameV = AllocOneArraySegment(init, DetTransmissionBWPerFrameV, NumberOfFramesPerOrigAcquisition);
                DetPhichAllocPerFrameV = AllocOneArraySegment(init, DetPhichAllocPerFrameV, NumberOfFramesPerOrigAcquisition);
                DetPhichDurationModePerFrameV = AllocOneArraySegment(init, DetPhichDurationModePerFrameV, NumberOfFramesPerOrigAcquisition);
                DetSystemFrameNumberPerFrameV = AllocOneArraySegment(init, DetSystemFrameNumberPerFrameV, NumberOfFramesPerOrigAcquisition);
                DetNumPDCCHSymPerSlotV = AllocOneArraySegment(init, DetNumPDCCHSymPerSlotV, MaxNumSlots);
                DetPhichAckNackV = AllocOneArraySegment(init, DetPhichAckNackV, MaxDecodedPhich);
                // All PDCCH vectors share the MaxDecodedPdcch capacity, so entry i across them
                // describes the same decoded PDCCH.
                DetPdcchRntiV = AllocOneArraySegment(init, DetPdcchRntiV, MaxDecodedPdcch);
                DetPdcchPayloadLenV = AllocOneArraySegment(init, DetPdcchPayloadLenV, MaxDecodedPdcch);
                DetPdcchCceAggLevV = AllocOneArraySegment(init, DetPdcchCceAggLevV, MaxDecodedPdcch);
                DetPdcchCceOffsetV = AllocOneArraySegment(init, DetPdcchCceOffsetV, MaxDecodedPdcch);
                DetPdcchDciFormatV = AllocOneArraySegment(init, DetPdcchDciFormatV, MaxDecodedPdcch);
                DetPdcchRbAssignTypeV = AllocOneArraySegment(init, DetPdcchRbAssignTypeV, MaxDecodedPdcch);
                DetPdcchRbAssignWord0V = AllocOneArraySegment(init, DetPdcchRbAssignWord0V, MaxDecodedPdcch);
                DetPdcchRbAssignWord1V = AllocOneArraySegment(init, DetPdcchRbAssignWord1V, MaxDecodedPdcch);
                DetPdcchTb1ModCodingV = AllocOneArraySegment(init, DetPdcchTb1ModCodingV, MaxDecodedPdcch);
                DetPdcchTb1NewDataV = AllocOneArraySegment(init, DetPdcchTb1NewDataV, MaxDecodedPdcch);
                DetPdcchTb1RedundVerV = AllocOneArraySegment(init, DetPdcchTb1RedundVerV, MaxDecodedPdcch);
                DetPdcchTb2ModCodingV = AllocOneArraySegment(init, DetPdcchTb2ModCodingV, MaxDecodedPdcch);
                DetPdcchTb2NewDataV = AllocOneArraySegment(init, DetPdcchTb2NewDataV, MaxDecodedPdcch);
                DetPdcchTb2RedundVerV = AllocOneArraySegment(init, DetPdcchTb2RedundVerV, MaxDecodedPdcch);
                DetPdcchHarqProcessV = AllocOneArraySegment(init, DetPdcchHarqProcessV, MaxDecodedPdcch);
                DetPdcchTPCV = AllocOneArraySegment(init, DetPdcchTPCV, MaxDecodedPdcch);
                DetPdcchFmt3TPCWord0V = AllocOneArraySegment(init, DetPdcchFmt3TPCWord0V, MaxDecodedPdcch);
                DetPdcchFmt3TPCWord1V = AllocOneArraySegment(init, DetPdcchFmt3TPCWord1V, MaxDecodedPdcch);
                DetPdcchUlCyclicShiftV = AllocOneArraySegment(init, DetPdcchUlCyclicShiftV, MaxDecodedPdcch);
                DetPdcchTddAssignIndexV = AllocOneArraySegment(init, DetPdcchTddAssignIndexV, MaxDecodedPdcch);
                DetPdcchUlCqiRequestV = AllocOneArraySegment(init, DetPdcchUlCqiRequestV, MaxDecodedPdcch);
                DetPdcchTPMIV = AllocOneArraySegment(init, DetPdcchTPMIV, MaxDecodedPdcch);
                DetPdcchFmtSpecificFlagV = AllocOneArraySegment(init, DetPdcchFmtSpecificFlagV, MaxDecodedPdcch);
                DetPdcchNumPrbV = AllocOneArraySegment(init, DetPdcchNumPrbV, MaxDecodedPdcch);
                DetPdcchTb1TbsV = AllocOneArraySegment(init, DetPdcchTb1TbsV, MaxDecodedPdcch);
                DetPdcchTb2TbsV = AllocOneArraySegment(init, DetPdcchTb2TbsV, MaxDecodedPdcch);
                DetPdcchTb1CrcV = AllocOneArraySegment(init, DetPdcchTb1CrcV, MaxDecodedPdcch);
                DetPdcchTb2CrcV = AllocOneArraySegment(init, DetPdcchTb2CrcV, MaxDecodedPdcch);
                DetPdcchTb1PwrPaDbV = AllocOneArraySegment(init, DetPdcchTb1PwrPaDbV, MaxDecodedPdcch);
                DetPdcchTb2PwrPaDbV = AllocOneArraySegment(init, DetPdcchTb2PwrPaDbV, MaxDecodedPdcch);
                DetPdcchPwrBoostDbV = AllocOneArraySegment(init, DetPdcchPwrBoostDbV, MaxDecodedPdcch);
                DetPdcchScramblingIDV = AllocOneArraySegment(init, DetPdcchScramblingIDV, MaxDecodedPdcch);
                DetPdcchCarrierIndicatorV = AllocOneArraySegment(init, DetPdcchCarrierIndicatorV, MaxDecodedPdcch);
                DetPdcchScramblingIDV = AllocOneArraySegment(init, DetPdcchScramblingIDV, MaxDecodedPdcch);
                DetPdcchCarrierIndicatorV = AllocOneArraySegment(init, DetPdcchCarrierIndicatorV, MaxDecodedPdcch);
                DetPdcchSrsRequestV = AllocOneArraySegment(init, DetPdcchSrsRequestV, MaxDecodedPdcch);
                DetPdcchResourceAllocTypeV = AllocOneArraySegment(init, DetPdcchResourceAllocTypeV, MaxDecodedPdcch);
            }
            #endregion
        
            // ul info table
            #region ul info table
            if (IsUlDecodeInfoTableActive)
            {
                // Uplink decode info table. PUCCH and PUSCH fields are sized by
                // MaxUlChannelsPerCC, so entry i across them refers to one decoded channel.
                DetPucchRntiV = AllocOneArraySegment(init, DetPucchRntiV, MaxUlChannelsPerCC);
                DetPucchChanTypeV = AllocOneArraySegment(init, DetPucchChanTypeV, MaxUlChannelsPerCC);
                DetPucchNumPrbV = AllocOneArraySegment(init, DetPucchNumPrbV, MaxUlChannelsPerCC);
                DetPucchPwrV = AllocOneArraySegment(init, DetPucchPwrV, MaxUlChannelsPerCC);
                DetPucchNPucchResourceIndexV = AllocOneArraySegment(init, DetPucchNPucchResourceIndexV, MaxUlChannelsPerCC);
                DetPucchCrcV = AllocOneArraySegment(init, DetPucchCrcV, MaxUlChannelsPerCC);
                DetPucchHarqAckInfoV = AllocOneArraySegment(init, DetPucchHarqAckInfoV, MaxUlChannelsPerCC);
                DetPucchHarqAckInfoSizeV = AllocOneArraySegment(init, DetPucchHarqAckInfoSizeV, MaxUlChannelsPerCC);
                DetPucchSrInfoV = AllocOneArraySegment(init, DetPucchSrInfoV, MaxUlChannelsPerCC);
                DetPucchSrInfoSizeV = AllocOneArraySegment(init, DetPucchSrInfoSizeV, MaxUlChannelsPerCC);
                DetPucchCqiPmiInfoV = AllocOneArraySegment(init, DetPucchCqiPmiInfoV, MaxUlChannelsPerCC);
                DetPucchCqiPmiInfoSizeV = AllocOneArraySegment(init, DetPucchCqiPmiInfoSizeV, MaxUlChannelsPerCC);
                DetPuschRntiV = AllocOneArraySegment(init, DetPuschRntiV, MaxUlChannelsPerCC);
                DetPuschChanTypeV = AllocOneArraySegment(init, DetPuschChanTypeV, MaxUlChannelsPerCC);
                DetPuschNumPrbV = AllocOneArraySegment(init, DetPuschNumPrbV, MaxUlChannelsPerCC);
                DetPuschPwrV = AllocOneArraySegment(init, DetPuschPwrV, MaxUlChannelsPerCC);
                DetPuschUlCyclicShiftV = AllocOneArraySegment(init, DetPuschUlCyclicShiftV, MaxUlChannelsPerCC);
                DetPuschTb1ModCodingV = AllocOneArraySegment(init, DetPuschTb1ModCodingV, MaxUlChannelsPerCC);
                DetPuschTb1RedundVerV = AllocOneArraySegment(init, DetPuschTb1RedundVerV, MaxUlChannelsPerCC);
                DetPuschTb1TbsV = AllocOneArraySegment(init, DetPuschTb1TbsV, MaxUlChannelsPerCC);
                DetPuschTb1CrcV = AllocOneArraySegment(init, DetPuschTb1CrcV, MaxUlChannelsPerCC);
                DetPuschHarqAckInfoV = AllocOneArraySegment(init, DetPuschHarqAckInfoV, MaxUlChannelsPerCC);
                DetPuschHarqAckInfoSizeV = AllocOneArraySegment(init, DetPuschHarqAckInfoSizeV, MaxUlChannelsPerCC);
                DetPuschHarqAckOffsetIndexV = AllocOneArraySegment(init, DetPuschHarqAckOffsetIndexV, MaxUlChannelsPerCC);
                DetPuschRiInfoV = AllocOneArraySegment(init, DetPuschRiInfoV, MaxUlChannelsPerCC);
                DetPuschRiInfoSizeV = AllocOneArraySegment(init, DetPuschRiInfoSizeV, MaxUlChannelsPerCC);
                DetPuschRiOffsetIndexV = AllocOneArraySegment(init, DetPuschRiOffsetIndexV, MaxUlChannelsPerCC);
                // The three PUSCH CQI/PMI vectors are sized by MaxCqiPmisPerCC instead of the
                // per-channel count.
                DetPuschCqiPmiInfoV = AllocOneArraySegment(init, DetPuschCqiPmiInfoV, MaxCqiPmisPerCC);
                DetPuschCqiPmiInfoSizeV = AllocOneArraySegment(init, DetPuschCqiPmiInfoSizeV, MaxCqiPmisPerCC);
                DetPuschCqiPmiOffsetIndexV = AllocOneArraySegment(init, DetPuschCqiPmiOffsetIndexV, MaxCqiPmisPerCC);
                DetPuschTddHarqBundScramSeqV = AllocOneArraySegment(init, DetPuschTddHarqBundScramSeqV, MaxUlChannelsPerCC);
            }

            #endregion

            #region conditional allocations

            if (IsUERSWeightsActive)
            {
                // The per-user counts and equalizer points use MaxUserNumber. The location and
                // value buffers have fixed capacities, and each value buffer is twice its location
                // buffer (120100 against 60050, and 10000 against 5000).
                NumLayersPerUESpecificRSV = AllocOneArraySegment(init, NumLayersPerUESpecificRSV, MaxUserNumber);
                EqPointsPerUESpecificRSLayer0V = AllocOneArraySegment(init, EqPointsPerUESpecificRSLayer0V, MaxUserNumber);
                LocUESpecificRSLayer0V = AllocOneArraySegment(init, LocUESpecificRSLayer0V, 60050);
                ValueUESpecificRSInput0Layer0V = AllocOneArraySegment(init, ValueUESpecificRSInput0Layer0V, 120100);
                RBEqPointsPerUESpecificRSLayer0V = AllocOneArraySegment(init, RBEqPointsPerUESpecificRSLayer0V, 5000);
                RBLocUESpecificRSLayer0V = AllocOneArraySegment(init, RBLocUESpecificRSLayer0V, 5000);
                RBValueUESpecificRSInput0Layer0V = AllocOneArraySegment(init, RBValueUESpecificRSInput0Layer0V, 10000);
                // The per-user value buffer is sized by MaxNumOfRBs.
                UserValueUESpecificRSInput0Layer0V = AllocOneArraySegment(init, UserValueUESpecificRSInput0Layer0V, MaxNumOfRBs);
            }

            if (IsDecodedSymbolTableActive)
            {
                // All four decoded-symbol buffers for codeword 0 share the 672560 capacity used
                // for FofdmModFmt.
                DecodedChanTypeCW0V = AllocOneArraySegment(init, DecodedChanTypeCW0V, 672560);
                DecodedChanTypeCW0VTemp = AllocOneArraySegment(init, DecodedChanTypeCW0VTemp, 672560);
                DecodedCodelenCW0V = AllocOneArraySegment(init, DecodedCodelenCW0V, 672560);
                DecodedSymCW0BV = AllocOneArraySegment(init, DecodedSymCW0BV, 672560);
            }

            if (IsSymbolTableActive)
            {
                // The layer-0 symbol buffer for the symbol table uses the same 672560 capacity.
                SymLayer0BV = AllocOneArraySegment(init, SymLayer0BV, 672560);
            }

            // inband emissions for carrier aggregation
            if (!IsAllocated)
            {
                // The carrier-aggregation in-band emission buffers are set up only while
                // IsAllocated is false, a flag this method does not change. For totalNumRBs of
                // 100, the per-RB buffers get 100 * 40 * 2 = 8000 entries and the x-axis, limit
                // and connect buffers get 100 * 2 = 200. A totalNumRBs of 0 gives size 0, which
                // the assertion in AllocOneArraySegment reports.
                InbandEmissionsForCAPwrPerRBV = AllocOneArraySegment(init, InbandEmissionsForCAPwrPerRBV, totalNumRBs * 40 * 2);
                InbandEmissionsForCATestLimitPerRBV = AllocOneArraySegment(init, InbandEmissionsForCATestLimitPerRBV, totalNumRBs * 40 * 2);
                InbandEmissionsForCAFreqPerRBV = AllocOneArraySegment(init, InbandEmissionsForCAFreqPerRBV, totalNumRBs * 40 * 2);
                InbandEmissionsForCAChanTypePerRBV = AllocOneArraySegment(init, InbandEmissionsForCAChanTypePerRBV, totalNumRBs * 40 * 2);
                InbandEmissionsForCAArbXV = AllocOneArraySegment(init, InbandEmissionsForCAArbXV, totalNumRBs * 2);
                InbandEmissionsForCAUpperLimitXV = AllocOneArraySegment(init, InbandEmissionsForCAUpperLimitXV, totalNumRBs * 2);
                InbandEmissionsForCAConnectV = AllocOneArraySegment(init, InbandEmissionsForCAConnectV, totalNumRBs * 2);
                InbandEmissionsForCAUpperLimitYV = AllocOneArraySegment(init, InbandEmissionsForCAUpperLimitYV, totalNumRBs * 2);
            }

            #endregion
        }

        #endregion

		#region Private Member Functions

		/// <summary>
		/// Returns a float segment with capacity size and length zero, and the caller stores it
		/// back into the same field. The double overload below follows the same steps, and C# picks
		/// between the two by the type of the field being passed.
		/// </summary>
		private ArraySegmentEx<float> AllocOneArraySegment(bool init, ArraySegmentEx<float> arraySegment, int size)
		{
			// Flags a non-positive size, such as one computed from a totalNumRBs of 0.
			AssertUtil.DebugAssert("BebopCalcEngineLteAdv::AllocOneArraySegment", size > 0);

			// A fresh segment object is made when init is set or when there is no segment yet.
			// With init false, an existing segment object is kept, so code that already holds a
			// reference to it still sees the same object.
			if (init || arraySegment == null)
				arraySegment = new ArraySegmentEx<float>();

			// Storage is requested through _arrayManagerObserver only when the capacity changes,
			// whether it grows or shrinks. Repeated calls with the same size reuse the existing
			// storage.
			if (arraySegment.MaxLength != size)
				_arrayManagerObserver.AllocSegment(arraySegment, size);

			// The logical length is set to zero, so the buffer starts this run empty even when its
			// storage was reused.
			arraySegment.Resize(0);
			return arraySegment;
		}

		/// <summary>
		/// Double version of the float overload above, with the same create,
		/// reallocate-on-size-change and reset-to-zero steps.
		/// </summary>
		private ArraySegmentEx<double> AllocOneArraySegment(bool init, ArraySegmentEx<double> arraySegment, int size)
		{
			AssertUtil.DebugAssert("BebopCalcEngineLteAdv::AllocOneArraySegment", size > 0);

			if (init || arraySegment == null)
				arraySegment = new ArraySegmentEx<double>();

			if (arraySegment.MaxLength != size)
				_arrayManagerObserver.AllocSegment(arraySegment, size);

			arraySegment.Resize(0);
			return arraySegment;
		}

		#endregion

        #region IBebopCalcEngine

        /// <summary>
        /// Overrides the base engine's entry point and delegates all work to DoExecute, passing
        /// true.
        /// </summary>
        internal override void Execute()
        {
            // After Execute() return, MAC will be deleted.  And UI relies on PostMacExecutePRe0/1, which
            //  will call UI Update()/ReadTables()/..., to grab data out of CalcEngine.  That happens after the 
            //  MAC is deleted. So the only way to work is the DoExecute() runs synchronously.  Another time
            //  to call PostMacExecutePRe0/1 is within CBCEL2Begin::Execute() right after calling _beginImMeas.ExecuteNow(),
            //  but the concern is we may miss some processings happened within the MAC's DoExecute.
            // This tradeoff may not be the final solution.  But keep as is for now.
            DoExecute(true);
        }
        #endregion 
    }
}
