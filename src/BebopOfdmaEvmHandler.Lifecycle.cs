/*
 * Prepares this handler's measurement data and controls its run cycle. Initialize pairs the input
 * burst-map vectors with their backing arrays, registers every output array in m_BebopResults
 * under a string key, and then sets up the Bebop interface. OnAllocateArraySegments gives the same
 * array fields their capacities and leaves each one empty, so Initialize and the allocation
 * handler share one set of arrays and must name the same fields. Setup clears the abort flag and
 * runs SetupTask under m_lock. Execute wakes the worker thread held in m_thread unless the run was
 * aborted, and Dispose releases that thread.
 */
using System;
using System.Diagnostics;

using Keysight.NativeMemory.Arrays;
using Agilent.SA.GpsaTypes;

namespace Agilent.SA.MAC
{
    public partial class BebopOfdmaEvmHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Only wires things together here: no array is sized or filled. Each input array is bound
        /// to its vector, each output array is wrapped by CreateResultVector and stored under its
        /// own key, and the Bebop interface is configured last. Every key added here is distinct.
        /// </summary>
        public override void Initialize(IMac obj)
        {
            // Uses the (condition, message, category) overload, so "Initialize" is the message and
            // the handler name is the category. It is written only when the trace switch is at
            // Info level or higher.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "Initialize" , "WiMAX-OFDMA Bebop Handler");

            // Input Vectors
            // Setup Input BurstMap Vectors
            InitializeManagedVector(m_vBLen, m_LenArray);
            // Each call binds an input vector field to the array field that
            // OnAllocateArraySegments sizes. Replacing or renaming one of these arrays means
            // changing both methods, or the vector and the allocated storage will refer to
            // different objects.
            InitializeManagedVector(m_vBBoosting, m_BoostingArray);
            InitializeManagedVector(m_vBModFmt, m_ModFmtArray);
            InitializeManagedVector(m_vBType, m_TypeArray);
            InitializeManagedVector(m_vBSym, m_SymArray);
            InitializeManagedVector(m_vBSubch, m_SubchArray);
            InitializeManagedVector(m_vBStcMode, m_UlStcModeArray);
            InitializeManagedVector(m_vBPilotPattern, m_UlPilotPatternArray);
            // The manual DCD and UCD profile arrays are the only inputs allocated with fixed
            // literal capacities (13 and 11) rather than the Max constants.
            InitializeManagedVector(m_vBManualDcdBurstProfiles, m_ManualDcdBurstProfileArray);
            InitializeManagedVector(m_vBManualUcdBurstProfiles, m_ManualUcdBurstProfileArray);

            // Output Vectors
            m_BebopResults.Add("fofdmCPEV", CreateResultVector(m_CPEArray));
            // Each output is stored under the exact key string given here, including its case, as
            // "OFDMAunusedDataLocsV" shows. Changing a key changes the name under which that
            // result is registered.
            m_BebopResults.Add("fofdmCarrTypeV", CreateResultVector(m_CarrTypeArray));
            m_BebopResults.Add("fofdmEqChanFreqV", CreateResultVector(m_EqChanFreqArray));
            m_BebopResults.Add("fofdmErrVectV", CreateResultVector(m_ErrVectArray));
            m_BebopResults.Add("fofdmMeasV", CreateResultVector(m_MeasArray));
            m_BebopResults.Add("fofdmPmblFreqErrV", CreateResultVector(m_PmblFreqErrArray));
            m_BebopResults.Add("fofdmRefV", CreateResultVector(m_RefArray));
            m_BebopResults.Add("fofdmStatePosV", CreateResultVector(m_StatePosArray));
            m_BebopResults.Add("ofdmaDataEvmPerBurstV", CreateResultVector(m_DataEvmPerBurstArray));
            m_BebopResults.Add("wmanEqChanFreqDiffV", CreateResultVector(m_EqChanFreqDiffArray));
            m_BebopResults.Add("wmanOfdmaDataBurstModFmtV", CreateResultVector(m_DataBurstModFmtArray));
            m_BebopResults.Add("wmanOfdmaDataBurstPowerInDBV", CreateResultVector(m_DataBurstPowerInDBArray));
            m_BebopResults.Add("wmanOfdmaDataBurstV", CreateResultVector(m_DataBurstArray));
            m_BebopResults.Add("wmanOfdmaEvmPerDataBurstV", CreateResultVector(m_EvmPerDataBurstArray));
            m_BebopResults.Add("OFDMAunusedDataLocsV", CreateResultVector(m_UnusedDataLocsArray));
            // The four burst power outputs each hold one value per burst, because their arrays are
            // allocated with MaxBurstNumber.
            m_BebopResults.Add("ofdmaPwrBurstPilotV", CreateResultVector(m_BurstPilotPowerArray));
            m_BebopResults.Add("ofdmaPwrBurstPilotPerScV", CreateResultVector(m_BurstPilotPowerPerScArray));
            m_BebopResults.Add("ofdmaPwrBurstDataV", CreateResultVector(m_BurstDataPowerArray));
            m_BebopResults.Add("ofdmaPwrBurstDataPerScV", CreateResultVector(m_BurstDataPowerPerScArray));

            // Setup Output DL Map Vectors
            m_BebopResults.Add("ofdmaDecDlMapZoneTypeV", CreateResultVector(m_DecDlMapZoneTypeArray));
            // Decoded DL map results come in two groups: per-zone values (offsets, intervals, STC,
            // permutation base, PRBS id, AMC type) and per-burst values (DIUC, repetition coding,
            // symbol and subchannel placement, boosting, CIDs).
            m_BebopResults.Add("ofdmaDecDlMapZoneSymOffsetV", CreateResultVector(m_DecDlMapZoneSymOffsetArray));
            m_BebopResults.Add("ofdmaDecDlMapZoneSymIntervalV", CreateResultVector(m_DecDlMapZoneSymIntervalArray));
            m_BebopResults.Add("ofdmaDecDlMapZoneStcTypeV", CreateResultVector(m_DecDlMapZoneStcTypeArray));
            m_BebopResults.Add("ofdmaDecDlMapZoneStcMatrixV", CreateResultVector(m_DecDlMapZoneStcMatrixArray));
            m_BebopResults.Add("ofdmaDecDlMapZonePermBaseV", CreateResultVector(m_DecDlMapZonePermBaseArray));
            m_BebopResults.Add("ofdmaDecDlMapZonePrbsIdV", CreateResultVector(m_DecDlMapZonePrbsIdArray));
            m_BebopResults.Add("ofdmaDecDlMapZoneAmcTypeV", CreateResultVector(m_DecDlMapZoneAmcTypeArray));
            // The bursts-per-zone count links the two groups: it tells how many consecutive
            // per-burst entries belong to each zone.
            m_BebopResults.Add("ofdmaDecDlMapBurstsPerZoneV", CreateResultVector(m_DecDlMapBurstsPerZoneArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstDiucV", CreateResultVector(m_DecDlMapBurstDiucArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstRepCodingV", CreateResultVector(m_DecDlMapBurstRepCodingArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstSymOffsetV", CreateResultVector(m_DecDlMapBurstSymOffsetArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstSymIntervalV", CreateResultVector(m_DecDlMapBurstSymIntervalArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstSubchOffsetV", CreateResultVector(m_DecDlMapBurstSubchOffsetArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstSubchIntervalV", CreateResultVector(m_DecDlMapBurstSubchIntervalArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstBoostingV", CreateResultVector(m_DecDlMapBurstBoostingArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstNumCidsPerBurstV", CreateResultVector(m_DecDlMapBurstNumCidsPerBurstArray));
            m_BebopResults.Add("ofdmaDecDlMapBurstCidsV", CreateResultVector(m_DecDlMapBurstCidsArray));

            // Setup Output UL Map Vectors
            m_BebopResults.Add("ofdmaDecUlMapZoneTypeV", CreateResultVector(m_DecUlMapZoneTypeArray));
            // The UL map mirrors the DL map, with UIUC in place of DIUC, and adds per-zone slot
            // length and region counts.
            m_BebopResults.Add("ofdmaDecUlMapZoneSymOffsetV", CreateResultVector(m_DecUlMapZoneSymOffsetArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneSymIntervalV", CreateResultVector(m_DecUlMapZoneSymIntervalArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneStcTypeV", CreateResultVector(m_DecUlMapZoneStcTypeArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneStcMatrixV", CreateResultVector(m_DecUlMapZoneStcMatrixArray));
            m_BebopResults.Add("ofdmaDecUlMapZonePermBaseV", CreateResultVector(m_DecUlMapZonePermBaseArray));
            m_BebopResults.Add("ofdmaDecUlMapZonePrbsIdV", CreateResultVector(m_DecUlMapZonePrbsIdArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneAmcTypeV", CreateResultVector(m_DecUlMapZoneAmcTypeArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneSlotLenV", CreateResultVector(m_DecUlMapZoneSlotLenArray));
            m_BebopResults.Add("ofdmaDecUlMapZoneNumRegionsV", CreateResultVector(m_DecUlMapZoneNumRegionsArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstsPerZoneV", CreateResultVector(m_DecUlMapBurstsPerZoneArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstUiucV", CreateResultVector(m_DecUlMapBurstUiucArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstRepCodingV", CreateResultVector(m_DecUlMapBurstRepCodingArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstSymOffsetV", CreateResultVector(m_DecUlMapBurstSymOffsetArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstSymIntervalV", CreateResultVector(m_DecUlMapBurstSymIntervalArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstSubchOffsetV", CreateResultVector(m_DecUlMapBurstSubchOffsetArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstSubchIntervalV", CreateResultVector(m_DecUlMapBurstSubchIntervalArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstBoostingV", CreateResultVector(m_DecUlMapBurstBoostingArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstNumCidsPerBurstV", CreateResultVector(m_DecUlMapBurstNumCidsPerBurstArray));
            m_BebopResults.Add("ofdmaDecUlMapBurstCidsV", CreateResultVector(m_DecUlMapBurstCidsArray));
            // The used-burst STC mode and pattern outputs are grouped with the UL map and are
            // sized per burst.
            m_BebopResults.Add("ofdmaUsedBurstStcModeV", CreateResultVector(m_UsedBurstStcModeArray));
            m_BebopResults.Add("ofdmaUsedBurstStcPatternV", CreateResultVector(m_UsedBurstStcPatternArray));

            // Setup Output UL Map Region Vectors
            m_BebopResults.Add("ofdmaDecUlMapRegionUiucV", CreateResultVector(m_DecUlMapRegionUiucArray));
            // Region outputs give, for each UL region, its UIUC, its placement, how many bursts it
            // holds and the index of its first burst in the per-burst arrays.
            m_BebopResults.Add("ofdmaDecUlMapRegionSymOffsetV", CreateResultVector(m_DecUlMapRegionSymOffsetArray));
            m_BebopResults.Add("ofdmaDecUlMapRegionSymIntervalV", CreateResultVector(m_DecUlMapRegionSymIntervalArray));
            m_BebopResults.Add("ofdmaDecUlMapRegionSubchOffsetV", CreateResultVector(m_DecUlMapRegionSubchOffsetArray));
            m_BebopResults.Add("ofdmaDecUlMapRegionSubchIntervalV", CreateResultVector(m_DecUlMapRegionSubchIntervalArray));
            m_BebopResults.Add("ofdmaDecUlMapRegionNumBurstsV", CreateResultVector(m_DecUlMapRegionNumBurstsArray));
            m_BebopResults.Add("ofdmaDecUlMapRegionFirstBurstIndexV", CreateResultVector(m_DecUlMapRegionFirstBurstIndexArray));

            // Runs after every vector is registered, so the mediator and measurement are set only
            // once the result table is complete.
            InitializeBebop();
        }

        /// <summary>
        /// Reserves capacity for every array and then sets each length to zero, so each vector
        /// starts empty but can grow up to its capacity without a new allocation. The base class
        /// allocates first, then this class adds its own arrays.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);

            // Input Vectors
            // Setup Input BurstMap Segments
            AllocSegment(m_LenArray, MaxBurstNumber);
            // The length is cut to zero right after the allocation, so no input vector reports
            // unfilled entries as burst-map data.
            m_LenArray.Resize(0);

            AllocSegment(m_BoostingArray, MaxBurstNumber);
            m_BoostingArray.Resize(0);

            AllocSegment(m_ModFmtArray, MaxBurstNumber);
            m_ModFmtArray.Resize(0);

            AllocSegment(m_TypeArray, MaxBurstNumber);
            m_TypeArray.Resize(0);

            // Symbol and subchannel inputs are sized by MaxSymbolNumber, while the other burst-map
            // inputs are sized by MaxBurstNumber.
            AllocSegment(m_SymArray, MaxSymbolNumber);
            m_SymArray.Resize(0);

            AllocSegment(m_SubchArray, MaxSymbolNumber);
            m_SubchArray.Resize(0);

            AllocSegment(m_UlStcModeArray, MaxBurstNumber);
            m_UlStcModeArray.Resize(0);

            AllocSegment(m_UlPilotPatternArray, MaxBurstNumber);
            m_UlPilotPatternArray.Resize(0);

            // The fixed capacities 13 and 11 cap how many manual DCD and UCD burst profiles these
            // arrays can hold.
            AllocSegment(m_ManualDcdBurstProfileArray, 13);
            m_ManualDcdBurstProfileArray.Resize(0);

            AllocSegment(m_ManualUcdBurstProfileArray, 11);
            m_ManualUcdBurstProfileArray.Resize(0);

            // Output Vectors
            // Setup Output Segments
            AllocSegment(m_CPEArray, MaxTimeSymbolNumber);
            // Output capacities follow each result's layout: per time symbol (CPE), per subcarrier
            // (channel and preamble frequency error), per subcarrier-symbol cell (carrier type,
            // error vector, state positions, data burst) or per burst.
            AllocSegment(m_CarrTypeArray, MaxSubCarrierSymbolNumber);
            AllocSegment(m_EqChanFreqArray, MaxSubCarrierNumber);
            // m_EqImpArray is allocated and emptied here, but Initialize does not register it
            // under any key.
            AllocSegment(m_EqImpArray, MaxSubCarrierNumber);
            AllocSegment(m_ErrVectArray, MaxSubCarrierSymbolNumber);
            // The measured and reference arrays share the literal capacity 1638400 instead of a
            // named constant.
            AllocSegment(m_MeasArray, 1638400);
            AllocSegment(m_PmblFreqErrArray, MaxSubCarrierNumber);
            AllocSegment(m_RefArray, 1638400);
            AllocSegment(m_StatePosArray, MaxSubCarrierSymbolNumber);
            AllocSegment(m_DataEvmPerBurstArray, MaxBurstNumber);
            AllocSegment(m_EqChanFreqDiffArray, MaxSubCarrierNumber);
            AllocSegment(m_DataBurstModFmtArray, MaxBurstNumber);
            AllocSegment(m_DataBurstPowerInDBArray, MaxBurstNumber);
            AllocSegment(m_DataBurstArray, MaxSubCarrierSymbolNumber);
            AllocSegment(m_EvmPerDataBurstArray, MaxBurstNumber);
            AllocSegment(m_UnusedDataLocsArray, MaxSubCarrierNumber);
            AllocSegment(m_BurstPilotPowerArray, MaxBurstNumber);
            AllocSegment(m_BurstPilotPowerPerScArray, MaxBurstNumber);
            AllocSegment(m_BurstDataPowerArray, MaxBurstNumber);
            AllocSegment(m_BurstDataPowerPerScArray, MaxBurstNumber);

            // Setup Output DL Map Segments
            AllocSegment(m_DecDlMapZoneTypeArray, MaxBurstNumber);
            // DL zone arrays use MaxZoneNumber and burst arrays use MaxBurstNumber. The zone-type
            // array is an exception and is sized with MaxBurstNumber.
            AllocSegment(m_DecDlMapZoneSymOffsetArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZoneSymIntervalArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZoneStcTypeArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZoneStcMatrixArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZonePermBaseArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZonePrbsIdArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapZoneAmcTypeArray, MaxZoneNumber);
            AllocSegment(m_DecDlMapBurstsPerZoneArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstDiucArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstRepCodingArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstSymOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstSymIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstSubchOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstSubchIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstBoostingArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstNumCidsPerBurstArray, MaxBurstNumber);
            AllocSegment(m_DecDlMapBurstCidsArray, MaxBurstNumber);

            // Setup Output UL Map Segments
            AllocSegment(m_DecUlMapZoneTypeArray, MaxZoneNumber);
            // UL zone and burst arrays follow the same zone/burst sizing split as the DL map.
            AllocSegment(m_DecUlMapZoneSymOffsetArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneSymIntervalArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneStcTypeArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneStcMatrixArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZonePermBaseArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZonePrbsIdArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneAmcTypeArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneSlotLenArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapZoneNumRegionsArray, MaxZoneNumber);
            AllocSegment(m_DecUlMapBurstsPerZoneArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstUiucArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstRepCodingArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstSymOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstSymIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstSubchOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstSubchIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstBoostingArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstNumCidsPerBurstArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapBurstCidsArray, MaxBurstNumber);
            AllocSegment(m_UsedBurstStcModeArray, MaxBurstNumber);
            AllocSegment(m_UsedBurstStcPatternArray, MaxBurstNumber);

            // Setup Output UL Map Region Segments
            AllocSegment(m_DecUlMapRegionUiucArray, MaxBurstNumber);
            // Region arrays are sized with MaxBurstNumber, so no more regions than that can be
            // stored.
            AllocSegment(m_DecUlMapRegionSymOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapRegionSymIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapRegionSubchOffsetArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapRegionSubchIntervalArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapRegionNumBurstsArray, MaxBurstNumber);
            AllocSegment(m_DecUlMapRegionFirstBurstIndexArray, MaxBurstNumber);

            // Setup Output Vectors
            m_CPEArray.Resize(0);
            // The outputs are emptied in a separate pass after all allocations, while each input
            // was emptied right after its own allocation. Both ways, every array handled here ends
            // this method with length zero.
            m_CarrTypeArray.Resize(0);
            m_EqChanFreqArray.Resize(0);
            m_EqImpArray.Resize(0);
            m_ErrVectArray.Resize(0);
            m_MeasArray.Resize(0);
            m_PmblFreqErrArray.Resize(0);
            m_RefArray.Resize(0);
            m_StatePosArray.Resize(0);
            m_DataEvmPerBurstArray.Resize(0);
            m_EqChanFreqDiffArray.Resize(0);
            m_DataBurstModFmtArray.Resize(0);
            m_DataBurstPowerInDBArray.Resize(0);
            m_DataBurstArray.Resize(0);
            m_EvmPerDataBurstArray.Resize(0);
            m_UnusedDataLocsArray.Resize(0);
            m_BurstPilotPowerArray.Resize(0);
            m_BurstPilotPowerPerScArray.Resize(0);
            m_BurstDataPowerArray.Resize(0);
            m_BurstDataPowerPerScArray.Resize(0);

            // Setup Output DL Map Vectors
            m_DecDlMapZoneTypeArray.Resize(0);
            m_DecDlMapZoneSymOffsetArray.Resize(0);
            m_DecDlMapZoneSymIntervalArray.Resize(0);
            m_DecDlMapZoneStcTypeArray.Resize(0);
            m_DecDlMapZoneStcMatrixArray.Resize(0);
            m_DecDlMapZonePermBaseArray.Resize(0);
            m_DecDlMapZonePrbsIdArray.Resize(0);
            m_DecDlMapZoneAmcTypeArray.Resize(0);
            m_DecDlMapBurstsPerZoneArray.Resize(0);
            m_DecDlMapBurstDiucArray.Resize(0);
            m_DecDlMapBurstRepCodingArray.Resize(0);
            m_DecDlMapBurstSymOffsetArray.Resize(0);
            m_DecDlMapBurstSymIntervalArray.Resize(0);
            m_DecDlMapBurstSubchOffsetArray.Resize(0);
            m_DecDlMapBurstSubchIntervalArray.Resize(0);
            m_DecDlMapBurstBoostingArray.Resize(0);
            m_DecDlMapBurstNumCidsPerBurstArray.Resize(0);
            m_DecDlMapBurstCidsArray.Resize(0);

            // Setup Output UL Map Vectors
            m_DecUlMapZoneTypeArray.Resize(0);
            m_DecUlMapZoneSymOffsetArray.Resize(0);
            m_DecUlMapZoneSymIntervalArray.Resize(0);
            m_DecUlMapZoneStcTypeArray.Resize(0);
            m_DecUlMapZoneStcMatrixArray.Resize(0);
            m_DecUlMapZonePermBaseArray.Resize(0);
            m_DecUlMapZonePrbsIdArray.Resize(0);
            m_DecUlMapZoneAmcTypeArray.Resize(0);
            m_DecUlMapZoneSlotLenArray.Resize(0);
            m_DecUlMapZoneNumRegionsArray.Resize(0);
            m_DecUlMapBurstsPerZoneArray.Resize(0);
            m_DecUlMapBurstUiucArray.Resize(0);
            m_DecUlMapBurstRepCodingArray.Resize(0);
            m_DecUlMapBurstSymOffsetArray.Resize(0);
            m_DecUlMapBurstSymIntervalArray.Resize(0);
            m_DecUlMapBurstSubchOffsetArray.Resize(0);
            m_DecUlMapBurstSubchIntervalArray.Resize(0);
            m_DecUlMapBurstBoostingArray.Resize(0);
            m_DecUlMapBurstNumCidsPerBurstArray.Resize(0);
            m_DecUlMapBurstCidsArray.Resize(0);
            m_UsedBurstStcModeArray.Resize(0);
            m_UsedBurstStcPatternArray.Resize(0);

            // Setup Output UL Map Region Vectors
            m_DecUlMapRegionUiucArray.Resize(0);
            m_DecUlMapRegionSymOffsetArray.Resize(0);
            m_DecUlMapRegionSymIntervalArray.Resize(0);
            m_DecUlMapRegionSubchOffsetArray.Resize(0);
            m_DecUlMapRegionSubchIntervalArray.Resize(0);
            m_DecUlMapRegionNumBurstsArray.Resize(0);
            m_DecUlMapRegionFirstBurstIndexArray.Resize(0);
        }
        /// <summary>
        /// Does nothing when BebopInterface is null, so Initialize can finish without an interface
        /// attached.
        /// </summary>
        private void InitializeBebop()
        {
            if (BebopInterface != null)
            {
                // The mediator is set before the measurement is reset, so the empty measurement
                // applies to the "wman_ofdma" mediator.
                BebopInterface.setMediator("wman_ofdma");
                // Reset measurement string.
                BebopInterface.setMeasurement(string.Empty);
            }
        }

        /// <summary>
        /// m_lock makes the flag reset and SetupTask one step against any other code that takes the
        /// same lock. The flag is cleared first, so a run that was aborted earlier can execute
        /// again after a new Setup.
        /// </summary>
        public override void Setup()
        {
            lock (m_lock)
            {
                m_aborted = false;
                SetupTask();
            }
        }

        public override void Execute()
        {
            // m_aborted is read here without m_lock, so an abort recorded after this check does
            // not stop the signal.
            if (!m_aborted)
            {
                // Only signals the worker thread with the "Execute" event name. The measurement
                // itself is done by whatever that thread does on receiving it.
                m_thread.SignalEvent("Execute");
            }
        }

        /// <summary>
        /// Follows the standard dispose pattern: the thread object is disposed only when called
        /// with disposing true. The field is cleared in both cases, and the base class is disposed
        /// last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_thread != null)
                    m_thread.Dispose();
            }
            // Clearing the field means a second Dispose call skips the thread through the null
            // check instead of disposing it again.
            m_thread = null;

            base.Dispose(disposing);
        }
    }
}
