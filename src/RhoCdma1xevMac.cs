/*
 * Runs a downlink modulation-accuracy measurement by feeding IQ samples to a demodulation handler
 * (m_Bebop). Inputs and results both live in the m_Variables table. Settings are copied into the
 * handler's own table before every run. Afterwards its flags and result tables are copied back and
 * either computed through m_calcResults or reset to sentinel values. SetupTask sizes the capture
 * from the slot count. ExecuteTask acquires IQ data or takes the capture buffer, and Execute picks
 * whole-capture or single-slot analysis from DemodFlowMode. Initialize creates the handler, so it
 * must run before Enabled, Setup or Execute is used.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.CaptureBufferEnums;
using Agilent.SA.MAC.EVDO;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;
using Array = System.Array;
namespace Agilent.SA.MAC
{
    /// <summary>
    /// Every property reads or writes one m_Variables entry by key and unboxes it with a cast. An
    /// entry whose stored type differs from the cast throws InvalidCastException in the getter.
    /// Code that writes the table directly must therefore keep the types registered in
    /// ConstructVariables: a float for RhoIdleSlotThreshold, an int for HalfslotFlag, and a string
    /// for SyncFreqCompensationMode.
    /// </summary>
    public class RhoCdma1xevMac : FwdDemodMacBase
    {
        #region Bebop Server
        /// <summary>
        /// Created in Initialize and nowhere else, and set to null by Dispose. The Enabled setter,
        /// SetupTask, TransferParameterVariablesToBebop and the processing methods dereference it
        /// without a null check, so each of them depends on Initialize having run first.
        /// </summary>
        private BebopRhoCdma1xevHandler m_Bebop;
        #endregion

        #region Member veriables

        /// <summary>
        /// Built in the constructor around the same m_Variables object this class uses.
        /// CalculatingResults stores the handler's result tables in that object before calling
        /// ExecuteSlot or Execute. OnBebopDone calls FirstSlotResult right after copying the pilot
        /// results.
        /// </summary>
        private CalcResultsRhoCdma1xev m_calcResults;
        /// <summary>
        /// Turns a positive Bebop Error ID into an entry carrying a StatusId and an Error value.
        /// OnBebopDone and PostProcessData both look errors up here. They add at most one status
        /// bit per StatusId and ignore entries whose StatusId is null.
        /// </summary>
        private EvdoMacErrorTable m_MacErrorTable;
        private Variables m_LastExecutedParameters = new Variables();
        private Hashtable m_calcEnvironment = new Hashtable();

        #endregion

        #region Public Methods

        [Category("Cdma1xev BebopServer")]
        public IBebopServer BebopServer
        {
            // Read only once, in Initialize. If it is non-null there, the handler is built around
            // this server; otherwise the single-argument constructor is used. Because Initialize
            // reuses an existing handler, setting this property afterwards does not replace the
            // one already created.
            get { return (IBebopServer) m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }

        [Category("Cdma1xev Mac Parameters")]
        public BurstType DisplayChType
        {
            // Stored as a BurstType and defaults to BurstType.Pilot.
            // TransferParameterVariablesToBebop does not copy it, so it has no effect on the
            // handler's analysis.
            get { return (BurstType)m_Variables["DisplayChType"].Value; }
            set { m_Variables["DisplayChType"].Value = value; }
        }

        #region Inputs

        [Category("Cdma1xev Bebop Parameters")]
        public MeasSlotType MeasSlotType
        {
            // The property name and the table key differ: the value lives under
            // MeasSlotTypeActive. That is the key TransferParameterVariablesToBebop copies into
            // the handler. The default is MeasSlotType.ACTIVE.
            get { return (MeasSlotType)m_Variables["MeasSlotTypeActive"].Value; }
            set { m_Variables["MeasSlotTypeActive"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public float RhoIdleSlotThreshold
        {
            // Stored as a float with a default of -7.0f. Unboxing needs the exact type, so if a
            // double is written straight into the entry, this getter throws instead of converting.
            get { return (float)m_Variables["RhoIdleSlotThreshold"].Value; }
            set { m_Variables["RhoIdleSlotThreshold"].Value = value; }
        }


        [Category("Cdma1xev Bebop Parameters")]
        public bool DisableFilterDelayTruncation
        {
            // The key starts in lower case to match the handler key of the same name, which it is
            // copied to before every run. The default is true.
            get { return (bool)m_Variables["disableFilterDelayTruncation"].Value; }
            set { m_Variables["disableFilterDelayTruncation"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public float TimingEstimationNumChipsScalingFactor
        {
            // Stored as a float with a default of 1.0f, and copied unchanged into the handler's
            // timingEstimationNumChipsScalingFactor entry.
            get { return (float)m_Variables["timingEstimationNumChipsScalingFactor"].Value; }
            set { m_Variables["timingEstimationNumChipsScalingFactor"].Value = value; }
        }
        

        [Category("Cdma1xev Bebop Parameters")]
        public String SyncFreqCompensationMode
        {
            // Passed to the handler as a plain string, with SlotBase as the default. Only the
            // handler gives it meaning; this class never reads the text.
            get { return (String)m_Variables["syncFreqCompensationMode"].Value; }
            set { m_Variables["syncFreqCompensationMode"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public bool PreambleInclude
        {
            // Defaults to true and is copied to the handler under the same key together with the
            // preamble length and auto-detect settings.
            get { return (bool)m_Variables["PreambleInclude"].Value; }
            set { m_Variables["PreambleInclude"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public bool UseMultiCarrierFilter
        {
            // Defaults to false. Like the other inputs, a change takes effect on the next
            // ProcessData or PostProcessData, both of which transfer all parameters first.
            get { return (bool) m_Variables["useMultiCarrierFilter"].Value; }
            set { m_Variables["useMultiCarrierFilter"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public bool ActiveAutoMan
        {
            // Defaults to true. The handler also receives activeIDPowerThresholdInDB next to it,
            // which this class exposes through no property of its own.
            get { return (bool)m_Variables["ActiveAutoMan"].Value; }
            set { m_Variables["ActiveAutoMan"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public bool ActiveIDThresholdSettingMode
        {
            get { return (bool)m_Variables["activeIDThresholdSettingMode"].Value; }
            set { m_Variables["activeIDThresholdSettingMode"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public int HalfslotFlag
        {
            // Stored as an int with a default of 0, and copied into the handler's halfslotFlag
            // entry before each run.
            get { return (int)m_Variables["halfslotFlag"].Value; }
            set { m_Variables["halfslotFlag"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public int EvmSlotIndex
        {
            // Stored as an int with a default of 0, and copied into the handler's evmSlotIndex
            // entry before each run.
            get { return (int)m_Variables["evmSlotIndex"].Value; }
            set { m_Variables["evmSlotIndex"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public int ModFormatType
        {
            // Kept as a raw int, not an enum, with a default of 0. It is copied to the handler as
            // is. DataModFormatSr is a separate result entry and is not fed back into this one.
            get { return (int)m_Variables["ModFormatType"].Value; }
            set { m_Variables["ModFormatType"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public bool OverallOnOff
        {
            // TransferParameterVariablesToBebop casts this entry to bool before copying it. A
            // value of another type therefore fails there as well as in this getter.
            get { return (bool)m_Variables["OverallOnOff"].Value; }
            set { m_Variables["OverallOnOff"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public DemodFlowModeType DemodFlowMode
        {
            // Chooses the processing path. In Execute, THROUGH_CAPTURE_INTERVAL runs ProcessData
            // and any other value runs PostProcessData. In CalculatingResults, DESIRED_SLOT calls
            // m_calcResults.ExecuteSlot and any other value calls Execute. The default is
            // DESIRED_SLOT.
            get { return (DemodFlowModeType) m_Variables["DemodFlowMode"].Value; }
            set { m_Variables["DemodFlowMode"].Value = value; }
        }

        [Category("Cdma1xev Bebop Parameters")]
        public String UpdateParameterName
        {
            // The property is named UpdateParameterName but reads and writes the key
            // UpdatedParameterName. The default text is NONE.
            get { return (string) m_Variables["UpdatedParameterName"].Value; }
            set { m_Variables["UpdatedParameterName"].Value = value; }
        }

        #endregion

        #region Scalar Results 
        [Category("Cdma1xev Mac Scalar Results")]
        public bool SlotActive
        {
            // Written only by UpdataBebopResultsFlag, from the handler's SlotActive. It stays
            // false from construction until the first run copies the flags.
            get { return (bool)m_Variables["SlotActive"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public bool SlotMeasured
        {
            // Copied from the handler by UpdataBebopResultsFlag. OnBebopDone decides between
            // computing results and a partial reset by reading the handler's own SlotMeasured, not
            // this copy.
            get { return (bool)m_Variables["SlotMeasured"].Value; }
        }

        #region Pilot
        [Category("Cdma1xev Mac Scalar Results")]
        public int PilotFirstPcgIndexSr
        {
            // Holds int.MinValue until a result is stored. Unlike the other pilot scalars, it is
            // reset only when ResetBebopTracesAndScalarResults is called with isAll true. The
            // partial reset used by OnBebopDone leaves the last value in place.
            get { return (int) m_Variables["PilotFirstPcgIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotTotalPowerInDbmSr
        {
            // The scalars in the pilot, MAC, data, preamble and overall groups start at
            // double.NegativeInfinity and return to it on every reset. Negative infinity therefore
            // marks the constructed or reset state rather than a reading.
            get { return (double) m_Variables["PilotTotalPowerInDbmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalRhoNumeratorSr
        {
            // Starts at negative infinity like the other measured values. Its matching denominator
            // entry does not.
            get { return (double)m_Variables["PilotGlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalRhoDenominatorSr
        {
            // Rho denominators start and reset at 1.0 instead of at a sentinel. The same holds for
            // the CDE denominators and reference powers.
            get { return (double)m_Variables["PilotGlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalRmsEvmSr
        {
            get { return (double)m_Variables["PilotGlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalPeakEvmSr
        {
            get { return (double)m_Variables["PilotGlobalPeakEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalMagErrorSr
        {
            get { return (double)m_Variables["PilotGlobalMagErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalPhaseErrorSr
        {
            get { return (double)m_Variables["PilotGlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotGlobalIqOffsetSr
        {
            get { return (double) m_Variables["PilotGlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotFrequenceErrorSr
        {
            get { return (double) m_Variables["PilotFrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotTimeOffsetSr
        {
            get { return (double) m_Variables["PilotTimeOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PilotNumActiveChSr
        {
            // Counts and indexes use int.MinValue as their no-result value, because an int has no
            // infinity.
            get { return (int) m_Variables["PilotNumActiveChSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotPeakCdeSr
        {
            // The getter reads the key PilotPeakCde, without the Sr suffix that the property name
            // carries. MacPeakCdeSr, DataPeakCdeSr and PreamblePeakCdeSr follow the same pattern.
            get { return (double) m_Variables["PilotPeakCde"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PilotPeakCdeCodeLevelSr
        {
            get { return (int) m_Variables["PilotPeakCdeCodeLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PilotPeakCdeCodeIndexSr
        {
            get { return (int) m_Variables["PilotPeakCdeCodeIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PilotPeakCdeAxis
        {
            // Here both the property and its key lack the Sr suffix, whereas the MAC and data
            // versions carry it in both places.
            get { return (int) m_Variables["PilotPeakCdeAxis"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotCdeDenominatorSr
        {
            get { return (double)m_Variables["PilotCdeDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Pilot_ICDEForAverageVr
        {
            // The property name has an underscore that the key PilotICDEForAverageVr lacks. The
            // value starts as a one-element array rather than null, and every reset puts a
            // one-element array back.
            get { return (double[]) m_Variables["PilotICDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Pilot_QCDEForAverageVr
        {
            get { return (double[]) m_Variables["PilotQCDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotMaxChTimingOffsetInNSecSr
        {
            // The maximum channel timing and phase offsets start and reset at 0.0, not at negative
            // infinity as the other pilot scalars do.
            get { return (double) m_Variables["PilotMaxChTimingOffsetInNSecSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PilotMaxChPhaseOffsetInRadSr
        {
            get { return (double) m_Variables["PilotMaxChPhaseOffsetInRadSr"].Value; }
        }

        #endregion

        #region Mac
        [Category("Cdma1xev Mac Scalar Results")]
        public double MacTotalPowerInDbmSr
        {
            get { return (double)m_Variables["MacTotalPowerInDbmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalRhoNumeratorSr
        {
            get { return (double)m_Variables["MacGlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalRhoDenominatorSr
        {
            get { return (double)m_Variables["MacGlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalRmsEvmSr
        {
            get { return (double)m_Variables["MacGlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalPeakEvmSr
        {
            get { return (double)m_Variables["MacGlobalPeakEvmSr"].Value; }
        }

        /// <summary>
        /// This property has no Category attribute. A property grid that groups by category
        /// therefore lists it outside the Cdma1xev Mac Scalar Results group its neighbours belong
        /// to.
        /// </summary>
        public double MacGlobalMagErrorSr { get { return (double) m_Variables["MacGlobalMagErrorSr"].Value; } }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalPhaseErrorSr
        {
            get { return (double)m_Variables["MacGlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacGlobalIqOffsetSr
        {
            get { return (double) m_Variables["MacGlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacFrequenceErrorSr
        {
            get { return (double)m_Variables["MacFrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacTimeOffsetSr
        {
            get { return (double)m_Variables["MacTimeOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacNumActiveChSr
        {
            get { return (int)m_Variables["MacNumActiveChSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacPeakCdeSr
        {
            get { return (double)m_Variables["MacPeakCde"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacPeakCdeCodeLevelSr
        {
            get { return (int)m_Variables["MacPeakCdeCodeLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacPeakCdeCodeIndexSr
        {
            get { return (int) m_Variables["MacPeakCdeCodeIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacPeakCdeAxisSr
        {
            get { return (int)m_Variables["MacPeakCdeAxisSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacCdeDenominatorSr
        {
            get { return (double)m_Variables["MacCdeDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacMaxInactivePowerSr
        {
            // Holds negative infinity until results arrive. Its level, index and axis companions
            // below hold int.MinValue in the same state.
            get { return (double)m_Variables["MacMaxInactivePowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacMaxInactivePowerLevelSr
        {
            get { return (int)m_Variables["MacMaxInactivePowerLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacMaxInactivePowerIndexSr
        {
            get { return (int)m_Variables["MacMaxInactivePowerIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int MacMaxInactivePowerAxisSr
        {
            get { return (int)m_Variables["MacMaxInactivePowerAxisSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacIrefCDPowerSr
        {
            get { return (double) m_Variables["MacIrefCDPowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacQrefCDPowerSr
        {
            get { return (double) m_Variables["MacQrefCDPowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Mac_ICDEForAverageVr
        {
            get { return (double[])m_Variables["MacICDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Mac_QCDEForAverageVr
        {
            get { return (double[])m_Variables["MacQCDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Mac_ICDPForAverageVr
        {
            get { return (double[])m_Variables["MacICDPForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacMaxChTimingOffsetInNSecSr
        {
            get { return (double) m_Variables["MacMaxChTimingOffsetInNSecSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double MacMaxChPhaseOffsetInRadSr
        {
            get { return (double) m_Variables["MacMaxChPhaseOffsetInRadSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Mac_QCDPForAverageVr
        {
            get { return (double[])m_Variables["MacQCDPForAverageVr"].Value; }
        }
        [Category("Cdma1xev Mac Scalar Results")]
        public bool[] Mac_QCDPActiveForAverageVr
        {
            // Starts as a one-element bool array holding false. A reset replaces it with a fresh
            // one-element array instead of clearing the old one.
            get { return (bool[])m_Variables["MacQCDPActiveForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public bool[] Mac_ICDPActiveForAverageVr
        {
            get { return (bool[])m_Variables["MacICDPActiveForAverageVr"].Value; }
        }
        #endregion

        #region Data
        [Category("Cdma1xev Mac Scalar Results")]
        public double DataTotalPowerInDbmSr
        {
            get { return (double)m_Variables["DataTotalPowerInDbmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalRhoNumeratorSr
        {
            get { return (double)m_Variables["DataGlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalRhoDenominatorSr
        {
            get { return (double)m_Variables["DataGlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalRmsEvmSr
        {
            get { return (double)m_Variables["DataGlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalPeakEvmSr
        {
            get { return (double)m_Variables["DataGlobalPeakEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalMagErrorSr { get { return (double) m_Variables["DataGlobalMagErrorSr"].Value; } }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalPhaseErrorSr
        {
            get { return (double)m_Variables["DataGlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataGlobalIqOffsetSr
        {
            get { return (double) m_Variables["DataGlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataFrequenceErrorSr
        {
            get { return (double)m_Variables["DataFrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataTimeOffsetSr
        {
            get { return (double)m_Variables["DataTimeOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataNumActiveChSr
        {
            get { return (int)m_Variables["DataNumActiveChSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataPeakCdeSr
        {
            get { return (double)m_Variables["DataPeakCde"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataPeakCdeCodeLevelSr
        {
            get { return (int)m_Variables["DataPeakCdeCodeLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataPeakCdeCodeIndexSr
        {
            get { return (int)m_Variables["DataPeakCdeCodeIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataPeakCdeAxisSr
        {
            get { return (int)m_Variables["DataPeakCdeAxisSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataCdeDenominatorSr
        {
            get { return (double)m_Variables["DataCdeDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataMaxActivePowerSr
        {
            // DataMaxActivePowerSr and DataMinActivePowerSr both use negative infinity as their
            // no-result value, each with int.MinValue level, index and axis entries.
            get { return (double)m_Variables["DataMaxActivePowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMaxActivePowerLevelSr
        {
            get { return (int)m_Variables["DataMaxActivePowerLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMaxActivePowerIndexSr
        {
            get { return (int)m_Variables["DataMaxActivePowerIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMaxActivePowerAxisSr
        {
            get { return (int)m_Variables["DataMaxActivePowerAxisSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataMinActivePowerSr
        {
            get { return (double)m_Variables["DataMinActivePowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMinActivePowerLevelSr
        {
            get { return (int)m_Variables["DataMinActivePowerLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMinActivePowerIndexSr
        {
            get { return (int)m_Variables["DataMinActivePowerIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataMinActivePowerAxisSr
        {
            get { return (int)m_Variables["DataMinActivePowerAxisSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataIrefCDPowerSr
        {
            get { return (double) m_Variables["DataIrefCDPowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataQrefCDPowerSr
        {
            get { return (double) m_Variables["DataQrefCDPowerSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int DataModFormatSr
        {
            // The data modulation format comes back as an int that holds int.MinValue until a
            // result is computed. It is separate from the ModFormatType input.
            get { return (int) m_Variables["DataModFormatSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Data_ICDEForAverageVr
        {
            get { return (double[])m_Variables["DataICDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Data_QCDEForAverageVr
        {
            get { return (double[])m_Variables["DataQCDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Data_ICDPForAverageVr
        {
            get { return (double[])m_Variables["DataICDPForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Data_QCDPForAverageVr
        {
            get { return (double[])m_Variables["DataQCDPForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public bool[] Data_QCDPActiveForAverageVr
        {
            get { return (bool[])m_Variables["DataQCDPActiveForAverageVr"].Value; }
        }
        [Category("Cdma1xev Mac Scalar Results")]
        public bool[] Data_ICDPActiveForAverageVr
        {
            get { return (bool[])m_Variables["DataICDPActiveForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataMaxChTimingOffsetInNSecSr
        {
            get { return (double) m_Variables["DataMaxChTimingOffsetInNSecSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double DataMaxChPhaseOffsetInRadSr
        {
            get { return (double) m_Variables["DataMaxChPhaseOffsetInRadSr"].Value; }
        }
        #endregion

        #region Preamble
        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleTotalPowerInDbmSr
        {
            get { return (double)m_Variables["PreambleTotalPowerInDbmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalRhoNumeratorSr
        {
            get { return (double)m_Variables["PreambleGlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalRhoDenominatorSr
        {
            get { return (double)m_Variables["PreambleGlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalRmsEvmSr
        {
            get { return (double)m_Variables["PreambleGlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalPeakEvmSr
        {
            get { return (double)m_Variables["PreambleGlobalPeakEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalMagErrorSr { get { return (double) m_Variables["PreambleGlobalMagErrorSr"].Value; } }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalPhaseErrorSr
        {
            get { return (double)m_Variables["PreambleGlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleGlobalIqOffsetSr
        {
            get { return (double) m_Variables["PreambleGlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleFrequenceErrorSr
        {
            get { return (double) m_Variables["PreambleFrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleTimeOffsetSr
        {
            get { return (double) m_Variables["PreambleTimeOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreambleNumActiveChSr
        {
            get { return (int) m_Variables["PreambleNumActiveChSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreambleLengthSr
        {
            // The preamble length and index are ints that hold int.MinValue until the preamble
            // results are computed.
            get { return (int)m_Variables["PreambleLengthSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreambleIndexSr
        {
            get { return (int)m_Variables["PreambleIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreamblePeakCdeSr
        {
            get { return (double) m_Variables["PreamblePeakCde"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreamblePeakCdeCodeLevelSr
        {
            get { return (int) m_Variables["PreamblePeakCdeCodeLevelSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreamblePeakCdeCodeIndexSr
        {
            get { return (int) m_Variables["PreamblePeakCdeCodeIndexSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public int PreamblePeakCdeAxis
        {
            get { return (int) m_Variables["PreamblePeakCdeAxis"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleCdeDenominatorSr
        {
            get { return (double)m_Variables["PreambleCdeDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Preamble_ICDEForAverageVr
        {
            get { return (double[])m_Variables["PreambleICDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double[] Preamble_QCDEForAverageVr
        {
            get { return (double[])m_Variables["PreambleQCDEForAverageVr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleMaxChTimingOffsetInNSecSr
        {
            get { return (double) m_Variables["PreambleMaxChTimingOffsetInNSecSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double PreambleMaxChPhaseOffsetInRadSr
        {
            get { return (double) m_Variables["PreambleMaxChPhaseOffsetInRadSr"].Value; }
        }
        #endregion
        #region Overall

        [Category("Cdma1xev Mac Scalar Results")]
        public double OverallTotalPowerInDbmSr
        {
            // A single total power covers both overall groups. The Overall1 and Overall2 groups
            // below each carry their own rho, EVM, error, offset, frequency and time values.
            get { return (double) m_Variables["OverallTotalPowerInDbmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalRhoNumeratorSr
        {
            get { return (double) m_Variables["Overall1GlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalRhoDenominatorSr
        {
            get { return (double) m_Variables["Overall1GlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalRmsEvmSr
        {
            get { return (double) m_Variables["Overall1GlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalPeakEvmSr
        {
            get { return (double) m_Variables["Overall1GlobalPeakEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalMagErrorSr { get { return (double) m_Variables["Overall1GlobalMagErrorSr"].Value; } }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalPhaseErrorSr
        {
            get { return (double) m_Variables["Overall1GlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1GlobalIqOffsetSr
        {
            get { return (double) m_Variables["Overall1GlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1FrequenceErrorSr
        {
            get { return (double) m_Variables["Overall1FrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall1TimeOffsetSr
        {
            get { return (double) m_Variables["Overall1TimeOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalRhoNumeratorSr
        {
            get { return (double) m_Variables["Overall2GlobalRhoNumeratorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalRhoDenominatorSr
        {
            get { return (double) m_Variables["Overall2GlobalRhoDenominatorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalRmsEvmSr
        {
            get { return (double) m_Variables["Overall2GlobalRmsEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalPeakEvmSr
        {
            get { return (double) m_Variables["Overall2GlobalPeakEvmSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalMagErrorSr { get { return (double) m_Variables["Overall2GlobalMagErrorSr"].Value; } }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalPhaseErrorSr
        {
            get { return (double) m_Variables["Overall2GlobalPhaseErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2GlobalIqOffsetSr
        {
            get { return (double) m_Variables["Overall2GlobalIqOffsetSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2FrequenceErrorSr
        {
            get { return (double) m_Variables["Overall2FrequenceErrorSr"].Value; }
        }

        [Category("Cdma1xev Mac Scalar Results")]
        public double Overall2TimeOffsetSr
        {
            get { return (double) m_Variables["Overall2TimeOffsetSr"].Value; }
        }
        #endregion
        #endregion

        #region Vector Results 
        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> DescrambledIqTraceForCaptureLengthV
        {
            // This key is added in Initialize, not in ConstructVariables, so it exists only after
            // Initialize. OnAllocateArraySegments reserves its capacity, and the segment's length
            // stays zero until results fill it.
            get { return (ArraySegmentEx<float>) m_Variables["DescrambledIqTraceForCaptureLengthV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> DescrambledIqTrace
        {
            get { return (ArraySegmentEx<float>) m_Variables["DescrambledIqTrace"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> ChipPowerTraceV
        {
            // Capacity for 2058 floats is reserved in OnAllocateArraySegments. Each reset shrinks
            // the length back to zero without giving that capacity up.
            get { return (ArraySegmentEx<float>)m_Variables["ChipPowerTraceV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double RmsMagDescrambledChipsSr
        {
            // Starts at 1.0, and every call to ResetBebopTracesAndScalarResults sets it back to
            // 1.0, whatever its isAll argument.
            get { return (double) m_Variables["RmsMagDescrambledChipsSr"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PilotGlobalEVMV
        {
            // The per-channel error traces are plain float arrays that a reset replaces with
            // one-element arrays. The Overall1 and Overall2 traces are segments that a reset
            // resizes instead.
            get { return (float[]) m_Variables["PilotGlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PilotGlobalMagnitudeErrorV
        {
            get { return (float[]) m_Variables["PilotGlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PilotGlobalPhaseErrorV
        {
            get { return (float[]) m_Variables["PilotGlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PilotGlobalDecisionPointV
        {
            get { return (float[]) m_Variables["PilotGlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PilotGlobalDescrambledDecisionPointV
        {
            get { return (float[]) m_Variables["PilotGlobalDescrambledDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PilotCDPV
        {
            get { return (double[]) m_Variables["PilotCDPV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PilotCDEV
        {
            get { return (double[]) m_Variables["PilotCDEV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PilotActChListV
        {
            get { return (double[]) m_Variables["PilotActChListV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public int[] PilotCdpActiveV
        {
            // The active-code lists come back as int arrays that start and reset as a one-element
            // array.
            get { return (int[]) m_Variables["PilotCdpActiveV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double PilotCDPVRefPower
        {
            // Reference powers start and reset at 1.0, matching the denominators.
            get { return (double) m_Variables["PilotCDPVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double PilotCDEVRefPower
        {
            get { return (double) m_Variables["PilotCDEVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] MacGlobalEVMV
        {
            get { return (float[]) m_Variables["MacGlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] MacGlobalMagnitudeErrorV
        {
            get { return (float[]) m_Variables["MacGlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] MacGlobalPhaseErrorV
        {
            get { return (float[]) m_Variables["MacGlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] MacGlobalDecisionPointV
        {
            get { return (float[]) m_Variables["MacGlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] MacGlobalDescrambledDecisionPointV
        {
            get { return (float[]) m_Variables["MacGlobalDescrambledDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] MacCDPV
        {
            get { return (double[]) m_Variables["MacCDPV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] MacCDEV
        {
            get { return (double[]) m_Variables["MacCDEV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] MacActChListV
        {
            get { return (double[]) m_Variables["MacActChListV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public int[] MacCdpActiveV
        {
            get { return (int[]) m_Variables["MacCdpActiveV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double MacCDPVRefPower
        {
            get { return (double) m_Variables["MacCDPVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double MacCDEVRefPower
        {
            get { return (double) m_Variables["MacCDEVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] DataGlobalEVMV
        {
            get { return (float[]) m_Variables["DataGlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] DataGlobalMagnitudeErrorV
        {
            get { return (float[]) m_Variables["DataGlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] DataGlobalPhaseErrorV
        {
            get { return (float[]) m_Variables["DataGlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] DataGlobalDecisionPointV
        {
            get { return (float[]) m_Variables["DataGlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] DataGlobalDescrambledDecisionPointV
        {
            get { return (float[]) m_Variables["DataGlobalDescrambledDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] DataCDPV
        {
            get { return (double[]) m_Variables["DataCDPV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] DataCDEV
        {
            get { return (double[]) m_Variables["DataCDEV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] DataActChListV
        {
            get { return (double[]) m_Variables["DataActChListV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public int[] DataCdpActiveV
        {
            get { return (int[]) m_Variables["DataCdpActiveV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double DataCDPVRefPower
        {
            get { return (double) m_Variables["DataCDPVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double DataCDEVRefPower
        {
            get { return (double) m_Variables["DataCDEVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PreambleGlobalEVMV
        {
            get { return (float[]) m_Variables["PreambleGlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PreambleGlobalMagnitudeErrorV
        {
            get { return (float[]) m_Variables["PreambleGlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PreambleGlobalPhaseErrorV
        {
            get { return (float[]) m_Variables["PreambleGlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PreambleGlobalDecisionPointV
        {
            get { return (float[]) m_Variables["PreambleGlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public float[] PreambleGlobalDescrambledDecisionPointV
        {
            get { return (float[]) m_Variables["PreambleGlobalDescrambledDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PreambleCDPV
        {
            get { return (double[]) m_Variables["PreambleCDPV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PreambleCDEV
        {
            get { return (double[]) m_Variables["PreambleCDEV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double[] PreambleActChListV
        {
            get { return (double[]) m_Variables["PreambleActChListV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public int[] PreambleCdpActiveV
        {
            get { return (int[]) m_Variables["PreambleCdpActiveV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double PreambleCDPVRefPower
        {
            get { return (double) m_Variables["PreambleCDPVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public double PreambleCDEVRefPower
        {
            get { return (double) m_Variables["PreambleCDEVRefPower"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall1GlobalEVMV
        {
            // Created in Initialize. A reset resizes this segment to zero only if the entry still
            // holds an ArraySegmentEx<float>.
            get { return (ArraySegmentEx<float>)m_Variables["Overall1GlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall1GlobalMagnitudeErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall1GlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall1GlobalPhaseErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall1GlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall1GlobalDecisionPointV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall1GlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall1GlobalDescrambledDecisionPointV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall1GlobalDescrambledDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall2GlobalEVMV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall2GlobalEVMV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall2GlobalMagnitudeErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall2GlobalMagnitudeErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall2GlobalPhaseErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall2GlobalPhaseErrorV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall2GlobalDecisionPointV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall2GlobalDecisionPointV"].Value; }
        }

        [Category("Cdma1xev Mac Vector Results")]
        public ArraySegmentEx<float> Overall2GlobalDescrambledDecisionPointV
        {
            get { return (ArraySegmentEx<float>)m_Variables["Overall2GlobalDescrambledDecisionPointV"].Value; }
        }
        #endregion

        #region ModAcc Varaibles

        [Category("Cdma1xev ModAcc Results")]
        public Variables TracesSlot
        {
            // Starts as an empty Variables object. CalculatingResults then replaces it with
            // whatever the handler's table holds under the same key.
            get { return (Variables) m_Variables["Bebop Result Traces by Slot"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable PilotResults
        {
            // Replaced as a whole by CalculatingResults. OnBebopDone also replaces it before its
            // abort check, so pilot results can change even when a run was aborted.
            get { return (Hashtable)m_Variables["Pilot Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable MacResults
        {
            get { return (Hashtable)m_Variables["Mac Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable DataWopResults
        {
            get { return (Hashtable)m_Variables["Data wop Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable DataWpResults
        {
            get { return (Hashtable)m_Variables["Data wp Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable PreambleResults
        {
            get { return (Hashtable)m_Variables["Preamble Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable Overall1Results
        {
            get { return (Hashtable)m_Variables["Overall1 Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable Overall2Results
        {
            get { return (Hashtable)m_Variables["Overall2 Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable MCEPilotResults
        {
            get { return (Hashtable)m_Variables["MCE Pilot Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable MCEMacResults
        {
            get { return (Hashtable)m_Variables["MCE Mac Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable MCEDataResults
        {
            get { return (Hashtable)m_Variables["MCE Data Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public Hashtable MCEPreambleResults
        {
            get { return (Hashtable)m_Variables["MCE Preamble Results"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public bool PassFail
        {
            // OnBebopDone sets this to the handler's BebopSlotRtn when not aborted. It is forced
            // to false on abort, on acquisition errors or warnings, and on captures shorter than
            // the minimum. PostProcessData does not write it.
            get { return (bool) m_Variables["PassFail"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int BebopErrorId
        {
            // Read after each handler run. A value above zero is looked up in m_MacErrorTable and
            // turned into a status bit.
            get { return (int) m_Variables["Bebop Error ID"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public int ActualAcquisitionPointsSr
        {
            // Counts acquired points, not floats; the raw IQ array holds two floats per point.
            // Example: 30000 points give 60000 floats before clamping.
            get { return (int) m_Variables["ActualAcquisitionPointsSr"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double SampleRateSr
        {
            // Holds -999.0 until the first ExecutePostAcqProcess, which stores 1 / SampleInterval
            // here.
            get { return (double)m_Variables["SampleRateSr"].Value; }
        }

        [Category("Cdma1xev ModAcc Results")]
        public double IFBWSr
        {
            // Copied from the acquisition handler's ActualIFBw in ExecutePostAcqProcess; it is 0.0
            // until then.
            get { return (double)m_Variables["IFBWSr"].Value; }
        }

        /// <summary>
        /// Unlike the other results, this one has a setter and no Category attribute.
        /// ExecutePostAcqProcess overwrites it with the handler's trigger interpolator time on
        /// every acquisition.
        /// </summary>
        public double TriggerInterpolatorTimeSr
        {
            get { return (double)m_Variables["TriggerInterpolatorTimeSr"].Value; }
            set { m_Variables["TriggerInterpolatorTimeSr"].Value = value; }
        }

        [Category("CDMA1xEV ModAcc Input/Output")]
        public DataSourceType DataSource
        {
            // ExecuteTask reads this. DataSourceType.Inputs runs a fresh IQ acquisition, and any
            // other value analyses the capture buffer instead. The default is Inputs.
            get { return (DataSourceType)m_Variables["DataSource"].Value; }
            set { m_Variables["DataSource"].Value = value; }
        }
        #endregion        

        #endregion

        #region Constructor, Destructor and Parameter Construction/Initialization

        /// <summary>
        /// Passes the fixed name EVDODownlink to the base. ConstructVariables empties and refills
        /// the same m_Variables object instead of replacing it, so the reference handed to
        /// CalculatingResults stays valid.
        /// </summary>
        public RhoCdma1xevMac()
            : base("EVDODownlink")
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MacRhoCdma1xevMac", "MacRhoCdma1xevMac");

            ConstructLastExecutedParameterVariables();
            // Created after the base constructor so that m_Variables already exists when it is
            // handed to the calc object.
            m_calcResults = new CalcResultsRhoCdma1xev(m_Variables);
            m_MacErrorTable = new EvdoMacErrorTable();
        }
        
        /// <summary>
        /// Rebuilds the whole table. Clear empties it, base.ConstructVariables adds the base
        /// entries, then this method adds inputs with their defaults, status flags, result
        /// sentinels and empty result tables. Measured doubles get NegativeInfinity, indexes and
        /// counts get int.MinValue, denominators and reference powers get 1.0, maximum channel
        /// offsets get 0.0, and vectors get one-element arrays. ResetBebopTracesAndScalarResults
        /// writes the same values back, so an entry added here needs a matching line there.
        /// </summary>
        protected override void ConstructVariables()
        {
            m_Variables.Clear();
            // One-element arrays stand in for vector results until the handler provides real ones.
            float[] floatArrayTemp = new float[1];
            double[] doubleArrayTemp = new double[1];
            int[] intArrayTemp = new int[1];
            bool[] boolArrayTemp = new bool[1];

            // IQ acquisition handler
            base.ConstructVariables();

            // Added after base.ConstructVariables so these entries come after the base entries in
            // a table that Clear emptied first. TransferParameterVariablesToBebop also reads keys
            // this method does not add, such as signalChipRate and pnOffset, and those keys must
            // be in the table before a transfer runs.
            m_Variables.Add("DemodFlowMode", DemodFlowModeType.DESIRED_SLOT);
            m_Variables.Add("UpdatedParameterName", "NONE");

            m_Variables.Add("ActualAcquisitionPointsSr", 0);
            // The value -999.0 marks that no acquisition has set a sample rate yet.
            m_Variables.Add("SampleRateSr", -999.0);
            m_Variables.Add("IFBWSr", 0.0);
            m_Variables.Add("TriggerInterpolatorTimeSr", 0.0);

            m_Variables.Add("DisplayChType", BurstType.Pilot);

            // Bebop
            m_Variables.Add("BebopServer", null);
            // The key is MeasSlotTypeActive, which the MeasSlotType property reads and writes.
            m_Variables.Add("MeasSlotTypeActive", MeasSlotType.ACTIVE);
            m_Variables.Add("RhoIdleSlotThreshold", -7.0f);
            m_Variables.Add("disableFilterDelayTruncation", true);
            m_Variables.Add("timingEstimationNumChipsScalingFactor", 1.0f);
            m_Variables.Add("syncFreqCompensationMode", "SlotBase");
            m_Variables.Add("OverallOnOff", true);
            m_Variables.Add("PreambleInclude", true);
            m_Variables.Add("ActiveAutoMan", true);
            m_Variables.Add("activeIDThresholdSettingMode", true);
            m_Variables.Add("useMultiCarrierFilter", false);
            m_Variables.Add("evmSlotIndex", 0);
            m_Variables.Add("halfslotFlag", 0);
            m_Variables.Add("ModFormatType", 0);

            // All measurement flags start false. UpdataBebopResultsFlag overwrites twelve of them
            // from the handler after each run.
            m_Variables.Add("SlotPilotSyncOK", false);
            m_Variables.Add("SlotMeasured", false);
            m_Variables.Add("SlotActive", false);
            m_Variables.Add("PilotMeasured", false);
            m_Variables.Add("MacMeasured", false);
            m_Variables.Add("DataMeasured", false);
            m_Variables.Add("PreambleMeasured", false);
            m_Variables.Add("DataWithPreambleMeasured", false);
            m_Variables.Add("OverallMeasured", false);
            m_Variables.Add("MCEPilotMeasured", false);
            m_Variables.Add("MCEMacMeasured", false);
            m_Variables.Add("MCEDataMeasured", false);
            m_Variables.Add("MCEPreambleMeasured", false);

            // The run counts as failed until a handler run reports success through BebopSlotRtn.
            m_Variables.Add("PassFail", false);
            m_Variables.Add("Bebop Error ID", 0);

            #region Results to be displayed
            // pilot
            m_Variables.Add("PilotFirstPcgIndexSr", int.MinValue);
            m_Variables.Add("PilotTotalPowerInDbmSr", double.NegativeInfinity);
            m_Variables.Add("PilotGlobalRhoNumeratorSr", double.NegativeInfinity);
            // The denominator starts at 1.0 while its numerator starts at negative infinity. The
            // same pairing repeats for each channel group.
            m_Variables.Add("PilotGlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("PilotGlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("PilotGlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("PilotGlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("PilotGlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("PilotGlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("PilotFrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("PilotTimeOffsetSr", double.NegativeInfinity);
            m_Variables.Add("PilotNumActiveChSr", int.MinValue);
            m_Variables.Add("PilotPeakCde", double.NegativeInfinity);
            m_Variables.Add("PilotPeakCdeCodeLevelSr", int.MinValue);
            m_Variables.Add("PilotPeakCdeCodeIndexSr", int.MinValue);
            m_Variables.Add("PilotPeakCdeAxis", int.MinValue);
            m_Variables.Add("PilotCdeDenominatorSr", 1.0);
            m_Variables.Add("PilotICDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("PilotQCDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("PilotMaxChTimingOffsetInNSecSr", 0.0);
            m_Variables.Add("PilotMaxChPhaseOffsetInRadSr", 0.0);
            // MAC
            m_Variables.Add("MacTotalPowerInDbmSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalRhoNumeratorSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("MacGlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("MacGlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("MacFrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("MacTimeOffsetSr", double.NegativeInfinity);
            m_Variables.Add("MacNumActiveChSr", int.MinValue);
            m_Variables.Add("MacPeakCde", double.NegativeInfinity);
            m_Variables.Add("MacPeakCdeCodeLevelSr", int.MinValue);
            m_Variables.Add("MacPeakCdeCodeIndexSr", int.MinValue);
            m_Variables.Add("MacPeakCdeAxisSr", int.MinValue);
            m_Variables.Add("MacCdeDenominatorSr", 1.0);
            m_Variables.Add("MacMaxInactivePowerSr", double.NegativeInfinity);
            m_Variables.Add("MacMaxInactivePowerLevelSr", int.MinValue);
            m_Variables.Add("MacMaxInactivePowerIndexSr", int.MinValue);
            m_Variables.Add("MacMaxInactivePowerAxisSr", int.MinValue);
            m_Variables.Add("MacIrefCDPowerSr", 1.0);
            m_Variables.Add("MacQrefCDPowerSr", 1.0);
            m_Variables.Add("MacICDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("MacQCDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("MacICDPForAverageVr", doubleArrayTemp);
            m_Variables.Add("MacQCDPForAverageVr", doubleArrayTemp);
            m_Variables.Add("MacQCDPActiveForAverageVr",boolArrayTemp);
            m_Variables.Add("MacICDPActiveForAverageVr",boolArrayTemp);
            m_Variables.Add("MacMaxChTimingOffsetInNSecSr", 0.0);
            m_Variables.Add("MacMaxChPhaseOffsetInRadSr", 0.0);
            //Data (without Preamble)
            m_Variables.Add("DataTotalPowerInDbmSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalRhoNumeratorSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("DataGlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("DataGlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("DataFrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("DataTimeOffsetSr", double.NegativeInfinity);
            m_Variables.Add("DataNumActiveChSr", int.MinValue);
            m_Variables.Add("DataPeakCde", double.NegativeInfinity);
            m_Variables.Add("DataPeakCdeCodeLevelSr", int.MinValue);
            m_Variables.Add("DataPeakCdeCodeIndexSr", int.MinValue);
            m_Variables.Add("DataPeakCdeAxisSr", int.MinValue);
            m_Variables.Add("DataCdeDenominatorSr", 1.0);
            m_Variables.Add("DataMaxActivePowerSr", double.NegativeInfinity);
            m_Variables.Add("DataMaxActivePowerLevelSr", int.MinValue);
            m_Variables.Add("DataMaxActivePowerIndexSr", int.MinValue);
            m_Variables.Add("DataMaxActivePowerAxisSr", int.MinValue);
            m_Variables.Add("DataMinActivePowerSr", double.NegativeInfinity);
            m_Variables.Add("DataMinActivePowerLevelSr", int.MinValue);
            m_Variables.Add("DataMinActivePowerIndexSr", int.MinValue);
            m_Variables.Add("DataMinActivePowerAxisSr", int.MinValue);
            m_Variables.Add("DataIrefCDPowerSr", 1.0);
            m_Variables.Add("DataQrefCDPowerSr", 1.0);
            m_Variables.Add("DataModFormatSr", int.MinValue);
            m_Variables.Add("DataICDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("DataQCDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("DataICDPForAverageVr", doubleArrayTemp);
            m_Variables.Add("DataQCDPForAverageVr", doubleArrayTemp);
            m_Variables.Add("DataQCDPActiveForAverageVr",boolArrayTemp);
            m_Variables.Add("DataICDPActiveForAverageVr",boolArrayTemp);
            m_Variables.Add("DataMaxChTimingOffsetInNSecSr", 0.0);
            m_Variables.Add("DataMaxChPhaseOffsetInRadSr", 0.0);
            //preamble 
            m_Variables.Add("PreambleTotalPowerInDbmSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalRhoNumeratorSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("PreambleGlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("PreambleGlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("PreambleFrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("PreambleTimeOffsetSr", double.NegativeInfinity);
            m_Variables.Add("PreambleNumActiveChSr", int.MinValue);
            m_Variables.Add("PreambleIndexSr", int.MinValue);
            m_Variables.Add("PreambleLengthSr", int.MinValue);
            m_Variables.Add("PreamblePeakCde", double.NegativeInfinity);
            m_Variables.Add("PreamblePeakCdeCodeLevelSr", int.MinValue);
            m_Variables.Add("PreamblePeakCdeCodeIndexSr", int.MinValue);
            m_Variables.Add("PreamblePeakCdeAxis", int.MinValue);
            m_Variables.Add("PreambleCdeDenominatorSr", 1.0);
            m_Variables.Add("PreambleICDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("PreambleQCDEForAverageVr", doubleArrayTemp);
            m_Variables.Add("PreambleMaxChTimingOffsetInNSecSr", 0.0);
            m_Variables.Add("PreambleMaxChPhaseOffsetInRadSr", 0.0);
            //overall
            m_Variables.Add("OverallTotalPowerInDbmSr", double.NegativeInfinity);
            //overall1
            m_Variables.Add("Overall1GlobalRhoNumeratorSr", double.NegativeInfinity);
            m_Variables.Add("Overall1GlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("Overall1GlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("Overall1GlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("Overall1GlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall1GlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall1GlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("Overall1FrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall1TimeOffsetSr", double.NegativeInfinity);
            //overall 2
            m_Variables.Add("Overall2GlobalRhoNumeratorSr", double.NegativeInfinity);
            m_Variables.Add("Overall2GlobalRhoDenominatorSr", 1.0);
            m_Variables.Add("Overall2GlobalRmsEvmSr", double.NegativeInfinity);
            m_Variables.Add("Overall2GlobalPeakEvmSr", double.NegativeInfinity);
            m_Variables.Add("Overall2GlobalMagErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall2GlobalPhaseErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall2GlobalIqOffsetSr", double.NegativeInfinity);
            m_Variables.Add("Overall2FrequenceErrorSr", double.NegativeInfinity);
            m_Variables.Add("Overall2TimeOffsetSr", double.NegativeInfinity);
            // Starts at 1.0, the same value every reset restores.
            m_Variables.Add("RmsMagDescrambledChipsSr", 1.0);
            // pilot
            m_Variables.Add("PilotGlobalEVMV", floatArrayTemp);
            m_Variables.Add("PilotGlobalMagnitudeErrorV", floatArrayTemp);
            m_Variables.Add("PilotGlobalPhaseErrorV", floatArrayTemp);
            m_Variables.Add("PilotGlobalDecisionPointV", floatArrayTemp);
            m_Variables.Add("PilotGlobalDescrambledDecisionPointV", floatArrayTemp);
            // mac
            m_Variables.Add("MacGlobalEVMV", floatArrayTemp);
            m_Variables.Add("MacGlobalMagnitudeErrorV", floatArrayTemp);
            m_Variables.Add("MacGlobalPhaseErrorV", floatArrayTemp);
            m_Variables.Add("MacGlobalDecisionPointV", floatArrayTemp);
            m_Variables.Add("MacGlobalDescrambledDecisionPointV", floatArrayTemp);
            //data
            m_Variables.Add("DataGlobalEVMV", floatArrayTemp);
            m_Variables.Add("DataGlobalMagnitudeErrorV", floatArrayTemp);
            m_Variables.Add("DataGlobalPhaseErrorV", floatArrayTemp);
            m_Variables.Add("DataGlobalDecisionPointV", floatArrayTemp);
            m_Variables.Add("DataGlobalDescrambledDecisionPointV", floatArrayTemp);
            //preamble
            m_Variables.Add("PreambleGlobalEVMV", floatArrayTemp);
            m_Variables.Add("PreambleGlobalMagnitudeErrorV", floatArrayTemp);
            m_Variables.Add("PreambleGlobalPhaseErrorV", floatArrayTemp);
            m_Variables.Add("PreambleGlobalDecisionPointV", floatArrayTemp);
            m_Variables.Add("PreambleGlobalDescrambledDecisionPointV", floatArrayTemp);
            //pilot
            m_Variables.Add("PilotCDPV", doubleArrayTemp);
            m_Variables.Add("PilotCDEV", doubleArrayTemp);
            m_Variables.Add("PilotActChListV", doubleArrayTemp);
            m_Variables.Add("PilotCdpActiveV", intArrayTemp);
            m_Variables.Add("PilotCDPVRefPower", 1.0);
            m_Variables.Add("PilotCDEVRefPower", 1.0);
            //mac
            m_Variables.Add("MacCDPV", doubleArrayTemp);
            m_Variables.Add("MacCDEV", doubleArrayTemp);
            m_Variables.Add("MacActChListV", doubleArrayTemp);
            m_Variables.Add("MacCdpActiveV", intArrayTemp);
            m_Variables.Add("MacCDPVRefPower", 1.0);
            m_Variables.Add("MacCDEVRefPower", 1.0);
            //data
            m_Variables.Add("DataCDPV", doubleArrayTemp);
            m_Variables.Add("DataCDEV", doubleArrayTemp);
            m_Variables.Add("DataActChListV", doubleArrayTemp);
            m_Variables.Add("DataCdpActiveV", intArrayTemp);
            m_Variables.Add("DataCDPVRefPower", 1.0);
            m_Variables.Add("DataCDEVRefPower", 1.0);
            // preamble
            m_Variables.Add("PreambleCDPV", doubleArrayTemp);
            m_Variables.Add("PreambleCDEV", doubleArrayTemp);
            m_Variables.Add("PreambleActChListV", doubleArrayTemp);
            m_Variables.Add("PreambleCdpActiveV", intArrayTemp);
            m_Variables.Add("PreambleCDPVRefPower", 1.0);
            m_Variables.Add("PreambleCDEVRefPower", 1.0);

            m_Variables.Add("IsActiveSlotSr", false);
            // These tables start empty. CalculatingResults replaces each of them with the
            // handler's table of the same key.
            m_Variables.Add("Bebop Result Traces by Slot",new Variables());
            m_Variables.Add("Pilot Results", new Hashtable());
            m_Variables.Add("Mac Results", new Hashtable());
            m_Variables.Add("Data wop Results", new Hashtable());
            m_Variables.Add("Data wp Results", new Hashtable());
            m_Variables.Add("Preamble Results", new Hashtable());
            m_Variables.Add("Overall1 Results", new Hashtable());
            m_Variables.Add("Overall2 Results", new Hashtable());
            m_Variables.Add("MCE Pilot Results", new Hashtable());
            m_Variables.Add("MCE Mac Results", new Hashtable());
            m_Variables.Add("MCE Data Results", new Hashtable());
            m_Variables.Add("MCE Preamble Results", new Hashtable());
            #endregion


            // By default, ExecuteTask takes the acquisition path rather than the capture buffer.
            m_Variables.Add("DataSource", DataSourceType.Inputs);
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
        }

        /// <summary>
        /// Empties the last-executed parameter set. It is called from the constructor and from
        /// PrepareResources.
        /// </summary>
        private void ConstructLastExecutedParameterVariables()
        {
            m_LastExecutedParameters.Clear();
        }

        #region Relation 
        /// <summary>
        /// PostProcessData and OnBebopDone read the handler's error ID from m_Variables and rely on
        /// this coupling to see it. It needs m_Bebop, so Initialize calls it only after creating
        /// the handler.
        /// </summary>
        private void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Bebop.Variables, "Bebop Error ID", m_Variables, "Bebop Error ID");
        }
        #endregion

        #region TransferParameter

        /// <summary>
        /// Sets up the IQ acquisition handler first, then pushes all current settings into the
        /// handler, which must already exist.
        /// </summary>
        private void InitializeParams()
        {
            base.SetupParameterForIqAcqHandler();

            TransferParameterVariablesToBebop();
        }
        #endregion
        #endregion
        #region Dispose
        /// <summary>
        /// With disposing true, the handler's Completed subscription is removed, the handler is
        /// disabled and then disposed. In either case m_Bebop is set to null before the base
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (m_Bebop != null)
                {
                    // Uses the delegate stored in Initialize, so the one removed is the one that
                    // was added.
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }

            m_Bebop = null;
            
            base.Dispose(disposing);
        }
        #endregion

        #region IMAC Interface

        /// <summary>
        /// The setter forwards the value to the base and to the handler, then prepares or releases
        /// resources under m_Lock. It uses m_Bebop without a null check and so needs Initialize to
        /// have run. Disabling ends in ReleaseResources, which resets all results to their
        /// constructed values.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                base.Enabled = value;
                m_Bebop.Enabled = value;
                
                // Setup and Execute take the same lock, so neither runs while resources are being
                // prepared or released.
                lock (m_Lock)
                {
                    if (value)
                    {
                        PrepareResources();
                    }
                    else
                    {
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while disabled. m_Aborted is cleared before the lock is taken, so an abort
        /// recorded before this call does not carry over into the new setup.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
            {
                return;
            }

            m_Aborted = false;
            lock (m_Lock)
            {
                SetupTask();
            }
        }

        /// <summary>
        /// Aborts the base work first, then the handler. The null check lets this run even after
        /// Dispose has set m_Bebop to null.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLine("MacRhoCdma1xevMac.Abort() called");
            base.AbortTask();
            if (m_Bebop != null) 
            {
                m_Bebop.Abort();
            }
        }

        /// <summary>
        /// Does nothing while disabled. Under m_Lock it either hands off to the worker thread or
        /// processes the data already in the handler, choosing the path by DemodFlowMode.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
                return;

            lock (m_Lock)
            {
                // While restarting, only the worker thread's Execute event is signalled and the
                // method returns at once. Status bits are left alone, and ExecuteTask does the
                // acquisition or capture-buffer work.
                if (DemodExecutionMode == EVDO.DemodExecutionMode.DEMOD_RESTARTING)
                {
                    m_Thread.SignalEvent("Execute");
                    return;
                }

                // Storing m_emptyTable and then clearing it leaves StatusBits empty before this
                // run adds any error status. The clear also empties m_emptyTable itself.
                m_Variables["StatusBits"].Value = m_emptyTable;
                IDictionary statusBits = (IDictionary) m_Variables["StatusBits"].Value;
                statusBits.Clear();

                if (!m_Aborted)
                {
                    if (DemodFlowMode == DemodFlowModeType.THROUGH_CAPTURE_INTERVAL)
                    {
                        ProcessData();
                    }
                    else
                    {
                        PostProcessData();
                    }
                }
            }           
        }

        /// <summary>
        /// Always reports false.
        /// </summary>
        public override bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// The steps must keep this order. Segments are added before
        /// ResetBebopTracesAndScalarResults, which resizes them. The handler is created before
        /// InitializeParams and ConstructRelations, which use it. m_Enabled becomes true last, so
        /// Setup and Execute stay no-ops until everything is in place.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // These segment entries are added here rather than in ConstructVariables. The reset at
            // the end of this block casts three of them and resizes them without a type check.
            m_Variables.Add("DescrambledIqTraceForCaptureLengthV", new ArraySegmentEx<float>());
            m_Variables.Add("DescrambledIqTrace", new ArraySegmentEx<float>());
            m_Variables.Add("ChipPowerTraceV", new ArraySegmentEx<float>());
            // The entry refers to m_iqRawDataVr, the same object that ExecutePostAcqProcess and
            // OnAcqDataReady resize and fill.
            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);
            // overall1
            m_Variables.Add("Overall1GlobalEVMV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall1GlobalPhaseErrorV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall1GlobalMagnitudeErrorV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall1GlobalDecisionPointV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall1GlobalDescrambledDecisionPointV", new ArraySegmentEx<float>());
            // overall2
            m_Variables.Add("Overall2GlobalEVMV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall2GlobalPhaseErrorV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall2GlobalMagnitudeErrorV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall2GlobalDecisionPointV", new ArraySegmentEx<float>());
            m_Variables.Add("Overall2GlobalDescrambledDecisionPointV", new ArraySegmentEx<float>());
            // Puts every result back to its constructed sentinel, including PilotFirstPcgIndexSr.
            ResetBebopTracesAndScalarResults(true);
            

            // An existing handler is kept, so the BebopServer value only matters on the first call
            // that finds m_Bebop null.
            if (m_Bebop == null)
            {
                if (BebopServer != null)
                {
                    m_Bebop = new BebopRhoCdma1xevHandler(BebopServer, true);
                }
                else
                {
                    m_Bebop = new BebopRhoCdma1xevHandler(true);
                }
            }

            // Registers the array observer and passes RadioLink to the handler before any
            // parameter is transferred.
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_Bebop.Initialize(RadioLink);


            // The wrapper is kept in a field so that Dispose can detach exactly this delegate.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;
            // InitializeParams copies the settings before ConstructRelations couples the error ID.
            // Both steps need the handler created above.
            InitializeParams();
            ConstructRelations();
            m_Enabled = true;
        }

        /// <summary>
        /// Lets the base allocate first. Each AllocSegment call then reserves capacity and
        /// Resize(0) sets the length to zero, so later results can grow into the reserved space up
        /// to that capacity.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender,args);

            // We need to accommodate all slots. Because the length depends on
            // the # of slots, need to resize after the fact.
            // 65546 = 65536(capture length) +10
            AllocSegment<float>(m_Variables["DescrambledIqTraceForCaptureLengthV"].Value as ArraySegmentEx<float>, 65546).Resize(0);
            // Reserves capacity for 2058 floats and keeps the length at zero until results arrive.
            AllocSegment<float>(m_Variables["ChipPowerTraceV"].Value as ArraySegmentEx<float>, 2058).Resize(0);
            // 2048 * 2 = 4096
            AllocSegment<float>(m_Variables["DescrambledIqTrace"].Value as ArraySegmentEx<float>, 4096).Resize(0);

        }

        #region PrepareResources / ReleaseResources
        /// <summary>
        /// Runs under m_Lock when the class is enabled, and only clears the last-executed parameter
        /// set.
        /// </summary>
        public override void PrepareResources()
        {
            ConstructLastExecutedParameterVariables();
        }

        /// <summary>
        /// Runs under m_Lock when the class is disabled. It clears the calc environment and the
        /// last-executed parameters, and fully resets results, including PilotFirstPcgIndexSr.
        /// </summary>
        public override void ReleaseResources()
        {
            m_calcEnvironment.Clear();
            ResetBebopTracesAndScalarResults(true);
            m_LastExecutedParameters.Clear();
        }
        #endregion

        #region Reset Bebop Traces and Scalar Results
        /// <summary>
        /// Writes the same sentinels that ConstructVariables registers, so after a call every
        /// scalar, array and trace reads as in a freshly built object. Scalars are overwritten and
        /// arrays are replaced with new one-element arrays. Trace segments are resized to zero and
        /// keep their reserved capacity. Every key used here must already exist, which is why
        /// Initialize calls this only after adding the segment entries.
        /// </summary>
        private void ResetBebopTracesAndScalarResults(bool isAll)
        {
            // New temporary arrays are made on every call, so a reset does not modify any array
            // that a caller still holds from an earlier result.
            float[] floatArrayTemp = new float[1];
            double[] doubleArrayTemp = new double[1];
            int[] intArrayTemp = new int[1];
            bool[] boolArrayTemp = new bool[1];

            // With isAll false, PilotFirstPcgIndexSr keeps its last value. OnBebopDone uses that
            // partial reset when a slot was not measured or the run was aborted.
            if (isAll)
            {
                m_Variables["PilotFirstPcgIndexSr"].Value = int.MinValue;
                m_Variables["RmsMagDescrambledChipsSr"].Value = 1.0;
            }

            m_Variables["PilotTotalPowerInDbmSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["PilotGlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PilotGlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["PilotFrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PilotTimeOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["PilotNumActiveChSr"].Value = int.MinValue;
            m_Variables["PilotPeakCde"].Value = double.NegativeInfinity;
            m_Variables["PilotPeakCdeCodeLevelSr"].Value = int.MinValue;
            m_Variables["PilotPeakCdeCodeIndexSr"].Value = int.MinValue;
            m_Variables["PilotPeakCdeAxis"].Value = int.MinValue;
            m_Variables["PilotCdeDenominatorSr"].Value = 1.0;
            m_Variables["PilotICDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["PilotQCDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["PilotMaxChTimingOffsetInNSecSr"].Value = 0.0;
            m_Variables["PilotMaxChPhaseOffsetInRadSr"].Value = 0.0;
            // MAC
            m_Variables["MacTotalPowerInDbmSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["MacGlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["MacGlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["MacFrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["MacTimeOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["MacNumActiveChSr"].Value = int.MinValue;
            m_Variables["MacPeakCde"].Value = double.NegativeInfinity;
            m_Variables["MacPeakCdeCodeLevelSr"].Value = int.MinValue;
            m_Variables["MacPeakCdeCodeIndexSr"].Value = int.MinValue;
            m_Variables["MacPeakCdeAxisSr"].Value = int.MinValue;
            m_Variables["MacCdeDenominatorSr"].Value = 1.0;
            m_Variables["MacMaxInactivePowerSr"].Value = double.NegativeInfinity;
            m_Variables["MacMaxInactivePowerLevelSr"].Value = int.MinValue;
            m_Variables["MacMaxInactivePowerIndexSr"].Value = int.MinValue;
            m_Variables["MacMaxInactivePowerAxisSr"].Value = int.MinValue;
            m_Variables["MacIrefCDPowerSr"].Value = 1.0;
            m_Variables["MacQrefCDPowerSr"].Value = 1.0;
            m_Variables["MacICDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["MacQCDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["MacICDPForAverageVr"].Value = doubleArrayTemp;
            m_Variables["MacQCDPForAverageVr"].Value = doubleArrayTemp;
            m_Variables["MacQCDPActiveForAverageVr"].Value = boolArrayTemp;
            m_Variables["MacICDPActiveForAverageVr"].Value = boolArrayTemp;
            m_Variables["MacMaxChTimingOffsetInNSecSr"].Value = 0.0;
            m_Variables["MacMaxChPhaseOffsetInRadSr"].Value = 0.0;
            //Data (without Preamble)
            m_Variables["DataTotalPowerInDbmSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["DataGlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["DataGlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["DataFrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["DataTimeOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["DataNumActiveChSr"].Value = int.MinValue;
            m_Variables["DataPeakCde"].Value = double.NegativeInfinity;
            m_Variables["DataPeakCdeCodeLevelSr"].Value = int.MinValue;
            m_Variables["DataPeakCdeCodeIndexSr"].Value = int.MinValue;
            m_Variables["DataPeakCdeAxisSr"].Value = int.MinValue;
            m_Variables["DataCdeDenominatorSr"].Value = 1.0;
            m_Variables["DataMaxActivePowerSr"].Value = double.NegativeInfinity;
            m_Variables["DataMaxActivePowerLevelSr"].Value = int.MinValue;
            m_Variables["DataMaxActivePowerIndexSr"].Value = int.MinValue;
            m_Variables["DataMaxActivePowerAxisSr"].Value = int.MinValue;
            m_Variables["DataMinActivePowerSr"].Value = double.NegativeInfinity;
            m_Variables["DataMinActivePowerLevelSr"].Value = int.MinValue;
            m_Variables["DataMinActivePowerIndexSr"].Value = int.MinValue;
            m_Variables["DataMinActivePowerAxisSr"].Value = int.MinValue;
            m_Variables["DataIrefCDPowerSr"].Value = 1.0;
            m_Variables["DataQrefCDPowerSr"].Value = 1.0;
            m_Variables["DataModFormatSr"].Value = int.MinValue;
            m_Variables["DataICDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["DataQCDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["DataICDPForAverageVr"].Value = doubleArrayTemp;
            m_Variables["DataQCDPForAverageVr"].Value = doubleArrayTemp;
            m_Variables["DataQCDPActiveForAverageVr"].Value = boolArrayTemp;
            m_Variables["DataICDPActiveForAverageVr"].Value = boolArrayTemp;
            m_Variables["DataMaxChTimingOffsetInNSecSr"].Value = 0.0;
            m_Variables["DataMaxChPhaseOffsetInRadSr"].Value = 0.0;
            //preamble 
            m_Variables["PreambleTotalPowerInDbmSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["PreambleGlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleGlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleFrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleTimeOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["PreambleNumActiveChSr"].Value = int.MinValue;
            m_Variables["PreambleIndexSr"].Value = int.MinValue;
            m_Variables["PreambleLengthSr"].Value = int.MinValue;
            m_Variables["PreamblePeakCde"].Value = double.NegativeInfinity;
            m_Variables["PreamblePeakCdeCodeLevelSr"].Value = int.MinValue;
            m_Variables["PreamblePeakCdeCodeIndexSr"].Value = int.MinValue;
            m_Variables["PreamblePeakCdeAxis"].Value = int.MinValue;
            m_Variables["PreambleCdeDenominatorSr"].Value = 1.0;
            m_Variables["PreambleICDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["PreambleQCDEForAverageVr"].Value = doubleArrayTemp;
            m_Variables["PreambleMaxChTimingOffsetInNSecSr"].Value = 0.0;
            m_Variables["PreambleMaxChPhaseOffsetInRadSr"].Value = 0.0;
            //overall
            m_Variables["OverallTotalPowerInDbmSr"].Value = double.NegativeInfinity;
            //overall 1
            m_Variables["Overall1GlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1GlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["Overall1GlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1GlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1GlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1GlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1GlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1FrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall1TimeOffsetSr"].Value = double.NegativeInfinity;
            //overall 2
            m_Variables["Overall2GlobalRhoNumeratorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2GlobalRhoDenominatorSr"].Value = 1.0;
            m_Variables["Overall2GlobalRmsEvmSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2GlobalPeakEvmSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2GlobalMagErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2GlobalPhaseErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2GlobalIqOffsetSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2FrequenceErrorSr"].Value = double.NegativeInfinity;
            m_Variables["Overall2TimeOffsetSr"].Value = double.NegativeInfinity;
            // Set again here whatever isAll is. As a result, isAll in effect decides only whether
            // PilotFirstPcgIndexSr is reset.
            m_Variables["RmsMagDescrambledChipsSr"].Value = 1.0;
            // pilot
            m_Variables["PilotGlobalEVMV"].Value = floatArrayTemp;
            m_Variables["PilotGlobalMagnitudeErrorV"].Value = floatArrayTemp;
            m_Variables["PilotGlobalPhaseErrorV"].Value = floatArrayTemp;
            m_Variables["PilotGlobalDecisionPointV"].Value = floatArrayTemp;
            m_Variables["PilotGlobalDescrambledDecisionPointV"].Value = floatArrayTemp;
            // mac
            m_Variables["MacGlobalEVMV"].Value = floatArrayTemp;
            m_Variables["MacGlobalMagnitudeErrorV"].Value = floatArrayTemp;
            m_Variables["MacGlobalPhaseErrorV"].Value = floatArrayTemp;
            m_Variables["MacGlobalDecisionPointV"].Value = floatArrayTemp;
            m_Variables["MacGlobalDescrambledDecisionPointV"].Value = floatArrayTemp;
            //data
            m_Variables["DataGlobalEVMV"].Value = floatArrayTemp;
            m_Variables["DataGlobalMagnitudeErrorV"].Value = floatArrayTemp;
            m_Variables["DataGlobalPhaseErrorV"].Value = floatArrayTemp;
            m_Variables["DataGlobalDecisionPointV"].Value = floatArrayTemp;
            m_Variables["DataGlobalDescrambledDecisionPointV"].Value = floatArrayTemp;
            //preamble
            m_Variables["PreambleGlobalEVMV"].Value = floatArrayTemp;
            m_Variables["PreambleGlobalMagnitudeErrorV"].Value = floatArrayTemp;
            m_Variables["PreambleGlobalPhaseErrorV"].Value = floatArrayTemp;
            m_Variables["PreambleGlobalDecisionPointV"].Value = floatArrayTemp;
            m_Variables["PreambleGlobalDescrambledDecisionPointV"].Value = floatArrayTemp;
            //pilot
            m_Variables["PilotCDPV"].Value = doubleArrayTemp;
            m_Variables["PilotCDEV"].Value = doubleArrayTemp;
            m_Variables["PilotActChListV"].Value = doubleArrayTemp;
            m_Variables["PilotCdpActiveV"].Value = intArrayTemp;
            m_Variables["PilotCDPVRefPower"].Value = 1.0;
            m_Variables["PilotCDEVRefPower"].Value = 1.0;
            //mac
            m_Variables["MacCDPV"].Value = doubleArrayTemp;
            m_Variables["MacCDEV"].Value = doubleArrayTemp;
            m_Variables["MacActChListV"].Value = doubleArrayTemp;
            m_Variables["MacCdpActiveV"].Value = intArrayTemp;
            m_Variables["MacCDPVRefPower"].Value = 1.0;
            m_Variables["MacCDEVRefPower"].Value = 1.0;
            //data
            m_Variables["DataCDPV"].Value = doubleArrayTemp;
            m_Variables["DataCDEV"].Value = doubleArrayTemp;
            m_Variables["DataActChListV"].Value = doubleArrayTemp;
            m_Variables["DataCdpActiveV"].Value = intArrayTemp;
            m_Variables["DataCDPVRefPower"].Value = 1.0;
            m_Variables["DataCDEVRefPower"].Value = 1.0;
            // preamble
            m_Variables["PreambleCDPV"].Value = doubleArrayTemp;
            m_Variables["PreambleCDEV"].Value = doubleArrayTemp;
            m_Variables["PreambleActChListV"].Value = doubleArrayTemp;
            m_Variables["PreambleCdpActiveV"].Value = intArrayTemp;
            m_Variables["PreambleCDPVRefPower"].Value = 1.0;
            m_Variables["PreambleCDEVRefPower"].Value = 1.0;

            // Reset traces
            (m_Variables["DescrambledIqTraceForCaptureLengthV"].Value as ArraySegmentEx<float>).Resize(0);
            (m_Variables["DescrambledIqTrace"].Value as ArraySegmentEx<float>).Resize(0);
            (m_Variables["ChipPowerTraceV"].Value as ArraySegmentEx<float>).Resize(0);


            // overall1
            if (m_Variables["Overall1GlobalEVMV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall1GlobalEVMV"].Value as ArraySegmentEx<float>).Resize(0);
            // The overall segments are resized only when their entry still holds an
            // ArraySegmentEx<float>. The three trace segments just above are resized without that
            // check and must hold segments, which Initialize ensures before its first reset.
            if (m_Variables["Overall1GlobalMagnitudeErrorV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall1GlobalMagnitudeErrorV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall1GlobalPhaseErrorV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall1GlobalPhaseErrorV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall1GlobalDecisionPointV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall1GlobalDecisionPointV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall1GlobalDescrambledDecisionPointV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall1GlobalDescrambledDecisionPointV"].Value as ArraySegmentEx<float>).Resize(0);

            // overall2
            if (m_Variables["Overall2GlobalEVMV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall2GlobalEVMV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall2GlobalMagnitudeErrorV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall2GlobalMagnitudeErrorV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall2GlobalPhaseErrorV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall2GlobalPhaseErrorV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall2GlobalDecisionPointV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall2GlobalDecisionPointV"].Value as ArraySegmentEx<float>).Resize(0);
            if (m_Variables["Overall2GlobalDescrambledDecisionPointV"].Value is ArraySegmentEx<float>)
                (m_Variables["Overall2GlobalDescrambledDecisionPointV"].Value as ArraySegmentEx<float>).Resize(0);


        }

        #endregion

        #endregion

        #region IMAC Implementation methods

        /// <summary>
        /// Copies each setting from m_Variables into the handler's table, key by key. It runs in
        /// InitializeParams and at the start of ProcessData and PostProcessData, so every handler
        /// run sees the current settings. Each key read here must exist in both tables. Those not
        /// added by ConstructVariables, such as signalChipRate, spectralInversion and pnOffset,
        /// must already be in m_Variables when this runs.
        /// </summary>
        private void TransferParameterVariablesToBebop()
        {
            m_Bebop.Variables["disableFilterDelayTruncation"].Value 
                = m_Variables["disableFilterDelayTruncation"].Value;
            m_Bebop.Variables["signalChipRate"].Value 
                = m_Variables["signalChipRate"].Value;
            m_Bebop.Variables["timingEstimationNumChipsScalingFactor"].Value 
                = m_Variables["timingEstimationNumChipsScalingFactor"].Value;
            m_Bebop.Variables["syncFreqCompensationMode"].Value 
                = m_Variables["syncFreqCompensationMode"].Value;
            m_Bebop.Variables["spectralInversion"].Value 
                = m_Variables["spectralInversion"].Value;
            m_Bebop.Variables["useMultiChannelEstimator"].Value 
                = m_Variables["useMultiChannelEstimator"].Value;
            m_Bebop.Variables["enableMultiChannelTimingCompensation"].Value 
                = m_Variables["enableMultiChannelTimingCompensation"].Value;
            m_Bebop.Variables["evmIncludingIQOffset"].Value 
                = m_Variables["evmIncludingIQOffset"].Value;
            //------------------------------------
            m_Bebop.Variables["burstSelection"].Value 
                = m_Variables["burstSelection"].Value;
            m_Bebop.Variables["modFormatIDMode"].Value 
                = m_Variables["modFormatIDMode"].Value;
            m_Bebop.Variables["pnOffset"].Value 
                = m_Variables["pnOffset"].Value;
            m_Bebop.Variables["EVDOPreambleLength"].Value 
                = m_Variables["EVDOPreambleLength"].Value;
            m_Bebop.Variables["EVDOPreambleAutoDetect"].Value 
                = m_Variables["EVDOPreambleAutoDetect"].Value;
            m_Bebop.Variables["PreambleInclude"].Value 
                = m_Variables["PreambleInclude"].Value;
            m_Bebop.Variables["EVDODownSubtype"].Value
                = m_Variables["EVDODownSubtype"].Value;
            m_Bebop.Variables["maximumCodeLevel"].Value 
                = m_Variables["maximumCodeLevel"].Value;
            
            // The active-channel settings, including activeIDPowerThresholdInDB, are copied
            // together so that the handler gets a consistent threshold setup.
            m_Bebop.Variables["ActiveAutoMan"].Value = m_Variables["ActiveAutoMan"].Value;
            m_Bebop.Variables["activeIDPowerThresholdInDB"].Value = m_Variables["activeIDPowerThresholdInDB"].Value;
            m_Bebop.Variables["activeIDThresholdSettingMode"].Value = m_Variables["activeIDThresholdSettingMode"].Value;
            m_Bebop.Variables["useMultiCarrierFilter"].Value = m_Variables["useMultiCarrierFilter"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["alpha"].Value = m_Variables["alpha"].Value;
            m_Bebop.Variables["analysisMode"].Value = m_Variables["analysisMode"].Value;
            m_Bebop.Variables["desiredSlotIndex"].Value = m_Variables["desiredSlotIndex"].Value;
            m_Bebop.Variables["evmSlotIndex"].Value = m_Variables["evmSlotIndex"].Value;
            m_Bebop.Variables["halfslotFlag"].Value = m_Variables["halfslotFlag"].Value;
            m_Bebop.Variables["ModFormatType"].Value = m_Variables["ModFormatType"].Value;
            m_Bebop.Variables["MeasSlotTypeActive"].Value = m_Variables["MeasSlotTypeActive"].Value;
            m_Bebop.Variables["totalNumSlots"].Value = m_Variables["totalNumSlots"].Value;
            m_Bebop.Variables["RhoIdleSlotThreshold"].Value = m_Variables["RhoIdleSlotThreshold"].Value;

            // CR 260 for overall handling
            m_Bebop.Variables["OverallOnOff"].Value = (bool)m_Variables["OverallOnOff"].Value;

        }

        #region SetupTask
        /// <summary>
        /// After the base setup, this sizes the acquisition from the slot count and analysis mode.
        /// It sets the trigger, sample time and decimation on the IQ handler and clears the status
        /// bits. Then it sets up the IQ handler and, last, the demodulation handler.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLine("RhoCdma1xevMac.SetupTask() called");
            base.SetupTask();
			
			double captureLength;
			// Composite mode adds a fixed 0.02666666666666667 s to the per-slot length. Example:
			// with TotalNumSlots 16, (16 + 4) × 0.0016666666666666668 = 0.0333 s, plus 0.0267 s
			// gives 0.06 s.
			if (AnalysisMode == 0 /* composite signal */)
			{
				captureLength = (TotalNumSlots + 4) * 0.0016666666666666668 + 0.02666666666666667;
			}
			else
			{
				// With fewer than 6 slots the length is held at 0.0166666666666666666 s, which
				// equals 10 × 0.0016666666666666668. That is the value the formula gives at 6
				// slots, so the length never falls below it. Example: 3 slots give 0.01667 s, and
				// 8 slots give 12 × 0.0016666666666666668 = 0.02 s.
				if( TotalNumSlots < 6)
					captureLength = 0.0166666666666666666;
				else
					captureLength = (TotalNumSlots + 4) * 0.0016666666666666668;
			}
			
			// A 5e-05 s margin is added to the capture time. The IQ handler's trigger delay below
			// is reduced by the same 5e-05 s. Example: a 0.06 s capture becomes an AcquisitionTime
			// of 0.06005 s.
			AcquisitionTime = captureLength + 5e-05;
			AcquisitionPoints = 0;
			
			// trigger time
			base.SetupParameterForIqAcqHandler();

			// The sample time comes from the table and is cast to double, so the entry must hold a
			// double.
			m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
			m_IQAcqHandler.TriggerDelay = TriggerDelay - 5e-05;
			m_IQAcqHandler.VideoDecimation = 2;
			
			// Clears whichever dictionary StatusBits holds at this point, before either handler's
			// Setup runs.
			IDictionary statusBits = (IDictionary)m_Variables["StatusBits"].Value;
            statusBits.Clear();
            // The IQ handler is set up before the demodulation handler, and both come after every
            // acquisition parameter above has been written.
            m_IQAcqHandler.Setup();
            m_Bebop.Setup();
        }
        #endregion

        #region ExecuteTask
        /// <summary>
        /// Acts only while the demod execution mode is DEMOD_RESTARTING. With Inputs as the data
        /// source it starts an IQ acquisition, whose result comes back through OnAcqDataReady. Any
        /// other source analyses the capture buffer directly.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLine("RhoCdma1xevMac.ExecuteTask() called");
            if (DemodExecutionMode == EVDO.DemodExecutionMode.DEMOD_RESTARTING)
            {
                if (DataSource == DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else // From capture buffer - use global CaptureBuffer
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        /// <summary>
        /// Transfers the settings first, then runs composite analysis over the capture:
        /// ExecuteTaskCompositeAnalysis while restarting, ExecutePostCompositeAnalysis otherwise.
        /// Results are picked up in OnBebopDone when the handler raises Completed.
        /// </summary>
        private void ProcessData()
        {
            TransferParameterVariablesToBebop();
            if (DemodExecutionMode == EVDO.DemodExecutionMode.DEMOD_RESTARTING)
            {
                m_Bebop.ExecuteTaskCompositeAnalysis();
            }
            else
            {
                m_Bebop.ExecutePostCompositeAnalysis();
            }
        }

        /// <summary>
        /// Runs the desired-slot analysis and then reads the outcome straight away. It maps any
        /// error ID to a status bit, copies the measurement flags, and then either computes results
        /// or fully resets them. It does not raise Completed and does not write PassFail.
        /// </summary>
        private void PostProcessData()
        {
            TransferParameterVariablesToBebop();
            m_Bebop.ExecuteDesiredSlotCompositeAnalysis();
            int errorId = (int)m_Variables["Bebop Error ID"].Value;
            // An error ID of zero or less is ignored. A positive ID adds its StatusId once; an
            // entry that is already present keeps its first value, and an entry whose StatusId is
            // null adds nothing. The Contains check is needed because IDictionary.Add throws on a
            // duplicate key.
            if (errorId > 0)
            {
                EvdoMacErrorInfo errTmp = m_MacErrorTable.GetErrorInfo(errorId);
                if (errTmp.StatusId != null)
                {
                    if (!((IDictionary)m_Variables["StatusBits"].Value).Contains(errTmp.StatusId))
                        ((IDictionary)m_Variables["StatusBits"].Value).Add(errTmp.StatusId, errTmp.Error);
                }
            }

            // copy measurement results flags
            UpdataBebopResultsFlag();

            // When BebopSlotRtn is true but the run was aborted, neither branch changes the
            // results, so the previous values stay in place.
            bool BebopSlotRtn = m_Bebop.BebopSlotRtn;
            if (BebopSlotRtn == true)
            {
                if (!m_Aborted)
                {
                    CalculatingResults(false);
                }
            }
            else
            {
                // A false return from the slot analysis resets every result, including
                // PilotFirstPcgIndexSr.
                ResetBebopTracesAndScalarResults(true);
            }
        }

        /// <summary>
        /// Runs when the IQ acquisition finishes. If the acquisition handler reports any error or
        /// warning, the raw data and capture details are stored for inspection, results are reset,
        /// PassFail is set false and Completed is raised, with no demodulation. With no errors or
        /// warnings, it signals the worker thread's AcqDone event instead. An abort makes it do
        /// nothing at all.
        /// </summary>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            Trace.WriteLine("CDMA1xEV ModAcc.OnAcqDataReady() called");
            if (!m_Aborted)
            {
                if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0)
                {
                    // Two floats are taken per acquired point and clamped to the raw array's
                    // capacity. Example: 30000 points give 60000 floats, and any amount above
                    // MaxLength is cut to MaxLength.
                    int acqLength = m_IQAcqHandler.ActualAcquisitionPoints << 1; // *2
                    if (acqLength > m_iqRawDataVr.MaxLength)
                    {
                        acqLength = m_iqRawDataVr.MaxLength;
                    }
                    // If no float data exists, the raw array is emptied along with the results,
                    // the run fails and Completed is raised before anything is copied.
                    if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null)
                    {
                        AssertUtil.DebugAssert(Name, false, "Acquisition fail", "");
                        ResetBebopTracesAndScalarResults(true);
                        m_iqRawDataVr.Resize(0);
                        m_Variables["PassFail"].Value = false;
                        SafeInvokeCompletedEvent(this, EventArgs.Empty);
                        return;
                    }
                    m_iqRawDataVr.Resize(acqLength);
                    m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, acqLength);

                    // The sampling frequency is the reciprocal of the sample interval. Example: an
                    // interval of 1e-6 s gives 1e6 Hz.
                    double smaplingFreq = 1.0 / m_IQAcqHandler.SampleInterval;
                    m_Variables["samplingFrequency"].Value = smaplingFreq;
                    m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                    m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                    m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
                    m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                    // debug capture status
                    ((IDictionary) m_Variables["StatusBits"].Value).Clear();
                    m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

                    // Even though the data was copied, this path never reaches analysis. Results
                    // return to their sentinels and the run is marked failed.
                    ResetBebopTracesAndScalarResults(true);
                    m_Variables["PassFail"].Value = false;
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;

                }
            
                // A clean acquisition is handed to the worker thread through the AcqDone event.
                m_Thread.SignalEvent("AcqDone");
            }
        }

        /// <summary>
        /// Runs when the handler raises Completed. It maps the error ID to a status bit and copies
        /// the pilot results so FirstSlotResult can use them. Then it either computes results, or
        /// partly resets them when no slot was measured or the run was aborted. Every path ends by
        /// raising Completed once.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "OnBebopDone()", "CDMA1xEV ModAcc");
            int errorId = (int)m_Variables["Bebop Error ID"].Value;
            if (errorId > 0)
            {
                EvdoMacErrorInfo errTmp = m_MacErrorTable.GetErrorInfo(errorId);
                if (errTmp.StatusId != null)
                {
                    if (!((IDictionary)m_Variables["StatusBits"].Value).Contains(errTmp.StatusId))
                        ((IDictionary)m_Variables["StatusBits"].Value).Add(errTmp.StatusId, errTmp.Error);
                }
            }
            // The pilot flag and results are copied before the abort check, so they change even
            // when the run was aborted.
            m_Variables["PilotMeasured"].Value = m_Bebop.PilotMeasured;
            m_Variables["Pilot Results"].Value = m_Bebop.Variables["Pilot Results"].Value;

            
            m_calcResults.FirstSlotResult();

            if (!m_Aborted)
            {
                // PassFail follows the handler's BebopSlotRtn, independently of whether a slot was
                // measured.
                m_Variables["PassFail"].Value = m_Bebop.BebopSlotRtn;
                // copy measurement results flags
                UpdataBebopResultsFlag();

                bool SlotMeasured = m_Bebop.SlotMeasured;
                if (SlotMeasured == true)
                {
                    // execute calc
                    CalculatingResults(false);
                    
                }
                else
                {
                    // This is a partial reset: PilotFirstPcgIndexSr keeps its last value.
                    ResetBebopTracesAndScalarResults(false);
                }
            }
            else
            {
                // On abort, results are partly reset and PassFail is forced false, overriding
                // nothing set earlier in this call.
                ResetBebopTracesAndScalarResults(false);
                m_Variables["PassFail"].Value = false;
            }

            // Raised on every path through this method, after the results and PassFail have been
            // settled.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
            
        }
        #endregion

        /// <summary>
        /// Post acquisition analysis using the acquired IQ data and capture
        /// settings/results.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo,
                "RunBebopEngine", "RhoCdma1xevMac");
            // The lock keeps Setup, Execute and the enable or disable work out while the raw array
            // and handler inputs are being replaced.
            lock (m_Lock)
            {
                int acqLength = m_IQAcqHandler.ActualAcquisitionPoints;
                int arrayLength = acqLength << 1; // *2
                double fs = 1.0 / m_IQAcqHandler.SampleInterval;
                double ifbw = m_IQAcqHandler.ActualIFBw;
                double trigInterpTime = m_IQAcqHandler.TriggerInterpolatorTime;
                // The minimum is (TotalNumSlots + 1) × 2048 × fs / SignalChipRate points,
                // truncated to an int. Example: with 4 slots and fs at twice the chip rate, 5 ×
                // 2048 × 2 = 20480 points.
                int minUsableAcqPoints = (int)((TotalNumSlots + 1) * 2048 * fs / SignalChipRate);
                // The doubled length is clamped to the raw array's capacity before resizing, so
                // CopyFrom never writes past MaxLength.
                if (arrayLength > m_iqRawDataVr.MaxLength)
                {
                    arrayLength = m_iqRawDataVr.MaxLength;
                }
                m_iqRawDataVr.Resize(arrayLength);
                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, arrayLength, true);
                m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
                // The sample rate, point count, IF bandwidth and trigger interpolator time are
                // stored before the length check, so they describe even a capture that is too
                // short.
                m_Variables["SampleRateSr"].Value = fs;
                m_Variables["ActualAcquisitionPointsSr"].Value = acqLength;
                m_Variables["IFBWSr"].Value = ifbw;
                m_Variables["TriggerInterpolatorTimeSr"].Value = trigInterpTime;

                // The check compares points, not floats. A short capture fails and raises
                // Completed without running the handler or resetting the earlier results.
                if (acqLength < minUsableAcqPoints)
                {
                    m_Variables["PassFail"].Value = false;
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
                    return;
                }

                // The handler receives the raw array, the point count and the sampling frequency
                // before ProcessData starts its analysis.
                m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
                m_Bebop.Variables["AcquisitionPoints"].Value = acqLength;
                m_Bebop.Variables["samplingFrequency"].Value = fs;

                // Status bits are emptied here, so the handler's error mapping starts from a clean
                // set.
                m_Variables["StatusBits"].Value = m_emptyTable;
                IDictionary statusBits = (IDictionary) m_Variables["StatusBits"].Value;
                statusBits.Clear();

                if (!m_Aborted)
                {
                    ProcessData();
                }
            }
        }


        /// <summary>
        /// Run Bebop to perform the analysis desired by the user, using the
        /// global capture buffer.
        /// </summary>
        protected override void RunBebopEngineForCaptureBuffer()
        {
            // If the capture buffer fails its check, this returns quietly: it raises no Completed
            // event and leaves PassFail unchanged.
            bool validCaptureBuffer = CopyAndCheckCaptureBuffer();
            if (!validCaptureBuffer)
            {
                return;
            }

            m_Bebop.Variables["Data"].Value = m_iqRawDataVr;
            // The point count is half the buffer length, two floats per point, and integer
            // division drops an odd trailing value. Example: a length of 131072 gives 65536
            // points.
            m_Bebop.Variables["AcquisitionPoints"].Value = CaptureBuffer.Length / 2;
            m_Bebop.Variables["samplingFrequency"].Value = SamplingFrequency;
            if (!m_Aborted)
            {
                ProcessData();
            }
        }

        /// <summary>
        /// Copies twelve measurement flags from the handler. This must run before
        /// CalculatingResults, which decides nothing itself but works from the flags and tables
        /// already copied.
        /// </summary>
        private void UpdataBebopResultsFlag()
        {
            m_Variables["SlotMeasured"].Value = m_Bebop.SlotMeasured;
            m_Variables["SlotActive"].Value = m_Bebop.SlotActive;
            m_Variables["PilotMeasured"].Value = m_Bebop.PilotMeasured;
            m_Variables["MacMeasured"].Value = m_Bebop.MacMeasured;
            m_Variables["DataMeasured"].Value = m_Bebop.DataMeasured;
            m_Variables["PreambleMeasured"].Value = m_Bebop.PreambleMeasured;
            m_Variables["DataWithPreambleMeasured"].Value = m_Bebop.DataWithPreambleMeasured;
            m_Variables["OverallMeasured"].Value = m_Bebop.OverallMeasured;
            m_Variables["MCEPilotMeasured"].Value = m_Bebop.MCEPilotMeasured;
            m_Variables["MCEMacMeasured"].Value = m_Bebop.MCEMacMeasured;
            m_Variables["MCEDataMeasured"].Value = m_Bebop.MCEDataMeasured;
            m_Variables["MCEPreambleMeasured"].Value = m_Bebop.MCEPreambleMeasured;
        }

        /// <summary>
        /// Copies the twelve result tables from the handler's table into m_Variables. It then runs
        /// the calc object, which was built on this same table, per slot when DemodFlowMode is
        /// DESIRED_SLOT and over the whole capture otherwise.
        /// </summary>
        private void CalculatingResults(bool invokeComplete)
        {
            m_Variables["Bebop Result Traces by Slot"].Value 
                = m_Bebop.Variables["Bebop Result Traces by Slot"].Value;
            m_Variables["Pilot Results"].Value 
                = m_Bebop.Variables["Pilot Results"].Value;
            m_Variables["Mac Results"].Value 
                = m_Bebop.Variables["Mac Results"].Value;
            m_Variables["Data wop Results"].Value 
                = m_Bebop.Variables["Data wop Results"].Value;
            m_Variables["Data wp Results"].Value 
                = m_Bebop.Variables["Data wp Results"].Value;
            m_Variables["Preamble Results"].Value 
                = m_Bebop.Variables["Preamble Results"].Value;
            m_Variables["Overall1 Results"].Value 
                = m_Bebop.Variables["Overall1 Results"].Value;
            m_Variables["Overall2 Results"].Value 
                = m_Bebop.Variables["Overall2 Results"].Value;
            m_Variables["MCE Pilot Results"].Value 
                = m_Bebop.Variables["MCE Pilot Results"].Value;
            m_Variables["MCE Mac Results"].Value 
                = m_Bebop.Variables["MCE Mac Results"].Value;
            m_Variables["MCE Data Results"].Value 
                = m_Bebop.Variables["MCE Data Results"].Value;
            m_Variables["MCE Preamble Results"].Value 
                = m_Bebop.Variables["MCE Preamble Results"].Value;

            // The flow mode is read again here, so a DemodFlowMode change between Execute and this
            // call takes effect in the calc step.
            if (DemodFlowMode == DemodFlowModeType.DESIRED_SLOT)
            {
                m_calcResults.ExecuteSlot();
            }
            else
            {
                m_calcResults.Execute();
            }

            // Both callers, PostProcessData and OnBebopDone, pass false. OnBebopDone raises
            // Completed itself after this returns.
            if (invokeComplete)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
        #endregion

    }
}
