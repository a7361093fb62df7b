using System;
using System.Collections;
using System.Diagnostics;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.FFT;
using Agilent.SA.MAC.BTEnums;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// TransmitAnalysis calculate all the measurement results for transmit test.
    /// </summary>
    public class TransmitAnalysis : MacIQMeasBase
    {
        /// <summary>
        /// Set once the first Dispose completes, so later calls return at once and nothing is
        /// disposed twice.
        /// </summary>
        private bool m_disposed = false;
        
        private IBebopServer m_bebopServer;
        private FftConductor m_FftConductor;
        private FftResultsConductor m_FftResultsConductor;
        private BluetoothEngine m_BluetoothEngine;
        private OccupiedBWCalcEngine _obwEngine;

        /// <summary>
        /// One shared empty table. It is the default for IQAcquisitionTable and is reused as the
        /// StatusBits value when a capture buffer is analysed.
        /// </summary>
        private Hashtable m_emptyTable = new Hashtable();

        /// <summary>
        /// Upper bound on interleaved I/Q floats, not on complex samples. Acquisitions of more than
        /// half this many points are rejected in GetAcquisitionResults.
        /// </summary>
        private static int MAX_IQ_POINTS = IoUtils.MaxIQPoints;

        /// <summary>
        /// Gets/sets the source of the data provided to this MAC.
        /// </summary>
        public CaptureBufferEnums.DataSourceType DataSource
        {
            set { m_Variables["DataSource"].Value = value; }
            get { return (CaptureBufferEnums.DataSourceType)m_Variables["DataSource"].Value; }
        }

        /// <summary>
        /// Gets/sets the IQAcquisition table.
        /// </summary>
        public Hashtable IQAcquisitionTable
        {
            get 
            { 
                // Each read refreshes the stored variable from the acquisition handler's current
                // table, so callers always see the handler's live settings, never a stale copy.
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value; 
            }
        }

        /// <summary>
        /// Gets and sets the CaptureBuffer.
        /// </summary>
        public SingleArray CaptureBuffer 
        {
            // Holds interleaved I/Q floats for the stored-capture path. While it is null, running
            // with a non-Inputs data source produces no analysis and no completed event.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the Impedance for this MAC
        /// </summary>
        public double Impedance
        {
            set { m_Variables["Impedance"].Value = value; }
            get { return (double)m_Variables["Impedance"].Value; }
        }

        /// <summary>
        /// Gets the maximum number of points for IQ Data.
        /// </summary>
        public static int MaxIQPoints
        {
            get { return MAX_IQ_POINTS; }
        }

        /// <summary>
        /// Gets/sets the start marker of output power search in seconds.
        /// </summary>
        public double OutputPowerStartMarker
        {
            set { m_Variables["OutputPowerStartMarker"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the stop marker of output power search in seconds.
        /// </summary>
        public double OutputPowerStopMarker
        {
            set { m_Variables["OutputPowerStopMarker"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the start marker of GFSK (pi/4-QPSK) measurement in seconds.
        /// </summary>
        public double GFSKStartMarker
        {
            set { m_Variables["GFSKStartMarker"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the stop marker of GFSK (pi/4-QPSK) measurement in seconds.
        /// </summary>
        public double GFSKStopMarker
        {
            set { m_Variables["GFSKStopMarker"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the start marker of DPSK (DPSK/8DPSK) measurement in seconds.
        /// </summary>
        public double DPSKStartMarker
        {
            set { m_Variables["DPSKStartMarker"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the stop marker of DPSK (DPSK/8DPSK) measurement in seconds.
        /// </summary>
        public double DPSKStopMarker
        {
            set { m_Variables["DPSKStopMarker"].Value = value; }
        }
    
        /// <summary>
        /// Gets/sets the input packet type
        /// </summary>
        public BTEnums.PacketTypeEnum PacketTypeInput
        {
            set { m_Variables["PacketTypeInput"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the flag to use I/Q output offset for compensation.
        /// </summary>
        public bool IQCompensation
        {
            set { m_Variables["IQCompensation"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the flag to initialize 99% DEVM passing
        /// </summary>
        public bool Init99DEVM
        {
            set { m_Variables["Init99DEVM"].Value = value; }
        }
        
        /// <summary>
        /// Gets/sets the 8DPSK DEVM limit in percentage
        /// </summary>
        public float Limit8DPSK
        {
            set { m_Variables["Limit8DPSK"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the DQPSK DEVM limit in percentage
        /// </summary>
        public float LimitDQPSK
        {
            set { m_Variables["LimistDQPSK"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the Bluetooth BFP license state
        /// </summary>
        public bool LicensedBluetoothBFP
        {
            set { m_Variables["LicensedBluetoothBFP"].Value = value; }
        }

        /// <summary>
        /// Gets/sets the Bluetooth 3FP license state
        /// </summary>
        public bool LicensedBluetooth3FP
        {
            set { m_Variables["LicensedBluetooth3FP"].Value = value; }
        }

        public double Span
        {
            set { m_Variables["Span"].Value = value; }
        }

        /// <summary>
        /// Gets/sets burst synchronizer mode
        /// </summary>
        public BurstSyncType BurstSyncType
        {
            set { m_Variables["BurstSyncType"].Value = value; }
        }

        /// <summary>
        /// Sets the BebopServer
        /// </summary>
        public IBebopServer BebopServer
        {
            set { m_bebopServer = value; }
        }

   
        #region Result Access Property
        /// <summary>
        /// Gets magnitude squared in dB of the IQ search data
        /// </summary>
        public ArraySegmentEx<float> IQ_Data_MagSqrLog 
        {
            get { return (ArraySegmentEx<float>)m_Variables["IQ_MagSqrLog_Trace"].Value; }
        }

        /// <summary>
        /// Gets The actual data count that FFT used
        /// </summary>
        public int FftDataUsed
        {
            get { return (int)m_Variables["FftDataUsed"].Value; }
        }

        /// <summary>
        /// Gets FFT of search data.
        /// </summary>
        public ArraySegmentEx<float> FftData_MagSqrLog
        {
            get { return (ArraySegmentEx<float>)m_Variables["FftData_MagSqrLog_Trace"].Value; }
        }

        /// <summary>
        /// Gets the actual RF spectrum RBW.
        /// </summary>
        public double ActualRfSpectrumRBW
        {
            get { return (double)m_Variables["ActualRfSpectrumRBW"].Value; }
        }

        /// <summary>
        /// Gets the sample rate in Hz.
        /// </summary>
        public double SampleRate
        {
            get { return (double)m_Variables["SampleRate"].Value; }
        }

        /// <summary>
        /// Both buffers get their full capacity in PrepareResources and are then resized to a
        /// logical length of zero, so later Resize calls stay within that capacity.
        /// </summary>
        private ArraySegmentEx<float> m_AcqData = new ArraySegmentEx<float>();
        private ArraySegmentEx<float> m_FftData = new ArraySegmentEx<float>();
        /// <summary>
        /// Gets the acquired IQ data pair.
        /// </summary>
        public ArraySegmentEx<float> AcqData
        {
            get { return m_AcqData; }
        }

        /// <summary>
        /// Gets the maximun of envelope power of RF
        /// </summary>
        public double MaxRfEnvPower
        {
            get { return (double)m_Variables["MaxRfEnvPower"].Value; }
        }

        /// <summary>
        /// Gets the error status of the measurement
        /// </summary>
        public ErrorStatus BluetoothResult_ErrorStatus
        {
            get { return (ErrorStatus)m_Variables["ErrorStatus"].Value; }
        }

        /// <summary>
        /// Gets the demodulated data in Hz
        /// </summary>
        public ArraySegmentEx<float> BluetoothResult_TraceHz
        {
            get { return (ArraySegmentEx<float>)m_Variables["DemodData"].Value; }
        }

        /// <summary>
        /// Gets the block frequency error in volts.
        /// </summary>
        public ArraySegmentEx<float> BluetoothResult_BlockFreqErrorV
        {
            get { return (ArraySegmentEx<float>)m_Variables["BlockFreqErrorV"].Value; }
        }

        /// <summary>
        /// Gets the demodulated bits in volts.
        /// </summary>
        public ArraySegmentEx<float> BluetoothResult_DemodBitsV
        {
            get { return (ArraySegmentEx<float>)m_Variables["DemodBitsBin"].Value; }
        }

        /// <summary>
        /// Gets the Access Address
        /// </summary>
        public float[] BluetoothResult_LEAdvAV
        {
            get { return (float[])m_Variables["LEAdvA"].Value; }
        }
        /// <summary>
        /// Gets the RMS DEVMs in volts.
        /// </summary>
        public ArraySegmentEx<float> BluetoothResult_RmsDEVMV
        {
            get { return (ArraySegmentEx<float>)m_Variables["RmsDEVMV"].Value; }
        }

        /// <summary>
        /// Gets the peak DEVMs in volts.
        /// </summary>
        public ArraySegmentEx<float> BluetoothResult_PeakDEVMV
        {
            get { return (ArraySegmentEx<float>)m_Variables["PeakDEVMV"].Value; }
        }
        
        /// <summary>
        /// Gets the packet type extracted from header
        /// </summary>
        public PacketTypeEnum BluetoothResult_PacketType
        {
            get { return (PacketTypeEnum)m_Variables["PacketType"].Value; }
        }
        
        /// <summary>
        /// Gets the payload data
        /// </summary>
        public int BluetoothResult_Payload
        {
            get { return (int)m_Variables["Payload"].Value; }
        }
        
        /// <summary>
        /// Gets the length of found payload data
        /// </summary>
        public int BluetoothResult_PayloadLength
        {
            get { return (int)m_Variables["PayloadLength"].Value; }
        }

        /// <summary>
        /// Gets the average power between 9 and 13 Micro secs (in W).
        /// </summary>
        public double BluetoothResult_GFSKAvgPower
        {
            get { return (double)m_Variables["GFSKAvgPower"].Value; }
        }

        /// <summary>
        /// Gets the averga power after 13 Micro secs (in W).
        /// </summary>
        public double BluetoothResult_DPSKAvgPower
        {
            get { return (double)m_Variables["DPSKAvgPower"].Value; }
        }

        /// <summary>
        /// Gets the recovered bits.
        /// </summary>
        public int BluetoothResult_MeasuredBits
        {
            get { return (int)m_Variables["MeasuredBits"].Value; }
        }

        /// <summary>
        /// Gets number of errored bits.
        /// </summary>
        public int BluetoothResult_ErrorBits
        {
            get { return (int) m_Variables["ErrorBits"].Value; }
        }

        /// <summary>
        /// Gets the bit error rate.
        /// </summary>
        public double BluetoothResult_BER { get { return (double)m_Variables["BER"].Value; } }

        /// <summary>
        /// Gets the header frequency offset
        /// </summary>
        public double BluetoothResult_HeaderFreqOffset { get { return (double)m_Variables["HeaderFreqOffset"].Value; } }

        /// <summary>
        /// Gets the maximum positive frequency error
        /// </summary>
        public double BluetoothResult_MaxPosBlockFreqError { get { return (double)m_Variables["MaxPosBlockFreqError"].Value; } }

        /// <summary>
        /// Gets the maximum negative frequency error
        /// </summary>
        public double BluetoothResult_MaxNegBlockFreqError { get { return (double)m_Variables["MaxNegBlockFreqError"].Value; } }


        /// <summary>
        /// Gets the packet RMS DEVM
        /// </summary>
        public double BluetoothResult_MaxRmsDEVM { get { return (double)m_Variables["MaxRmsDEVM"].Value; } }

        /// <summary>
        /// Gets the packet peak DEVM
        /// </summary>
        public double BluetoothResult_MaxPeakDEVM { get { return (double)m_Variables["MaxPeakDEVM"].Value; } }

        /// <summary>
        /// Gets the 99-percentile DEVM
        /// </summary>
        public double BluetoothResult_NinetyNinthPercentileDEVM{ get { return (double)m_Variables["NinetyNinthPercentileDEVM"].Value; } }

        /// <summary>
        /// Gets the pass percentage for 99% DEVM
        /// </summary>
        public double BluetoothResult_DEVM99PassPercent { get { return (double)m_Variables["DEVM99PassPercent"].Value; } }

        /// <summary>
        /// Gets the guard inerval
        /// </summary>
        public double BluetoothResult_GuardInterval { get { return (double)m_Variables["GuardInterval"].Value; } }
        
        /// <summary>
        /// Gets the number of iterated blocks.
        /// </summary>
        public int BluetoothResult_BlocksIterated { get { return (int)m_Variables["BlocksIterated"].Value; } }

        /// <summary>
        /// Gets peak power in the measured region
        /// </summary>
        public double BluetoothResult_PeakPower { get { return (double) m_Variables["PeakPower"].Value; } }

        /// <summary>
        /// Gets average power in the measured region
        /// </summary>
        public double BluetoothResult_AvgPower { get { return (double)m_Variables["AvgPower"].Value; } }

        /// <summary>
        /// Gets carrier frequency (in Hz)
        /// </summary>
        public double BluetoothResult_CarrierFreq { get { return (double)m_Variables["CarrierFreq"].Value; } }

        /// <summary>
        /// Gets the average peak of f1*
        /// </summary>
        public double BluetoothResult_DeltaF1Avg { get { return (double)m_Variables["DeltaF1Avg"].Value; } }

        /// <summary>
        /// Gets the number of passed points of Max|F1|
        /// </summary>
        public int BluetoothResult_DeltaF1Groups { get { return (int)m_Variables["DeltaF1Groups"].Value; } }

         /// <summary>
        /// Gets the number of passed points of Max|F2|
        /// </summary>
        public double BluetoothResult_DeltaF2Passes { get { return (double)m_Variables["DeltaF2Passes"].Value; } }

        /// <summary>
        /// Gets the average peak f2|*
        /// </summary>
        public double BluetoothResult_DeltaF2Avg { get { return (double)m_Variables["DeltaF2Avg"].Value; } }

         /// <summary>
        /// Gets the number of passed points of Max|F1|
        /// </summary>
        public int BluetoothResult_DeltaF2Groups { get { return (int)m_Variables["DeltaF2Groups"].Value; } }

        /// <summary>
        /// Gets max|f1| peak
        /// </summary>
        public double BluetoothResult_MaxDeltaF1Max { get { return (double)m_Variables["MaxDF1Max"].Value; } }

        /// <summary>
        /// Gets min|f1| peak
        /// </summary>
        public double BluetoothResult_MinDeltaF1Max { get { return (double)m_Variables["MinDF1Max"].Value; } }

        /// <summary>
        /// Gets max|f2| peak
        /// </summary>
        public double BluetoothResult_MaxDeltaF2Max { get { return (double)m_Variables["MaxDF2Max"].Value; } }

        /// <summary>
        /// Get min|f2| peak
        /// </summary>
        public double BluetoothResult_MinDeltaF2Max { get { return (double)m_Variables["MinDF2Max"].Value; } }

        /// <summary>
        /// Gets the maximum frequency (in Hz)
        /// </summary>
        public double BluetoothResult_MaxFreq { get { return (double)m_Variables["MaxFreq"].Value; } }
 
        /// <summary>
        /// Gets the maximum drift (in Hz)
        /// </summary>
        public double BluetoothResult_MaxDrift { get { return (double)m_Variables["MaxDrift"].Value; } }

        /// <summary>
        /// Gets the maximum drift rate (in Hz/50us)
        /// </summary>
        public double BluetoothResult_MaxDriftRate { get { return (double)m_Variables["MaxDriftRate"].Value; } }

        /// <summary>
        /// Never assigned here, so it keeps its default of 0 unless set elsewhere in the class.
        /// </summary>
        private int m_currentBurst;
        /// <summary>
        /// Gets the current burst selected in the view results dialog.
        /// </summary>
        public int BluetoothResult_CurrentBurst { get { return m_currentBurst; } }

        #endregion
        


        /// <summary>
        /// Engines are disabled before they are disposed, so they stop working before their
        /// resources go. The fields are cleared even when called from a finalizer, and the base
        /// class is disposed before the object is marked disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;
            if (disposing)
            {
                if (m_FftConductor != null)
                    m_FftConductor.Dispose();
                if (m_BluetoothEngine != null)
                {
                    m_BluetoothEngine.Enabled = false;
                    m_BluetoothEngine.Dispose();
                }
                if (_obwEngine != null)
                {
                    _obwEngine.Enabled = false;
                    _obwEngine.Dispose();
                }
            }
            // Release unmanaged resources, not in this case.
            m_FftConductor = null;
            m_BluetoothEngine = null;
            _obwEngine = null;
            base.Dispose(disposing);
            m_disposed = true;
        }

        public override void Initialize(IMac handler)
        {
            // The base must initialize first, because the array manager and handler state used
            // below come from it.
            base.Initialize(handler);

            ArrayManager<float> arrayMgr = GetArrayManagerMac<float>();

            // Initialize objects
            m_FftConductor = new FftConductor();
            m_FftConductor.AddParentArrayManagerObserver(ArrayManagerObserver);
            // Sized to MAX_IQ_POINTS so it can hold results for the largest acquisition
            // GetAcquisitionResults accepts.
            m_FftResultsConductor = new FftResultsConductor(arrayMgr, MAX_IQ_POINTS);
            m_BluetoothEngine = new BluetoothEngine(handler, m_bebopServer, arrayMgr);
            // Size 524288 matches the FFT buffer allocated in PrepareResources. Occupied bandwidth
            // is set to 99 % of power, with the x-dB bandwidth at -20 dB.
            _obwEngine = new OccupiedBWCalcEngine(false, 524288);
            _obwEngine.AddParentArrayManagerObserver(ArrayManagerObserver);
            _obwEngine.OBWPercentagePwr = 99;
            _obwEngine.Xdb = -20.0;
        }

        /// <summary>
        /// Base variables must exist before the shared and helper-specific ones are added, because
        /// the helpers and the typed properties index m_Variables by these names.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // Shared variables
            m_Variables.Add("Impedance", 50.0);
            m_Variables.Add("DataSource", CaptureBufferEnums.DataSourceType.Inputs);
            // Starts as the shared empty table; the IQAcquisitionTable getter replaces it with the
            // handler's table on first read.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
            // Initialize variables
            TXMacHelpers.SetupIQVariables(m_Variables);
            TXMacHelpers.SetupFftVariables(m_Variables);
            TXMacHelpers.SetupObwVariable(m_Variables);
            TXMacHelpers.SetupBluetoothVariables(m_Variables);
        }

        protected override void AbortTask()
        {
            // Base abort runs first, then the Bluetooth engine is told to stop. Only that engine
            // has an abort hook here.
            base.AbortTask();

            // Abort next level engines        
            m_BluetoothEngine.Abort();
        }

        protected override void SetupTask()
        {
            base.SetupTask();

            // Setup Acquisition
            m_IQAcqHandler.Setup();
            // Preview and sample interval only apply to live inputs. For a stored capture the
            // sample interval comes from SaveCaptureResults instead.
            if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
            {
                m_IQAcqHandler.PreviewSettings();
                m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            }

            // Setup engines
            m_BluetoothEngine.Setup();
        }

        protected override void ExecuteTask()
        {
            Trace.WriteLine("TransmitAnalysis.ExecuteTask() called");

            // An aborted run neither acquires nor analyses. Live inputs continue through
            // ExecutePostAcqProcess, while a stored capture is analysed synchronously here.
            if (!m_Aborted)
            {
                if (DataSource == CaptureBufferEnums.DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        /// <summary>
        /// The order is required: acquisition data and metadata must be copied into m_Variables and
        /// m_AcqData before analysis reads them. The completed event fires only after the results
        /// exist.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            if (m_Aborted)
                return;

            // Transfer the data from acqData to member varialbles, resize the memory in member varibales
            GetAcquisitionResults();

            // Call analysis.
            ExecuteTXAnalysis();

            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// Reporcess current selected results after user clicked X dB or Power % setting
        public void ReprocessResults()
        {
            // Status bits from the previous run are cleared, so flags raised by the earlier
            // analysis do not carry over into the reprocessed results.
            if (m_Aborted)
                return;

            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            ExecuteTXAnalysis();
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Order matters. IQ and FFT results fill the variables that the occupied-bandwidth and
        /// Bluetooth steps read afterwards.
        /// </summary>
        private void ExecuteTXAnalysis()
        {
            // First get all the variables needed for BluetoothEngine
            // - Overlay variables - Acq and CA only
            TXMacHelpers.GetIQResults(m_Variables, m_FftResultsConductor, m_AcqData);

            // - FFT results
            TXMacHelpers.GetFftResults(m_Variables, m_FftConductor, m_FftResultsConductor, m_FftData);

            // Call Occupied BW
            // 3FPonly
            if ((bool)m_Variables["LicensedBluetooth3FP"].Value &&
                    ((BTEnums.PacketTypeEnum)m_Variables["PacketTypeInput"].Value == BTEnums.PacketTypeEnum.AutoDetect)
               )
            {
                // Occupied bandwidth is computed only when the 3FP license is present and the
                // packet type is AutoDetect. Otherwise it reports 0.0 rather than a stale value.
                TXMacHelpers.GetOBWResults(m_Variables, _obwEngine);
            }
            else
                m_Variables["OccupiedBW"].Value = 0.0;

            // Now do Bluetooth Engine
            TXMacHelpers.GetBluetoothResults(m_Variables, m_BluetoothEngine, m_AcqData);
        }

        /// <summary>
        /// Returns without changes when there is no data or the data would overflow the buffer, for
        /// example more than MaxIQPoints/2 complex points. Analysis then runs on the previous
        /// m_AcqData.
        /// </summary>
        private void GetAcquisitionResults()
        {
            if ((m_IQAcqHandler.DataFloat == null) || (m_IQAcqHandler.ActualAcquisitionPoints*2 > MAX_IQ_POINTS))
                return;

            // Check buffer size
            int iDataSize = m_IQAcqHandler.ActualAcquisitionPoints * 2;
            // Resize stays within the capacity reserved in PrepareResources, because the check
            // above caps iDataSize at MAX_IQ_POINTS.
            if (m_AcqData.Length != iDataSize)
                m_AcqData.Resize(iDataSize);
            m_AcqData.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, iDataSize);

            // Get acqHandler results
            m_Variables["DataFormat"].Value = m_IQAcqHandler.DataFormat;
            // These lines share the handler's variable objects rather than copying values, so both
            // tables refer to the same entries until one of them is replaced.
            m_Variables["ActualAcqTime"] = m_IQAcqHandler.Variables["ActualAcqTime"];
            m_Variables["SampleInterval"] = m_IQAcqHandler.Variables["SampleInterval"];
            m_Variables["ActualAcquisitionPoints"] = m_IQAcqHandler.Variables["ActualAcquisitionPoints"];
            m_Variables["ActualIFBW"] = m_IQAcqHandler.Variables["ActualIFBW"];
            m_Variables["StatusBits"].Value = m_IQAcqHandler.Variables["StatusBits"].Value;
        }

        /// <summary>
        /// Used to save Web Data Collection results by ConfigurableBluetoothMeasManager
        /// </summary>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
        }

        private void RunBebopEngineForCaptureBuffer()
        {
            if (CaptureBuffer == null)
                return;

            // Capture metadata is pushed back into the handler, so handler-based consumers see the
            // same timing as the stored capture.
            m_IQAcqHandler.Variables["ActualAcqTime"] = m_Variables["ActualAcqTime"];
            m_IQAcqHandler.Variables["SampleInterval"] = m_Variables["SampleInterval"];
            m_IQAcqHandler.Variables["ActualAcquisitionPoints"] = m_Variables["ActualAcquisitionPoints"];
            m_IQAcqHandler.Variables["ActualIFBW"] = m_Variables["ActualIFBW"];

            // The whole capture is copied into the handler's float buffer, so that buffer must be
            // at least CaptureBuffer.Length long.
            NativeArray.CopyTo(CaptureBuffer, m_IQAcqHandler.DataFloat, 0, 0, CaptureBuffer.Length);
            int iDataSize = CaptureBuffer.Length;
            if (m_AcqData.Length != iDataSize)
                m_AcqData.Resize(iDataSize);
            NativeArray.CopyTo(CaptureBuffer, m_AcqData.InnerArray(), 0, m_AcqData.InnerLowerBound, CaptureBuffer.Length);

            // A stored capture has no acquisition status, so the empty table stands in for status
            // flags.
            m_Variables["StatusBits"].Value = m_emptyTable;

            // Call aqualysis.
            ExecuteTXAnalysis();

            // The completed event is skipped if an abort arrived during the analysis.
            if (!m_Aborted)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }


        public override void PrepareResources()
        {
            base.PrepareResources();

            // Capacity is reserved at the maximum size up front, then the logical length is set to
            // zero. Later resizes therefore do not need to reallocate during a measurement.
            AllocSegment(m_AcqData, MAX_IQ_POINTS);
            m_AcqData.Resize(0);
            AllocSegment(m_FftData, 524288);
            m_FftData.Resize(0);

            m_FftConductor.PrepareResources();
            m_FftResultsConductor.PrepareResources();

            m_BluetoothEngine.Enabled = true;
            m_BluetoothEngine.PrepareResources();

            _obwEngine.Enabled = true;
        }

        /// <summary>
        /// This mirrors PrepareResources: engines release first and are disabled, and only then
        /// does the base release its resources.
        /// </summary>
        public override void ReleaseResources()
        {
            m_FftConductor.ReleaseResources();
            m_FftResultsConductor.ReleaseResources();
            m_BluetoothEngine.ReleaseResources();
            m_BluetoothEngine.Enabled = false;

            _obwEngine.Enabled = false;

            base.ReleaseResources();
        }
    }

    public class TransmitAnalysisConstants
    {
        public const int MAX_BLOCK_NUM = 300;
        public const int MAX_FFT_POINTS = 16384;
        public const double RF_SPECTRUM_RBW = 10e3;
        public const double BURST_THRESHOLD_HOLD = -70; // dB

        //Sample rate stuff
        public const double BT_SYMBOL_RATE_1M = 1e6;
        public const double BT_SYMBOL_RATE_2M = 2e6;
    }
}
