/*
 * Configures an IQ acquisition, cuts the captured IQ samples down to the span to be analysed, and
 * passes them to a BebopEvmHandler, which computes EVM, magnitude, phase, frequency and IQ-offset
 * results. ConstructVariables registers every setting and result in m_Variables, and the typed
 * properties read and write that dictionary. Initialize then creates the handler, subscribes to
 * its Completed event and couples the input variables to it and its outputs back. On each run,
 * SetupTask configures the acquisition and the handler. ExecutePostAcqProcess picks the EVDO or
 * common slicing path, then calls Apply and Execute on the handler; OnBebopDone reports
 * completion. m_Lock serialises replacing the raw-data segment between post-acquisition and the
 * Enabled setter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{
    [MacEngine("Qpsk Measurement Class", "Measurement")]
    public class Qpskevm : MacIQMeasBase
    {
        /// <summary>
        /// Keys into m_Variables used by every typed property and by ConstructVariables; a key's
        /// string value, not its constant name, is what is stored, so IqVectorRatio looks up
        /// "iqVectorRatio" and QpskEvmResultIQOffset looks up "QPSKEvmResultIQOffset".
        /// </summary>
        public class NameStrings
        {
            // Input variables

            public const string PhysicsServerLocation = "PhysicsServerLocation";
            public const string Alpha = "Alpha";
            public const string CodeWordLength = "CodeWordLength";
            public const string FlexModulationFormat = "FlexModulationFormat";
            public const string MeasFilterType = "MeasFilterType";
            public const string RefFilterType = "RefFilterType";
            public const string ResultLengthInSymbol = "ResultLengthInSymbol";
            public const string SamplesPerSymbol = "SamplesPerSymbol";
            public const string SpectralInversionFlag = "SpectralInversionFlag";
            public const string StandardSetup = "StandardSetup";
            public const string SymbolRate = "SymbolRate";
            public const string SyncMode = "SyncMode";
            public const string IqVectorRatio = "iqVectorRatio";

            // Output variables

            public const string DecisionPoints = "DecisionPoints";
            public const string CompensatedMeasured = "CompensatedMeasured";
            public const string SymbolEvms = "SymbolEvms";
            public const string MagnitudeErrors = "MagnitudeErrors";
            public const string PhaseErrors = "PhaseErrors";
            public const string RmsEvm = "RmsEvm";
            public const string PeakEvm = "PeakEvm";
            public const string RmsMagError = "RmsMagError";
            public const string RmsPhaseError = "RmsPhaseError";
            public const string RmsFreqError = "RmsFreqError";
            /// <summary>
            /// Listed among outputs, but ConstructVariables registers it with the inputs (default
            /// true) and ConstructRelations couples it from this class to the handler.
            /// </summary>
            public const string QpskEvmResultIQOffset = "QPSKEvmResultIQOffset";
            public const string IQOffset = "IQOffset";

            // Backup variables

            public const string IqRawData = "IqRawData";
            public const string SampleRate = "SampleRate";
            public const string AcquisitedPoints = "AcquisitedPoints";
            public const string EvdoMode = "EvdoMode";
            /// <summary>
            /// Both values are counts of chips; SetupTask and ExecutePostAcqProcess_CDMA1XEVDO turn
            /// them into seconds by multiplying with CDMA1XEVDO_CHIP_RATE.
            /// </summary>
            public const string CDMA1XEVDO_PreDefinedIntervalOffset_Start = "CDMA1XEVDO_PreDefinedIntervalOffset_Start";
            public const string CDMA1XEVDO_PreDefinedIntervalOffset_Length = "CDMA1XEVDO_PreDefinedIntervalOffset_Length";
        }

        /// <summary>
        /// Only emits a trace; the variables are created in ConstructVariables, not here.
        /// </summary>
        public Qpskevm()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Qpskevm", "Qpskevm");
        }

        /// <summary>
        /// The type of each default value fixes the cast the matching property getter uses, so e.g.
        /// PeakEvm must stay a double and Alpha a float, or the getter's unboxing cast fails.
        /// </summary>
        protected override void ConstructVariables()
        {
            base.ConstructVariables();
            // A one-element float array is wrapped in an ArrayManager so initArraySegF has a valid
            // segment; every array result and IqRawData start out pointing at this same segment.
            float[] dummy = new float[1];
            Agilent.Common.MemoryManager.ArrayManager<float> initArrayF = new ArrayManager<float>(dummy);
            initArrayF.AllocSegment(initArraySegF, dummy.Length);

            // Add new input variables
            m_Variables.Add(NameStrings.Alpha, 0.22f);
            m_Variables.Add(NameStrings.CodeWordLength, 2);
            m_Variables.Add(NameStrings.FlexModulationFormat, "QPSK");
            m_Variables.Add(NameStrings.MeasFilterType, "ROOT_RAISED_COSINE");
            m_Variables.Add(NameStrings.RefFilterType, "RAISED_COSINE");
            m_Variables.Add(NameStrings.ResultLengthInSymbol, 512);
            m_Variables.Add(NameStrings.SamplesPerSymbol, 4);
            m_Variables.Add(NameStrings.SpectralInversionFlag, QpskEvmEnum.SpectralInversionType.Normal);
            m_Variables.Add(NameStrings.StandardSetup, "NONSTANDARD");
            m_Variables.Add(NameStrings.SymbolRate, 3.84e6f);
            m_Variables.Add(NameStrings.SyncMode, 0);
            m_Variables.Add(NameStrings.QpskEvmResultIQOffset, true);
            m_Variables.Add(NameStrings.IqVectorRatio, 0.0f);

            // Add new output variables
            m_Variables.Add(NameStrings.DecisionPoints, initArraySegF);
            m_Variables.Add(NameStrings.CompensatedMeasured, initArraySegF);
            m_Variables.Add(NameStrings.MagnitudeErrors, initArraySegF);
            m_Variables.Add(NameStrings.PhaseErrors, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEvms, initArraySegF);
            m_Variables.Add(NameStrings.PeakEvm, 0.0);
            m_Variables.Add(NameStrings.RmsEvm, 0.0);
            m_Variables.Add(NameStrings.RmsFreqError, 0.0);
            m_Variables.Add(NameStrings.RmsMagError, 0.0);
            m_Variables.Add(NameStrings.RmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.IQOffset, 0.0);

            // Add new backup variables
            m_Variables.Add(NameStrings.IqRawData, initArraySegF);
            m_Variables.Add(NameStrings.SampleRate, 0.0);
            m_Variables.Add(NameStrings.AcquisitedPoints, 0);

            // Added for standard implementation
            m_Variables.Add(NameStrings.EvdoMode, false);
            m_Variables.Add(NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Start, 0);
            m_Variables.Add(NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Length, 0);

            // Added for Bebop
            m_Variables.Add("BebopServer", null);

        }

        /// <summary>
        /// Compared with IFBW in SetVideoDecimationValue: an IFBW of 8e6 or more gives decimation
        /// 1, anything lower (e.g. 5e6) gives 2.
        /// </summary>
        private const double VIDEO_DECIMATION_THRESHOLD = 8e6;

        /// <summary>
        /// Null until Initialize runs; Dispose and AbortTask check for null before using it.
        /// </summary>
        private BebopEvmHandler m_Bebop = null;

        private bool m_disposed = false;
        /// <summary>
        /// Repeat calls return at once via m_disposed. The Completed subscription is removed before
        /// the handler is disabled and disposed, so a late completion is not routed into this
        /// instance; the reference is cleared whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            if (disposing)
            {
                if (m_Bebop != null)
                {
                    m_Bebop.Completed -= m_BebopCompletedEventHandler;
                    m_Bebop.Enabled = false;
                    m_Bebop.Dispose();
                }
            }
            m_Bebop = null;

            base.Dispose(disposing);
            m_disposed = true;
        }

        /// <summary>
        /// Plain field, not stored in m_Variables: Initialize passes it to the handler once, and
        /// both post-acquisition paths read it on every run as the point cap.
        /// </summary>
        [Category("QpskEvm Acquisition Parameters")]
        public int MaxAcqPoints
        {
            get
            {
                return m_MaxAcqPoints;
            }
            set
            {
                m_MaxAcqPoints = value;
            }
        }

        [Category("QpskEvm BebopServer")]
        public IBebopServer BebopServer
        {
            get
            {
                return (IBebopServer)(m_Variables["BebopServer"].Value);
            }
            set
            {
                m_Variables["BebopServer"].Value = value;
            }
        }

        [Category("QpskEvm Parameters : CDMA1XEVDO")]
        public bool EvdoMode
        {
            get
            {
                return (bool)(m_Variables[NameStrings.EvdoMode].Value);
            }
            set
            {
                m_Variables[NameStrings.EvdoMode].Value = value;
            }
        }

        /// <summary>
        /// Read by SetupTask to adjust the trigger delay and by the EVDO post-acquisition path to
        /// choose where the analysed slice starts.
        /// </summary>
        [Category("QpskEvm Parameters : CDMA1XEVDO")]
        public int CDMA1XEVDO_PreDefinedIntervalOffset_Start
        {
            get
            {
                return (int)(m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Start].Value);
            }
            set
            {
                m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Start].Value = value;
            }
        }

        /// <summary>
        /// Read by the EVDO post-acquisition path to set the target capture time.
        /// </summary>
        [Category("QpskEvm Parameters : CDMA1XEVDO")]
        public int CDMA1XEVDO_PreDefinedIntervalOffset_Length
        {
            get
            {
                return (int)(m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Length].Value);
            }
            set
            {
                m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Length].Value = value;

                // Mirrors the length into ResultLengthInSymbol, which the coupling forwards to the
                // handler; e.g. setting 1024 makes the result length 1024 until
                // ResultLengthInSymbol is set again.
                this.ResultLengthInSymbol = CDMA1XEVDO_PreDefinedIntervalOffset_Length;

            }
        }

        // Exposed input parameters for use by measurement class

        [Category("QpskEvm Parameters")]
        public Single Alpha
        {
            get
            {
                // Default 0.22; coupled to the handler's "Alpha" variable in ConstructRelations,
                // as are the other inputs below.
                return (Single)m_Variables[NameStrings.Alpha].Value;
            }
            set
            {
                m_Variables[NameStrings.Alpha].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public int CodeWordLength
        {
            get
            {
                return (int)m_Variables[NameStrings.CodeWordLength].Value;
            }
            set
            {
                m_Variables[NameStrings.CodeWordLength].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public string FlexModulationFormat
        {
            get
            {
                return (string)m_Variables[NameStrings.FlexModulationFormat].Value;
            }
            set
            {
                m_Variables[NameStrings.FlexModulationFormat].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public string MeasFilterType
        {
            get
            {
                return (string)m_Variables[NameStrings.MeasFilterType].Value;
            }
            set
            {
                m_Variables[NameStrings.MeasFilterType].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public string RefFilterType
        {
            get
            {
                return (string)m_Variables[NameStrings.RefFilterType].Value;
            }
            set
            {
                m_Variables[NameStrings.RefFilterType].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public int ResultLengthInSymbol
        {
            get
            {
                return (int)m_Variables[NameStrings.ResultLengthInSymbol].Value;
            }
            set
            {
                m_Variables[NameStrings.ResultLengthInSymbol].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public int SamplesPerSymbol
        {
            get
            {
                return (int)m_Variables[NameStrings.SamplesPerSymbol].Value;
            }
            set
            {
                m_Variables[NameStrings.SamplesPerSymbol].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public QpskEvmEnum.SpectralInversionType SpectralInversionFlag
        {
            get
            {
                // Stored as the enum value itself, so the setter must receive a
                // QpskEvmEnum.SpectralInversionType; the default is Normal.
                return (QpskEvmEnum.SpectralInversionType)m_Variables[NameStrings.SpectralInversionFlag].Value;
            }
            set
            {
                m_Variables[NameStrings.SpectralInversionFlag].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public string StandardSetup
        {
            get
            {
                return (string)m_Variables[NameStrings.StandardSetup].Value;
            }
            set
            {
                m_Variables[NameStrings.StandardSetup].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public float SymbolRate
        {
            get
            {
                // Default 3.84e6, stored as float to match this cast.
                return (float)m_Variables[NameStrings.SymbolRate].Value;
            }
            set
            {
                m_Variables[NameStrings.SymbolRate].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public int SyncMode
        {
            get
            {
                return (int)m_Variables[NameStrings.SyncMode].Value;
            }
            set
            {
                m_Variables[NameStrings.SyncMode].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public bool QPSKEvmResultIQOffset
        {
            get
            {
                return (bool)m_Variables[NameStrings.QpskEvmResultIQOffset].Value;
            }
            set
            {
                m_Variables[NameStrings.QpskEvmResultIQOffset].Value = value;
            }
        }

        [Category("QpskEvm Parameters")]
        public float IqVectorRatio
        {
            get
            {
                return (float)m_Variables[NameStrings.IqVectorRatio].Value;
            }
            set
            {
                m_Variables[NameStrings.IqVectorRatio].Value = value;
            }
        }
        // -------------------------------------------------------------------------------
        // Exposed output parameters
        // -------------------------------------------------------------------------------
        [Category("QpskEvm Results")]
        public ArraySegmentEx<Single> DecisionPoints
        {
            // Read-only results: their values come from the handler's variables through the
            // couplings in ConstructRelations. ResetTracesAndScalarResults does not clear the
            // array results, so they keep their last value.
            get
            {
                return (ArraySegmentEx<Single>)(m_Variables[NameStrings.DecisionPoints].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public ArraySegmentEx<Single> CompensatedMeasured
        {
            get
            {
                return (ArraySegmentEx<Single>)(m_Variables[NameStrings.CompensatedMeasured].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public ArraySegmentEx<Single> SymbolEvmTrace
        {
            get
            {
                return (ArraySegmentEx<Single>)(m_Variables[NameStrings.SymbolEvms].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public ArraySegmentEx<Single> MagErrorTrace
        {
            get
            {
                return (ArraySegmentEx<Single>)(m_Variables[NameStrings.MagnitudeErrors].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public ArraySegmentEx<Single> PhaseErrorTrace
        {
            get
            {
                return (ArraySegmentEx<Single>)(m_Variables[NameStrings.PhaseErrors].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double RmsEvm
        {
            get
            {
                return (double)(m_Variables[NameStrings.RmsEvm].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double PeakEvm
        {
            get
            {
                return (double)(m_Variables[NameStrings.PeakEvm].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double RmsMagError
        {
            get
            {
                return (double)(m_Variables[NameStrings.RmsMagError].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double RmsPhaseError
        {
            get
            {
                return (double)(m_Variables[NameStrings.RmsPhaseError].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double RmsFreqError
        {
            get
            {
                return (double)(m_Variables[NameStrings.RmsFreqError].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double IQOffset
        {
            get
            {
                return (double)(m_Variables[NameStrings.IQOffset].Value);
            }
            
        }


        /// <summary>
        /// Holds the span actually given to the handler: the capped buffer in the common path, or
        /// the trimmed sub-array in the EVDO path.
        /// </summary>
        [Category("QpskEvm Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> IqRawData
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)(m_Variables[NameStrings.IqRawData].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public double SampleRate
        {
            get
            {
                return (double)(m_Variables[NameStrings.SampleRate].Value);
            }
            
        }

        [Category("QpskEvm Results")]
        public int AcquisitedPoints
        {
            get
            {
                // In the common path this is the acquisition handler's full point count even when
                // the data were capped; in the EVDO path it is the trimmed point count postOffset.
                return (int)(m_Variables[NameStrings.AcquisitedPoints].Value);
            }
            
        }

        /// <summary>
        /// Counted in IQ points; the common path doubles it to compare with float counts.
        /// </summary>
        private int m_MaxAcqPoints = 307200;

        /// <summary>
        /// Taken by the Enabled setter and by both post-acquisition paths while they replace
        /// m_IqRawData and write the raw-data variables.
        /// </summary>
        private object m_Lock = new object();
        private object m_AbortLock = new object();
        /// <summary>
        /// Cleared in each SetupTask and set when a post-acquisition path caps the data, so it
        /// reports on the runs since the last setup.
        /// </summary>
        private bool m_ExceedMaxPoints = false;

        [Category("QpskEvm Results")]
        public bool ExceedMaxPoints
        {
            get
            {
                return m_ExceedMaxPoints;
            }
        }

        //--Added for standard implementation
        public const double CDMA1XEVDO_CHIP_RATE = 1.0 / 1.2288e6;
        /// <summary>
        /// CDMA1XEVDO_CHIP_RATE is a period in seconds per chip (about 813.8 ns), so chip counts
        /// multiplied by it give seconds; 39 chips of settling give CDMA1XEVDO_SETTLING_LENGTH,
        /// about 31.74 µs.
        /// </summary>
        public const int CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL = 39;
        public const double CDMA1XEVDO_SETTLING_LENGTH = 39.0 / 1.2288e6;

        /// <summary>
        /// Starts as an empty segment and is what ResetTracesAndScalarResults publishes;
        /// post-acquisition replaces it with the acquisition handler's float buffer. The EVDO path
        /// publishes only a sub-array of that buffer.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<Single> m_IqRawData = new Agilent.Common.MemoryManager.ArraySegmentEx<Single>();

        /// <summary>
        /// The base is initialised first; the handler is created only if none exists, so a second
        /// call reuses it. The handler must be created and subscribed before ConstructRelations,
        /// which reads m_Bebop.Variables.
        /// </summary>
        public override void Initialize(IMac handler)
        {
            base.Initialize(handler);

            if (m_Bebop == null)
            {
                m_Bebop = new BebopEvmHandler(this.BebopServer);
            }
            m_Bebop.Initialize(this.m_MaxAcqPoints);
            this.m_Bebop.AddParentArrayManagerObserver(this.ArrayManagerObserver);
            // The wrapper is kept in a field so Dispose can remove this exact delegate from
            // Completed.
            m_BebopCompletedEventHandler = EventHandlerFactory.Create(new System.EventHandler(OnBebopDone), true);
            m_Bebop.Completed += m_BebopCompletedEventHandler;

            ConstructRelations();
            InitializeParams();
        }

        /// <summary>
        /// Inputs pass this class's dictionary first and the handler's second; outputs reverse the
        /// order. Handler-side names match the NameStrings values, including "iqVectorRatio" and
        /// "QPSKEvmResultIQOffset".
        /// </summary>
        private void ConstructRelations()
        {
            // Input variables
            Utilities.CoupleVariables(m_Variables, NameStrings.Alpha, m_Bebop.Variables, "Alpha");
            Utilities.CoupleVariables(m_Variables, NameStrings.CodeWordLength, m_Bebop.Variables, "CodeWordLength");
            Utilities.CoupleVariables(m_Variables, NameStrings.FlexModulationFormat, m_Bebop.Variables, "FlexModulationFormat");
            Utilities.CoupleVariables(m_Variables, NameStrings.MeasFilterType, m_Bebop.Variables, "MeasFilterType");
            Utilities.CoupleVariables(m_Variables, NameStrings.RefFilterType, m_Bebop.Variables, "RefFilterType");
            Utilities.CoupleVariables(m_Variables, NameStrings.ResultLengthInSymbol, m_Bebop.Variables, "ResultLengthInSymbol");
            Utilities.CoupleVariables(m_Variables, NameStrings.SamplesPerSymbol, m_Bebop.Variables, "SamplesPerSymbol");
            Utilities.CoupleVariables(m_Variables, NameStrings.SpectralInversionFlag, m_Bebop.Variables, "SpectralInversionFlag");
            Utilities.CoupleVariables(m_Variables, NameStrings.StandardSetup, m_Bebop.Variables, "StandardSetup");
            Utilities.CoupleVariables(m_Variables, NameStrings.SymbolRate, m_Bebop.Variables, "SymbolRate");
            Utilities.CoupleVariables(m_Variables, NameStrings.SyncMode, m_Bebop.Variables, "SyncMode");
            Utilities.CoupleVariables(m_Variables, NameStrings.QpskEvmResultIQOffset, m_Bebop.Variables, "QPSKEvmResultIQOffset");
            Utilities.CoupleVariables(m_Variables, NameStrings.IqVectorRatio, m_Bebop.Variables, "iqVectorRatio");

            // Output Variables
            Utilities.CoupleVariables(m_Bebop.Variables, "CompensatedMeasured", m_Variables, NameStrings.CompensatedMeasured);
            Utilities.CoupleVariables(m_Bebop.Variables, "DecisionPoints", m_Variables, NameStrings.DecisionPoints);
            Utilities.CoupleVariables(m_Bebop.Variables, "MagnitudeErrors", m_Variables, NameStrings.MagnitudeErrors);
            Utilities.CoupleVariables(m_Bebop.Variables, "PhaseErrors", m_Variables, NameStrings.PhaseErrors);
            Utilities.CoupleVariables(m_Bebop.Variables, "SymbolEvms", m_Variables, NameStrings.SymbolEvms);
            Utilities.CoupleVariables(m_Bebop.Variables, "PeakEvm", m_Variables, NameStrings.PeakEvm);
            Utilities.CoupleVariables(m_Bebop.Variables, "RmsEvm", m_Variables, NameStrings.RmsEvm);
            Utilities.CoupleVariables(m_Bebop.Variables, "RmsMagError", m_Variables, NameStrings.RmsMagError);
            Utilities.CoupleVariables(m_Bebop.Variables, "RmsPhaseError", m_Variables, NameStrings.RmsPhaseError);
            Utilities.CoupleVariables(m_Bebop.Variables, "RmsFreqError", m_Variables, NameStrings.RmsFreqError);
            Utilities.CoupleVariables(m_Bebop.Variables, "IQOffset", m_Variables, NameStrings.IQOffset);
        }

        private void InitializeParams()
        {
            // "DataFormat" is a base-class variable; Float matches the float buffer that the
            // post-acquisition code reads from ExDataFloat.
            m_Variables["DataFormat"].Value = PhysicsEnums.DataFormat.Float;
        }

        public override bool Enabled
        {
            get
            {
                return base.m_Enabled;
            }
            set
            {
                // The base and the handler are switched before the lock is taken; PrepareResources
                // or ReleaseResources then runs under m_Lock so it cannot interleave with a
                // post-acquisition write of the raw data.
                base.Enabled = value;
                m_Bebop.Enabled = value;
                lock(m_Lock)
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
        /// Does not call the base implementation; releasing here only resets results.
        /// </summary>
        public override void ReleaseResources()
        {
            ResetTracesAndScalarResults();
        }

        /// <summary>
        /// Resets scalar results and republishes m_IqRawData as IqRawData and as the handler's
        /// data, so both sides refer to the same segment again.
        /// </summary>
        private void ResetTracesAndScalarResults()
        {
            m_Variables[NameStrings.PeakEvm].Value = 0.0;
            m_Variables[NameStrings.RmsEvm].Value = 0.0;
            m_Variables[NameStrings.RmsFreqError].Value = 0.0;
            m_Variables[NameStrings.RmsMagError].Value = 0.0;
            m_Variables[NameStrings.RmsPhaseError].Value = 0.0;
            m_Variables[NameStrings.IQOffset].Value = 0.0;
            m_Variables[NameStrings.IqRawData].Value = m_IqRawData;
            m_Variables[NameStrings.SampleRate].Value = 0.0;
            m_Variables[NameStrings.AcquisitedPoints].Value = 0;

            m_Bebop.Data = m_IqRawData;
        }

        /// <summary>
        /// Order matters: IO parameters and any EVDO trigger changes come first, then the IQ
        /// acquisition handler is configured and previewed, and only after that is the handler set
        /// up; the dirty flag and the cap flag are cleared last.
        /// </summary>
        protected override void SetupTask()
        {            
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupTask", "Qpskevm");

            SetPhysicsIOParams();

            if (this.EvdoMode)
            {
                int triggerOffsetSymbol= (int)m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Start].Value;
                // With the start offset below 39 chips and a non-immediate trigger, the trigger
                // moves earlier by the shortfall; e.g. a start of 10 gives (10 - 39) chips, about
                // -23.6 µs, added to an active delay or used as a new delay.
                if (triggerOffsetSymbol < CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL && TriggerSource != PhysicsEnums.TriggerSource.Immediate)
                {
                    if (TriggerDelayState)
                    {
                        TriggerDelay = TriggerDelay + (triggerOffsetSymbol- CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL) * CDMA1XEVDO_CHIP_RATE;
                    }
                    else
                    {
                        TriggerDelay = (triggerOffsetSymbol- CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL) * CDMA1XEVDO_CHIP_RATE;
                        TriggerDelayState = true;
                    }
                }
                IFTypeAuto = MiscEnums.IFAutomationType.None;
                ArbitrarySampleRate = false;
            }

            base.SetupParameterForIqAcqHandler();
            // The acquisition handler receives SampleTime before setup; after PreviewSettings the
            // property is overwritten with the handler's SampleInterval.
            m_IQAcqHandler.SampleTime = (double)m_Variables["SampleTime"].Value;
            SetVideoDecimationValue();
            m_IQAcqHandler.Setup();
            m_IQAcqHandler.PreviewSettings();
            
            this.SampleTime = this.m_IQAcqHandler.SampleInterval;

            m_Bebop.Setup();

            m_IoSettings.Dirty = false;
            this.m_ExceedMaxPoints = false;
        }

        /// <summary>
        /// When already aborted, neither the trigger level sync nor the base acquisition runs.
        /// </summary>
        protected override void ExecuteTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTask", "MacQpskevm");
            if (!this.m_Aborted)
            {
                SyncTriggerLevel();

                base.ExecuteTask();
            }
        }

        protected override void AbortTask()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "Qpskevm");
            // The base abort runs first, then the handler is told to abort if it exists.
            base.AbortTask();
            if (this.m_Bebop != null)
            {
                this.m_Bebop.Abort();
            }
        }

        private void SetVideoDecimationValue()
        {
            if (this.IFBW >= VIDEO_DECIMATION_THRESHOLD)
            {
                VideoDecimation = 1;
            }
            else
            {
                VideoDecimation = 2;
            }
            m_IQAcqHandler.VideoDecimation = VideoDecimation;
        }

        /// <summary>
        /// m_Aborted is checked again between Apply and Execute, so an abort that arrives after
        /// Apply skips Execute; results reach the caller through Completed and OnBebopDone.
        /// </summary>
        private void ProcessData()
        {
            if (!this.m_Aborted)
            {
                m_Bebop.Apply();
            }
            if (!m_Aborted)
            {
                m_Bebop.Execute();
            }
        }

        protected override void ExecutePostAcqProcess()
        {
            if (this.EvdoMode)
            {
                ExecutePostAcqProcess_CDMA1XEVDO();
            }
            else
            {
                ExecutePostAcqProcess_Common();
            }
        }

        /// <remarks>
        /// 1. Check for abort
        /// 2. Check for valid IQ acq handler object
        /// 3. Check for valid IQ vector
        /// </remarks>
        private void ExecutePostAcqProcess_Common()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "Qpskevm");

            if (this.m_Aborted) return;

            if (this.m_IQAcqHandler == null) return;
            if (this.m_IQAcqHandler.ExDataFloat == null) return;

            // Two floats per IQ point; e.g. 400000 points give 800000 floats, which exceeds 307200
            // * 2, so dataLength becomes 614400 and the cap flag is set.
            int dataLength = this.m_IQAcqHandler.ActualAcquisitionPoints * 2;
            if (dataLength > (this.m_MaxAcqPoints * 2))
            {
                dataLength = this.m_MaxAcqPoints * 2;
                m_ExceedMaxPoints = true;
            }

            lock (m_Lock)
            {
                // The acquisition handler's buffer is resized in place to dataLength floats and
                // published to both this class and the handler.
                this.m_IqRawData = this.m_IQAcqHandler.ExDataFloat;
                this.m_IqRawData.Resize(dataLength);

                double sRate = 1 / (this.m_IQAcqHandler.SampleInterval);

                m_Variables[NameStrings.IqRawData].Value = this.m_IqRawData;
                m_Variables[NameStrings.SampleRate].Value = sRate;
                m_Variables[NameStrings.AcquisitedPoints].Value = this.m_IQAcqHandler.ActualAcquisitionPoints;
                m_Variables["StatusBits"].Value = this.m_IQAcqHandler.StatusBits;

                m_Bebop.Variables["Data"].Value = this.m_IqRawData;
                // Only this path sets the handler's "AcquisitionPoints"; it receives the uncapped
                // point count.
                m_Bebop.Variables["AcquisitionPoints"].Value = this.m_IQAcqHandler.ActualAcquisitionPoints;
                m_Bebop.Variables["SamplingFrequency"].Value = (float)sRate;
            }

            if (!this.m_Aborted)
            {
                ProcessData();
            }

        }


        /// <remarks>
        /// 1. Check for abort
        /// 2. Check for valid IQ acq handler object
        /// 3. Check for valid IQ vector
        /// </remarks>
        private void ExecutePostAcqProcess_CDMA1XEVDO()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess", "Qpskevm");

            if (this.m_Aborted) return;

            if (this.m_IQAcqHandler == null) return;
            if (this.m_IQAcqHandler.ExDataFloat == null) return;

            // Target time is the requested length in chips times the chip period plus a fixed
            // 63.4765625e-6 s; e.g. 1024 chips give about 833.33 µs plus 63.48 µs, about 896.81
            // µs.
            double targetAcquisitionTime = (int)m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Length].Value * CDMA1XEVDO_CHIP_RATE + 63.4765625e-6;

            int dataLength = 0;
            // A shorter capture uses every point and its real duration; otherwise points scale
            // with the time ratio, rounded up, e.g. 2000 points over 1 ms with a 896.81 µs target
            // give 1794.
            if (this.m_IQAcqHandler.AcquisitionTime < targetAcquisitionTime)
            {
                dataLength = this.m_IQAcqHandler.ActualAcquisitionPoints;
                targetAcquisitionTime = this.m_IQAcqHandler.AcquisitionTime;
            }
            else
            {
                dataLength = (int)System.Math.Ceiling(this.m_IQAcqHandler.ActualAcquisitionPoints * (targetAcquisitionTime / this.m_IQAcqHandler.AcquisitionTime));
            }

            // Here the cap is in points, not floats; the target time is multiplied by the
            // uncapped-to-capped point ratio before the count is capped.
            if (dataLength > this.m_MaxAcqPoints)
            {
                targetAcquisitionTime = targetAcquisitionTime * dataLength / this.m_MaxAcqPoints;
                dataLength = this.m_MaxAcqPoints;
                m_ExceedMaxPoints = true;
            }

            double sampleRate = 1 / (this.m_IQAcqHandler.SampleInterval);

            // E.g. at 4.9152e6 samples per second the division gives 3, so 9 chips, about 7.32 µs;
            // at 1e6 it gives 15, a negative shift that the clamp below turns into index 0.
            int triggerIQShifted = 12 - (int)System.Math.Ceiling(1.47456e7 / sampleRate);
            double triggerIQDelay = triggerIQShifted * CDMA1XEVDO_CHIP_RATE;

            // The delay becomes a point index in proportion to the target time; e.g. 1794 points,
            // 7.32 µs and 896.81 µs give floor(14.65) = 14.
            int triggerIndex = (int)System.Math.Floor(dataLength * triggerIQDelay / targetAcquisitionTime);
            if (triggerIndex < 0)
            {
                triggerIndex = 0;
            }

            // The same number of points is dropped from the front and the end; e.g. 1794 points
            // with index 14 leave 1766.
            int preOffset = triggerIndex;
            int postOffset = dataLength - triggerIndex * 2;

            lock (m_Lock)
            {
                int triggerOffsetSymbol = (int)m_Variables[NameStrings.CDMA1XEVDO_PreDefinedIntervalOffset_Start].Value;
                this.m_IqRawData = this.m_IQAcqHandler.ExDataFloat;

                // For a start offset of 39 chips or more, the slice also skips the points after
                // the settling period; e.g. a start of 100 gives 61 chips, which at 4.9152e6
                // samples per second is 244 points. Offsets are doubled for floats, so the slice
                // begins at (244 + 14) * 2 = 516.
                double triggerEndOfSettlingTime = (triggerOffsetSymbol - CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL) * CDMA1XEVDO_CHIP_RATE;
                double triggerIndex_EndOfSettlingTime = triggerEndOfSettlingTime / this.m_IQAcqHandler.SampleInterval;

                ArraySegmentEx<Single> validIqData = null;
                if (triggerOffsetSymbol < CDMA1XEVDO_SETTLING_LENGTH_IN_SYMBOL)
                {
                    validIqData = m_IqRawData.GetSubArray(preOffset * 2, postOffset * 2);
                }
                else
                {
                    validIqData = m_IqRawData.GetSubArray((int)triggerIndex_EndOfSettlingTime * 2 + preOffset * 2, postOffset * 2);
                }

                double sRate = 1 / (this.m_IQAcqHandler.SampleInterval);

                // The published count is the trimmed postOffset, and unlike the common path the
                // handler's "AcquisitionPoints" is not updated here.
                m_Variables[NameStrings.IqRawData].Value = validIqData;
                m_Variables[NameStrings.SampleRate].Value = sRate;
                m_Variables[NameStrings.AcquisitedPoints].Value = postOffset;
                m_Variables["StatusBits"].Value = this.m_IQAcqHandler.StatusBits;

                m_Bebop.Variables["Data"].Value = validIqData;
                m_Bebop.Variables["SamplingFrequency"].Value = (float)sRate;
            }

            if (!this.m_Aborted)
            {
                ProcessData();
            }

        }

        /// <summary>
        /// Forwards the handler's completion as this class's own completed event with empty
        /// arguments, unless the run was aborted.
        /// </summary>
        private void OnBebopDone(object source, EventArgs args)
        {
            if(!m_Aborted)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
        }

        private System.EventHandler m_BebopCompletedEventHandler;
    }
}
