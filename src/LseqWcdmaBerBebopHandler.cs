/*
 * Runs a WCDMA bit error rate measurement through the Bebop interface under the measurement name
 * "NEXTBOP_BER" and publishes its results as properties. ConstructVariables registers the inputs
 * and results in m_Variables. PrepareResources fetches the parameter table m_parameterDataCde, and
 * ApplyBebopParametersHastable fills it from those variables. CompositeAnalysis then sends the
 * input data and the TFCI word, calls go and reads the outputs into m_bebopOutputData. It copies
 * those outputs into m_Variables, and the read-only result properties read them from there.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.SA.BackusDsp;
using Agilent.SA.Dsp;
using Agilent.SA.Physics;
using Agilent.SA.Physics.MoMA.Framework;
using Agilent.SA.RathMath;

namespace Agilent.SA.MAC
{
    public class LseqWcdmaBerBebopHandler : LseqWcdmaBebopHandler
    {
        #region Name strings
        /// <summary>
        /// Hides the base NameStrings with new and adds the keys this handler uses.
        /// DTCHBitsInformation and AutoDetectTFCI also serve as Bebop parameter names. The four
        /// result constants must equal the keys seeded in AddElementsOutputData, because
        /// CompositeAnalysis reads the output table by these constants.
        /// </summary>
        new public class NameStrings : WcdmaBebopHandler.NameStrings
        {
            public const string LseqWcdmaBerBebopHandler = "LseqWcdmaBerBebopHandler";
            public const string DTCHBitsInformation = "DTCHBitsInformation";
            public const string AutoDetectTFCI = "autoDetectionTFCI";
            public const string TFCIWordInput = "TFCIInput";
            public const string DTCHTotalBits = "DTCHTotalBits";
            public const string DTCHBitErrors = "DTCHBitErrors";
            public const string DTCHCRCFlag = "DTCHCRC";
            public const string TFCIWord = "TFCI";

            public NameStrings() { }
        }
        #endregion

        /// <summary>
        /// Holds the code from reportError after the most recent go and is exposed as
        /// ErrorBerDecode. It stays 0 until the first analysis.
        /// </summary>
        private int m_errorBerDecode;
        /// <summary>
        /// Holds the values that getOutputData returns. A Hashtable indexer gives null for a
        /// missing key, so a result key that is absent here reaches m_Variables as null.
        /// </summary>
        private Hashtable m_bebopOutputData = new Hashtable();

        public LseqWcdmaBerBebopHandler(bool isSync, Agilent.SA.InstInterfaces.IBebopServer bebopServer)
            : base(isSync, bebopServer)
        {
        }

        protected override void ConstructVariables()
        {
            base.ConstructVariables();

            // The defaults are no reference pattern, TFCI input 3 and auto-detection on. The
            // results start at zero or false, so the result properties read these values before
            // any analysis has run.
            m_Variables.Add(NameStrings.DTCHBitsInformation, null);
            m_Variables.Add(NameStrings.TFCIWordInput, 3);
            m_Variables.Add(NameStrings.AutoDetectTFCI, true);

            m_Variables.Add(NameStrings.DTCHTotalBits, 0);
            m_Variables.Add(NameStrings.DTCHBitErrors, 0);
            m_Variables.Add(NameStrings.DTCHCRCFlag, false);
            m_Variables.Add(NameStrings.TFCIWord, 0);
        }

        public override void PrepareResources()
        {
            // The parameter table is fetched only while it is empty, so later calls reuse the
            // table that ApplyBebopParametersHastable has already filled.
            if (m_parameterDataCde.Count == 0)
            {
                BebopInterface.setMediator(m_radioLink);
                BebopInterface.setMeasurement("NEXTBOP_BER");
                m_noError = BebopInterface.getParameterData(m_parameterDataCde, true);
            }
            m_applyCompositeAnalysisNeeded = true;
        }

        protected override void AddElementsOutputData()
        {
            // Seeds the result keys with the same types the result properties later cast to: int
            // for the counts and TFCI, bool for the CRC flag.
            m_bebopOutputData.Add("DTCHTotalBits", 0);
            m_bebopOutputData.Add("DTCHBitErrors", 0);
            m_bebopOutputData.Add("DTCHCRC", false);
            m_bebopOutputData.Add("TFCI", 0);
        }

        public override void ClearBebopInterface()
        {
            base.ClearBebopInterface();
            // After this clear the result keys are gone until AddElementsOutputData adds them
            // again.
            m_bebopOutputData.Clear();
        }

        /// <summary>
        /// Left empty and does not call base, so nothing runs here when this event fires.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
        }

        //******************************************************************************
        // Apply Bebop parameters
        //******************************************************************************
        public override void ApplyBebopParametersHastable()
        {
            base.ApplyBebopParametersHastable();

            // For uplink, syncConfig is forced to 1. For downlink, the user's syncConfig is passed
            // on only for SCH or CPICH2 sync flow, and every other downlink mode is forced to 1.
            if (RadioLink == "WCDMAUplink")
            {
                m_parameterDataCde["syncModeSelection"] = SyncModeSelectionUplink;
                m_parameterDataCde["syncConfig"] = 1;
            }
            else
            {
                m_parameterDataCde["syncModeSelection"] = SyncModeSelectionDownlink;
                WcdmaDemodCommon.NextBopSyncModeDownlinkType syncModeSel = (WcdmaDemodCommon.NextBopSyncModeDownlinkType)m_Variables["syncModeSelectionDownlink"].Value;
                if ((syncModeSel == WcdmaDemodCommon.NextBopSyncModeDownlinkType.SCH_SYNCFLOW) ||
                    (syncModeSel == WcdmaDemodCommon.NextBopSyncModeDownlinkType.CPICH2_SYNCFLOW))
                {
                    m_parameterDataCde["syncConfig"] = m_Variables["syncConfig"].Value;
                }
                else
                {
                    m_parameterDataCde["syncConfig"] = 1;
                }
            }

            // Only uplink is clamped, and only from above: a level of 9 and an index of 300 become
            // 8 and 255. Downlink values, and values below the limits, pass through unchanged.
            int codeLevel = DemodAnalysisCodeLevel;
            int codeIndex = DemodAnalysisCodeIndex;
            if( RadioLink == "WCDMAUplink" )
            {
                if( codeLevel > 8 )
                {
                    codeLevel = 8;
                }
                if( codeIndex > 255 )
                {
                    codeIndex = 255;
                }
            }
            m_parameterDataCde["demodAnalysisCodeLevel"] = codeLevel;
            m_parameterDataCde["demodAnalysisCodeIndex"] = codeIndex;
            m_parameterDataCde["demodAnalysisPCGOffset"] = DemodAnalysisPCGOffset;
            m_parameterDataCde["demodAnalysisPCGInterval"] = DemodAnalysisPCGInterval;
            m_parameterDataCde["demodAnalysisIQPart"] = "BEBOP_I";

            // The reference pattern is wrapped as a bit vector. A null pattern gives a vector of
            // length 0.
            m_parameterDataCde["DTCHBitsInformation"] = GetBitPatternIDVector(ReferenceDTCHBitsPattern);
            m_parameterDataCde["autoDetectionTFCI"] = AutoDetectTFCIFlag;
            m_parameterDataCde["enableDataCyclicPadding"] = true;
        }

        public override void SetBebopMeasurement()
        {
            BebopInterface.setMeasurement("NEXTBOP_BER");
        }
        //******************************************************************************
        // Execute DTCH BER Demodulation
        //******************************************************************************
        public override void CompositeAnalysis(bool IsCaptureDataChanged)
        {
            // The input data and the TFCI word must be set before go. The error code is stored
            // before the abort check, so ErrorBerDecode reflects even an aborted run. An abort
            // returns before the outputs are read, which leaves the previous result values in
            // place.
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis Begin", "LseqWcdmaBerBebopHandler");
            // Set Data to Bebop
            SetInputData();
            SetTFCIWord();

            BebopInterface.go();
            m_errorBerDecode = BebopInterface.reportError();
            if (m_aborted) return;

            // m_noError is overwritten by this call, replacing whatever PrepareResources stored.
            m_noError = BebopInterface.getOutputData(m_bebopOutputData, false);

            // Raw table values are copied unconverted. The result properties unbox them, so each
            // value must be an int or a bool as seeded; a null would make the unboxing throw.
            m_Variables[NameStrings.DTCHTotalBits].Value = m_bebopOutputData[NameStrings.DTCHTotalBits];
            m_Variables[NameStrings.DTCHBitErrors].Value = m_bebopOutputData[NameStrings.DTCHBitErrors];
            m_Variables[NameStrings.DTCHCRCFlag].Value = m_bebopOutputData[NameStrings.DTCHCRCFlag];
            m_Variables[NameStrings.TFCIWord].Value = m_bebopOutputData[NameStrings.TFCIWord];

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecuteTaskCompositeAnalysis End", "LseqWcdmaBerBebopHandler");
        }

        /// <summary>
        /// Builds a vector with code word length 1 whose Length is the array's element count. For
        /// example, 240 booleans give Length 240. A null array leaves Data null and sets Length to
        /// 0.
        /// </summary>
        private Bebop.ManagedBitVector GetBitPatternIDVector(bool[] bitPatternIDArray)
        {
            Bebop.ManagedBitVector bitPatternIDVector = new Bebop.ManagedBitVector();
            bitPatternIDVector.CodeWordLength = 1;
            bitPatternIDVector.Data = bitPatternIDArray;
            if (bitPatternIDArray == null)
            {
                bitPatternIDVector.Length = 0;
            }
            else
            {
                bitPatternIDVector.Length = bitPatternIDArray.Length;
            }
            return bitPatternIDVector;
        }

        private void SetTFCIWord()
        {
            // Sends TFCIWordInput, default 3, on every analysis under the input name "TFCI". That
            // name matches the key of the TFCI value read back afterwards.
            BebopInterface.setInputData("TFCI", TFCIWordInput);
        }

        //******************************************************************************
        // Public properties
        //******************************************************************************

        #region public properties

        [Category("Lseq WCDMA Loopback Ber Handler Parameters")]
        public bool[] ReferenceDTCHBitsPattern
        {
            // These properties read and write m_Variables directly, so a change takes effect at
            // the next ApplyBebopParametersHastable or CompositeAnalysis call.
            get { return (bool[])m_Variables[NameStrings.DTCHBitsInformation].Value; }
            set { m_Variables[NameStrings.DTCHBitsInformation].Value = value; }
        }

        [Category("Lseq WCDMA Loopback Ber Handler Parameters")]
        public bool AutoDetectTFCIFlag
        {
            get { return (bool)m_Variables[NameStrings.AutoDetectTFCI].Value; }
            set { m_Variables[NameStrings.AutoDetectTFCI].Value = value; }
        }

        [Category("Lseq WCDMA Loopback Ber Handler Input")]
        public int TFCIWordInput
        {
            get { return (int)m_Variables[NameStrings.TFCIWordInput].Value; }
            set { m_Variables[NameStrings.TFCIWordInput].Value = value; }
        }

        [Category("Lseq WCDMA Loopback Ber Handler Results")]
        public int NumberOfTotalDecodeBits { get { return (int)m_Variables[NameStrings.DTCHTotalBits].Value; } }


        [Category("Lseq WCDMA Loopback Ber Handler Results")]
        public int NumberOfFailedBits { get { return (int)m_Variables[NameStrings.DTCHBitErrors].Value; } }

        [Category("Lseq WCDMA Loopback Ber Handler Results")]
        public bool DTCHCRCFlag { get { return (bool)m_Variables[NameStrings.DTCHCRCFlag].Value; } }

        [Category("Lseq WCDMA Loopback Ber Handler Results")]
        public int TFCIWord { get { return (int)m_Variables[NameStrings.TFCIWord].Value; } }

        /// <summary>
        /// Returns the stored reportError code rather than reading a variable, so it is the only
        /// result that an aborted run updates.
        /// </summary>
        [Category("Lseq WCDMA Loopback Ber Handler Results")]
        public int ErrorBerDecode { get { return m_errorBerDecode; } }

        #endregion
    }
}
