/*
 * Wraps a DTMBEvmBebopHandler engine as a measurement class whose settings and results live in a
 * string-keyed variables table, with each public property reading or writing one entry. Initialize
 * creates the engine once, routes its Completed event into this class's own completion event, and
 * couples parameter entries and result entries between the two tables. Setup computes the
 * acquisition time and sets up the I/Q acquisition handler and the engine; Execute only signals a
 * worker, and ExecuteTask either starts the acquisition handler or copies CaptureBuffer into
 * m_iqRawDataVr. ExecutePostAcqProcess and the capture-buffer path both hand m_iqRawDataVr to the
 * engine and call ProcessData unless an abort was flagged. One lock object serializes enabling,
 * setup, the execute signal and ExecuteTask, while AbortTask takes no lock.
 */
namespace Agilent.SA.MAC
{
    using Agilent.Common.MemoryManager;
    using Agilent.SA.InstInterfaces;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using Agilent.SA.MAC.CaptureBufferEnums;
    using Keysight.NativeMemory.Arrays;

    /// <summary>
    /// The engine attribute registers the class under a display name and a kind string. The class
    /// adds no state of its own beyond the engine, the lock, the raw I/Q buffer and two
    /// placeholders; everything a client reads or sets goes through m_Variables, so the key strings
    /// used in ConstructVariables, the property getters and VariablesCoupling must stay identical.
    /// </summary>
    [MacEngineAttribute("DTMB EVM Measurement Class", "Measurement")]
    public class DTMBEvmMac : MacIQMeasBase
    {
        public const int MAX_ACQUISITION_POINTS = 0x61a80;
        /// <summary>
        /// Guards Setup, the Execute signal, resource allocation in the Enabled setter and the
        /// whole of ExecuteTask. AbortTask does not take it, so an abort can flag m_Aborted while
        /// ExecuteTask still holds the lock.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Created once in Initialize and never replaced afterwards. Setup, PrepareResources and
        /// ReleaseResources dereference it without a null check, so Initialize must run before the
        /// class is enabled or set up.
        /// </summary>
        private DTMBEvmBebopHandler m_Bebop;

        /// <summary>
        /// One shared empty table used as the starting value of the IQAcquisitionTable entry and as
        /// the StatusBits value when data comes from CaptureBuffer, where no acquisition status
        /// exists.
        /// </summary>
        private Hashtable m_emptyTable = new Hashtable();

        /// <summary>
        /// The single I/Q working buffer of this class. It is sized in PrepareResources, resized
        /// for each run, filled from either the acquisition handler or CaptureBuffer, and then
        /// assigned to the engine's Data before ProcessData runs.
        /// </summary>
        private ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();
        /// <summary>
        /// Kept in a field so Initialize and Dispose can detach exactly the delegate that was
        /// attached; an anonymous handler could not be removed again.
        /// </summary>
        private EventHandler m_BebopCompletedEventHandler;

        /// <summary>
        /// The property name differs from its key, which is "EQCoefficientHighAccuracy"; the getter
        /// unboxes with a bool cast, so the entry must always hold a bool or the read throws
        /// InvalidCastException.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public bool EQCoeffHighAccuracy
        {
            get
            {
                return (bool)this.Variables["EQCoefficientHighAccuracy"].Value;
            }
            set
            {
                this.Variables["EQCoefficientHighAccuracy"].Value = value;
            }
        }

        /// <summary>
        /// Read only once, in the first Initialize call, when the engine is constructed. Because
        /// m_Bebop is never recreated, assigning a different server later does not reach the
        /// existing engine. The default entry is null.
        /// </summary>
        [Category("DTMBEvmMac BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)Variables["BebopServer"].Value;
            }
            set
            {
                Variables["BebopServer"].Value = value;
            }
        }

        /// <summary>
        /// Shares the "requiredNumbOfFrame" key with RequiredNumbOfFrame, so both properties read
        /// and write the same value. SetupTask uses it to size the acquisition time, so changing it
        /// after Setup has no effect until Setup runs again.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public int NumberOfFrame
        {
            get
            {
                return (int)this.Variables["requiredNumbOfFrame"].Value;
            }
            set
            {
                this.Variables["requiredNumbOfFrame"].Value = value;
            }
        }

        /// <summary>
        /// The getter unboxes with a float cast, which is why ConstructVariables stores the default
        /// as (float)0.05 rather than a double literal; a double in this entry would make the read
        /// throw.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public float Alpha
        {
            get
            {
                return (float)this.Variables["alpha"].Value;
            }
            set
            {
                this.Variables["alpha"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int CodeWordLength
        {
            get
            {
                return (int)this.Variables["codeWordLength"].Value;
            }
            set
            {
                this.Variables["codeWordLength"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public string MeasFilterType
        {
            get
            {
                return (string)this.Variables["measFilterType"].Value;
            }
            set
            {
                this.Variables["measFilterType"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public string RefFilterType
        {
            get
            {
                return (string)this.Variables["refFilterType"].Value;
            }
            set
            {
                this.Variables["refFilterType"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public string DataModulationFormat
        {
            get
            {
                return (string)this.Variables["dataModulationFormat"].Value;
            }
            set
            {
                this.Variables["dataModulationFormat"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public string HeaderModulationFormat
        {
            get
            {
                return (string)this.Variables["headerModulationFormat"].Value;
            }
            set
            {
                this.Variables["headerModulationFormat"].Value = value;
            }
        }

        /// <summary>
        /// Besides being user-settable, this value is overwritten in ExecutePostAcqProcess with the
        /// actual rate of the acquisition handler, so after a hardware run it reflects the measured
        /// sample interval rather than the value set here.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public float SamplingFrequency
        {
            get
            {
                return (float)this.Variables["samplingFrequency"].Value;
            }
            set
            {
                this.Variables["samplingFrequency"].Value = value;
            }
        }

        /// <summary>
        /// Used as the divisor in the AcquisitionTime formula in SetupTask, so a zero or negative
        /// value here produces an infinite or negative acquisition time.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public float SymbolRate
        {
            get
            {
                return (float)this.Variables["symbolRate"].Value;
            }
            set
            {
                this.Variables["symbolRate"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int SegmentSizeInChips
        {
            get
            {
                return (int)this.Variables["segmentSizeInChips"].Value;
            }
            set
            {
                this.Variables["segmentSizeInChips"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool EqualizerOn
        {
            get
            {
                return (bool)this.Variables["equalizerOn"].Value;
            }
            set
            {
                this.Variables["equalizerOn"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool EqualizerUpdate
        {
            get
            {
                return (bool)this.Variables["equalizerUpdate"].Value;
            }
            set
            {
                this.Variables["equalizerUpdate"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int EqualizerUpdateType
        {
            get
            {
                return (int)this.Variables["equalizerUpdateType"].Value;
            }
            set
            {
                this.Variables["equalizerUpdateType"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool EqualizerSingleOn
        {
            get
            {
                return (bool)this.Variables["equalizerSingleOn"].Value;
            }
            set
            {
                this.Variables["equalizerSingleOn"].Value = value;
            }
        }

        /// <summary>
        /// The property name differs from its key, which is "rejectFilterFlag"; callers of the
        /// variables table directly must use that key.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public bool OutofBandFilteringFlag
        {
            get
            {
                return (bool)this.Variables["rejectFilterFlag"].Value;
            }
            set
            {
                this.Variables["rejectFilterFlag"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int SamplesPerSymbol
        {
            get
            {
                return (int)this.Variables["samplesPerSymbol"].Value;
            }
            set
            {
                this.Variables["samplesPerSymbol"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool PreFrequencyEstimationFlag
        {
            get
            {
                return (bool)this.Variables["preFrequencyEstimationFlag"].Value;
            }
            set
            {
                this.Variables["preFrequencyEstimationFlag"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool IQRemovingFlag
        {
            get
            {
                return (bool)this.Variables["IQRemovingFlag"].Value;
            }
            set
            {
                this.Variables["IQRemovingFlag"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int Headeroffset
        {
            get
            {
                return (int)this.Variables["headeroffset"].Value;
            }
            set
            {
                this.Variables["headeroffset"].Value = value;
            }
        }

        /// <summary>
        /// Same entry as NumberOfFrame; writing either property changes both.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public int RequiredNumbOfFrame
        {
            get
            {
                return (int)this.Variables["requiredNumbOfFrame"].Value;
            }
            set
            {
                this.Variables["requiredNumbOfFrame"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int HeaderLength
        {
            get
            {
                return (int)this.Variables["headerLength"].Value;
            }
            set
            {
                this.Variables["headerLength"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public int ClientOffset
        {
            get
            {
                return (int)this.Variables["clientOffset"].Value;
            }
            set
            {
                this.Variables["clientOffset"].Value = value;
            }
        }

        /// <summary>
        /// Backed by the "modulationMode" key, whose default is "MULTICARRIER".
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public string CarrierMode
        {
            get
            {
                return (string)this.Variables["modulationMode"].Value;
            }
            set
            {
                this.Variables["modulationMode"].Value = value;
            }
        }

        /// <summary>
        /// The property names abbreviate their keys: SCEqLenInSymb uses "equalizerLengthInSymbol"
        /// (default 41) and the next properties use "equalizerAdaptationConstant", "equalizerReset"
        /// and "equalizerHold".
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public int SCEqLenInSymb
        {
            get
            {
                return (int)this.Variables["equalizerLengthInSymbol"].Value;
            }
            set
            {
                this.Variables["equalizerLengthInSymbol"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public float SCEqAdaptConst
        {
            get
            {
                return (float)this.Variables["equalizerAdaptationConstant"].Value;
            }
            set
            {
                this.Variables["equalizerAdaptationConstant"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool SCEqReset
        {
            get
            {
                return (bool)this.Variables["equalizerReset"].Value;
            }
            set
            {
                this.Variables["equalizerReset"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool SCEqHold
        {
            get
            {
                return (bool)this.Variables["equalizerHold"].Value;
            }
            set
            {
                this.Variables["equalizerHold"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool clkEstimation
        {
            get
            {
                return (bool)this.Variables["clkEstimation"].Value;
            }
            set
            {
                this.Variables["clkEstimation"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool PNPhaseChange
        {
            get
            {
                return (bool)this.Variables["PNPhaseChange"].Value;
            }
            set
            {
                this.Variables["PNPhaseChange"].Value = value;
            }
        }

        /// <summary>
        /// Backed by "pilotInsertion"; the following SIRefMax property is backed by
        /// "maxSIRefPower", which defaults to true.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public bool SCPilotInsertion
        {
            get
            {
                return (bool)this.Variables["pilotInsertion"].Value;
            }
            set
            {
                this.Variables["pilotInsertion"].Value = value;
            }
        }

        [Category("DTMBEvmMac Parameters")]
        public bool SIRefMax
        {
            get
            {
                return (bool)this.Variables["maxSIRefPower"].Value;
            }
            set
            {
                this.Variables["maxSIRefPower"].Value = value;
            }
        }

        /// <summary>
        /// From here on the properties expose results. Their entries start as zero in
        /// ConstructVariables and are coupled with the engine's table in VariablesCoupling, with
        /// the engine's table passed first; the setters exist but any value written is only held in
        /// this table.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public double HeaderPeakEVM
        {
            get
            {
                return (double)this.Variables["HeaderPeakEVM"].Value;
            }
            set
            {
                this.Variables["HeaderPeakEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public int HeaderPeakEVMIndex
        {
            get
            {
                return (int)this.Variables["HeaderPeakEVMIndex"].Value;
            }
            set
            {
                this.Variables["HeaderPeakEVMIndex"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderPeakMagError
        {
            get
            {
                return (double)this.Variables["HeaderPeakMagError"].Value;
            }
            set
            {
                this.Variables["HeaderPeakMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderPeakPhaseError
        {
            get
            {
                return (double)this.Variables["HeaderPeakPhaseError"].Value;
            }
            set
            {
                this.Variables["HeaderPeakPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderRmsEVM
        {
            get
            {
                return (double)this.Variables["HeaderRmsEVM"].Value;
            }
            set
            {
                this.Variables["HeaderRmsEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderRmsFreqError
        {
            get
            {
                return (double)this.Variables["HeaderRmsFreqError"].Value;
            }
            set
            {
                this.Variables["HeaderRmsFreqError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderRmsMagError
        {
            get
            {
                return (double)this.Variables["HeaderRmsMagError"].Value;
            }
            set
            {
                this.Variables["HeaderRmsMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double HeaderRmsPhaseError
        {
            get
            {
                return (double)this.Variables["HeaderRmsPhaseError"].Value;
            }
            set
            {
                this.Variables["HeaderRmsPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIPeakEVM
        {
            get
            {
                return (double)this.Variables["SIPeakEVM"].Value;
            }
            set
            {
                this.Variables["SIPeakEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public int SIPeakEVMIndex
        {
            get
            {
                return (int)this.Variables["SIPeakEVMIndex"].Value;
            }
            set
            {
                this.Variables["SIPeakEVMIndex"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIPeakMagError
        {
            get
            {
                return (double)this.Variables["SIPeakMagError"].Value;
            }
            set
            {
                this.Variables["SIPeakMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIPeakPhaseError
        {
            get
            {
                return (double)this.Variables["SIPeakPhaseError"].Value;
            }
            set
            {
                this.Variables["SIPeakPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIRmsEVM
        {
            get
            {
                return (double)this.Variables["SIRmsEVM"].Value;
            }
            set
            {
                this.Variables["SIRmsEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIRmsFreqError
        {
            get
            {
                return (double)this.Variables["SIRmsFreqError"].Value;
            }
            set
            {
                this.Variables["SIRmsFreqError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIRmsMagError
        {
            get
            {
                return (double)this.Variables["SIRmsMagError"].Value;
            }
            set
            {
                this.Variables["SIRmsMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double SIRmsPhaseError
        {
            get
            {
                return (double)this.Variables["SIRmsPhaseError"].Value;
            }
            set
            {
                this.Variables["SIRmsPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIPeakEVM
        {
            get
            {
                return (double)this.Variables["UIPeakEVM"].Value;
            }
            set
            {
                this.Variables["UIPeakEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public int UIPeakEVMIndex
        {
            get
            {
                return (int)this.Variables["UIPeakEVMIndex"].Value;
            }
            set
            {
                this.Variables["UIPeakEVMIndex"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIPeakMagError
        {
            get
            {
                return (double)this.Variables["UIPeakMagError"].Value;
            }
            set
            {
                this.Variables["UIPeakMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIPeakPhaseError
        {
            get
            {
                return (double)this.Variables["UIPeakPhaseError"].Value;
            }
            set
            {
                this.Variables["UIPeakPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIRmsEVM
        {
            get
            {
                return (double)this.Variables["UIRmsEVM"].Value;
            }
            set
            {
                this.Variables["UIRmsEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIRmsFreqError
        {
            get
            {
                return (double)this.Variables["UIRmsFreqError"].Value;
            }
            set
            {
                this.Variables["UIRmsFreqError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIRmsMagError
        {
            get
            {
                return (double)this.Variables["UIRmsMagError"].Value;
            }
            set
            {
                this.Variables["UIRmsMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double UIRmsPhaseError
        {
            get
            {
                return (double)this.Variables["UIRmsPhaseError"].Value;
            }
            set
            {
                this.Variables["UIRmsPhaseError"].Value = value;
            }
        }

        /// <summary>
        /// The array results start as null in ConstructVariables, so they stay null until the
        /// engine supplies them; callers must check for null before indexing.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> ChannelFrequencyResponseV
        {
            get
            {
                return (ArraySegmentEx<float>)this.Variables["channelFrequencyResponseV"].Value;
            }
            set
            {
                this.Variables["channelFrequencyResponseV"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> channelResponseV
        {
            get
            {
                return (ArraySegmentEx<float>)this.Variables["channelResponseV"].Value;
            }
            set
            {
                this.Variables["channelResponseV"].Value = value;
            }
        }

        /// <summary>
        /// All three demodulated reference entries start as the same one-element bool array created
        /// in ConstructVariables, so an in-place change through one property is visible through the
        /// other two until an entry is replaced.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public bool[] DemodulateRefHeader
        {
            get
            {
                return (bool[])this.Variables["demodulateRefHeader"].Value;
            }
            set
            {
                this.Variables["demodulateRefHeader"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public bool[] DemodulateRefSIData
        {
            get
            {
                return (bool[])this.Variables["demodulateRefSIData"].Value;
            }
            set
            {
                this.Variables["demodulateRefSIData"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public bool[] DemodulateRefUIData
        {
            get
            {
                return (bool[])this.Variables["demodulateRefUIData"].Value;
            }
            set
            {
                this.Variables["demodulateRefUIData"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> EqualizedDataV
        {
            get
            {
                return (ArraySegmentEx<float>)this.Variables["equalizedDataV"].Value;
            }
            set
            {
                this.Variables["equalizedDataV"].Value = value;
            }
        }

        /// <summary>
        /// The overall results, as opposed to the Header, SI and UI groups above; PeakEVMIndex is
        /// stored as an int and the rest as double, matching their getters' casts.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public double PeakEVM
        {
            get
            {
                return (double)this.Variables["PeakEVM"].Value;
            }
            set
            {
                this.Variables["PeakEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public int PeakEVMIndex
        {
            get
            {
                return (int)this.Variables["PeakEVMIndex"].Value;
            }
            set
            {
                this.Variables["PeakEVMIndex"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double PeakMagError
        {
            get
            {
                return (double)this.Variables["PeakMagError"].Value;
            }
            set
            {
                this.Variables["PeakMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double PeakPhaseError
        {
            get
            {
                return (double)this.Variables["PeakPhaseError"].Value;
            }
            set
            {
                this.Variables["PeakPhaseError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double RmsEVM
        {
            get
            {
                return (double)this.Variables["RmsEVM"].Value;
            }
            set
            {
                this.Variables["RmsEVM"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double RmsFreqError
        {
            get
            {
                return (double)this.Variables["RmsFreqError"].Value;
            }
            set
            {
                this.Variables["RmsFreqError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double RmsMagError
        {
            get
            {
                return (double)this.Variables["RmsMagError"].Value;
            }
            set
            {
                this.Variables["RmsMagError"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public double RmsPhaseError
        {
            get
            {
                return (double)this.Variables["RmsPhaseError"].Value;
            }
            set
            {
                this.Variables["RmsPhaseError"].Value = value;
            }
        }

        /// <summary>
        /// The property name differs from its key, which is "instSpectrumENBW".
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public float instSpectrumRBW
        {
            get
            {
                return (float)this.Variables["instSpectrumENBW"].Value;
            }
            set
            {
                this.Variables["instSpectrumENBW"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public float clkErrorInHz
        {
            get
            {
                return (float)this.Variables["clkErrorInHz"].Value;
            }
            set
            {
                this.Variables["clkErrorInHz"].Value = value;
            }
        }

        /// <summary>
        /// AI and QE are stored as floats (see ConstructVariables); a double placed in these
        /// entries would make the getters throw.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public float AI
        {
            get
            {
                return (float)this.Variables["AI"].Value;
            }
            set
            {
                this.Variables["AI"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public float QE
        {
            get
            {
                return (float)this.Variables["QE"].Value;
            }
            set
            {
                this.Variables["QE"].Value = value;
            }
        }

        /// <summary>
        /// Read-only view of the "IqRawDataVr" entry, which Initialize and both data paths point at
        /// m_iqRawDataVr.
        /// </summary>
        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> IqRawDataVr => (ArraySegmentEx<float>)this.Variables["IqRawDataVr"].Value;

        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> dataRefV
        {
            get
            {
                return (ArraySegmentEx<float>)this.Variables["dataRefV"].Value;
            }
            set
            {
                this.Variables["dataRefV"].Value = value;
            }
        }

        [Category("DTMBEvmMac Results")]
        public ArraySegmentEx<float> instSpectrumV
        {
            get
            {
                return (ArraySegmentEx<float>)this.Variables["instSpectrumV"].Value;
            }
            set
            {
                this.Variables["instSpectrumV"].Value = value;
            }
        }

        /// <summary>
        /// Selects the branch in ExecuteTask: Inputs (the default) runs the acquisition handler,
        /// any other value runs the engine on CaptureBuffer.
        /// </summary>
        [Category("DTMBEvmMac Input/Output")]
        public DataSourceType DataSource
        {
            get
            {
                return (DataSourceType)this.Variables["DataSource"].Value;
            }
            set
            {
                this.Variables["DataSource"].Value = value;
            }
        }

        /// <summary>
        /// Has no setter; each read refreshes the entry from the acquisition handler's variables
        /// table before returning it, so the stored m_emptyTable is only seen by code that reads
        /// the entry directly without going through this property.
        /// </summary>
        [Category("DTMBEvmMac Input/Output")]
        public Hashtable IQAcquisitionTable
        {
            get
            {
                // The cast requires m_IQAcqHandler.Variables to be a Variables instance and
                // m_IQAcqHandler to be non-null, otherwise the read throws.
                this.Variables["IQAcquisitionTable"].Value = ((Variables)this.m_IQAcqHandler.Variables).Table;
                return (Hashtable)this.Variables["IQAcquisitionTable"].Value;
            }
        }

        /// <summary>
        /// Plain auto-property, not kept in m_Variables, so it is not coupled or listed with the
        /// other variables. It is only read when DataSource is not Inputs.
        /// </summary>
        [Category("DTMBEvmMac Input/Output")]
        public SingleArray CaptureBuffer { get; set; }
        /// <summary>
        /// When true, ExecutePostAcqProcess negates every Q sample of acquired data; the
        /// capture-buffer path does not apply it.
        /// </summary>
        [Category("DTMBEvmMac Parameters")]
        public bool MirrorSpectrumFlag
        {
            get
            {
                return (bool)this.Variables["MirrorSpectrumFlag"].Value;
            }
            set
            {
                this.Variables["MirrorSpectrumFlag"].Value = value;
            }
        }

        /// <summary>
        /// Builds the variables table immediately so every property can be read before Initialize;
        /// the engine itself does not exist until Initialize.
        /// </summary>
        public DTMBEvmMac()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "DTMBEvmMac", "DTMBEvmMac");
            ConstructVariables();
        }

        /// <summary>
        /// Clearing first and then letting the base add its entries means the table holds exactly
        /// the base entries plus the ones below. Each default's boxed type must match the cast in
        /// its property getter, which is why float entries use explicit float casts and doubles use
        /// 0.0.
        /// </summary>
        protected override void ConstructVariables()
        {
            m_Variables.Clear();
            base.ConstructVariables();

            // One shared array instance reused as the default for the three demodulated reference
            // entries below.
            bool[] sCqam16Demod = new bool[1];

            // BaseMac variable
            m_Variables.Add("IqRawDataVr", m_iqRawDataVr);

            // DTMBEvmMac variables
            m_Variables.Add("BebopServer", null);

            m_Variables.Add("EQCoefficientHighAccuracy", false);

            m_Variables.Add("alpha", (float)0.05); // after changing Alpha, you must change symbolRateHz too; symbolRateHz=Bandwidth/(1+Alpha)
            m_Variables.Add("codeWordLength", 0x2);
            m_Variables.Add("measFilterType", "ROOT_RAISED_COSINE");
            m_Variables.Add("refFilterType", "RAISED_COSINE");
            m_Variables.Add("dataModulationFormat", "QPSK");
            m_Variables.Add("headerModulationFormat", "BPSK");
            // Defaults of 1.51e7 and 7.56e6 as floats; with NumberOfFrame at 1 they give an
            // AcquisitionTime of 3 * 0.000625 = 0.001875 s in SetupTask, because 756e4 /
            // SymbolRate is then 1.
            m_Variables.Add("samplingFrequency", (float)1.51000000e7);
            m_Variables.Add("symbolRate", (float)7.56000000e6);
            m_Variables.Add("segmentSizeInChips", 35);
            m_Variables.Add("equalizerOn", false);
            m_Variables.Add("equalizerUpdate", false);
            m_Variables.Add("equalizerUpdateType", 2);
            m_Variables.Add("equalizerSingleOn", true);
            m_Variables.Add("rejectFilterFlag", false);
            m_Variables.Add("samplesPerSymbol", 0x1);
            m_Variables.Add("preFrequencyEstimationFlag", false);
            m_Variables.Add("IQRemovingFlag", false);
            m_Variables.Add("headeroffset", 0x1e); // 30, header + PN
            m_Variables.Add("requiredNumbOfFrame", 0x1);
            // 0x1a4 is 420, 0x29 on the equalizer length line is 41, and samplesPerSymbol and
            // codeWordLength start at 1 and 2.
            m_Variables.Add("headerLength", 0x1a4);
            m_Variables.Add("clientOffset", 0x0);
            m_Variables.Add("modulationMode", "MULTICARRIER");
            m_Variables.Add("equalizerLengthInSymbol", 0x29);
            m_Variables.Add("equalizerAdaptationConstant", (float)15.00000000);
            m_Variables.Add("equalizerReset", false);
            m_Variables.Add("equalizerHold", false);
            m_Variables.Add("clkEstimation", false);
            m_Variables.Add("PNPhaseChange", true);
            m_Variables.Add("pilotInsertion", false);
            m_Variables.Add("maxSIRefPower", true);

            // The Header, SI and UI result groups each hold seven double values and one int index,
            // all zero until the engine reports.
            m_Variables.Add("HeaderPeakEVM", 0.0);
            m_Variables.Add("HeaderPeakEVMIndex", 0x0);
            m_Variables.Add("HeaderPeakMagError", 0.0);
            m_Variables.Add("HeaderPeakPhaseError", 0.0);
            m_Variables.Add("HeaderRmsEVM", 0.0);
            m_Variables.Add("HeaderRmsFreqError", 0.0);
            m_Variables.Add("HeaderRmsMagError", 0.0);
            m_Variables.Add("HeaderRmsPhaseError", 0.0);

            m_Variables.Add("SIPeakEVM", 0.0);
            m_Variables.Add("SIPeakEVMIndex", 0x0);
            m_Variables.Add("SIPeakMagError", 0.0);
            m_Variables.Add("SIPeakPhaseError", 0.0);
            m_Variables.Add("SIRmsEVM", 0.0);
            m_Variables.Add("SIRmsFreqError", 0.0);
            m_Variables.Add("SIRmsMagError", 0.0);
            m_Variables.Add("SIRmsPhaseError", 0.0);

            m_Variables.Add("UIPeakEVM", 0.0);
            m_Variables.Add("UIPeakEVMIndex", 0x0);
            m_Variables.Add("UIPeakMagError", 0.0);
            m_Variables.Add("UIPeakPhaseError", 0.0);
            m_Variables.Add("UIRmsEVM", 0.0);
            m_Variables.Add("UIRmsFreqError", 0.0);
            m_Variables.Add("UIRmsMagError", 0.0);
            m_Variables.Add("UIRmsPhaseError", 0.0);

            m_Variables.Add("channelFrequencyResponseV", null);
            m_Variables.Add("channelResponseV", null);
            // All three entries receive the same sCqam16Demod array reference.
            m_Variables.Add("demodulateRefHeader", sCqam16Demod);
            m_Variables.Add("demodulateRefSIData", sCqam16Demod);
            m_Variables.Add("demodulateRefUIData", sCqam16Demod);
            m_Variables.Add("equalizedDataV", null);
            m_Variables.Add("PeakEVM", 0.0);
            m_Variables.Add("PeakEVMIndex", 0);
            m_Variables.Add("PeakMagError", 0.0);
            m_Variables.Add("PeakPhaseError", 0.0);
            m_Variables.Add("RmsEVM", 0.0);
            m_Variables.Add("RmsFreqError", 0.0);
            m_Variables.Add("RmsMagError", 0.0);
            m_Variables.Add("RmsPhaseError", 0.0);
            m_Variables.Add("dataRefV", null);
            m_Variables.Add("instSpectrumV", null);
            m_Variables.Add("instSpectrumENBW", (float)0.0);
            m_Variables.Add("clkErrorInHz", (float)0.0);
            // "AI" and "QE" start as float values, matching the float cast in their properties.
            m_Variables.Add("AI", (float)0.0);
            m_Variables.Add("QE", (float)0.0);

            // Input/Output
            m_Variables.Add("DataSource", DataSourceType.Inputs);
            // The getter of IQAcquisitionTable replaces this placeholder on each read.
            m_Variables.Add("IQAcquisitionTable", m_emptyTable);
            m_Variables.Add("MirrorSpectrumFlag", false);
        }

        /// <summary>
        /// The engine is detached, disabled and disposed only when called with disposing true; on
        /// the finalizer path it is only dropped, so managed objects are not touched there.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_Bebop != null)
                {
                    // Removing the Completed handler first stops a completion raised during
                    // shutdown from invoking SafeInvokeCompletedEvent on a disposing object.
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            // Cleared in both paths, so the Enabled setter and AbortTask skip the engine
            // afterwards; Setup or PrepareResources after Dispose would throw on the null
            // reference.
            m_Bebop = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enabling forwards the flag to both handlers before buffers are touched, then allocates
        /// or frees under m_lock so a running ExecuteTask cannot have its buffers released mid-run.
        /// </summary>
        public override bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;

                // Either handler may still be null before Initialize; the null checks skip
                // forwarding, but the PrepareResources or ReleaseResources call below still
                // requires m_Bebop.
                if (m_IQAcqHandler != null)
                {
                    m_IQAcqHandler.Enabled = value;
                }

                if (m_Bebop != null)
                {
                    m_Bebop.Enabled = value;
                }

                // Setting Enabled to true twice calls PrepareResources twice, which reallocates
                // m_iqRawDataVr and resets it to zero length each time.
                lock (m_lock)
                {
                    if (value)
                    {
                        // Allocate data buffers only if Enabled == true
                        PrepareResources();
                    }
                    else
                    {
                        // Release data buffers only if Enabled == false
                        ReleaseResources();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while disabled. Otherwise it runs SetupTask under the lock, so it waits for
        /// any ExecuteTask in progress.
        /// </summary>
        public override void Setup()
        {
            if (!m_Enabled)
            {
                return;
            }

            lock (m_lock)
            {
                // Clearing the abort flag here, and not in Execute, means an abort that arrives
                // between Setup and Execute still suppresses ProcessData in the following run.
                m_Aborted = false;
                SetupTask();
            }
        }

        /// <summary>
        /// Only signals the "Execute" event and returns; the measurement work happens in
        /// ExecuteTask, which takes the same lock.
        /// </summary>
        public override void Execute()
        {
            if (!m_Enabled)
            {
                return;
            }

            lock (m_lock)
            {
                // signal the measurement thread to perform execute
                m_Thread.SignalEvent("Execute");
            }
        }

        /// <summary>
        /// Takes no lock, so it can run while ExecuteTask holds m_lock. The flag is set before the
        /// handlers are aborted, so a data path that resumes afterwards sees it at its m_Aborted
        /// check and skips ProcessData.
        /// </summary>
        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLine("DTMBEvmMac.AbortTask() called");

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
        /// Order matters: I/O parameters first, then the acquisition size, then the acquisition
        /// handler's parameters and Setup, and the engine's Setup last, after which the I/O
        /// settings are marked clean.
        /// </summary>
        protected override void SetupTask()
        {
            System.Diagnostics.Trace.WriteLine("DTMBEvmMac.SetupTask() called");

            SetPhysicsIOParams();

            AcquisitionPoints = 0; // Don't send a blank acquisition
            // The formula scales linearly with frames and inversely with symbol rate. With
            // NumberOfFrame 1 and SymbolRate 7.56e6 it gives (1 + 2) * 0.000625 * 1 = 0.001875 s;
            // halving SymbolRate to 3.78e6 doubles it to 0.00375 s.
            AcquisitionTime = (NumberOfFrame + 2) * 0.000625 * 756e4 / SymbolRate;

            SetupParameterForIqAcqHandler();
            // Relies on SetupParameterForIqAcqHandler having just pushed the new AcquisitionTime
            // and AcquisitionPoints, so the handler is set up with current values.
            m_IQAcqHandler.Setup();
            m_Bebop.Setup();

            // Cleared only after both handlers' Setup calls return; an exception in either leaves
            // the settings marked dirty.
            m_IoSettings.Dirty = false;
        }

        /// <summary>
        /// Runs entirely under m_lock and checks m_Aborted once at the start. The capture-buffer
        /// branch runs the engine synchronously inside the lock; the Inputs branch only starts the
        /// acquisition handler.
        /// </summary>
        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLine("MacDTMBEvmMac.ExecuteTask() called");

            lock (m_lock)
            {
                if (!m_Aborted)
                {
                    // With the default DataSource of Inputs, processing continues in
                    // ExecutePostAcqProcess once acquired data is available; otherwise
                    // CaptureBuffer is used directly and MirrorSpectrumFlag is not applied.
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
        }

        /// <summary>
        /// The engine is created only once, so calling Initialize again reuses it. The observer
        /// and the couplings are still added on every call.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            // The base setup runs first so m_IQAcqHandler and ArrayManagerObserver are available
            // to the steps below.
            base.Initialize(handler);

            if (m_Bebop == null)
            {
                // BebopServer is read only here; the first argument true is passed to the
                // handler's constructor as given.
                m_Bebop = new DTMBEvmBebopHandler(true, BebopServer);
            }

            // Runs on every call, so calling Initialize n times registers the observer n times
            // with the same engine.
            m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
            m_Bebop.Initialize();
            // Detaching the delegate from the previous call keeps repeated Initialize calls from
            // subscribing OnBebopDone more than once; on the first call the field is null and
            // removing null has no effect.
            m_Bebop.Completed -= m_BebopCompletedEventHandler;

            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new EventHandler(this.OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            // Pushes the base acquisition parameters into the acquisition handler before coupling,
            // using the base method directly.
            InitializeParams();

            // Puts this instance's buffer back into the "IqRawDataVr" entry after the base steps,
            // so the read-only IqRawDataVr property returns m_iqRawDataVr.
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            VariablesCoupling();
        }

        /// <summary>
        /// Calls the base SetupParameterForIqAcqHandler explicitly, whereas SetupTask calls it
        /// without the base qualifier.
        /// </summary>
        private void InitializeParams()
        {
            base.SetupParameterForIqAcqHandler();
        }

        /// <summary>
        /// Couples each key between the two tables. The parameter keys pass this class's table
        /// first and the engine's second; the result keys below pass the engine's table first.
        /// Every key must exist in both tables, and adding a new parameter or result means adding
        /// it to ConstructVariables, a property and here.
        /// </summary>
        void VariablesCoupling()
        {
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "alpha");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "codeWordLength");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "measFilterType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "refFilterType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "dataModulationFormat");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "headerModulationFormat");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "samplingFrequency");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "symbolRate");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "segmentSizeInChips");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerOn");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerUpdate");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerUpdateType");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerSingleOn");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "rejectFilterFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "samplesPerSymbol");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "preFrequencyEstimationFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "IQRemovingFlag");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "headeroffset");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "requiredNumbOfFrame");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "headerLength");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "clientOffset");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "modulationMode");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerLengthInSymbol");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerAdaptationConstant");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerReset");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "equalizerHold");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "clkEstimation");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "PNPhaseChange");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "pilotInsertion");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "maxSIRefPower");
            Utilities.CoupleVariables(m_Variables, m_Bebop.Variables, "EQCoefficientHighAccuracy");

            // Result keys from here to the end pass the engine's table first, mirroring the
            // parameter group above.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderPeakMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderRmsFreqError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderRmsMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "HeaderRmsPhaseError");

            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIPeakMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIRmsFreqError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIRmsMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "SIRmsPhaseError");

            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIPeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIPeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIPeakMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIPeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIRmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIRmsFreqError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIRmsMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "UIRmsPhaseError");

            // The array and bool-array results are coupled the same way as the scalar results, so
            // their null or shared default values in ConstructVariables are what callers see until
            // the engine provides its own.
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "channelFrequencyResponseV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "channelResponseV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "demodulateRefHeader");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "demodulateRefSIData");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "demodulateRefUIData");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "equalizedDataV");

            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PeakEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PeakEVMIndex");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PeakMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "PeakPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RmsEVM");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RmsFreqError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RmsMagError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "RmsPhaseError");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "dataRefV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "instSpectrumV");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "instSpectrumENBW");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "clkErrorInHz");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "AI");
            Utilities.CoupleVariables(m_Bebop.Variables, m_Variables, "QE");
        }

        /// <summary>
        /// Requires m_Bebop from Initialize. Allocates room for 2 * 400000 = 800000 floats and then
        /// resizes to zero, so the buffer holds capacity but no samples until a data path resizes
        /// it.
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();
            m_Bebop.PrepareResources();
            this.AllocSegment(m_iqRawDataVr, 2 * MAX_ACQUISITION_POINTS);
            m_iqRawDataVr.Resize(0);
        }

        /// <summary>
        /// Engine resources are released before the base resources, the reverse of the order in
        /// PrepareResources.
        /// </summary>
        public override void ReleaseResources()
        {
            m_Bebop.ReleaseResources();
            base.ReleaseResources();
        }

        /// <summary>
        /// Adds only a trace line; all handling of acquired data is left to the base
        /// implementation.
        /// </summary>
        protected override void OnAcqDataReady(object source, EventArgs args)
        {
            System.Diagnostics.Trace.WriteLine("DTMBEvmMac.OnAcqDataReady() called");

            base.OnAcqDataReady(source, args);
        }

        /// <summary>
        /// Feeds CaptureBuffer to the engine in place of an acquisition. A null buffer returns
        /// silently, so ProcessData does not run and OnBebopDone is not reached for that execute.
        /// </summary>
        void RunBebopEngineForCaptureBuffer()
        {
            if (CaptureBuffer == null)
            {
                return;
            }

            // The buffer is taken as interleaved I/Q floats: the whole length is copied, and the
            // point count below is half of it.
            m_iqRawDataVr.Resize(CaptureBuffer.Length);
            NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, CaptureBuffer.Length);

            // No acquisition handler is involved here, so StatusBits is set to the shared empty
            // table instead of acquisition status.
            m_Variables["StatusBits"].Value = m_emptyTable;
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;

            m_Bebop.Data = m_iqRawDataVr;
            // Integer division: 1000 floats give 500 points, and an odd length such as 1001 also
            // gives 500, leaving the last float outside the point count.
            m_Bebop.AcquisitionPoints = CaptureBuffer.Length / 2;

            // Data has already been copied and handed to the engine, but an abort flagged since
            // ExecuteTask began skips the run.
            if (!m_Aborted)
                ProcessData();
        }

        /// <summary>
        /// Raises this class's completion event with this object as sender, so clients see
        /// completion from the measurement rather than from the engine.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "OnBebopDone()", "DTMBEvmMac");
            SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Scales EqualizedDataV and dataRefV in place so each has mean power 1 per I/Q pair. It
        /// assumes dataRefV holds at least as many pairs as EqualizedDataV. For pairs (1,1) and
        /// (1,-1) the mean power is 2, so each value is divided by sqrt(2) and becomes about 0.707
        /// in magnitude.
        /// </summary>
        private void Normallize()
        {
            // Both arrays are read as interleaved I/Q, so the pair count is half the float count
            // of EqualizedDataV; with an empty array the loops do not run and nothing is changed.
            int nLen = EqualizedDataV.Length / 2;
            double dPwrEvme = 0;
            double dPwrRef = 0;
            for (int i = 0; i < nLen; i++)
            {
                dPwrEvme += (EqualizedDataV[2 * i] * EqualizedDataV[2 * i]) + (EqualizedDataV[2 * i + 1] * EqualizedDataV[2 * i + 1]);
                dPwrRef += (dataRefV[2 * i] * dataRefV[2 * i]) + (dataRefV[2 * i + 1] * dataRefV[2 * i + 1]);
            }

            // Sum of I*I + Q*Q over all pairs divided by the pair count gives the mean power per
            // pair of each array.
            dPwrEvme = dPwrEvme / nLen;
            dPwrRef = dPwrRef / nLen;
            for (int i = 0; i < nLen; i++)
            {
                EqualizedDataV[2 * i] /= (float)Math.Sqrt(dPwrEvme);
                EqualizedDataV[2 * i + 1] /= (float)Math.Sqrt(dPwrEvme);
                dataRefV[2 * i] /= (float)Math.Sqrt(dPwrRef);
                dataRefV[2 * i + 1] /= (float)Math.Sqrt(dPwrRef);
            }
        }

        /// <summary>
        /// Checks that the acquisition handler, its float data and a nonzero point count are
        /// present; each missing piece raises a debug assertion and returns without running the
        /// engine.
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "DTMBEvmMac");

            // Without this check the later reads of SampleInterval and DataFloat would throw on a
            // null handler.
            if (null == m_IQAcqHandler)
            {
                Utils.AssertUtil.DebugAssert(
                                             Name,
                                             false,
                                             "m_IQAcqHandler == null",
                                             ""
                                            );

                return;
            }

            if (null == m_IQAcqHandler.DataFloat)
            {
                Utils.AssertUtil.DebugAssert(
                                             Name,
                                             false,
                                             "m_IQAcqHandler.DataFloat == null",
                                             ""
                                            );

                return;
            }

            // Zero points would copy nothing and give the engine an empty buffer, so the run stops
            // here.
            if (m_IQAcqHandler.ActualAcquisitionPoints == 0)
            {
                Utils.AssertUtil.DebugAssert(
                                             Name,
                                             false,
                                             "m_IQAcqHandler.ActualAcquisitionPoints == 0",
                                             ""
                                            );

                return;
            }

            // ActualAcquisitionPoints counts I/Q pairs, so twice this many floats are copied
            // below.
            int nIQPairs = m_IQAcqHandler.ActualAcquisitionPoints;
            // The sample rate is the reciprocal of the interval: an interval of 1 / 1.51e7 s gives
            // 1.51e7 Hz.
            double dInputSampleRate = 1 / m_IQAcqHandler.SampleInterval;
            double dIFBandwidth = m_IQAcqHandler.ActualIFBw;

            // Software trigger compensation variables
            double dTriggerDelay = m_IQAcqHandler.TriggerDelay;
            double dTriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;

            // Resizes to the number of floats actually acquired before copying, so stale samples
            // from a longer earlier run are not left past the end.
            m_iqRawDataVr.Resize(2 * nIQPairs);
            m_iqRawDataVr.CopyFrom((Array)m_IQAcqHandler.DataFloat, 0, 0, 2 * nIQPairs);

            // Negating each Q value takes the complex conjugate of every sample, which mirrors the
            // spectrum about zero frequency; the pair (0.5, 0.2) becomes (0.5, -0.2).
            if (MirrorSpectrumFlag)
            {
                for (int i = 0; i < nIQPairs; i++)
                {
                    // Complex Conjugate of Q
                    m_iqRawDataVr[2 * i + 1] = -m_iqRawDataVr[2 * i + 1];
                }
            }
            // In this path StatusBits comes from the acquisition handler, whereas the
            // capture-buffer path stores the empty table.
            m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
            m_Bebop.Data = m_iqRawDataVr;
            m_Bebop.AcquisitionPoints = nIQPairs;

            // Written after the data is handed over but before ProcessData, so the engine run that
            // follows sees the rate of this acquisition.
            SamplingFrequency = (float)dInputSampleRate;

            // Same abort check as the capture-buffer path: copied data is kept but the engine does
            // not run.
            if (!m_Aborted)
                ProcessData();
        }

        /// <summary>
        /// Runs the engine synchronously on the calling thread; completion reaches clients through
        /// the Completed subscription made in Initialize and OnBebopDone.
        /// </summary>
        private void ProcessData()
        {
            m_Bebop.ExecuteTask();
        }

        /// <summary>
        /// Key constants matching the "MirrorSpectrumFlag" and "IqRawDataVr" entries created in
        /// ConstructVariables, so callers can address those variables without retyping the strings.
        /// </summary>
        public class NameStrings
        {
            // Acquisition variables
            public const string MirrorSpectrumFlag = "MirrorSpectrumFlag";
            public const string IqRawDataVr = "IqRawDataVr";
        }
    }
}
