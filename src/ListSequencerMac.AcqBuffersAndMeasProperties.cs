/*
 * Hands client-side sample buffers to the list-sequence acquisition handler in batches, feeds the
 * returned samples to analysis steps, and exposes typed accessors over the shared m_Variables
 * settings table. Two cursors, m_CurrentProcessingAcq and m_CurrentProcessingStep, mark the last
 * analysis step given a buffer. GetCurrentProcessingAcquisition rolls them past finished
 * acquisitions, and AllocateBuffer moves them forward one step at a time. Each allocated buffer is
 * registered with m_LseqAcqHandler and remembered in m_ClientSideBufferList. SequenceDataConsumed
 * later walks that list to run the steps, then asks AllocateBuffer for the next batch until the
 * last acquisition is reported. SequenceAcquisitionCompleted separately copies power results and
 * actual capture settings onto the completed acquisition's descriptor.
 */
#region Using directives

using System;
using System.Diagnostics;

using Agilent.SA.Types;
using Agilent.Common.MemoryManager;

using Agilent.SA.Utils;

using Agilent.SA.MAC;
using Agilent.SA.MAC.Sequencer;
using Keysight.Ccl.Api.UI.Scpi;

using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces;
using Agilent.SAPhysics.ListSequence;
using Agilent.SAPhysics.DataMarshalling;
using Agilent.SAPhysics.Interfaces5;
#endregion Using directives
namespace Agilent.SA.MAC
{
    public partial class ListSequencerMac : MacLseqMeasBase
    {
        /// <summary>
        /// Sometime the current processing acquisition is not the current acqusition
        /// The current acquisition will be increased when all the steps of one acq was given
        /// but it could be that the analysis step not neccessary to give buffer
        /// Then this method is used to skip those step.
        /// </summary>
        private AcquisitionDescriptor GetCurrentProcessingAcquisition()
        {
            // Returns the first acquisition that still has analysis steps to hand out, or null
            // once m_CurrentProcessingAcq reaches Sequence.NumberOfAcquisitions.
            // m_CurrentProcessingStep holds the index of the last step already handed out, and -1
            // means none yet. The method moves both cursors itself when it skips an acquisition,
            // so calling it has side effects even when it returns a value.
            AcquisitionDescriptor current_acq = null;
            // Each pass either skips one finished acquisition or stops on a usable one. Example:
            // an acquisition with 3 physical steps and the step cursor at 2 is finished, so the
            // cursors become the next acquisition and step -1, and that acquisition is then tested
            // from its start.
            while (m_CurrentProcessingAcq < Sequence.NumberOfAcquisitions)
            {
                AcquisitionDescriptor acquisition = Sequence.Acquisition(m_CurrentProcessingAcq);
                AssertUtil.DebugAssert("Acquisition cannot be NULL", acquisition != null);
                // An acquisition counts as finished when its last step index has been reached. It
                // is also finished when it has no main-channel measurement and its physical step
                // count equals its power accumulation count; such acquisitions are never given
                // buffers here. An acquisition with zero physical steps is skipped as well,
                // because the reset cursor -1 equals 0 - 1.
                if (m_CurrentProcessingStep == acquisition.NumberOfPhysicalAnalysisSteps - 1 || 
                    (acquisition.HasNoMeasOnMainCh && (acquisition.NumberOfPowerAccumulations == acquisition.NumberOfPhysicalAnalysisSteps)))
                {
                    // The step cursor is reset to -1 before moving on so that the increment in
                    // AllocateBuffer lands on step 0 of the next acquisition.
                    m_CurrentProcessingStep = -1;
                    m_CurrentProcessingAcq++;
                }
                else
                {
                    // The cursors are left unchanged on this path; the caller increments
                    // m_CurrentProcessingStep itself to claim the next step.
                    current_acq = acquisition;
                    break;
                }

            }
            // Null means every remaining acquisition was skipped or the sequence was already
            // exhausted.
            return current_acq;
        }

        /// <summary>
        /// Allocate memory buffers as specified by the analysis steps. One buffer may be sahred by
        /// multiple analysis steps, in which case, the buffer is only allocated once. 
        /// 
        /// Analysis steps indicate whether they require an extrenal buffer by returning a non-zero
        /// value for ReallocateArrayRequired(); 
        /// The actual memory buffers to be allocated are defined by the analysis step owner.
        /// (e.g. sequence acquisitions)
        /// </summary>
        private bool AllocateBuffer(bool isOverlap)
        {
            // Returns false only when a client-side buffer could not be allocated; in that case
            // ACQ_MEMORY_ERROR has been flagged and the sequence aborted. It returns true when a
            // batch was set up or nothing was left to allocate. isOverlap is passed unchanged to
            // every AddClientSideBuffer call.
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] Allocate Client-Side-Buffer", "LSEQ Time Stamp");
            // free all the old client side buffer
            ClearBuffer();

            // This first query only sizes the batch from the current acquisition's step count. The
            // loop below queries again on every pass because the cursors move.
            AcquisitionDescriptor acquisition = GetCurrentProcessingAcquisition();
            if (acquisition == null)
            {
                // Null here means every acquisition has already been handed out, and the assert
                // checks that the acquisition cursor stopped exactly at the count. Nothing is
                // allocated, and this is not treated as an error.
                AssertUtil.DebugAssert("Current processing Acquisition Index = number of Acq", m_CurrentProcessingAcq == Sequence.NumberOfAcquisitions);
                return true;
            }
            // IMPORTANT: Instead of always allocating the maximum buffer array size, allocate more
            // conservatively based on how long each acquisition should take. Larger buffers take 
            // more time to fill up. Continuous acquisition operation requires that each acquisition
            // complete in well under 35 ms. This is further complicated by the speed of the 
            // acquisition trigger selected.

            int accelerateLevel = AccelerateLevel;
            // auto mode
            if (accelerateLevel == 0)
            {
                // An AccelerateLevel of 0 is auto mode: aim to cover the whole acquisition in one
                // batch, subject to the cap below.
                accelerateLevel = acquisition.NumberOfPhysicalAnalysisSteps;
            }

            // check how many step is left across the acqusition
            int count = Math.Min(acquisition.NumberOfPhysicalAnalysisSteps - (m_CurrentProcessingStep + 1), 10);
            // The batch is limited to the steps left in the current acquisition and to at most 10.
            // Example: with 25 physical steps, step cursor -1 and auto mode, level is 25 and count
            // is min(25, 10) = 10, so up to 10 buffers. Later, with the cursor at 19, count is
            // min(25 - 20, 10) = 5. A fixed AccelerateLevel of 3 stays 3.
            if (accelerateLevel > count)
            {
                accelerateLevel = count;
            }
            bool success = true;

            // s counts only buffers actually allocated. Steps that need no buffer are run at once
            // and do not count toward the batch, so one call may walk past more steps than
            // accelerateLevel.
            int s = 0;
            while (s < accelerateLevel)
            {
                // Queried again on each pass because the previous pass may have claimed the
                // acquisition's last step. The helper then rolls the cursors onto the next
                // acquisition, with the step cursor reset to -1.
                acquisition = GetCurrentProcessingAcquisition();
                if (acquisition == null)
                {
                    AssertUtil.DebugAssert("Current processing Acquisition Index = number of Acq", m_CurrentProcessingAcq == Sequence.NumberOfAcquisitions);
                    return true;
                }

                // A step cursor of -1 at this point means the loop has just crossed into a new
                // acquisition. If at least one buffer is already held, the batch stops here, so
                // all buffers in a batch belong to one acquisition. If none is held yet, the loop
                // carries on into the new acquisition.
                if(m_CurrentProcessingStep < 0 && s > 0)
                    break;

                // Claims the next step. The increment comes before the m_Aborted check, so while
                // aborted the loop still moves the cursor through the steps without allocating or
                // processing anything, and it ends only when the acquisitions run out.
                m_CurrentProcessingStep++;
                AnalysisStepDescriptor analysisStep = acquisition.PhysicalAnalysisStep(m_CurrentProcessingStep);
                if (m_Aborted == false)
                {
                
                    // ReAllocateArrayRequired tells whether this step needs a client-side buffer
                    // of its own.
                    if (analysisStep.ReAllocateArrayRequired())
                    {
                        // Raised once for each step that needs a buffer, before that buffer is
                        // allocated.
                        acquisition.LseqArrayManagerObserver.RaiseAllocateArraySegmentsEvent();
                        // numSamples and offset are filled in by AllocateClientSideBuffer and
                        // passed as-is to the acquisition handler.
                        int numSamples = 0;
                        int offset = 0;
                        ArraySegmentEx<float> buffer = new ArraySegmentEx<float>();

                        // Written only when DiagHelper.TimeStampEnabled is set; Red and Blue carry
                        // the acquisition number and the analysis step number.
                        Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] For Red(" + acquisition.AcquisitionNumber + ") Blue(" + analysisStep.AnalysisStepNumber + ")", "LSEQ Time Stamp");
                        bool result = AllocateClientSideBuffer(acquisition, analysisStep, buffer, ref numSamples, ref offset);
                        if (result == true)
                        {
                            // The buffer is registered under the acquisition's UniqueIdentifier,
                            // which SequenceAcquisitionCompleted later compares with the capture
                            // id. The holder keeps the buffer, step and acquisition together so
                            // that SequenceDataConsumed can process the samples for the right
                            // step.
                            m_LseqAcqHandler.AddClientSideBuffer(acquisition.UniqueIdentifier, numSamples, offset, 0, buffer, isOverlap);
                            m_ClientSideBufferList.Add(new ClientSideBufferHolder(buffer, analysisStep, acquisition));
                            // Only successful allocations advance the batch count.
                            s++;
                        }
                        else
                        {
                            // The failure is recorded at step, acquisition and sequence level,
                            // then the whole sequence is aborted and the batch ends. Buffers
                            // already registered in this batch stay in m_ClientSideBufferList.
                            analysisStep.AnalysisStepIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
                            acquisition.AcquisitionIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
                            Sequence.SequenceIntegrity |= IntegrityResult.ACQ_MEMORY_ERROR;
                            Sequence.Abort();
                            success = false;
                            break;
                        }
                    }
                    else
                    {
                        Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] Dummy ProcessFor Red(" + acquisition.AcquisitionNumber + ") Blue(" + analysisStep.AnalysisStepNumber + ")", "LSEQ Time Stamp");
                        // A step without a buffer of its own is processed straight away with
                        // INTEGRITY_OK, no samples and a sample interval of -1, so it does not
                        // wait for hardware data.
                        analysisStep.Process(IntegrityResult.INTEGRITY_OK, null, -1);
                    }
                }
            }
            Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] Allocate Client-Side-Buffer Complete", "LSEQ Time Stamp");
            // Also true when the loop stopped early at an acquisition boundary.
            return success;

        }

        /// <summary>
        /// The main job is given input to analsysis step
        /// </summary>
        private void SequenceDataConsumed(object sender, EventArgs e)
        {

            // Handles the data-consumed notification. It processes the analysis steps whose
            // buffers are pending, then either ends overlap acquisition after the last acquisition
            // or sets up the next batch through AllocateBuffer(true).
            DataConsumedEventArgs args = e as DataConsumedEventArgs;

            // In TAS mode, do not process any data from Hw. 
            if (OverlapAcqState == false)
            {
                return;
            }
            // only do this for run sequence
            if (SeqAnalyzerOpMode != ListSequencerOperationMode.PerformSequence)
            {
                return;
            }

            // m_OverlapAcqFinished is set below after the last acquisition or a failed allocation,
            // so any later notifications are dropped here.
            if (m_Aborted || Sequence.HasAborted || m_OverlapAcqFinished)
            {
                return;
            }

            // Starts at INTEGRITY_OK on each call. An ADC overrange reported with this data adds
            // ACQ_INPUT_OVERLOAD for every step processed below.
            IntegrityResult hw_integrity = IntegrityResult.INTEGRITY_OK;

            if (args.AdcOverrange)
            {
                hw_integrity |= IntegrityResult.ACQ_INPUT_OVERLOAD;
            }
            /////////////////////////////////////////////////////////////////////
            // process all steps of one single acquisition
            /////////////////////////////////////////////////////////////////////
            if (m_ClientSideBufferList.Count > 0)
            {
                //We need to call SequenceTaskMgr to reset the number of thread it needs.
                SequenceTaskMgr.TaskMgr.Reset();

                // Steps run in the order they were allocated. hw_integrity is shared across the
                // loop. Once a step with an empty buffer sets ACQ_MEMORY_ERROR, replacing any
                // overload flag, every later step in the same batch also receives that value.
                foreach (ClientSideBufferHolder cache in m_ClientSideBufferList)
                {
                    // it could be AP for all the analysis step is ahead of current acq?
                    if (cache.Samples.Length == 0 && cache.AnalysisStep.ReAllocateArrayRequired())
                    {
                        // this may happen if the ALM is unable to allocate memory
                        hw_integrity = IntegrityResult.ACQ_MEMORY_ERROR;
                    }

                    Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [OVER LAP] Sequence Data Consumed Starts for Red(" + cache.Acquisition.AcquisitionNumber + ") Blue(" + cache.AnalysisStep.AnalysisStepNumber + ")", "LSEQ Time Stamp");

                    // The samples are passed with the acquisition's ActualSampleInterval, which
                    // SequenceAcquisitionCompleted sets when power results arrive.
                    cache.AnalysisStep.Process(hw_integrity, cache.Samples, cache.Acquisition.ActualSampleInterval);

                }
                // Called after all Process calls are queued and before ClearBuffer or
                // AllocateBuffer below, which release or replace the buffers these steps read.
                SequenceTaskMgr.TaskMgr.GoAndWaitForCompelte();

            }
            // the last acq was given to lseq driver, we are done, free the buffer
            if (args.LatestAcqAvailable == Sequence.NumberOfAcquisitions - 1)
            {
                // Overlap mode ends when LatestAcqAvailable equals the last index, for example 3
                // in a 4-acquisition sequence. The flag set here makes the guard above drop
                // further notifications.
                m_OverlapAcqFinished = true;

                ClearBuffer();
                Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] Overlap Acquisition competed", "LSEQ Time Stamp");
            }
            // allocate buffer for next acq
            else if (AllocateBuffer(true) == false)
            {
                // A false result means AllocateBuffer has already flagged the memory error and
                // aborted the sequence. This releases any partial batch and stops overlap
                // handling.
                ClearBuffer();
                m_OverlapAcqFinished = true;
                Trace.WriteLineIf(DiagHelper.TimeStampEnabled, DiagHelper.DateTimeNowString() + ": [Client-Side-Buffer] Overlap Acquisition competed", "LSEQ Time Stamp");
            }

        }

        /// <summary>
        /// Applies one completed capture to the acquisition at args.Index: power value and
        /// overrange flag for each accumulation, then the actual sample interval, IF bandwidth,
        /// trigger interpolator time and point count. All of this, including m_CompletedAcq, is
        /// updated only when power accumulations are present and m_IsPowerUpdateSupported is set;
        /// otherwise the handler changes nothing.
        /// </summary>
        private void SequenceAcquisitionCompleted(object sender, EventArgs e)
        {
            AcquisitionCompleteEventArgs args = e as AcquisitionCompleteEventArgs;

            // drop result if LSEQ was stopped / abort
            if (m_Aborted || Sequence.HasAborted)
            {
                return;
            }

            int index = args.Index;
            AcquisitionDescriptor acq = Sequence.Acquisition(index);
            // A capture id that differs from the acquisition's UniqueIdentifier only raises a
            // debug assertion. Processing continues with the acquisition at args.Index.
            if (args.Result.CaptureId != acq.UniqueIdentifier)
            {
                AssertUtil.DebugAssert("ListSequencer", false, "Acquisition ID mis-match");
            }


            if (args.Result.PowerAccumulations != null && m_IsPowerUpdateSupported == true)
            {
                // One power value is expected per power accumulation, because the loop indexes the
                // result arrays by the acquisition's own count.
                AssertUtil.DebugAssert("ListSequencer", acq.NumberOfPowerAccumulations == args.Result.PowerAccumulations.Length);
                // acquisition complete, upate the power meas result
                BasicPowerMeasurementDescriptor basic_pwr_meas = null;
                // some acqusition may not contain power meas
                for (int k = 0; k < acq.NumberOfPowerAccumulations; k++)
                {
                    basic_pwr_meas = acq.PhysicalPowerAccMeas(k);
                    // SEM REFACTOR: we only remove noise floor for sweep data 
                    basic_pwr_meas.Power = acq.PowerResultsRemoveNoiseFloor(args.Result.PowerAccumulations[k]);
                    // A missing overrange array is treated as no overrange for every accumulation.
                    basic_pwr_meas.ADCOverRange = args.Result.PwrAccADCOverRange != null ? args.Result.PwrAccADCOverRange[k] : false;
                    // Runs after Power and ADCOverRange are assigned, so the measurement works
                    // from this capture's values.
                    basic_pwr_meas.RunMeasurement();
                }

                // ActualSampleInterval is the value SequenceDataConsumed later passes to each
                // step's Process call.
                acq.ActualSampleInterval = args.Result.SampleInterval;
                acq.ActualIFBw = args.Result.ActualIFBW;
                acq.TriggerInterpolatorTime = args.Result.TriggerInterpolatorTime;
                acq.AcquisitionPoints = args.Result.AcquisitionPoints;

                // Records the index of the latest acquisition whose results were applied.
                m_CompletedAcq = index;
            }
        }

        #region Public Properties - BasicEvm Meas
        public double BasicPhaseFreqErrorDigitalIFBW
        {
            // Each property in these regions is a typed view over one m_Variables entry. The
            // getter casts the stored object, and the setter writes the value as given. This one
            // uses the key "Basic Phase Error Digital IF BW", and a double property's getter
            // unboxes directly, so the entry must hold a double.
            get { return (double)(m_Variables["Basic Phase Error Digital IF BW"].Value); }
            set { m_Variables["Basic Phase Error Digital IF BW"].Value = value; }
        }

        public double BasicFreqErrorLimit
        {
            // Limit value and limit state are separate entries; setting one does not change the
            // other.
            get { return (double)(m_Variables["Basic Freq Error Limit"].Value); }
            set { m_Variables["Basic Freq Error Limit"].Value = value; }
        }

        public bool BasicFreqErrorLimitState
        {
            get { return (bool)(m_Variables["Basic Freq Error Limit State"].Value); }
            set { m_Variables["Basic Freq Error Limit State"].Value = value; }
        }
        #endregion Public Properties - BasicEvm Meas

        #region Public Properties - BasicDiscretePAvT Meas
        public ListSequencerBasicDiscretePAvTMeasType BasicDiscretePAvTMeasType
        {
            // Enum properties cast the stored object back to the enum type on read.
            get { return (ListSequencerBasicDiscretePAvTMeasType)(m_Variables["Basic Discrete PAvT Measurement Type"].Value); }
            set { m_Variables["Basic Discrete PAvT Measurement Type"].Value = value; }
        }

        public ListSequencerDiscretePAvTFilterType BasicDiscretePAvTFilterType
        {
            get { return (ListSequencerDiscretePAvTFilterType)(m_Variables["Basic Discrete PAvT Filter Type"].Value); }
            set { m_Variables["Basic Discrete PAvT Filter Type"].Value = value; }
        }

        public ListSequencerBandwidthFilterType BasicDiscretePAvTCommonFilterType
        {
            // This property and the next two use the unprefixed keys "Filter Type", "Filter BW"
            // and "Filter Alpha", not a "Basic Discrete PAvT" key like their neighbours.
            get { return (ListSequencerBandwidthFilterType)(m_Variables["Filter Type"].Value); }
            set { m_Variables["Filter Type"].Value = value; }
        }

        public double BasicDiscretePAvTCommonFilterBW
        {
            get { return (double)(m_Variables["Filter BW"].Value); }
            set { m_Variables["Filter BW"].Value = value; }
        }

        public double BasicDiscretePAvTCommonFilterAlpha
        {
            get { return (double)(m_Variables["Filter Alpha"].Value); }
            set { m_Variables["Filter Alpha"].Value = value; }
        }

        public int BasicDiscretePAvTStepCount
        {
            // Step count and the two interval arrays below are stored independently. Nothing here
            // keeps the array lengths in line with the count.
            get { return (int)(m_Variables["Basic Discrete PAvT Step Count"].Value); }
            set { m_Variables["Basic Discrete PAvT Step Count"].Value = value; }
        }

        public double[] BasicDiscretePAvTIntervalCenterTime
        {
            // Returns the array object the entry holds, cast to double[]; an entry holding null
            // gives null.
            get { return (double[])(m_Variables["Basic Discrete PAvT Interval Center Time"].Value); }
            set { m_Variables["Basic Discrete PAvT Interval Center Time"].Value = value; }
        }

        public double[] BasicDiscretePAvTIntervalWidth
        {
            get { return (double[])(m_Variables["Basic Discrete PAvT Interval Width"].Value); }
            set { m_Variables["Basic Discrete PAvT Interval Width"].Value = value; }
        }
        #endregion Public Properties - BasicDiscretePAvT Meas

        #region Public Properties - BasicIQData Meas
        public ListSequencerBasicIQDataMeasType BasicIQDataMeasType
        {
            // IQ data settings follow the same pattern: one key per property, read by cast and
            // written directly.
            get { return (ListSequencerBasicIQDataMeasType)(m_Variables["Basic IQ Data Measurement Type"].Value); }
            set { m_Variables["Basic IQ Data Measurement Type"].Value = value; }
        }

        public double BasicIQDataDigitalIFBW
        {
            get { return (double)(m_Variables["Basic IQ Data Digital IF BW"].Value); }
            set { m_Variables["Basic IQ Data Digital IF BW"].Value = value; }
        }

        public double BasicIQDataMinSampleRate
        {
            get { return (double)(m_Variables["Basic IQ Data Min Sample Rate"].Value); }
            set { m_Variables["Basic IQ Data Min Sample Rate"].Value = value; }
        }

        public double BasicIQDataRFInputImpedance
        {
            get { return (double)(m_Variables["Basic IQ Data RF Input Impedance"].Value); }
            set { m_Variables["Basic IQ Data RF Input Impedance"].Value = value; }
        }
        #endregion Public Properties - BasicIQData Meas

        #region Public Properties - BasicTxPower Meas
        public double BasicTxPowerUpperLimit
        {
            // Upper and lower limits and their on/off states are four separate entries; the
            // setters do not link a limit to its state.
            get { return (double)(m_Variables["Basic TxPower Upper Limit"].Value); }
            set { m_Variables["Basic TxPower Upper Limit"].Value = value; }
        }

        public double BasicTxPowerLowerLimit
        {
            get { return (double)(m_Variables["Basic TxPower Lower Limit"].Value); }
            set { m_Variables["Basic TxPower Lower Limit"].Value = value; }
        }

        public bool BasicTxPowerUpperLimitState
        {
            get { return (bool)(m_Variables["Basic TxPower Upper Limit State"].Value); }
            set { m_Variables["Basic TxPower Upper Limit State"].Value = value; }
        }

        public bool BasicTxPowerLowerLimitState
        {
            get { return (bool)(m_Variables["Basic TxPower Lower Limit State"].Value); }
            set { m_Variables["Basic TxPower Lower Limit State"].Value = value; }
        }

        public double BasicTxPowerNoneDigitalIFBW
        {
            // Digital IF BW, filter type, filter BW and filter alpha are kept per format (None,
            // GsmEdge, WcdmaHspa, Cdma2000, OnexEvdo, Tdscdma), each under its own key.
            get { return (double)(m_Variables["Basic TxPower None Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower None Digital IF BW"].Value = value; }
        }
        public double BasicTxPowerGsmEdgeDigitalIFBW
        {
            get { return (double)(m_Variables["Basic TxPower GsmEdge Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower GsmEdge Digital IF BW"].Value = value; }
        }
        public double BasicTxPowerWcdmaHspaDigitalIFBW
        {
            get { return (double)(m_Variables["Basic TxPower WcdmaHspa Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower WcdmaHspa Digital IF BW"].Value = value; }
        }
        public double BasicTxPowerCdma2000DigitalIFBW
        {
            get { return (double)(m_Variables["Basic TxPower Cdma2000 Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower Cdma2000 Digital IF BW"].Value = value; }
        }
        public double BasicTxPowerOnexEvdoDigitalIFBW
        {
            get { return (double)(m_Variables["Basic TxPower OnexEvdo Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower OnexEvdo Digital IF BW"].Value = value; }
        }
        public double BasicTxPowerTdscdmaDigitalIFBW
        {
            get { return (double)(m_Variables["Basic TxPower Tdscdma Digital IF BW"].Value); }
            set { m_Variables["Basic TxPower Tdscdma Digital IF BW"].Value = value; }
        }

        //filter type
        public ListSequencerBandwidthFilterType BasicTxPowerNoneFilterType
        {
            // Filter-type enums exist for None, GsmEdge, Cdma2000 and OnexEvdo only.
            get { return (ListSequencerBandwidthFilterType)(m_Variables["Basic TxPower None Filter Type"].Value); }
            set { m_Variables["Basic TxPower None Filter Type"].Value = value; }
        }

        public ListSequencerBandwidthFilterType BasicTxPowerGsmEdgeFilterType
        {
            get { return (ListSequencerBandwidthFilterType)(m_Variables["Basic TxPower GsmEdge Filter Type"].Value); }
            set { m_Variables["Basic TxPower GsmEdge Filter Type"].Value = value; }
        }

        public bool BasicTxPowerWcdmaHspaRRCFilterState
        {
            // WcdmaHspa and Tdscdma keep a boolean RRC filter state in place of a filter-type
            // enum.
            get { return (bool)(m_Variables["Basic TxPower WcdmaHspa RRC Filter State"].Value); }
            set { m_Variables["Basic TxPower WcdmaHspa RRC Filter State"].Value = value; }
        }

        public ListSequencerBandwidthFilterType BasicTxPowerCdma2000FilterType
        {
            get { return (ListSequencerBandwidthFilterType)(m_Variables["Basic TxPower Cdma2000 Filter Type"].Value); }
            set { m_Variables["Basic TxPower Cdma2000 Filter Type"].Value = value; }
        }

        public ListSequencerBandwidthFilterType BasicTxPowerOnexEvdoFilterType
        {
            get { return (ListSequencerBandwidthFilterType)(m_Variables["Basic TxPower OnexEvdo Filter Type"].Value); }
            set { m_Variables["Basic TxPower OnexEvdo Filter Type"].Value = value; }
        }

        public bool BasicTxPowerTdscdmaRRCFilterState
        {
            get { return (bool)(m_Variables["Basic TxPower Tdscdma RRC Filter State"].Value); }
            set { m_Variables["Basic TxPower Tdscdma RRC Filter State"].Value = value; }
        }

        public double BasicTxPowerNoneFilterBW
        {
            // Filter BW entries are per format; setting one format's bandwidth leaves the others
            // unchanged.
            get { return (double)(m_Variables["Basic TxPower None Filter BW"].Value); }
            set { m_Variables["Basic TxPower None Filter BW"].Value = value; }
        }

        public double BasicTxPowerGsmEdgeFilterBW
        {
            get { return (double)(m_Variables["Basic TxPower GsmEdge Filter BW"].Value); }
            set { m_Variables["Basic TxPower GsmEdge Filter BW"].Value = value; }
        }

        public double BasicTxPowerWcdmaHspaFilterBW
        {
            get { return (double)(m_Variables["Basic TxPower WcdmaHspa Filter BW"].Value); }
            set { m_Variables["Basic TxPower WcdmaHspa Filter BW"].Value = value; }
        }

        public double BasicTxPowerCdma2000FilterBW
        {
            get { return (double)(m_Variables["Basic TxPower Cdma2000 Filter BW"].Value); }
            set { m_Variables["Basic TxPower Cdma2000 Filter BW"].Value = value; }
        }

        public double BasicTxPowerOnexEvdoFilterBW
        {
            get { return (double)(m_Variables["Basic TxPower OnexEvdo Filter BW"].Value); }
            set { m_Variables["Basic TxPower OnexEvdo Filter BW"].Value = value; }
        }

        public double BasicTxPowerTdscdmaFilterBW
        {
            get { return (double)(m_Variables["Basic TxPower Tdscdma Filter BW"].Value); }
            set { m_Variables["Basic TxPower Tdscdma Filter BW"].Value = value; }
        }

        public double BasicTxPowerNoneFilterAlpha
        {
            // Filter alpha entries are likewise per format.
            get { return (double)(m_Variables["Basic TxPower None Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower None Filter Alpha"].Value = value; }
        }

        public double BasicTxPowerGsmEdgeFilterAlpha
        {
            get { return (double)(m_Variables["Basic TxPower GsmEdge Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower GsmEdge Filter Alpha"].Value = value; }
        }

        public double BasicTxPowerWcdmaHspaFilterAlpha
        {
            get { return (double)(m_Variables["Basic TxPower WcdmaHspa Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower WcdmaHspa Filter Alpha"].Value = value; }
        }

        public double BasicTxPowerCdma2000FilterAlpha
        {
            get { return (double)(m_Variables["Basic TxPower Cdma2000 Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower Cdma2000 Filter Alpha"].Value = value; }
        }

        public double BasicTxPowerOnexEvdoFilterAlpha
        {
            get { return (double)(m_Variables["Basic TxPower OnexEvdo Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower OnexEvdo Filter Alpha"].Value = value; }
        }

        public double BasicTxPowerTdscdmaFilterAlpha
        {
            get { return (double)(m_Variables["Basic TxPower Tdscdma Filter Alpha"].Value); }
            set { m_Variables["Basic TxPower Tdscdma Filter Alpha"].Value = value; }
        }
        #endregion Public Properties - BasicTxPower Meas

        #region Public Properties - BasicEvmModAcc Meas
        public double BasicEvmDigitalIFBW
        {
            // The IF BW key spells "Basic Evm", while the other keys in this region spell "Basic
            // EVM".
            get { return (double)(m_Variables["Basic Evm Digital IF BW"].Value); }
            set { m_Variables["Basic Evm Digital IF BW"].Value = value; }
        }
        public ListSequencerBasicEvmModulationFormat BasicEvmFlexModulationFormat
        {
            get { return (ListSequencerBasicEvmModulationFormat)(m_Variables["Basic EVM Flexible Modulation Format"].Value); }
            set { m_Variables["Basic EVM Flexible Modulation Format"].Value = value; }
        }
        public int BasicEvmCodeWordLength
        {
            // Code word length, measurement interval and sync mode are stored and returned as
            // plain ints.
            get { return (int)(m_Variables["Basic EVM Code Word Length"].Value); }
            set { m_Variables["Basic EVM Code Word Length"].Value = value; }
        }
        public bool BasicEvmCompensateIQOffset
        {
            get { return (bool)(m_Variables["Basic EVM Compensate IQ Offset"].Value); }
            set { m_Variables["Basic EVM Compensate IQ Offset"].Value = value; }
        }
        public double BasicEvmSymbolRate
        {
            get { return (double)(m_Variables["Basic EVM Symbol Rate"].Value); }
            set { m_Variables["Basic EVM Symbol Rate"].Value = value; }
        }
        public int BasicEvmMeasInterval
        {
            get { return (int)(m_Variables["Basic EVM Meas Interval"].Value); }
            set { m_Variables["Basic EVM Meas Interval"].Value = value; }
        }
        public double BasicEvmLimitFreqError
        {
            // The three EVM limits are independent entries with no on/off state of their own here.
            get { return (double)(m_Variables["Basic EVM Limit Freq Error"].Value); }
            set { m_Variables["Basic EVM Limit Freq Error"].Value = value; }
        }
        public double BasicEvmLimitSymbolClockError
        {
            get { return (double)(m_Variables["Basic EVM Limit Symbol Clock Error"].Value); }
            set { m_Variables["Basic EVM Limit Symbol Clock Error"].Value = value; }
        }
        public double BasicEvmLimitRmsEvm
        {
            get { return (double)(m_Variables["Basic EVM Limit Rms Evm"].Value); }
            set { m_Variables["Basic EVM Limit Rms Evm"].Value = value; }
        }
        public int BasicEvmSyncMode
        {
            get { return (int)(m_Variables["Basic EVM Sync Mode"].Value); }
            set { m_Variables["Basic EVM Sync Mode"].Value = value; }
        }
        public ListSequencerBasicEvmRefFilter BasicEvmRefFilter
        {
            get { return (ListSequencerBasicEvmRefFilter)(m_Variables["Basic EVM Ref Filter"].Value); }
            set { m_Variables["Basic EVM Ref Filter"].Value = value; }
        }
        
        public double BasicEvmAlpha
        {
            get { return (double)(m_Variables["Basic EVM Alpha"].Value); }
            set { m_Variables["Basic EVM Alpha"].Value = value; }
        }
        #endregion Public Properties - BasicEvmModAcc Meas

        #region Public
        public PhysicsEnums.DetectorMode SemChannelDetector
        {
            // Keys in this region carry no measurement prefix, for example "ChannelDetector" and
            // "Display". The detector getters cast without the extra parentheses used elsewhere,
            // with the same effect.
            get { return (PhysicsEnums.DetectorMode)m_Variables["ChannelDetector"].Value; }
            set { m_Variables["ChannelDetector"].Value = value; }
        }

        public PhysicsEnums.DetectorMode SemOffsetDetector
        {
            get { return (PhysicsEnums.DetectorMode)m_Variables["OffsetDetector"].Value; }
            set { m_Variables["OffsetDetector"].Value = value; }
        }

        public Agilent.SA.GPSA.AverageType SemVbwAvgType
        {
            // SemVbwAvgType and SemVbwAvgTypeAuto are separate entries; setting the type does not
            // clear the auto flag.
            get { return (Agilent.SA.GPSA.AverageType)(m_Variables["VbwAvgType"].Value); }
            set { m_Variables["VbwAvgType"].Value = value; }
        }

        public bool SemVbwAvgTypeAuto
        {
            get { return (bool)(m_Variables["VbwAvgTypeAuto"].Value); }
            set { m_Variables["VbwAvgTypeAuto"].Value = value; }
        }

        public Sem.Display SemDisplay
        {
            get { return (Sem.Display)(m_Variables["Display"].Value); }
            set { m_Variables["Display"].Value = value; }
        }

        public MiscEnums.OnOff SemLimitLine
        {
            get { return (MiscEnums.OnOff)(m_Variables["LimitLine"].Value); }
            set { m_Variables["LimitLine"].Value = value; }
        }

        public Sem.RefType SemMeasType
        {
            get { return (Sem.RefType)(m_Variables["MeasType"].Value); }
            set { m_Variables["MeasType"].Value = value; }
        }

        public MiscEnums.OnOff SemPassFail
        {
            get { return (MiscEnums.OnOff)(m_Variables["PassFail"].Value); }
            set { m_Variables["PassFail"].Value = value; }
        }

        public double SemRrcFilterAlpha
        {
            get { return (double)(m_Variables["RrcFilterAlpha"].Value); }
            set { m_Variables["RrcFilterAlpha"].Value = value; }
        }

        public bool SemRrcFilterState
        {
            get { return (bool)(m_Variables["RrcFilterState"].Value); }
            set { m_Variables["RrcFilterState"].Value = value; }
        }

        public double SemChanIntegBw
        {
            get { return (double)(m_Variables["ChanIntegBw"].Value); }
            set { m_Variables["ChanIntegBw"].Value = value; }
        }

        public double SemChanSpan
        {
            get { return (double)(m_Variables["ChanSpan"].Value); }
            set { m_Variables["ChanSpan"].Value = value; }
        }

        public double SemChanResBw
        {
            get { return (double)(m_Variables["ChanResBw"].Value); }
            set { m_Variables["ChanResBw"].Value = value; }
        }

        public Sem.FilterType SemChanFilterType
        {
            get { return (Sem.FilterType)(m_Variables["ChanFilterType"].Value); }
            set { m_Variables["ChanFilterType"].Value = value; }
        }

        public double SemChanVideoBw
        {
            get { return (double)(m_Variables["ChanVideoBw"].Value); }
            set { m_Variables["ChanVideoBw"].Value = value; }
        }

        public double SemChanSweepTime
        {
            get { return (double)(m_Variables["ChanSweepTime"].Value); }
            set { m_Variables["ChanSweepTime"].Value = value; }
        }

        public double SemChanNoiseBwRatio
        {
            get { return (double)(m_Variables["ChanNoiseBwRatio"].Value); }
            set { m_Variables["ChanNoiseBwRatio"].Value = value; }
        }

        public double SemChanPwrRef
        {
            // Power, PSD and peak references are separate entries alongside the ChanPwrRefState
            // flag.
            get { return (double)(m_Variables["ChanPwrRef"].Value); }
            set { m_Variables["ChanPwrRef"].Value = value; }
        }

        public double SemChanPsdRef
        {
            // The key is "ChanPSDRef", capitalized differently from the property name.
            get { return (double)(m_Variables["ChanPSDRef"].Value); }
            set { m_Variables["ChanPSDRef"].Value = value; }
        }

        public double SemChanPeakRef
        {
            get { return (double)(m_Variables["ChanPeakRef"].Value); }
            set { m_Variables["ChanPeakRef"].Value = value; }
        }

        public bool SemChanPwrRefState
        {
            get { return (bool)(m_Variables["ChanPwrRefState"].Value); }
            set { m_Variables["ChanPwrRefState"].Value = value; }
        }
        public Sem.OffsetParameters[] SemOffsetParametersTable
        {
            // The offset parameter table and the three min-margin arrays below are separate
            // entries. Nothing here keeps their lengths consistent with each other.
            get { return (Sem.OffsetParameters[])(m_Variables["OffsetParametersTable"].Value); }
            set { m_Variables["OffsetParametersTable"].Value = value; }
        }

        public double[] SemOffsetMinMargin
        {
            get { return (double[])(m_Variables["OffsetMinMargin"].Value); }
            set { m_Variables["OffsetMinMargin"].Value = value; }
        }

        public double[] SemOffsetMinMarginLevel
        {
            get { return (double[])(m_Variables["OffsetMinMarginLevel"].Value); }
            set { m_Variables["OffsetMinMarginLevel"].Value = value; }
        }

        public double[] SemOffsetMinMarginFrequency
        {
            get { return (double[])(m_Variables["OffsetMinMarginFrequency"].Value); }
            set { m_Variables["OffsetMinMarginFrequency"].Value = value; }
        }
        #endregion Public
    }
}
