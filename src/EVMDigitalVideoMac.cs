/*
 * Drives an error-vector measurement on digital video signals by pairing an IQ acquisition handler
 * (m_IQAcqHandler) with a Bebop demodulation handler (m_Bebop). Settings and results are entries
 * of the shared m_Variables table, and the properties here only read or write those entries.
 * Initialize must run first: it creates m_Bebop and couples the setting and result entries with
 * the handler's own table. Setup then sizes the run, and Execute hands the run to m_Thread.
 * ExecuteTask either starts an IQ acquisition (handled in ExecutePostAcqProcess) or copies
 * CaptureBuffer; both paths fill m_iqRawDataVr and start m_Bebop, and OnBebopDone applies clock
 * compensation, may rerun for the two-pass TPS flow, and raises Completed.
 */
namespace Agilent.SA.MAC
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;

    using Agilent.Common.MemoryManager;
    using Agilent.SA.InstInterfaces;
    using Agilent.SA.MAC.CaptureBufferEnums;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.Physics;
    using Keysight.NativeMemory.Arrays;
    #endregion

    /// <summary>
    /// Measurement engine class; its settings and results are kept in m_Variables by string key, so
    /// renaming a key in one place breaks the matching property, the default in ConstructVariables
    /// and the coupling in ConstructRelations.
    /// </summary>
    [MacEngine("EVMDigitalVideo Measurement Class", "Measurement")]
    public class EVMDigitalVideoMac : MacIQMeasBase
    {


        #region Constants

        /// <summary>
        /// Default center frequency of 474 MHz.
        /// </summary>
        public const double DEFAULT_CENTER_FREQUENCY = 4.74E8;
        /// <summary>
        /// Reference bandwidth in GetAcquisitionTime: dividing it by DvbSystemBandwidth scales the
        /// symbol time, so an 8 MHz system gives a factor of 1 and a 7 MHz system gives 8/7.
        /// </summary>
        public const double DEFAULT_IFBW = 8e6;
        public const double DEFAULT_PREFILTER_BW = 7e6;
        /// <summary>
        /// Default for the dvbSamplingFrequency entry (15 MHz); ExecutePostAcqProcess overwrites it
        /// with the rate actually used by the acquisition.
        /// </summary>
        public const double DEFAULT_SAMPLING_RATE = 1.5e7;
        /// <summary>
        /// Capacity of m_iqRawDataVr in acquisition points; PrepareResources allocates two floats
        /// per point, so 8,000,000 floats.
        /// </summary>
        public const int MAX_ACQUISITION_POINTS = 4000000;

        #endregion

        #region  Variables
        /// <summary>
        /// Demodulation handler, created once in Initialize and reused; Setup, the run methods and
        /// Dispose all assume it exists after Initialize.
        /// </summary>
        private BebopEVMDigitalVideoHandler m_Bebop;
        /// <summary>
        /// Kept so the same delegate can be unsubscribed from m_Bebop.Completed on a later
        /// Initialize or in Dispose.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;
        /// <summary>
        /// User's demodulated symbol count, saved by SetupTask before TPS or auto-tune mode
        /// overrides DvbNumDemodSymbols; OnBebopDone restores it for the second TPS pass.
        /// </summary>
        private int m_DVBNumDemodSymbols;
        #endregion

        #region Externals Properties
        /// <summary>
        /// Read-only; ConstructVariables sets it to 142 and nothing in this class changes it.
        /// </summary>
        [Category("EVMDigitalVideo Parameters")]
        public int TotalNumSymbols
        {
            get
            {
                return (int)m_Variables[NameStrings.TotalNumSymbols].Value;
            }
        }
        /// <summary>
        /// Turns on the two-pass TPS flow: SetupTask and OnBebopDone switch DvbNumDemodSymbols
        /// between a long first pass (200 or 136 symbols) and the user's count.
        /// </summary>
        [Category("EVMDigitalVideo Parameters")]
        public bool TPSState
        {
            get
            {
                return (bool)m_Variables[NameStrings.TPSState].Value;
            }
            set
            {
                m_Variables[NameStrings.TPSState].Value = value;
            }
        }
        /// <summary>
        /// Pass counter for the TPS flow: 0 means the long pass is next or running, 1 means the
        /// pass with the user's symbol count; SetupTask and OnBebopDone reset it to 0.
        /// </summary>
        [Category("EVMDigitalVideo Parameters")]
        public int TPSCounter
        {
            get
            {
                return (int)m_Variables[NameStrings.TPSCounter].Value;
            }
            set
            {
                m_Variables[NameStrings.TPSCounter].Value = value;
            }
        }
        /// <summary>
        /// When true, SetupTask saves the user's symbol count and forces 136 symbols, and
        /// OnBebopDone raises Completed at once without clock compensation or a rerun.
        /// </summary>
        public bool AutoTuneFlag
        {
            get
            {
                return (bool)m_Variables[NameStrings.AutoTuneFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.AutoTuneFlag].Value = value;
            }
        }

        /// <summary>
        /// Clock-compensation flag held in a plain field rather than m_Variables, so
        /// ReleaseResources leaves it alone; SetupTask sets it back to false, and the first
        /// OnBebopDone after that latches ClockError into ClockErrReg and sets it true.
        /// </summary>
        private bool m_compensateClockRateState = false;
        public bool CompensateClockRateState
        {
            get
            {
                return m_compensateClockRateState;
            }
            set
            {
                m_compensateClockRateState = value;
            }
        }
        /// <summary>
        /// Becomes true once DvbSampleClockAdjust has been corrected for the current setup; from
        /// then on OnBebopDone adds ClockErrReg to each reported dvbClockError instead of
        /// correcting the clock again.
        /// </summary>
        private bool m_compensateOnceControl = false;
        public bool CompensateOnceControl
        {
            get
            {
                return m_compensateOnceControl;
            }
            set
            {
                m_compensateOnceControl = value;
            }
        }
        /// <summary>
        /// Clock error latched from the first result after SetupTask; used both for the one-time
        /// DvbSampleClockAdjust correction and as the offset added to later clock-error results.
        /// </summary>
        private double m_clockErrReg = 0.0;
        public double ClockErrReg
        {
            get
            {
                return m_clockErrReg; 
            }
            set
            {
                m_clockErrReg = value;
            }
        }
        #endregion

        #region MAC parameters
        /// <summary>
        /// Server handed to the BebopEVMDigitalVideoHandler constructor; it is read only when
        /// Initialize first creates m_Bebop, so a later change does not reach the existing handler.
        /// </summary>
        [Category("EVMDigitalVideoMac BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)m_Variables["BebopServer"].Value;
            }
            set
            {
                m_Variables["BebopServer"].Value = value;
            }
        }

        /// <summary>
        /// Stored under "dvbStd" but, unlike most settings, not coupled to m_Bebop in
        /// ConstructRelations, so its value stays in this table.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbStd
        {
            get
            {
                return (int)m_Variables["dvbStd"].Value;
            }
            set
            {
                m_Variables["dvbStd"].Value = value;
            }
        }

        /// <summary>
        /// Carrier mode value; 2048 selects the 200-symbol TPS pass, any other value the 136-symbol
        /// pass, and GetAcquisitionTime divides it by 2048 in integer arithmetic, so 8192 gives a
        /// symbol-time factor of 4.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbMode
        {
            get
            {
                return (int)m_Variables["dvbMode"].Value;
            }
            set
            {
                m_Variables["dvbMode"].Value = value;
            }
        }

        /// <summary>
        /// Divisor of the 224 base in GetAcquisitionTime, in integer arithmetic: 4 adds 56, 8 adds
        /// 28, 32 adds 7; zero would make that division throw.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbGuardInterval
        {
            get
            {
                return (int)m_Variables["dvbGuardInterval"].Value;
            }
            set
            {
                m_Variables["dvbGuardInterval"].Value = value;
            }
        }

        /// <summary>
        /// System bandwidth in Hz; it scales the symbol time in GetAcquisitionTime and divides the
        /// clock correction in OnBebopDone, so a zero value would yield infinity there.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbSystemBandwidth
        {
            get
            {
                return (int)m_Variables["dvbSystemBandwidth"].Value;
            }
            set
            {
                m_Variables["dvbSystemBandwidth"].Value = value;
            }
        }

        /// <summary>
        /// Number of symbols demodulated per run; SetupTask and OnBebopDone overwrite it in TPS and
        /// auto-tune modes, and GetAcquisitionTime sizes the capture from it plus two symbols.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbNumDemodSymbols
        {
            get
            {
                return (int)m_Variables["dvbNumDemodSymbols"].Value;
            }
            set
            {
                m_Variables["dvbNumDemodSymbols"].Value = value;
            }

        }

        /// <summary>
        /// Backed by the "dvbAnalysisSymNum" key, not a key named after this property.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public int AnalysisSymIndex
        {
            get
            {
                return (int)m_Variables["dvbAnalysisSymNum"].Value;
            }
            set
            {
                m_Variables["dvbAnalysisSymNum"].Value = value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public bool DvbMirrorSpectrumFlag
        {
            get
            {
                return (bool)m_Variables["dvbMirrorSpectrumFlag"].Value;
            }
            set
            {
                m_Variables["dvbMirrorSpectrumFlag"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public float DvbSamplingFrequency
        {
            get
            {
                return (float)m_Variables["dvbSamplingFrequency"].Value;
            }
            set
            {
                m_Variables["dvbSamplingFrequency"].Value = value;
            }
        }

        /// <summary>
        /// Sample-clock correction coupled into m_Bebop; OnBebopDone adds ClockErrReg * 7 / 8 /
        /// DvbSystemBandwidth once per setup, e.g. an error of 16 at 8 MHz bandwidth adds 1.75e-6.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public float DvbSampleClockAdjust
        {
            get
            {
                return (float)m_Variables["dvbSampleClockAdjust"].Value;
            }
            set
            {
                m_Variables["dvbSampleClockAdjust"].Value = value;
            }
        }

        /// <summary>
        /// Enables the clock-compensation steps in OnBebopDone; held in a field rather than
        /// m_Variables, so it is neither coupled to m_Bebop nor reset by ReleaseResources.
        /// </summary>
        private bool m_dvbSampleClockAdjustState = true;
        [Category("EVMDigitalVideoMac Parameters")]
        public bool DvbSampleClockAdjustState
        {
            get
            {
                return m_dvbSampleClockAdjustState;
            }
            set
            {
                m_dvbSampleClockAdjustState = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public bool DvbDoBlindEQFlag
        {
            get
            {
                return (bool)m_Variables["dvbDoBlindEQFlag"].Value;
            }
            set
            {
                m_Variables["dvbDoBlindEQFlag"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbModulationType
        {
            get
            {
                return (int)m_Variables["dvbModulationType"].Value;
            }
            set
            {
                m_Variables["dvbModulationType"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public int DvbAlpha
        {
            get
            {
                return (int)m_Variables["dvbAlpha"].Value;
            }
            set
            {
                m_Variables["dvbAlpha"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public string DvbEVMType
        {
            get
            {
                return (string)m_Variables["dvbEVMType"].Value;
            }
            set
            {
                m_Variables["dvbEVMType"].Value = value;
            }
        }

        /// <summary>
        /// Backed by the "dvbTransmissionMode" key; ConstructVariables defaults it to
        /// "Non-Hierarchical".
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public string DvbTransmissionType
        {
            get
            {
                return (string)m_Variables["dvbTransmissionMode"].Value;
            }
            set
            {
                m_Variables["dvbTransmissionMode"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public string DvbHPCodeRate
        {
            get
            {
                return (string)m_Variables["dvbHPCodeRates"].Value;
            }
            set
            {
                m_Variables["dvbHPCodeRates"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public string DvbLPCodeRate
        {
            get
            {
                return (string)m_Variables["dvbLPCodeRates"].Value;
            }
            set
            {
                m_Variables["dvbLPCodeRates"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public string DvbInnerInterleaver
        {
            get
            {
                return (string)m_Variables["dvbInnerInterlvType"].Value;
            }
            set
            {
                m_Variables["dvbInnerInterlvType"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public bool DvbNullPacketFlag
        {
            get
            {
                return (bool)m_Variables["dvbNullPacketFlag"].Value;
            }
            set
            {
                m_Variables["dvbNullPacketFlag"].Value = value;
            }
        }

        /// <summary>
        /// Backed by the "dvbOutofBandRejectionFilteringFlag" key.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public bool DvbOutofBandFilteringFlag
        {
            get
            {
                return (bool)m_Variables["dvbOutofBandRejectionFilteringFlag"].Value;
            }
            set
            {
                m_Variables["dvbOutofBandRejectionFilteringFlag"].Value = value;
            }
        }

        /// <summary>
        /// Default is -1*1125/360.0: the integer product -1125 is divided by the double 360.0,
        /// giving -3.125.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public double SymTimeAdj
        {
            get
            {
                return (double)m_Variables["dvbSymTimeAdj"].Value;
            }
            set
            {
                m_Variables["dvbSymTimeAdj"].Value = value;
            }
        }

        /// <summary>
        /// Tracking flags default to true in ConstructVariables but
        /// ResetBebopTracesAndScalarResults sets all three to false.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public bool TrkAmp
        {
            get
            {
                return (bool)m_Variables["dvbTrkAmp"].Value;
            }
            set
            {
                m_Variables["dvbTrkAmp"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public bool TrkPhase
        {
            get
            {
                return (bool)m_Variables["dvbTrkPhase"].Value;
            }
            set
            {
                m_Variables["dvbTrkPhase"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public bool TrkTiming
        {
            get
            {
                return (bool)m_Variables["dvbTrkTiming"].Value;
            }
            set
            {
                m_Variables["dvbTrkTiming"].Value = value;
            }
        }

        /// <summary>
        /// Result values from here on are read-only: they are written into m_Bebop's table and
        /// reach this table through the coupling made in ConstructRelations.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbCarrierSpacing
        {
            get
            {
                return (double)m_Variables["dvbCarrierSpacing"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbDataPowerRatio
        {
            get
            {
                return (double)m_Variables["dvbDataPowerRatio"].Value;
            }
        }

        /// <summary>
        /// Backed by the "dvbCHFreqResponseV" key.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbEQV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbCHFreqResponseV"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbEVM
        {
            get
            {
                return (double)m_Variables["dvbEVM"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbFrequencyError
        {
            get
            {
                return (double)m_Variables["dvbFrequencyError"].Value;
            }
        }

        /// <summary>
        /// Chooses between two impulse-response results depending on the TPS mode and the size of
        /// the "dvbCIR" result.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbImpulseResponseV
        {
            get
            {
                ArraySegmentEx<float> impulseResponse;
                // The "dvbCIR" result is used only in TPS mode, when DvbMode is not -1 and that
                // result has at least DvbMode values; e.g. DvbMode 2048 with a 2048-long result
                // returns it, while a 1024-long one falls back to "dvbCHImpulseResponseV".
                if (TPSState)
                {
                    if (DvbMode != -1 && ((ArraySegmentEx<float>)m_Variables["dvbCIR"].Value).Length >= DvbMode)
                    {
                        impulseResponse = (ArraySegmentEx<float>)m_Variables["dvbCIR"].Value;
                    }
                    else
                    {
                        impulseResponse = (ArraySegmentEx<float>)m_Variables["dvbCHImpulseResponseV"].Value;
                    }
                }
                else
                {
                    impulseResponse = (ArraySegmentEx<float>)m_Variables["dvbCHImpulseResponseV"].Value;
                }
                return impulseResponse;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbMER
        {
            get
            {
                return (double)m_Variables["dvbMER"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbMeasuredV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbMeasuredV"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbCentralCarrierV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbCentralCarrierV"].Value;
            }
        }

        /// <summary>
        /// Peak EVM arrays start as the one-element array made in ConstructVariables and become a
        /// one-element -999 array after ResetBebopTracesAndScalarResults.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public float[] DvbPeakEVMCarrierValuesV
        {
            get
            {
                return (float[])m_Variables["dvbPeakEVMCarrierValuesV"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public float[] DvbPeakEVMValuesV
        {
            get
            {
                return (float[])m_Variables["dvbPeakEVMValuesV"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbReferenceV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbReferenceV"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbSpectrumV
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbSpectrumV"].Value;
            }
            
        }

        /// <summary>
        /// Backed by the "instSpectrumENBW" key rather than a dvb-prefixed one.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public float DvbSpectrumRBW
        {
            get
            {
                return (float)m_Variables["instSpectrumENBW"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbTPSPowerRatio
        {
            get
            {
                return (double)m_Variables["dvbTPSPowerRatio"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public float[] DvbTPSbits
        {
            get
            {
                return (float[])m_Variables["dvbTPSbits"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public float[] DvbCellIDRawData
        {
            get
            {
                return (float[])m_Variables["dvbCellIDRawData"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public ArraySegmentEx<float> DvbMERvsCarrier
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbMERvsCarrier"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbCS
        {
            get
            {
                return (double)m_Variables["dvbCS"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbAI
        {
            get
            {
                return (double)m_Variables["dvbAI"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbAIdB
        {
            get
            {
                return (double)m_Variables["dvbAIdB"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbQE
        {
            get
            {
                return (double)m_Variables["dvbQE"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbPJ
        {
            get
            {
                return (double)m_Variables["dvbPJ"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbSNR
        {
            get
            {
                return (double)m_Variables["dvbSNR"].Value;
            }
        }

        /// <summary>
        /// Backed by "dvbHPErrBitsNumbeforeViterbi"; the bit-count keys below differ from their
        /// property names in the same way, so look up the key in each getter before renaming.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPErrNumbeforeViterbi
        {
            get
            {
                return (double)m_Variables["dvbHPErrBitsNumbeforeViterbi"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPTotalNumbeforeViterbi
        {
            get
            {
                return (double)m_Variables["dvbHPBitsNumbeforeViterbi"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPErrNumbeforeViterbi
        {
            get
            {
                return (double)m_Variables["dvbLPErrBitsNumbeforeViterbi"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPTotalNumbeforeViterbi
        {
            get
            {
                return (double)m_Variables["dvbLPBitsNumbeforeViterbi"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPErrNumbeforeRS
        {
            get
            {
                return (double)m_Variables["dvbHPErrBitbeforeRS"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPTotalNumbeforeRS
        {
            get
            {
                return (double)m_Variables["dvbHPCodedBitbeforeRS"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPErrNumbeforeRS
        {
            get
            {
                return (double)m_Variables["dvbLPErrBitbeforeRS"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPTotalNumbeforeRS
        {
            get
            {
                return (double)m_Variables["dvbLPCodedBitbeforeRS"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPErrNumafterRS
        {
            get
            {
                return (double)m_Variables["dvbHPErrBitafterRS"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPErrNumafterRS
        {
            get
            {
                return (double)m_Variables["dvbLPErrBitafterRS"].Value;
            }
        }

        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbHPErrPacketafterRS
        {
            get
            {
                return (double)m_Variables["dvbHPErrPacketafterRS"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double DvbLPErrPacketafterRS
        {
            get
            {
                return (double)m_Variables["dvbLPErrPacketafterRS"].Value;
            }
        }

        /// <summary>
        /// Data, pilot and TPS EVM and MER results are scalars coupled from m_Bebop like the
        /// others; only MERvsCarrierOneSym is a trace.
        /// </summary>
        [Category("DigitalVideo Demod Handler Parameters")]
        public double EVMvsData
        {
            get
            {
                return (double)m_Variables["dvbEVMvsData"].Value;
            }
        }
        [Category("DigitalVideo Demod Handler Parameters")]
        public double EVMvsPilot
        {
            get
            {
                return (double)m_Variables["dvbEVMvsPilots"].Value;
            }
        }

        [Category("DigitalVideo Demod Handler Parameters")]
        public double EVMvsTPS
        {
            get
            {
                return (double)m_Variables["dvbEVMvsTPS"].Value;
            }
        }
        [Category("DigitalVideo Demod Handler Parameters")]
        public double MERvsData
        {
            get
            {
                return (double)m_Variables["dvbMERvsData"].Value;
            }
        }

        [Category("DigitalVideo Demod Handler Parameters")]
        public double MERvsPilot
        {
            get
            {
                return (double)m_Variables["dvbMERvsPilots"].Value;
            }
        }
        [Category("DigitalVideo Demod Handler Parameters")]
        public double MERvsTPS
        {
            get
            {
                return (double)m_Variables["dvbMERvsTPS"].Value;
            }
        }

        [Category("DigitalVideo Demod Handler Parameters")]
        public ArraySegmentEx<float> MERvsCarrierOneSym
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["dvbMERvsCarrierOneSym"].Value;
            }
        }
        /// <summary>
        /// Raw clock-error result; once CompensateOnceControl is set, OnBebopDone adds ClockErrReg
        /// to this entry before raising Completed.
        /// </summary>
        [Category("EVMDigitalVideoMac Parameters")]
        public double ClockError
        {
            get
            {
                return (double)m_Variables["dvbClockError"].Value;
            }
        }
        [Category("EVMDigitalVideoMac Parameters")]
        public double TimingSkew
        {
            get
            {
                return (double)m_Variables["dvbTimingSkew"].Value;
            }
        }
        #endregion

        #region Results

        /// <summary>
        /// Interleaved raw IQ data passed to m_Bebop; the entry always refers to the m_iqRawDataVr
        /// buffer, resized to two floats per acquisition point.
        /// </summary>
        [Category("EVMDigitalVideoMac Results")]
        public ArraySegmentEx<float> IqRawDataVr
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value;
            }
        }

        /// <summary>
        /// Starts as a one-element array holding 0.
        /// </summary>
        [Category("EVMDigitalVideoMac Status and Errors/Warnings")]
        public int[] ErrorAndWarning
        {
            get
            {
                return (int[])m_Variables["ErrorAndWarning"].Value;
            }
        }

        #endregion

        #region IO Property

        /// <summary>
        /// Selects the input path in ExecuteTask: Inputs runs an IQ acquisition, any other value
        /// processes CaptureBuffer.
        /// </summary>
        [Category("EVMDigitalVideoMac Input/Output")]
        public DataSourceType DataSource
        {
            get
            {
                return (DataSourceType)m_Variables["DataSource"].Value;
            }
            set
            {
                m_Variables["DataSource"].Value = value;
            }
        }

        [Category("EVMDigitalVideoMac Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            // Each read first copies the handler's current Variables.Table into the entry, so the
            // value tracks the handler; before the first read it holds m_emptyTable.
            get
            {
                m_Variables["IQAcquisitionTable"].Value = m_IQAcqHandler.Variables.Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// Plain auto-property outside m_Variables, used only when DataSource is not Inputs; a null
        /// buffer makes RunBebopEngineForCaptureBuffer return without processing or raising
        /// Completed.
        /// </summary>
        [Category("EVMDigitalVideoMac Input/Output")]
        public SingleArray CaptureBuffer 
        { 
            get; 
            set; 
        }
        #endregion

        #region Name Strings
        /// <summary>
        /// Key constants shared by the properties and ConstructVariables; many other keys are
        /// written as literals instead.
        /// </summary>
        public class NameStrings
        {
            public const string ADCAutoRangeMode = "ADCAutoRangeMode";
            public const string ActualIFBW = "ActualIFBW";
            public const string TimeCorrections = "TimeCorrections";
            public const string PreSelectorOffset = "PreSelectorOffset";
            public const string TotalNumSymbols = "TotalNumSymbols";
            public const string TPSState = "TPSState";
            public const string TPSCounter = "TPSCounter";
            public const string AutoTuneFlag = "AutoTuneFlag";
            public const string IqRawDataVr = "IqRawDataVr";
            public const string ErrorAndWarning = "ErrorAndWarning";
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// Guards Enabled resource changes, Setup, Execute signalling and ExecuteTask so they do
        /// not overlap on different threads.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Used as the initial IQAcquisitionTable and as the StatusBits value for capture-buffer
        /// runs, which have no acquisition status.
        /// </summary>
        private Hashtable m_emptyTable = new Hashtable();
        /// <summary>
        /// Single IQ buffer reused for every run; the IqRawDataVr entry and m_Bebop.Data both refer
        /// to it, so resizing it changes what both see.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();

        #endregion

        #region Constructor
        public EVMDigitalVideoMac()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EVMDigitalVideoMac", "EVMDigitalVideoMac");

            // The variable table is filled at construction; Initialize later couples it to
            // m_Bebop, which needs these entries to exist.
            ConstructVariables();    
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Fills m_Variables with the default for every setting and result entry used in this
        /// class.
        /// </summary>
        protected override void ConstructVariables()
        {
            // Cleared first so a repeated call starts from an empty table before the base class
            // and this class add their entries again.
            m_Variables.Clear();

            base.ConstructVariables();

            // These one-element arrays are shared: the two peak EVM entries, dvbTPSbits and
            // dvbCellIDRawData all hold the same float[] object, so a write into one element shows
            // through all four.
            float[] m_floatScalar = { 0.0f };
            int[] m_integerScalar = { 0 };

            //IQ Methods & State
            m_Variables.Add(NameStrings.ADCAutoRangeMode, ADCAutoRangeMode.None);
            m_Variables.Add(NameStrings.TotalNumSymbols, 142);
            m_Variables.Add("BebopServer", null);
            m_Variables.Add("dvbStd", 3);
            m_Variables.Add("dvbMode", 2048);
            m_Variables.Add("dvbGuardInterval", 4);
            m_Variables.Add("dvbSystemBandwidth", 8000000);
            m_Variables.Add("dvbNumDemodSymbols", 4);
            m_Variables.Add("dvbAnalysisSymNum", 0);
            m_Variables.Add("dvbMirrorSpectrumFlag", false);
            m_Variables.Add("dvbSamplingFrequency", (float)DEFAULT_SAMPLING_RATE);
            m_Variables.Add("dvbSampleClockAdjust", 0.0f);
            m_Variables.Add("dvbDoBlindEQFlag", true);
            m_Variables.Add("dvbModulationType", 0);
            m_Variables.Add("dvbAlpha", 1);
            m_Variables.Add("dvbEVMType", "RMS");
            m_Variables.Add("dvbTransmissionMode", "Non-Hierarchical");
            m_Variables.Add("dvbHPCodeRates", "1/2");
            m_Variables.Add("dvbLPCodeRates", "1/2");
            m_Variables.Add("dvbInnerInterlvType", "Native");
            m_Variables.Add("dvbNullPacketFlag", false);
            m_Variables.Add("dvbOutofBandRejectionFilteringFlag", false);
            m_Variables.Add("dvbSymTimeAdj", (-1*1125/360.0));
            m_Variables.Add("dvbTrkAmp", true);
            m_Variables.Add("dvbTrkPhase", true);
            m_Variables.Add("dvbTrkTiming", true);

            m_Variables.Add("dvbCarrierSpacing", 0.0);
            m_Variables.Add("dvbDataPowerRatio", 0.0);
            // Trace results start as null until m_Bebop produces them or
            // ResetBebopTracesAndScalarResults puts in the one-element segment.
            m_Variables.Add("dvbCHFreqResponseV", null);
            m_Variables.Add("dvbEVM", 0.0);
            m_Variables.Add("dvbFrequencyError", 0.0);
            m_Variables.Add("dvbCHImpulseResponseV", null);
            m_Variables.Add("dvbCIR", null);
            m_Variables.Add("dvbMER", 0.0);
            m_Variables.Add("dvbMeasuredV", null);
            m_Variables.Add("dvbPeakEVMCarrierValuesV", m_floatScalar);
            m_Variables.Add("dvbPeakEVMValuesV", m_floatScalar);
            m_Variables.Add("dvbReferenceV", null);
            m_Variables.Add("dvbSpectrumV", null);
            m_Variables.Add("instSpectrumENBW", 0.0f);
            m_Variables.Add("dvbTPSPowerRatio", 0.0);
            m_Variables.Add("dvbTPSbits", m_floatScalar);
            m_Variables.Add("dvbCellIDRawData", m_floatScalar);
            m_Variables.Add("dvbMERvsCarrier", null);
            m_Variables.Add("dvbCS", 0.0);
            m_Variables.Add("dvbAI", 0.0);
            m_Variables.Add("dvbAIdB", 0.0);
            m_Variables.Add("dvbQE", 0.0);
            m_Variables.Add("dvbPJ", 0.0);
            m_Variables.Add("dvbSNR", 0.0);

            m_Variables.Add("dvbCentralCarrierV", null);
            m_Variables.Add("dvbHPErrBitsNumbeforeViterbi", 0.0);
            m_Variables.Add("dvbHPBitsNumbeforeViterbi",0.0);
            m_Variables.Add("dvbLPErrBitsNumbeforeViterbi", 0.0);
            m_Variables.Add("dvbLPBitsNumbeforeViterbi",0.0);
            m_Variables.Add("dvbHPErrBitbeforeRS",0.0);
            m_Variables.Add("dvbHPCodedBitbeforeRS",0.0);
            m_Variables.Add("dvbLPErrBitbeforeRS",0.0);
            m_Variables.Add("dvbLPCodedBitbeforeRS",0.0);
            m_Variables.Add("dvbHPErrBitafterRS",0.0);
            m_Variables.Add("dvbLPErrBitafterRS",0.0);
            m_Variables.Add("dvbHPErrPacketafterRS",0.0);
            m_Variables.Add("dvbLPErrPacketafterRS",0.0);
            m_Variables.Add("dvbEVMvsData", 0.0);
            m_Variables.Add("dvbEVMvsPilots",0.0);
            m_Variables.Add("dvbEVMvsTPS",0.0);
            m_Variables.Add("dvbMERvsData",0.0);
            m_Variables.Add("dvbMERvsPilots",0.0);
            m_Variables.Add("dvbMERvsTPS",0.0);
            m_Variables.Add("dvbMERvsCarrierOneSym",null);
            m_Variables.Add("dvbClockError",0.0);
            m_Variables.Add("dvbTimingSkew",0.0);
            
            m_Variables.Add(NameStrings.IqRawDataVr, m_iqRawDataVr);

            m_Variables.Add(NameStrings.TPSCounter, 0);
            m_Variables.Add(NameStrings.TPSState, false);
            m_Variables.Add(NameStrings.AutoTuneFlag, false);
            m_Variables.Add(NameStrings.ErrorAndWarning, m_integerScalar);
            m_Variables.Add("DataSource", DataSourceType.Inputs);
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
        }

        /// <summary>
        /// Detaches and disposes m_Bebop before the base class disposes, so no Completed callback
        /// reaches this object while it is being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {//dispose managed resources
                if (m_Bebop != null)
                {
                    // Unsubscribe before disabling and disposing, so OnBebopDone cannot run on a
                    // handler that is being disposed.
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            // Cleared on both the disposing and finalizing paths so later calls see no handler.
            m_Bebop = null;

            base.Dispose(disposing);
        }


        #endregion

        #region IMac Members

        /// <summary>
        /// Setting this propagates the state to both handlers and then allocates or frees the IQ
        /// buffer.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }
                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = value;
                }
                
                // Each set to true calls PrepareResources again and each set to false calls
                // ReleaseResources, which also resets every setting and result to defaults.
                lock (m_lock)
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
        /// Skipped while disabled; otherwise clears the abort flag left by an earlier abort and
        /// recomputes the run settings under the lock.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
            {
                return;
            }
            lock (m_lock)
            {
                m_Aborted = false;
                SetupTask();
            }
        }

        /// <summary>
        /// Does not run the measurement here: it signals the "Execute" event on m_Thread and
        /// returns, and does nothing while disabled.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
            {
                return;
            }
            lock (m_lock)
            {
                m_Thread.SignalEvent("Execute");
            }

        }

        #endregion

        #region MacEngine abstract Methods

        /// <summary>
        /// Sets m_Aborted before aborting the handlers so the checks in ExecuteTask,
        /// RunBebopEngineForCaptureBuffer and ExecutePostAcqProcess skip processing for any data
        /// still arriving.
        /// </summary>
        protected override void AbortTask()
        {
            Trace.WriteLine("DigitalVideoEvm.AbortTask() called");

            m_Aborted = true;

            if (m_Bebop != null)
            {
                m_Bebop.Abort();
            }
            if (m_IQAcqHandler != null)
            {
                m_IQAcqHandler.Abort();
            }

            base.AbortTask();
        }

        /// <summary>
        /// Prepares a run: chooses the symbol count for the mode, derives the acquisition time from
        /// it, pushes settings to the acquisition handler and resets clock compensation.
        /// </summary>
        protected override void SetupTask()
        {
            Trace.WriteLine("DigitalVideoEvmMac.SetupTask() called");

            SetPhysicsIOParams();
            // TPS mode starts with a long first pass: 200 symbols when DvbMode is 2048, otherwise
            // 136, after saving the user's count for the second pass.
            if (TPSState)
            {
                TPSCounter = 0;
                m_DVBNumDemodSymbols = DvbNumDemodSymbols;
                if (DvbMode == 2048)
                {
                    DvbNumDemodSymbols = 200;
                }
                else
                {
                    DvbNumDemodSymbols = 136;
                }
            }
            else if (AutoTuneFlag)
            {
                m_DVBNumDemodSymbols = DvbNumDemodSymbols;
                DvbNumDemodSymbols = 136;
            }
            AcquisitionPoints = 0;
            // Must follow the symbol-count override, because GetAcquisitionTime reads
            // DvbNumDemodSymbols; e.g. TPS with mode 2048, guard 4 and 8 MHz gives 280 * 202 *
            // 1e-6 = 0.05656.
            AcquisitionTime = this.GetAcquisitionTime();
            SetupParameterForIqAcqHandler();

            // Each setup starts a new compensation cycle: the next result latches a fresh clock
            // error and corrects DvbSampleClockAdjust once more.
            CompensateClockRateState = false;
            CompensateOnceControl = false;
            ClockErrReg = 0.0;

            // Handlers are set up last, after all settings they receive are final.
            m_IQAcqHandler.Setup();
            m_Bebop.Setup();
            // Marks the IO settings as applied.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Runs on the thread signalled by Execute, and is also called directly by OnBebopDone for
        /// the second TPS pass.
        /// </summary>
        protected override void ExecuteTask()
        {
            Trace.WriteLine("MacDigitalVideoEvm.ExecuteTask() called");

            // An aborted run does nothing until Setup clears m_Aborted.
            if (m_Aborted == true)
            {
                return;
            }

            lock (m_lock)
            {
                // The acquisition path only starts the capture here; its data is processed in
                // ExecutePostAcqProcess, while the capture-buffer path processes synchronously.
                if (DataSource == DataSourceType.Inputs)
                {
                    m_IQAcqHandler.Execute();
                }
                else
                {
                    RunBebopEngineForCaptureBuffer();
                }
            }
        }

        #endregion

        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            Trace.WriteLine("DigitalVideoEvm.OnAcqDataReady() called");

            base.OnAcqDataReady(source, args);
        }

        #region IMacONly Methods

        /// <summary>
        /// Wires the handlers together; call before Setup, since SetupTask, ConstructRelations and
        /// the run methods all use m_Bebop.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            // The handler is created only on the first call, so a repeated Initialize reuses it
            // with the server it was created with.
            if (m_Bebop == null)
            {
                m_Bebop = new BebopEVMDigitalVideoHandler(true, BebopServer);
            }
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);

            m_IQAcqHandler.Initialize(null);

            m_Bebop.Initialize();
            // Removes the earlier delegate before making a new one, so calling Initialize again
            // does not subscribe OnBebopDone twice.
            m_Bebop.Completed -= m_BebopCompletedEventHandler;
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Coupling needs both m_Bebop and this class's entries to exist, so it follows handler
            // creation; resetting the raw-data entry comes last.
            InitializeParams();
            ConstructRelations();
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Pushes the current settings to the acquisition handler through the base class.
        /// </summary>
        void InitializeParams()
        {
            SetupParameterForIqAcqHandler();
        }

        /// <summary>
        /// Empties the raw IQ buffer without freeing it and puts it back into its entry.
        /// </summary>
        void ResetTracesAndScalarResults()
        {
            m_iqRawDataVr.Resize(0);

            m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawDataVr; 
        }

        /// <summary>
        /// Couples each named entry between this table and m_Bebop's table: settings are passed
        /// with this table first, results with m_Bebop's table first.
        /// </summary>
        void ConstructRelations()
        {
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbMode");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbGuardInterval");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbSystemBandwidth");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbNumDemodSymbols");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbAnalysisSymNum");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbMirrorSpectrumFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbSamplingFrequency");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbSampleClockAdjust");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbDoBlindEQFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbModulationType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbAlpha");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbEVMType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbTransmissionMode");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbHPCodeRates");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbLPCodeRates");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbInnerInterlvType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbNullPacketFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbOutofBandRejectionFilteringFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbSymTimeAdj");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbTrkAmp");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbTrkPhase");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dvbTrkTiming");

            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCarrierSpacing");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbDataPowerRatio");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCHFreqResponseV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbFrequencyError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCHImpulseResponseV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCIR");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMER");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMeasuredV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbPeakEVMCarrierValuesV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbPeakEVMValuesV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbReferenceV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbSpectrumV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "instSpectrumENBW");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbTPSPowerRatio");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbTPSbits");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCellIDRawData");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMERvsCarrier");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbAI");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbAIdB");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbQE");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbPJ");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbSNR");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbCentralCarrierV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPErrBitsNumbeforeViterbi");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPBitsNumbeforeViterbi");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPErrBitsNumbeforeViterbi");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPBitsNumbeforeViterbi");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPErrBitbeforeRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPCodedBitbeforeRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPErrBitbeforeRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPCodedBitbeforeRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPErrBitafterRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPErrBitafterRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbHPErrPacketafterRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbLPErrPacketafterRS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbEVMvsData");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbEVMvsPilots");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbEVMvsTPS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMERvsData");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMERvsPilots");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMERvsTPS");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbMERvsCarrierOneSym");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbClockError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dvbTimingSkew");
        }

        /// <summary>
        /// Puts every coupled setting back to its default and every result to a placeholder: traces
        /// to a one-element segment holding -999, array results to a one-element -999 array, and
        /// scalars to zero.
        /// </summary>
        void ResetBebopTracesAndScalarResults()
        {
            float[] m_emptyFloatScalar = { -999.00f };

            // The segment initArraySegF is allocated from a manager over the single -999 value, so
            // every reset trace entry refers to that same one-element segment.
            ArrayManager<float> floatArrayManger = new ArrayManager<float>(m_emptyFloatScalar);
            floatArrayManger.AllocSegment(initArraySegF, m_emptyFloatScalar.Length);

            m_Variables["dvbStd"].Value = 3;
            m_Variables["dvbMode"].Value = 2048;
            m_Variables["dvbGuardInterval"].Value = 4;
            m_Variables["dvbSystemBandwidth"].Value = 8000000;
            m_Variables["dvbNumDemodSymbols"].Value = 4;
            m_Variables["dvbAnalysisSymNum"].Value = 0;
            m_Variables["dvbMirrorSpectrumFlag"].Value = false;
            m_Variables["dvbSamplingFrequency"].Value = (float)DEFAULT_SAMPLING_RATE;
            m_Variables["dvbSampleClockAdjust"].Value = 0.0f;
            m_Variables["dvbDoBlindEQFlag"].Value= true;
            m_Variables["dvbModulationType"].Value= 0;
            m_Variables["dvbAlpha"].Value= 1;
            m_Variables["dvbEVMType"].Value= "RMS";
            m_Variables["dvbTransmissionMode"].Value= "Non-Hierarchical";
            m_Variables["dvbHPCodeRates"].Value= "1/2";
            m_Variables["dvbLPCodeRates"].Value= "1/2";
            m_Variables["dvbInnerInterlvType"].Value= "Native";
            m_Variables["dvbNullPacketFlag"].Value=false;;
            m_Variables["dvbOutofBandRejectionFilteringFlag"].Value=false;
            m_Variables["dvbSymTimeAdj"].Value=( -1*1125/360.0);
            m_Variables["dvbTrkAmp"].Value=false;
            m_Variables["dvbTrkPhase"].Value=false;
            m_Variables["dvbTrkTiming"].Value=false;


            m_Variables["dvbCarrierSpacing"].Value = 0.0;
            m_Variables["dvbDataPowerRatio"].Value=0.0;
            m_Variables["dvbCHFreqResponseV"].Value = initArraySegF;
            m_Variables["dvbEVM"].Value=0.0;
            m_Variables["dvbFrequencyError"].Value=0.0;
            m_Variables["dvbCHImpulseResponseV"].Value=initArraySegF;
            m_Variables["dvbCIR"].Value=initArraySegF;
            m_Variables["dvbMER"].Value=0.0;
            m_Variables["dvbMeasuredV"].Value=initArraySegF;
            m_Variables["dvbPeakEVMCarrierValuesV"].Value=m_emptyFloatScalar;
            m_Variables["dvbPeakEVMValuesV"].Value=m_emptyFloatScalar;
            m_Variables["dvbReferenceV"].Value=initArraySegF;
            m_Variables["dvbSpectrumV"].Value=initArraySegF;
            m_Variables["instSpectrumENBW"].Value=0.0f;
            m_Variables["dvbTPSPowerRatio"].Value=0.0;
            m_Variables["dvbTPSbits"].Value=m_emptyFloatScalar;
            m_Variables["dvbCellIDRawData"].Value=m_emptyFloatScalar;
            m_Variables["dvbMERvsCarrier"].Value=initArraySegF;
            m_Variables["dvbCS"].Value=0.0;
            m_Variables["dvbAI"].Value=0.0;
            m_Variables["dvbAIdB"].Value=0.0;
            m_Variables["dvbQE"].Value=0.0;
            m_Variables["dvbPJ"].Value=0.0;
            m_Variables["dvbSNR"].Value=0.0;

            m_Variables["dvbCentralCarrierV"].Value=initArraySegF;
            m_Variables["dvbHPErrBitsNumbeforeViterbi"].Value=0.0;
            m_Variables["dvbHPBitsNumbeforeViterbi"].Value=0.0;
            m_Variables["dvbLPErrBitsNumbeforeViterbi"].Value=0.0;
            m_Variables["dvbLPBitsNumbeforeViterbi"].Value=0.0;
            m_Variables["dvbHPErrBitbeforeRS"].Value=0.0;
            m_Variables["dvbHPCodedBitbeforeRS"].Value=0.0;
            m_Variables["dvbLPErrBitbeforeRS"].Value=0.0;
            m_Variables["dvbLPCodedBitbeforeRS"].Value=0.0;
            m_Variables["dvbHPErrBitafterRS"].Value=0.0;
            m_Variables["dvbLPErrBitafterRS"].Value=0.0;
            m_Variables["dvbHPErrPacketafterRS"].Value=0.0;
            m_Variables["dvbLPErrPacketafterRS"].Value=0.0;
            m_Variables["dvbEVMvsData"].Value=0.0;
            m_Variables["dvbEVMvsPilots"].Value=0.0;
            m_Variables["dvbEVMvsTPS"].Value=0.0;
            m_Variables["dvbMERvsData"].Value=0.0;
            m_Variables["dvbMERvsPilots"].Value=0.0;
            m_Variables["dvbMERvsTPS"].Value=0.0;
            m_Variables["dvbMERvsCarrierOneSym"].Value=initArraySegF;
            m_Variables["dvbClockError"].Value=0.0;
            m_Variables["dvbTimingSkew"].Value=0.0;
        }
        #endregion

        #region Override IMac Methods
        /// <summary>
        /// Allocates room for MAX_ACQUISITION_POINTS * 2 = 8,000,000 floats once, then sets the
        /// visible length to zero so no stale data appears before the first run.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            AllocSegment(m_iqRawDataVr, MAX_ACQUISITION_POINTS * 2);
            m_iqRawDataVr.Resize(0);
        }

        /// <summary>
        /// Resets settings and results before releasing, so a disabled measurement exposes defaults
        /// and placeholders rather than old results.
        /// </summary>
        public override void ReleaseResources()
        {
            ResetBebopTracesAndScalarResults();

            ResetTracesAndScalarResults();
            base.ReleaseResources();
        }
        #endregion

        #region Run Methods


        /// <summary>
        /// Feeds an externally supplied interleaved IQ buffer to m_Bebop instead of acquiring data.
        /// </summary>
        void RunBebopEngineForCaptureBuffer()
        {

            if (CaptureBuffer == null)
            {
                return;
            }

            // Grows the view of the preallocated buffer to the capture length; the capture is
            // copied in float for float.
            m_iqRawDataVr.Resize(CaptureBuffer.Length);

            NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, CaptureBuffer.Length);

            // No acquisition ran, so the status entry gets the empty table.
            m_Variables["StatusBits"].Value = m_emptyTable;

            m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawDataVr;

            m_Bebop.Data = m_iqRawDataVr;
            // The buffer holds two floats per point, so 20,000 floats give 10,000 points; an odd
            // length drops the last float.
            m_Bebop.AcquisitionPoints = CaptureBuffer.Length/2;

            // An abort during the copy stops the run before demodulation, and no Completed event
            // is raised.
            if (m_Aborted == false)
            {
                ProcessData();
            }
        }

        /// <summary>
        /// Handles a finished demodulation: auto-tune ends at once, TPS mode reruns once with the
        /// user's symbol count, and clock compensation is applied before Completed is raised.
        /// </summary>
        void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "DigitalVideoEvm");
            // Auto-tune results are reported as is, with no compensation and no second pass.
            if (AutoTuneFlag)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }
            if(TPSState)
            {
                // End of the long first TPS pass: restore the user's symbol count, recompute and
                // push the acquisition time, and rerun directly without raising Completed.
                if (TPSCounter == 0)
                {
                    TPSCounter++;
                    DvbNumDemodSymbols = m_DVBNumDemodSymbols;
                    AcquisitionTime = GetAcquisitionTime();
                    m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
                    m_Bebop.IsRestart = true;
                    // Starts the second pass from inside this handler, so a single Execute
                    // produces two demodulations in TPS mode.
                    this.ExecuteTask();
                    return;
                }

                if (DvbSampleClockAdjustState)
                {
                    // First result after SetupTask latches its clock error; the block below then
                    // sees CompensateClockRateState as true.
                    if (CompensateClockRateState == false)
                    {
                        ClockErrReg = ClockError;
                        CompensateClockRateState = true;
                    }
                    if (CompensateClockRateState)
                    {
                        // On later results the sample clock is already corrected, so the latched
                        // error is added back to the reported clock error.
                        if (CompensateOnceControl)
                        {
                            m_Variables["dvbClockError"].Value = (double)m_Variables["dvbClockError"].Value + ClockErrReg;
                        }
                        if (CompensateOnceControl == false)
                        {
                            // One correction per setup, e.g. ClockErrReg 16 with 8 MHz bandwidth:
                            // 16 * 7 = 112, / 8 = 14, / 8,000,000 = 1.75e-6 added.
                            DvbSampleClockAdjust +=  (float)ClockErrReg * 7 / 8 / DvbSystemBandwidth;
                            CompensateOnceControl = true;
                        }
                    }
                }

                // Completed is raised before the state is rearmed, so handlers see results from
                // the second pass.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                // Rearms for the next Execute: counter back to 0 and the long symbol count
                // restored, so each run repeats the two-pass sequence.
                TPSCounter = 0;
                if (DvbMode == 2048)
                {
                    DvbNumDemodSymbols = 200;
                }
                else
                {
                    DvbNumDemodSymbols = 136;
                }
                AcquisitionTime = this.GetAcquisitionTime();
                m_IQAcqHandler.AcquisitionTime = AcquisitionTime;
                m_Bebop.IsRestart = true;
                return;
            }

            // Non-TPS runs get the same compensation, but the one-time correction also sets
            // IsRestart so m_Bebop restarts with the new clock adjustment.
            if (DvbSampleClockAdjustState)
            {
                if (CompensateClockRateState == false)
                {
                    ClockErrReg = ClockError;
                    CompensateClockRateState = true;
                }
                if (CompensateClockRateState)
                {
                    if (CompensateOnceControl)
                    {
                        m_Variables["dvbClockError"].Value = (double)m_Variables["dvbClockError"].Value + ClockErrReg;                        
                    }
                    if (CompensateOnceControl == false)
                    {
                        DvbSampleClockAdjust +=  (float)ClockErrReg * 7 / 8 / DvbSystemBandwidth;
                        CompensateOnceControl = true;
                        m_Bebop.IsRestart = true;
                    }
                }
            }            
            
            // Completed is raised after any compensation, so the adjusted clock error is what
            // handlers read.
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Processes a finished IQ acquisition: checks the handler's data, copies it into
        /// m_iqRawDataVr, passes its sample rate to m_Bebop and starts demodulation.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "DigitalVideoEvmMac");

            // Each missing piece raises a debug assertion and ends the run without demodulation or
            // a Completed event.
            if (m_IQAcqHandler == null)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(this.Name, false, "m_IQAcqHandler == null");
                return;
            }

            if (m_IQAcqHandler.DataFloat == null)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(this.Name, false, "m_IQAcqHandler.DataFloat == null");
                return;
            }

            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                Agilent.SA.Utils.AssertUtil.DebugAssert(this.Name, false, "m_IQAcqHandler.ActualAcquisitionPoints == 0");
                return;
            }

            AcquisitionPoints = m_IQAcqHandler.ActualAcquisitionPoints;
            // Sample rate is the inverse of the sample interval, e.g. an interval of 1/15e6 s
            // gives 15 MHz, matching DEFAULT_SAMPLING_RATE.
            double fsamp = (1 / m_IQAcqHandler.SampleInterval);
            double bw = m_IQAcqHandler.ActualIFBw;
            double triggerDelay = m_IQAcqHandler.TriggerDelay;
            double triggerInterpTime = m_IQAcqHandler.TriggerInterpolatorTime;
            
            // Two floats per acquired point, e.g. 100,000 points copy 200,000 floats into the
            // buffer allocated by PrepareResources.
            m_iqRawDataVr.Resize(AcquisitionPoints *2);
            m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, AcquisitionPoints *2);

            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Variables[NameStrings.IqRawDataVr].Value = m_iqRawDataVr;

            m_Bebop.Data = m_iqRawDataVr;
            m_Bebop.AcquisitionPoints =  AcquisitionPoints;
            
            // The actual rate goes into the coupled dvbSamplingFrequency entry before ProcessData
            // so m_Bebop demodulates with it.
            DvbSamplingFrequency = (float)fsamp;
            if (m_Aborted == false)
            {
                this.ProcessData();
            }
        }
        /// <summary>
        /// Starts demodulation in m_Bebop; its result arrives through OnBebopDone.
        /// </summary>
        void ProcessData()
        {
            m_Bebop.ExecuteTask();
        }

        /// <summary>
        /// Derives the capture length from the symbol time times (DvbNumDemodSymbols + 2), scaled
        /// by 1e-6.
        /// </summary>
        private double GetAcquisitionTime()
        {
            double T_symbol;
            double T_IFframe;
            // A negative mode uses a fixed 4 * 280 base scaled by bandwidth, e.g. 1120 at 8 MHz.
            if (DvbMode < 0)
            {
                T_symbol = 4 * (DEFAULT_IFBW / DvbSystemBandwidth) * 280;
            }
            else
            {
                // Integer divisions in both factors: mode 2048 with guard 4 at 8 MHz gives 1 * 1 *
                // (224 + 56) = 280, and with 4 symbols the result is 280 * 6 * 1e-6 = 0.00168.
                T_symbol = DvbMode / 2048 * (DEFAULT_IFBW / DvbSystemBandwidth) * (224 + 224 / DvbGuardInterval);
            }
            T_IFframe = T_symbol * (DvbNumDemodSymbols + 2) * 1e-6;
            return T_IFframe;
        }

        /// <summary>
        /// Copies four acquisition results from a table into this class's entries; each key must be
        /// present with a value of the cast type, since a missing Hashtable key returns null and
        /// unboxing null throws.
        /// </summary>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
        }

        #endregion
    }
}
