/*
 * Runs an adjacent channel power (ACLR) measurement step for the list sequencer. It reads settings
 * from an AcpInterface, turns them into sweep parameters and per-channel reference rules, and
 * drives an ACPMeasEngine. It then turns the engine's results into averaged values, limit-test
 * verdicts and formatted strings. Prepare must run first: its GetParameters call copies every
 * setting, the channel table and the limit arrays into fields, which SetupMeasEngine then rewrites
 * and hands to the engine. After a run, CollectResultsFromMeasEngine fills mResults,
 * CalculatePassFailTestResults derives verdicts from it, and the two Get*Result methods read
 * values out by result index using one code: -1 untested, 0 pass, 1 fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.SA.GPSA;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.TMFrameworkInternal;
using Agilent.SA.MAC.Sequencer;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Fields such as mSpan, mResolutionBW, mDetector, mMeasEngine, mMeasOverallPassFail and
    /// mMeasurementIntegrity are not declared here and come from the base classes. This class fills
    /// them from the ACP variables and adds its own reference, limit and result state on top.
    /// </summary>
    public class ACPMeasurementDescriptor : VariableRBWSpectralMeasDescriptorBase
    {
        /// <summary>
        /// Meaning of the per-offset fail condition. Absolute switches off the relative test, and
        /// Relative switches off the absolute test. And counts a pair as failing only when both
        /// halves fail, while Or needs no special handling, so either half failing fails the
        /// offset.
        /// </summary>
        private enum FailCondition
        {
            /// <summary>
            /// The numeric values matter because mOffsetFailConditionArray holds plain ints that
            /// are compared with (int) casts of these members, so And must stay 0, Or 1, Absolute 2
            /// and Relative 3.
            /// </summary>
            And = 0,
            Or,
            Absolute,
            Relative
        }

        /// <summary>
        /// Typed view of the variables this descriptor reads its settings from. It is set in the
        /// constructor and replaced only when SetVariables receives another AcpInterface.
        /// </summary>
        private AcpInterface m_AcpVariables;
        /// <summary>
        /// TPRef makes limit tests compare power values and makes absolute results be reported as
        /// dBm power. Any other type compares PSD values and reports absolute results as PSD.
        /// </summary>
        private AclrMeasurementType mMeasurementType;
        /// <summary>
        /// Chooses between dBm/Hz and dBm/MHz output. Any value other than DbmPerHz is treated as
        /// per-MHz by the PSD_Ref formatting.
        /// </summary>
        private PowerSpectralDensityUnit mPsdUnit;
        /// <summary>
        /// Copied from the variables in GetParameters and passed to the engine unchanged by
        /// SetupMeasEngine.
        /// </summary>
        private bool mReferenceAutoMode;
        /// <summary>
        /// Manual reference power, written into every enabled channel when mPowerRefType is Manual,
        /// and also handed to the engine directly.
        /// </summary>
        private double mPowerReference;
        /// <summary>
        /// Manual reference PSD in dBm/Hz, used only by the Manual branch of
        /// ConvertAcpChannelParameters.
        /// </summary>
        private double mPsdReference;
        private double mOneButtonMeasurementCentreFrequency;
        /// <summary>
        /// Selects the branch in ConvertAcpChannelParameters. Any value other than LeftAndRight,
        /// MaxPwrCarrier, CarrierIndex or Manual makes that method throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private AclrPowerRefTypeSelection mPowerRefType;
        /// <summary>
        /// Created in the constructor, reset by DoClearMeasurementResults, and filled by the engine
        /// through a ref argument, so the engine may replace this object.
        /// </summary>
        private AcpResultsPacket mResults;
        /// <summary>
        /// Hashtable whose values are AcpChannelParameters objects. ConvertAcpChannelParameters
        /// changes those objects in place, so the engine and the variables see the same per-channel
        /// reference settings.
        /// </summary>
        private Hashtable mChannelParametersTable;
        private AmplitudeCorrections m_AmplitudeCorrections;

        /// <summary>
        /// Read on every GetParameters call. When false, CalculatePassFailTestResults leaves every
        /// verdict at -1.
        /// </summary>
        private bool mLimitTest;
        /// <summary>
        /// The limit arrays are indexed 0 to 5 for offsets A to F and must hold at least six
        /// entries, or the limit test throws IndexOutOfRangeException. Lower offsets use the
        /// negative array and upper offsets the positive one.
        /// </summary>
        private double[] mPositiveOffsetLimitArray;
        private double[] mNegativeOffsetLimitArray;
        private double[] mPsdRelativeLimitArray;
        /// <summary>
        /// One absolute limit per offset, used as both the power limit and the PSD limit for the
        /// absolute tests of both sides.
        /// </summary>
        private double[] mOffsetAbsLimitArray;
        /// <summary>
        /// Per-offset ints interpreted through FailCondition, taken from the BS or MS set depending
        /// on RadioDevice.
        /// </summary>
        private int[] mOffsetFailConditionArray;

        /// <summary>
        /// Static, so one value is shared by every ACP descriptor. SetupMeasEngine copies its
        /// current value into each engine.
        /// </summary>
        public static ListSequencerSpectrumFftMethod FftMethod { get; set; }

        /// <summary>
        /// Static and shared like FftMethod, and copied into the engine at setup time.
        /// </summary>
        public static bool TimeStampState { get; set; }
        
        // Pass/Fail Results
        private double mLowerOffsetA_Rel_PassFail;
        /// <summary>
        /// Each of these fields holds -1 (untested, disabled or excluded by the fail condition), 0
        /// (pass) or 1 (fail). Rel fields test relative results and Abs fields test absolute
        /// results, for the lower and upper side of offsets A to F.
        /// </summary>
        private double mLowerOffsetA_Abs_PassFail;
        private double mUpperOffsetA_Rel_PassFail;
        private double mUpperOffsetA_Abs_PassFail;
        private double mLowerOffsetB_Rel_PassFail;
        private double mLowerOffsetB_Abs_PassFail;
        private double mUpperOffsetB_Rel_PassFail;
        private double mUpperOffsetB_Abs_PassFail;
        private double mLowerOffsetC_Rel_PassFail;
        private double mLowerOffsetC_Abs_PassFail;
        private double mUpperOffsetC_Rel_PassFail;
        private double mUpperOffsetC_Abs_PassFail;
        private double mLowerOffsetD_Rel_PassFail;
        private double mLowerOffsetD_Abs_PassFail;
        private double mUpperOffsetD_Rel_PassFail;
        private double mUpperOffsetD_Abs_PassFail;
        private double mLowerOffsetE_Rel_PassFail;
        private double mLowerOffsetE_Abs_PassFail;
        private double mUpperOffsetE_Rel_PassFail;
        private double mUpperOffsetE_Abs_PassFail;
        private double mLowerOffsetF_Rel_PassFail;
        private double mLowerOffsetF_Abs_PassFail;
        private double mUpperOffsetF_Rel_PassFail;
        private double mUpperOffsetF_Abs_PassFail;
        
        protected static readonly double NoiseBW_Factor_Default = 1.06;
        protected static readonly double FFT_NormFactor_Flattop = 1.013;
        protected static readonly double FFT_NormFactor_Guassian = 1.0559;
        /// <summary>
        /// Text placed before the unit when a per-channel value is NaN, for example "--- dB".
        /// </summary>
        protected static readonly string nanString = "---";

        /// <summary>
        /// Passes the ACLR bit to the base, which makes mMeasurementName available for the engine
        /// factory call below.
        /// </summary>
        public ACPMeasurementDescriptor(IAnalysisStepCompletion analysisStep, AcpInterface macVariables,
            Hashtable platformConfig, double frequency)
            : base(ListSequencerMeasBitMap.ListSequencerMeasBitMap_ACLR, analysisStep, macVariables, frequency)
        {
            m_AcpVariables = macVariables;
            // The factory receives the measurement name and the platform configuration. The result
            // is later cast to ACPMeasEngine in SetupMeasEngine and CollectResultsFromMeasEngine.
            mMeasEngine = ACPMeasEngine.CreateInstance(mMeasurementName, platformConfig);
            mResults = new AcpResultsPacket();
            m_AmplitudeCorrections = new AmplitudeCorrections();

            // Must run after mResults is created, because DoClearMeasurementResults calls
            // mResults.ResetResult. It also sets every verdict to -1 so that no stale value reads
            // as a pass.
            DoClearMeasurementResults();
        }

        protected override void CreateVariables()
        {
            // no further variables for extended class
        }

        /// <summary>
        /// Accepts only AcpInterface. The base is updated first and then the typed reference is
        /// replaced; any other type leaves both unchanged and only raises the debug assertion.
        /// </summary>
        protected override void SetVariables( IVariables value )
        {
            if (value is AcpInterface)
            {
                base.SetVariables( value );
                m_AcpVariables = (AcpInterface)value;
            }
            else
            {
                AssertUtil.DebugAssert( GetType().Name + ".SetVariables()", false,
                    "Variables must be of type AcpInterface for this class" );
            }
        }

        /// <summary>
        /// Order matters here. GetParameters fills the span, RBW and channel table, which
        /// GetSpanForCooperation and CreateDirectiveAndSweepParams then use to compute the sample
        /// interval and IF bandwidth outputs.
        /// </summary>
        public override void Prepare(ListSequencerRadioStandard radioStandard,
                                     out double minRequiredSampleInterval, 
                                     out double minRequiredIFBW, 
                                     out double maxRequiredIFBWNoise)
        {
            GetParameters();
            GetSpanForCooperation();

            CreateDirectiveAndSweepParams(out minRequiredSampleInterval, out minRequiredIFBW);
            // The noise IF bandwidth is the widest enabled channel integration bandwidth, or
            // negative infinity if no channel is enabled.
            maxRequiredIFBWNoise = CalculateIFBWNoise();
        }

        /// <summary>
        /// Always returns true. It copies the prepared fields into the engine and relies on Prepare
        /// having already set mChannelParametersTable and the sweep parameters.
        /// </summary>
        protected override bool SetupMeasEngine()
        {
            // Read once from the base property and passed to the engine as its radio device type.
            RadioDevice radioDevice = RadioDevice;
            bool success = true;

            var aclrMeasEngine = (ACPMeasEngine)mMeasEngine;
            aclrMeasEngine.SweepParams = mSweepParams;
            aclrMeasEngine.NoiseBWRatio = mNoiseBWRatio;

            // Rewrites the reference fields of every channel entry before the table is handed to
            // the engine, so the engine sees reference rules matching the current mPowerRefType.
            ConvertAcpChannelParameters();
            aclrMeasEngine.ChannelParametersTable = mChannelParametersTable;
            aclrMeasEngine.ReferenceAutoMode = mReferenceAutoMode;
            aclrMeasEngine.PowerRefType = mPowerRefType;
            aclrMeasEngine.PowerReference = mPowerReference;
            aclrMeasEngine.RadioDeviceType = radioDevice;
            aclrMeasEngine.OneButtonMeasurementCentreFrequency = mOneButtonMeasurementCentreFrequency;
            aclrMeasEngine.FftMethod = FftMethod;
            aclrMeasEngine.TimeStampState = TimeStampState;

            return success;
        }

        /// <summary>
        /// Resolves, for each channel entry, which power the relative results are measured against.
        /// In every branch, each entry (enabled or not) first gets fresh empty
        /// ReferenceBlockIndices and ReferenceCarrierIndices lists. Only enabled entries then get a
        /// ReferenceType and reference data, so disabled entries keep their previous ReferenceType
        /// with empty lists.
        /// </summary>
        private void ConvertAcpChannelParameters()
        {
            // Always true in this method, so the CarrierIndex branch below selects channels that
            // are enabled, a carrier and a reference all at once.
            bool isLeftAndRight = true;

            // Local copies of the reference settings, used by the switch and by the Manual branch.
            var powerReference = mPowerReference;
            var psdReference = mPsdReference;
            var powerRefType = mPowerRefType;

            switch (powerRefType)
            {
                // Offsets on the left reference the leftmost enabled carrier and offsets on the
                // right the rightmost one. The first loop finds both indices; if none is flagged,
                // the index stays -1, and if several are flagged, the last one in Hashtable
                // enumeration order wins.
                case AclrPowerRefTypeSelection.LeftAndRight:
                    int leftMost = -1;
                    int rightMost = -1;
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;

                        if (channelParameters.IsEnable)
                        {
                            if (channelParameters.IsLeftmostCarrier)
                            {
                                // If the flagged channel's CarrierIndex is null, reading .Value
                                // throws InvalidOperationException.
                                var indexStored = (int?)channelParameters.CarrierIndex;
                                leftMost = indexStored.Value;
                            }
                            if (channelParameters.IsRightmostCarrier)
                            {
                                var indexStored = (int?)channelParameters.CarrierIndex;
                                rightMost = indexStored.Value;
                            }
                        }
                    }

                    // The second loop assigns references. Enabled entries that are neither
                    // left-side nor right-side offsets, such as the carriers themselves, get the
                    // Carrier type with an empty carrier index list.
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;
                        
                        channelParameters.ReferenceBlockIndices = new List<int>();
                        channelParameters.ReferenceCarrierIndices = new List<int?>();

                        if (channelParameters.IsEnable)
                        {
                            channelParameters.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;

                            // Example: if leftmost is carrier 0 and rightmost is carrier 3, every
                            // enabled left-side offset gets [0] and every enabled right-side
                            // offset gets [3].
                            if (channelParameters.IsLeftSideOffset)
                            {
                                channelParameters.ReferenceCarrierIndices.Add(leftMost);
                            }
                            else if (channelParameters.IsRightSideOffset)
                            {
                                channelParameters.ReferenceCarrierIndices.Add(rightMost);
                            }
                        }
                    }
                    
                    break;

                // Gathers into one block the CarrierIndex of every channel that is a carrier with
                // power present. This step does not check IsEnable.
                case AclrPowerRefTypeSelection.MaxPwrCarrier:
                    List<int?> carrierIndices = new List<int?>();
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;

                        if (channelParameters.IsCarrier && channelParameters.IsCarrierPowerPresent)
                        {
                            carrierIndices.Add(channelParameters.CarrierIndex);
                        }
                    }

                    // The single block sits at position 0. Every enabled channel therefore gets
                    // block index 0, MaxPowerInBlock, and the same shared list instance as its
                    // BlockInformationsTable.
                    var allCarrierIndices = new List<IList<int?>>();
                    allCarrierIndices.Add(carrierIndices);
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;
                        channelParameters.ReferenceBlockIndices = new List<int>();
                        channelParameters.ReferenceCarrierIndices = new List<int?>();

                        if (channelParameters.IsEnable)
                        {
                            channelParameters.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.MaxPowerInBlock;
                            channelParameters.ReferenceBlockIndices.Add(0);
                            channelParameters.BlockInformationsTable = allCarrierIndices;
                        }
                    }
                    break;

                // A single carrier flagged as the reference is used by every enabled channel. If
                // none is found the index stays -1, and if several are flagged the last one
                // enumerated wins.
                case AclrPowerRefTypeSelection.CarrierIndex:
                    var carrierIndex = -1;
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;

                        if (channelParameters.IsEnable)
                        {
                            // With isLeftAndRight always true, this reduces to IsCarrier, and the
                            // inner IsReference test adds the second requirement.
                            if ((isLeftAndRight && channelParameters.IsCarrier) || (!isLeftAndRight && channelParameters.IsReference))
                            {
                                if (channelParameters.IsReference)
                                {
                                    var carrierIndexStored = (int?)channelParameters.CarrierIndex;
                                    carrierIndex = carrierIndexStored.Value;
                                }

                            }
                        }
                    }

                    // Every enabled channel, carrier or offset, is given the same single reference
                    // carrier found above.
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;
                        channelParameters.ReferenceBlockIndices = new List<int>();
                        channelParameters.ReferenceCarrierIndices = new List<int?>();

                        if (channelParameters.IsEnable)
                        {
                            channelParameters.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Carrier;
                            channelParameters.ReferenceCarrierIndices.Add(carrierIndex);
                        }
                    }

                    break;

                // Enabled channels take the user-supplied reference power in dBm and PSD in dBm/Hz
                // instead of a measured carrier.
                case AclrPowerRefTypeSelection.Manual:
                    foreach (DictionaryEntry enumerator in mChannelParametersTable)
                    {
                        var channelParameters = enumerator.Value as AcpChannelParameters;
                        channelParameters.ReferenceBlockIndices = new List<int>();
                        channelParameters.ReferenceCarrierIndices = new List<int?>();

                        if (channelParameters.IsEnable)
                        {
                            channelParameters.ReferenceType = AcpReferencePowerKeeper.SpecifyReferenceType.Manual;
                            channelParameters.ReferenceManualPowerInDbm = powerReference; 
                            channelParameters.ReferenceManualPsdInDbmPerHz = psdReference;
                        }
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException($"{powerRefType}is invalid.");
            }
        }
        
        /// <summary>
        /// Returns display text for one result index cast to ListSequencerAcpResults. Verdicts go
        /// through PassFailString, and powers through the EngineeringFormatter-based formatResult
        /// overloads. If mResults is null, the initial "Pass" is returned unchanged.
        /// </summary>
        public override string GetFormattedMeasurementResult(int resultNumber, object extension = null)
        {
            String print = "Pass";
            if (mResults != null)
            {
                // Indices that match none of the cases below reach the default branch and throw
                // ApplicationException.
                ListSequencerAcpResults enumResultNumber = (ListSequencerAcpResults) resultNumber;
                switch (enumResultNumber)
                {
                    // Verdict fields hold -1, 0 or 1, so these cases print "---", "Pass" or
                    // "Fail".
                    case ListSequencerAcpResults.Overall_PassFail:
                        print = PassFailString(mMeasOverallPassFail);
                        break;

                    case ListSequencerAcpResults.LowerOffsetA_Rel_PassFail:
                        print = PassFailString(mLowerOffsetA_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetA_Abs_PassFail:
                        print = PassFailString(mLowerOffsetA_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Rel_PassFail:
                        print = PassFailString(mUpperOffsetA_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Abs_PassFail:
                        print = PassFailString(mUpperOffsetA_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Rel_PassFail:
                        print = PassFailString(mLowerOffsetB_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Abs_PassFail:
                        print = PassFailString(mLowerOffsetB_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Rel_PassFail:
                        print = PassFailString(mUpperOffsetB_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Abs_PassFail:
                        print = PassFailString(mUpperOffsetB_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Rel_PassFail:
                        print = PassFailString(mLowerOffsetC_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Abs_PassFail:
                        print = PassFailString(mLowerOffsetC_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Rel_PassFail:
                        print = PassFailString(mUpperOffsetC_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Abs_PassFail:
                        print = PassFailString(mUpperOffsetC_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Rel_PassFail:
                        print = PassFailString(mLowerOffsetD_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Abs_PassFail:
                        print = PassFailString(mLowerOffsetD_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Rel_PassFail:
                        print = PassFailString(mUpperOffsetD_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Abs_PassFail:
                        print = PassFailString(mUpperOffsetD_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Rel_PassFail:
                        print = PassFailString(mLowerOffsetE_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Abs_PassFail:
                        print = PassFailString(mLowerOffsetE_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Rel_PassFail:
                        print = PassFailString(mUpperOffsetE_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Abs_PassFail:
                        print = PassFailString(mUpperOffsetE_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Rel_PassFail:
                        print = PassFailString(mLowerOffsetF_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Abs_PassFail:
                        print = PassFailString(mLowerOffsetF_Abs_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Rel_PassFail:
                        print = PassFailString(mUpperOffsetF_Rel_PassFail);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Abs_PassFail:
                        print = PassFailString(mUpperOffsetF_Abs_PassFail);
                        break;

                    // Carrier totals are always shown in dBm. NaN prints "--- dBm".
                    case ListSequencerAcpResults.Total_Carrier_Pwr:
                        print = formatResult(mResults.TotalCarrierPower, "{0:A4}dBm", "--- dBm");
                        break;
                    case ListSequencerAcpResults.Reference_Carrier_Pwr:
                        print = formatResult(mResults.ReferenceCarrierPower, "{0:A4}dBm", "--- dBm");
                        break;
                    // The engine supplies the reference PSD in dBm/Hz. For per-MHz display, 60 dB
                    // is added (10·log10 of 10^6 Hz), so -130 dBm/Hz shows as -70 dBm/MHz. NaN
                    // prints "---" with no unit.
                    case ListSequencerAcpResults.PSD_Ref:
                        string formatString = "";
                        double val = 0;
                        if (mPsdUnit == PowerSpectralDensityUnit.DbmPerHz)
                        {
                            val = mResults.ReferenceCarrierPSD;
                            formatString = "{0:A4}dBm/Hz";
                        }
                        else
                        {
                            val = mResults.ReferenceCarrierPSD + 60;
                            formatString = "{0:A4}dBm/MHz";
                        }
                        print = formatResult(val, formatString, "---");
                        break;
                    // Channel numbers shown to the user start at 1 while result keys start at 0:
                    // Chan1 reads "Carrier0" and Chan12 reads "Carrier11".
                    case ListSequencerAcpResults.Chan1_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier0"], true);
                        break;
                    case ListSequencerAcpResults.Chan1_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier0"], false);
                        break;
                    case ListSequencerAcpResults.Chan2_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier1"], true);
                        break;
                    case ListSequencerAcpResults.Chan2_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier1"], false);
                        break;
                    case ListSequencerAcpResults.Chan3_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier2"], true);
                        break;
                    case ListSequencerAcpResults.Chan3_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier2"], false);
                        break;
                    case ListSequencerAcpResults.Chan4_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier3"], true);
                        break;
                    case ListSequencerAcpResults.Chan4_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier3"], false);
                        break;
                    case ListSequencerAcpResults.Chan5_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier4"], true);
                        break;
                    case ListSequencerAcpResults.Chan5_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier4"], false);
                        break;
                    case ListSequencerAcpResults.Chan6_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier5"], true);
                        break;
                    case ListSequencerAcpResults.Chan6_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier5"], false);
                        break;
                    case ListSequencerAcpResults.Chan7_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier6"], true);
                        break;
                    case ListSequencerAcpResults.Chan7_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier6"], false);
                        break;
                    case ListSequencerAcpResults.Chan8_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier7"], true);
                        break;
                    case ListSequencerAcpResults.Chan8_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier7"], false);
                        break;
                    case ListSequencerAcpResults.Chan9_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier8"], true);
                        break;
                    case ListSequencerAcpResults.Chan9_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier8"], false);
                        break;
                    case ListSequencerAcpResults.Chan10_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier9"], true);
                        break;
                    case ListSequencerAcpResults.Chan10_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier9"], false);
                        break;
                    case ListSequencerAcpResults.Chan11_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier10"], true);
                        break;
                    case ListSequencerAcpResults.Chan11_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier10"], false);
                        break;
                    case ListSequencerAcpResults.Chan12_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier11"], true);
                        break;
                    case ListSequencerAcpResults.Chan12_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["Carrier11"], false);
                        break;
                    // Offsets A to F read the keys ChannelA_Lower to ChannelF_Upper. Relative
                    // results are shown in dB, and absolute ones in the unit chosen by
                    // formatResult from mMeasurementType and mPsdUnit.
                    case ListSequencerAcpResults.LowerOffsetA_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelA_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetA_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelA_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelA_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelA_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelB_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelB_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelB_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelB_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelC_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelC_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelC_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelC_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelD_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelD_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelD_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelD_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelE_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelE_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelE_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelE_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelF_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelF_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Rel_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelF_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Abs_Pwr:
                        print = formatResult(mResults.ResultValues["ChannelF_Upper"], false);
                        break;
                    default:
                        throw new ApplicationException("Unexpected result selection enum in ACP GetFormattedMeasurementResult");
                }
            }
            return print;
        }

        /// <summary>
        /// Numeric counterpart of GetFormattedMeasurementResult, using the same result indices. It
        /// returns NaN when mResults is null and throws ApplicationException for unmatched indices.
        /// </summary>
        public override double GetMeasurementResult(int resultNumber, object extension = null)
        {
            double value = Double.NaN;
            if (mResults != null)
            {
                switch ((ListSequencerAcpResults) resultNumber)
                {
                    // Verdicts are returned as raw codes: -1 untested, 0 pass, 1 fail.
                    case ListSequencerAcpResults.Overall_PassFail:
                        value = mMeasOverallPassFail;
                        break;

                    case ListSequencerAcpResults.LowerOffsetA_Rel_PassFail:
                        value = mLowerOffsetA_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetA_Abs_PassFail:
                        value = mLowerOffsetA_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Rel_PassFail:
                        value = mUpperOffsetA_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Abs_PassFail:
                        value = mUpperOffsetA_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Rel_PassFail:
                        value = mLowerOffsetB_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Abs_PassFail:
                        value = mLowerOffsetB_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Rel_PassFail:
                        value = mUpperOffsetB_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Abs_PassFail:
                        value = mUpperOffsetB_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Rel_PassFail:
                        value = mLowerOffsetC_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Abs_PassFail:
                        value = mLowerOffsetC_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Rel_PassFail:
                        value = mUpperOffsetC_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Abs_PassFail:
                        value = mUpperOffsetC_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Rel_PassFail:
                        value = mLowerOffsetD_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Abs_PassFail:
                        value = mLowerOffsetD_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Rel_PassFail:
                        value = mUpperOffsetD_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Abs_PassFail:
                        value = mUpperOffsetD_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Rel_PassFail:
                        value = mLowerOffsetE_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Abs_PassFail:
                        value = mLowerOffsetE_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Rel_PassFail:
                        value = mUpperOffsetE_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Abs_PassFail:
                        value = mUpperOffsetE_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Rel_PassFail:
                        value = mLowerOffsetF_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Abs_PassFail:
                        value = mLowerOffsetF_Abs_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Rel_PassFail:
                        value = mUpperOffsetF_Rel_PassFail;
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Abs_PassFail:
                        value = mUpperOffsetF_Abs_PassFail;
                        break;

                    // Returned exactly as the engine reported them, in dBm.
                    case ListSequencerAcpResults.Total_Carrier_Pwr:
                        value = mResults.TotalCarrierPower;
                        break;
                    case ListSequencerAcpResults.Reference_Carrier_Pwr:
                        value = mResults.ReferenceCarrierPower;
                        break;
                    // Channel values go through getResultValue. For a type other than TPRef, the
                    // absolute value is therefore a PSD, raised by 60 when the unit is dBm/MHz.
                    case ListSequencerAcpResults.Chan1_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier0"], true);
                        break;
                    case ListSequencerAcpResults.Chan1_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier0"], false);
                        break;
                    case ListSequencerAcpResults.Chan2_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier1"], true);
                        break;
                    case ListSequencerAcpResults.Chan2_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier1"], false);
                        break;
                    case ListSequencerAcpResults.Chan3_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier2"], true);
                        break;
                    case ListSequencerAcpResults.Chan3_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier2"], false);
                        break;
                    case ListSequencerAcpResults.Chan4_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier3"], true);
                        break;
                    case ListSequencerAcpResults.Chan4_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier3"], false);
                        break;
                    case ListSequencerAcpResults.Chan5_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier4"], true);
                        break;
                    case ListSequencerAcpResults.Chan5_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier4"], false);
                        break;
                    case ListSequencerAcpResults.Chan6_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier5"], true);
                        break;
                    case ListSequencerAcpResults.Chan6_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier5"], false);
                        break;
                    case ListSequencerAcpResults.Chan7_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier6"], true);
                        break;
                    case ListSequencerAcpResults.Chan7_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier6"], false);
                        break;
                    case ListSequencerAcpResults.Chan8_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier7"], true);
                        break;
                    case ListSequencerAcpResults.Chan8_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier7"], false);
                        break;
                    case ListSequencerAcpResults.Chan9_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier8"], true);
                        break;
                    case ListSequencerAcpResults.Chan9_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier8"], false);
                        break;
                    case ListSequencerAcpResults.Chan10_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier9"], true);
                        break;
                    case ListSequencerAcpResults.Chan10_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier9"], false);
                        break;
                    case ListSequencerAcpResults.Chan11_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier10"], true);
                        break;
                    case ListSequencerAcpResults.Chan11_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier10"], false);
                        break;
                    case ListSequencerAcpResults.Chan12_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier11"], true);
                        break;
                    case ListSequencerAcpResults.Chan12_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["Carrier11"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetA_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelA_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetA_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelA_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelA_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetA_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelA_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelB_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetB_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelB_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelB_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetB_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelB_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelC_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetC_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelC_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelC_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetC_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelC_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelD_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetD_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelD_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelD_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetD_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelD_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelE_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetE_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelE_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelE_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetE_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelE_Upper"], false);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelF_Lower"], true);
                        break;
                    case ListSequencerAcpResults.LowerOffsetF_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelF_Lower"], false);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Rel_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelF_Upper"], true);
                        break;
                    case ListSequencerAcpResults.UpperOffsetF_Abs_Pwr:
                        value = getResultValue(mResults.ResultValues["ChannelF_Upper"], false);
                        break;
                    default:
                        throw new ApplicationException("Unexpected result selection enum in ACP GetMeasurementResult");
                }
            }
            return value;
        }
        
        /// <summary>
        /// Builds a running average into this descriptor from each descriptor in the list. Each
        /// element is cast to ACPMeasurementDescriptor, so any other type throws
        /// InvalidCastException. The count passed to DoAverage is the number of descriptors visited
        /// so far, so the third descriptor is combined with count 3.
        /// </summary>
        public override void CalculateAverages(List<MeasurementDescriptorBase> measurements)
        {
            int numberOfAveragesSoFar = 0;
            foreach (ACPMeasurementDescriptor descriptor in measurements)
            {
                numberOfAveragesSoFar++;

                // The Logarithmic method is used for the carrier totals and the per-channel powers
                // alike.
                mResults.TotalCarrierPower = AveragingRemove.DoAverage(
                    descriptor.mResults.TotalCarrierPower, mResults.TotalCarrierPower, numberOfAveragesSoFar,
                    AveragingMethod.Logarithmic);
                mResults.ReferenceCarrierPower = AveragingRemove.DoAverage(
                    descriptor.mResults.ReferenceCarrierPower, mResults.ReferenceCarrierPower, numberOfAveragesSoFar,
                    AveragingMethod.Logarithmic);

                string key = null;
                double abspwr = double.NaN;
                double relpwr = double.NaN;
                // Only channels enabled in the source descriptor are averaged. Each is then marked
                // enabled here, so a channel enabled in any averaged run shows as enabled. Every
                // key in the source must also exist in this descriptor's ResultValues.
                foreach (var values in descriptor.mResults.ResultValues)
                {
                    if (values.Value.Enabled)
                    {
                        key = values.Key;
                        abspwr = values.Value.AbsolutePower;
                        relpwr = values.Value.RelativePower;

                        mResults.ResultValues[key].Enabled = true;
                        mResults.ResultValues[key].AbsolutePower = AveragingRemove.DoAverage(
                            abspwr, mResults.ResultValues[key].AbsolutePower, numberOfAveragesSoFar,
                            AveragingMethod.Logarithmic);
                        mResults.ResultValues[key].RelativePower = AveragingRemove.DoAverage(
                            relpwr, mResults.ResultValues[key].RelativePower, numberOfAveragesSoFar,
                            AveragingMethod.Logarithmic);
                    }
                }
            }
        }

        /// <summary>
        /// Resets verdicts and results through the same routine the constructor uses.
        /// </summary>
        internal override void ClearMeasurementResults()
        {
            DoClearMeasurementResults();
        }

        /// <summary>
        /// Integrity bits are ORed in, so a flag raised by any engine run stays set until the base
        /// clears mMeasurementIntegrity.
        /// </summary>
        protected override void CollectResultsFromMeasEngine()
        {
            var aclrMeasEngine = (ACPMeasEngine)mMeasEngine;
            mMeasurementIntegrity |= aclrMeasEngine.Integrity;
            
            // Passed by ref, so the engine can fill the existing packet or replace it with another
            // one.
            aclrMeasEngine.GetResults(ref mResults);
        }

        /// <summary>
        /// Works out a verdict for each relative and absolute test of each offset side, then
        /// combines them into mMeasOverallPassFail. It returns true only when the overall verdict
        /// is 1, which means at least one offset failed.
        /// </summary>
        public override bool CalculatePassFailTestResults()
        {
            bool calculated = false;

            // Everything starts at -1, so an offset that is disabled or excluded by its fail
            // condition stays untested instead of keeping the last run's value.
            mLowerOffsetA_Rel_PassFail = mLowerOffsetA_Abs_PassFail = mUpperOffsetA_Rel_PassFail = mUpperOffsetA_Abs_PassFail 
                                       = mLowerOffsetB_Rel_PassFail = mLowerOffsetB_Abs_PassFail = mUpperOffsetB_Rel_PassFail = mUpperOffsetB_Abs_PassFail 
                                       = mLowerOffsetC_Rel_PassFail = mLowerOffsetC_Abs_PassFail = mUpperOffsetC_Rel_PassFail = mUpperOffsetC_Abs_PassFail 
                                       = mLowerOffsetD_Rel_PassFail = mLowerOffsetD_Abs_PassFail = mUpperOffsetD_Rel_PassFail = mUpperOffsetD_Abs_PassFail 
                                       = mLowerOffsetE_Rel_PassFail = mLowerOffsetE_Abs_PassFail = mUpperOffsetE_Rel_PassFail = mUpperOffsetE_Abs_PassFail 
                                       = mLowerOffsetF_Rel_PassFail = mLowerOffsetF_Abs_PassFail = mUpperOffsetF_Rel_PassFail = mUpperOffsetF_Abs_PassFail = -1.0;

            mMeasOverallPassFail = -1.0;

            // Offsets A to F map to array index 0 to 5. Lower sides use the negative offset limits
            // and upper sides the positive ones, relative tests pair with the relative PSD limit,
            // and absolute tests use the absolute limit for both power and PSD.
            if (mLimitTest && mResults != null)
            {
                // limit test
                mLowerOffsetA_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelA_Lower"].Enabled, mResults.ResultValues["ChannelA_Lower"].RelativePower, mResults.ResultValues["ChannelA_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[0], mPsdRelativeLimitArray[0], mOffsetFailConditionArray[0], false);

                // The absolute tests pass true for isAbsPower, so an offset whose fail condition
                // is Relative gets -1 here.
                mLowerOffsetA_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelA_Lower"].Enabled, mResults.ResultValues["ChannelA_Lower"].AbsolutePower, mResults.ResultValues["ChannelA_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[0], mOffsetAbsLimitArray[0], mOffsetFailConditionArray[0], true);

                mUpperOffsetA_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelA_Upper"].Enabled, mResults.ResultValues["ChannelA_Upper"].RelativePower, mResults.ResultValues["ChannelA_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[0], mPsdRelativeLimitArray[0], mOffsetFailConditionArray[0], false);

                mUpperOffsetA_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelA_Upper"].Enabled, mResults.ResultValues["ChannelA_Upper"].AbsolutePower, mResults.ResultValues["ChannelA_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[0], mOffsetAbsLimitArray[0], mOffsetFailConditionArray[0], true);

                mLowerOffsetB_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelB_Lower"].Enabled, mResults.ResultValues["ChannelB_Lower"].RelativePower, mResults.ResultValues["ChannelB_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[1], mPsdRelativeLimitArray[1], mOffsetFailConditionArray[1], false);

                mLowerOffsetB_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelB_Lower"].Enabled, mResults.ResultValues["ChannelB_Lower"].AbsolutePower, mResults.ResultValues["ChannelB_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[1], mOffsetAbsLimitArray[1], mOffsetFailConditionArray[1], true);

                mUpperOffsetB_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelB_Upper"].Enabled, mResults.ResultValues["ChannelB_Upper"].RelativePower, mResults.ResultValues["ChannelB_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[1], mPsdRelativeLimitArray[1], mOffsetFailConditionArray[1], false);

                mUpperOffsetB_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelB_Upper"].Enabled, mResults.ResultValues["ChannelB_Upper"].AbsolutePower, mResults.ResultValues["ChannelB_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[1], mOffsetAbsLimitArray[1], mOffsetFailConditionArray[1], true);

                mLowerOffsetC_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelC_Lower"].Enabled, mResults.ResultValues["ChannelC_Lower"].RelativePower, mResults.ResultValues["ChannelC_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[2], mPsdRelativeLimitArray[2], mOffsetFailConditionArray[2], false);

                mLowerOffsetC_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelC_Lower"].Enabled, mResults.ResultValues["ChannelC_Lower"].AbsolutePower, mResults.ResultValues["ChannelC_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[2], mOffsetAbsLimitArray[2], mOffsetFailConditionArray[2], true);

                mUpperOffsetC_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelC_Upper"].Enabled, mResults.ResultValues["ChannelC_Upper"].RelativePower, mResults.ResultValues["ChannelC_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[2], mPsdRelativeLimitArray[2], mOffsetFailConditionArray[2], false);

                mUpperOffsetC_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelC_Upper"].Enabled, mResults.ResultValues["ChannelC_Upper"].AbsolutePower, mResults.ResultValues["ChannelC_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[2], mOffsetAbsLimitArray[2], mOffsetFailConditionArray[2], true);

                mLowerOffsetD_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelD_Lower"].Enabled, mResults.ResultValues["ChannelD_Lower"].RelativePower, mResults.ResultValues["ChannelD_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[3], mPsdRelativeLimitArray[3], mOffsetFailConditionArray[3], false);

                mLowerOffsetD_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelD_Lower"].Enabled, mResults.ResultValues["ChannelD_Lower"].AbsolutePower, mResults.ResultValues["ChannelD_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[3], mOffsetAbsLimitArray[3], mOffsetFailConditionArray[3], true);

                mUpperOffsetD_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelD_Upper"].Enabled, mResults.ResultValues["ChannelD_Upper"].RelativePower, mResults.ResultValues["ChannelD_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[3], mPsdRelativeLimitArray[3], mOffsetFailConditionArray[3], false);

                mUpperOffsetD_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelD_Upper"].Enabled, mResults.ResultValues["ChannelD_Upper"].AbsolutePower, mResults.ResultValues["ChannelD_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[3], mOffsetAbsLimitArray[3], mOffsetFailConditionArray[3], true);

                mLowerOffsetE_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelE_Lower"].Enabled, mResults.ResultValues["ChannelE_Lower"].RelativePower, mResults.ResultValues["ChannelE_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[4], mPsdRelativeLimitArray[4], mOffsetFailConditionArray[4], false);

                mLowerOffsetE_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelE_Lower"].Enabled, mResults.ResultValues["ChannelE_Lower"].AbsolutePower, mResults.ResultValues["ChannelE_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[4], mOffsetAbsLimitArray[4], mOffsetFailConditionArray[4], true);

                mUpperOffsetE_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelE_Upper"].Enabled, mResults.ResultValues["ChannelE_Upper"].RelativePower, mResults.ResultValues["ChannelE_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[4], mPsdRelativeLimitArray[4], mOffsetFailConditionArray[4], false);

                mUpperOffsetE_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelE_Upper"].Enabled, mResults.ResultValues["ChannelE_Upper"].AbsolutePower, mResults.ResultValues["ChannelE_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[4], mOffsetAbsLimitArray[4], mOffsetFailConditionArray[4], true);

                mLowerOffsetF_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelF_Lower"].Enabled, mResults.ResultValues["ChannelF_Lower"].RelativePower, mResults.ResultValues["ChannelF_Lower"].RelativePSD,
                    mNegativeOffsetLimitArray[5], mPsdRelativeLimitArray[5], mOffsetFailConditionArray[5], false);

                mLowerOffsetF_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelF_Lower"].Enabled, mResults.ResultValues["ChannelF_Lower"].AbsolutePower, mResults.ResultValues["ChannelF_Lower"].AbsolutePSD,
                    mOffsetAbsLimitArray[5], mOffsetAbsLimitArray[5], mOffsetFailConditionArray[5], true);

                mUpperOffsetF_Rel_PassFail = LimitResult(mResults.ResultValues["ChannelF_Upper"].Enabled, mResults.ResultValues["ChannelF_Upper"].RelativePower, mResults.ResultValues["ChannelF_Upper"].RelativePSD,
                    mPositiveOffsetLimitArray[5], mPsdRelativeLimitArray[5], mOffsetFailConditionArray[5], false);

                mUpperOffsetF_Abs_PassFail = LimitResult(mResults.ResultValues["ChannelF_Upper"].Enabled, mResults.ResultValues["ChannelF_Upper"].AbsolutePower, mResults.ResultValues["ChannelF_Upper"].AbsolutePSD,
                    mOffsetAbsLimitArray[5], mOffsetAbsLimitArray[5], mOffsetFailConditionArray[5], true);

                // Overall test
                CalculateOverallPassFail(mResults.ResultValues["ChannelA_Lower"].Enabled, mOffsetFailConditionArray[0], ref mLowerOffsetA_Rel_PassFail, ref mLowerOffsetA_Abs_PassFail);
                // Must follow all LimitResult calls. Under the And condition each call may reset
                // one half of its rel/abs pair to -1, and then folds the pair into
                // mMeasOverallPassFail. That is why the per-offset fields are passed by ref.
                CalculateOverallPassFail(mResults.ResultValues["ChannelA_Upper"].Enabled, mOffsetFailConditionArray[0], ref mUpperOffsetA_Rel_PassFail, ref mUpperOffsetA_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelB_Lower"].Enabled, mOffsetFailConditionArray[1], ref mLowerOffsetB_Rel_PassFail, ref mLowerOffsetB_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelB_Upper"].Enabled, mOffsetFailConditionArray[1], ref mUpperOffsetB_Rel_PassFail, ref mUpperOffsetB_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelC_Lower"].Enabled, mOffsetFailConditionArray[2], ref mLowerOffsetC_Rel_PassFail, ref mLowerOffsetC_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelC_Upper"].Enabled, mOffsetFailConditionArray[2], ref mUpperOffsetC_Rel_PassFail, ref mUpperOffsetC_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelD_Lower"].Enabled, mOffsetFailConditionArray[3], ref mLowerOffsetD_Rel_PassFail, ref mLowerOffsetD_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelD_Upper"].Enabled, mOffsetFailConditionArray[3], ref mUpperOffsetD_Rel_PassFail, ref mUpperOffsetD_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelE_Lower"].Enabled, mOffsetFailConditionArray[4], ref mLowerOffsetE_Rel_PassFail, ref mLowerOffsetE_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelE_Upper"].Enabled, mOffsetFailConditionArray[4], ref mUpperOffsetE_Rel_PassFail, ref mUpperOffsetE_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelF_Lower"].Enabled, mOffsetFailConditionArray[5], ref mLowerOffsetF_Rel_PassFail, ref mLowerOffsetF_Abs_PassFail);
                CalculateOverallPassFail(mResults.ResultValues["ChannelF_Upper"].Enabled, mOffsetFailConditionArray[5], ref mUpperOffsetF_Rel_PassFail, ref mUpperOffsetF_Abs_PassFail);

                // True only when some offset failed. A run where every tested offset passes, or
                // nothing was tested, returns false.
                calculated = mMeasOverallPassFail == 1;
            }
            else
            {
                // With the limit test off or no results, every verdict, including the overall one,
                // stays untested.
                mMeasOverallPassFail = mLowerOffsetA_Rel_PassFail = mLowerOffsetA_Abs_PassFail = mUpperOffsetA_Rel_PassFail = mUpperOffsetA_Abs_PassFail =
                    mLowerOffsetB_Rel_PassFail = mLowerOffsetB_Abs_PassFail = mUpperOffsetB_Rel_PassFail = mUpperOffsetB_Abs_PassFail =
                    mLowerOffsetC_Rel_PassFail = mLowerOffsetC_Abs_PassFail = mUpperOffsetC_Rel_PassFail = mUpperOffsetC_Abs_PassFail = 
                    mLowerOffsetD_Rel_PassFail = mLowerOffsetD_Abs_PassFail = mUpperOffsetD_Rel_PassFail = mUpperOffsetD_Abs_PassFail =
                    mLowerOffsetE_Rel_PassFail = mLowerOffsetE_Abs_PassFail = mUpperOffsetE_Rel_PassFail = mUpperOffsetE_Abs_PassFail = 
                    mLowerOffsetF_Rel_PassFail = mLowerOffsetF_Abs_PassFail = mUpperOffsetF_Rel_PassFail = mUpperOffsetF_Abs_PassFail = -1.0;
                calculated = false;
            }

            return calculated;
        }

        // Gets parameters from MAC when sweep setup and prepared is called
        private void GetParameters()
        {
            // Copies the sweep settings from the variables. mMaximumResBW keeps the RBW as given,
            // even when the RBW method below replaces mResolutionBW.
            mSpan = m_AcpVariables.Span;
            mResolutionBW = m_AcpVariables.ResolutionBW;
            mMaximumResBW = mResolutionBW;
            mVideoBW = m_AcpVariables.VideoBW;
            mNoiseBWRatio = m_AcpVariables.NoiseBandwidthRatio;
            // Enum.Parse throws ArgumentException if ResolutionBWType is not a member name of
            // RbwShape.
            mRbwShape = (RbwShape) Enum.Parse(typeof (RbwShape), m_AcpVariables.ResolutionBWType);
            mDetector = m_AcpVariables.DetectorMode;
            mMeasurementType = m_AcpVariables.MeasurementType;
            mPsdUnit = m_AcpVariables.PsdUnit;
            mPowerReference = m_AcpVariables.PowerReference;
            mPsdReference = m_AcpVariables.PsdReference;
            mPowerRefType = m_AcpVariables.PowerRefType;
            mReferenceAutoMode = m_AcpVariables.ReferenceAutoMode;
            // The table reference is shared with the variables, and ConvertAcpChannelParameters
            // later changes its entries.
            mChannelParametersTable = m_AcpVariables.ChannelParametersTable;
            mOneButtonMeasurementCentreFrequency = m_AcpVariables.OneButtonMeasurementCentreFrequency;
            
            AclrEnumMeasurementMethod method = m_AcpVariables.MeasurementMethod;
            // Only the RBW method derives the resolution bandwidth from the channels. Any other
            // method keeps the value read from the variables.
            switch (method)
            {
                case AclrEnumMeasurementMethod.RBW:
                    CalculateRBWMethodRbw();
                    break;
            }
            
            // Need these retrieve them every measurement, so a parameter change takes effect on next measurement
            mLimitTest = m_AcpVariables.LimitTest;
            // BTS devices use the BS limit set and every other device uses the MS set. These five
            // arrays feed CalculatePassFailTestResults.
            if (RadioDevice == RadioDevice.BTS)
            {
                mPositiveOffsetLimitArray = m_AcpVariables.PositiveOffsetLimitArrayBS;
                mNegativeOffsetLimitArray = m_AcpVariables.NegativeOffsetLimitArrayBS;
                mPsdRelativeLimitArray = m_AcpVariables.PsdRelativeLimitArrayBS;
                mOffsetAbsLimitArray = m_AcpVariables.OffsetAbsLimitArrayBS;
                mOffsetFailConditionArray = m_AcpVariables.OffsetFailConditionArrayBS;
            }
            else
            {
                mPositiveOffsetLimitArray = m_AcpVariables.PositiveOffsetLimitArrayMS;
                mNegativeOffsetLimitArray = m_AcpVariables.NegativeOffsetLimitArrayMS;
                mPsdRelativeLimitArray = m_AcpVariables.PsdRelativeLimitArrayMS;
                mOffsetAbsLimitArray = m_AcpVariables.OffsetAbsLimitArrayMS;
                mOffsetFailConditionArray = m_AcpVariables.OffsetFailConditionArrayMS;
            }
        }
        /// <summary>
        /// Sets the resolution bandwidth to half the narrowest enabled integration bandwidth.
        /// Example: enabled channels of 3.84 MHz and 1.28 MHz give 640 kHz. With no enabled channel
        /// the minimum stays positive infinity, and so does the RBW.
        /// </summary>
        private void CalculateRBWMethodRbw()
        {
            double narrowestChannelIntBW = double.PositiveInfinity;

            foreach (AcpChannelParameters val in mChannelParametersTable.Values)
            {
                if (val.IsEnable)
                {
                    narrowestChannelIntBW = Math.Min(val.IntegBW, narrowestChannelIntBW);
                }
            }

            mResolutionBW = narrowestChannelIntBW / 2.0;
        }

        /// <summary>
        /// Widest enabled integration bandwidth. For channels of 3.84 MHz and 1.28 MHz it returns
        /// 3.84 MHz, and it returns negative infinity when none is enabled.
        /// </summary>
        private double CalculateIFBWNoise()
        {
            double maxChannelIntBW = double.NegativeInfinity;

            foreach (AcpChannelParameters acpChannelParameters in mChannelParametersTable.Values)
            {
                if (acpChannelParameters.IsEnable)
                {
                    maxChannelIntBW = Math.Max(acpChannelParameters.IntegBW, maxChannelIntBW);
                }
            }

            return maxChannelIntBW;
        }

        /// <summary>
        /// Formats a scalar with EngineeringFormatter.Default, returning the caller's placeholder
        /// text when the value is NaN.
        /// </summary>
        private string formatResult(double value, string formatString, string stringForNaN)
        {
            string string_out = stringForNaN;
            if (!double.IsNaN(value))
            {
                string_out = string.Format(EngineeringFormatter.Default, formatString, new object[]
                {
                    value
                });
            }
            return string_out;
        }

        /// <summary>
        /// Picks the value with getResultValue and a matching unit by the same rules. Relative
        /// results use dB. For a type other than TPRef, absolute results use dBm/Hz or dBm/MHz
        /// according to mPsdUnit, and otherwise dBm. A NaN value prints as "---" followed by the
        /// unit.
        /// </summary>
        private string formatResult(PowerResults results, bool isRelative)
        {
            string formatted = null;

            bool isLeftShift = false;
            bool isRightShift = false;
            // TPRef forces plain dBm power for absolute results, whatever mPsdUnit is set to.
            if (mMeasurementType == AclrMeasurementType.TPRef)
            {
                isLeftShift = false;
                isRightShift = false;
            }
            else
            {
                isLeftShift = mPsdUnit == PowerSpectralDensityUnit.DbmPerHz;
                isRightShift = PowerSpectralDensityUnit.DbmPerMHz == mPsdUnit;
            }

            string dbmString = "dBm";
            string dbmPerHzString = "dBm/Hz";
            string dbmPerMHzString = "dBm/MHz";
            string dBString = "dB";
            string unitString = null;

            // Placeholder 0 takes the value in the engineering "A4" format and placeholder 1 takes
            // the unit text.
            string formatString = "{0:A4}{1}";

            string unit = null;

            double result = getResultValue(results, isRelative);

            if (isRelative)
            {
                // Reads the same RelativePower value that getResultValue already returned for
                // relative results.
                result = results.RelativePower;
                unit = dBString;
                unitString = formatString;
            }
            else if (isLeftShift)
            {
                unit = dbmPerHzString;
                unitString = formatString;
            }
            else if (isRightShift)
            {
                unit = dbmPerMHzString;
                unitString = formatString;
            }
            else
            {
                unit = dbmString;
                unitString = formatString;
            }

            if (double.IsNaN(result))
            {
                formatted = nanString + " " + unit;
            }
            else
            {
                formatted = String.Format(EngineeringFormatter.Default, unitString, result, unit);
            }

            return formatted;
        }

        /// <summary>
        /// Returns the numeric value that formatResult displays, so the two stay consistent.
        /// Relative results give RelativePower; for a type other than TPRef, absolute results give
        /// AbsolutePSD, and under TPRef they give AbsolutePower.
        /// </summary>
        private double getResultValue(PowerResults results, bool isRelative)
        {
            double value = double.NaN;

            bool isLeftShift = false;
            bool isRightShift = false;
            if (mMeasurementType == AclrMeasurementType.TPRef)
            {
                isLeftShift = false;
                isRightShift = false;
            }
            else
            {
                isLeftShift = mPsdUnit == PowerSpectralDensityUnit.DbmPerHz;
                isRightShift = PowerSpectralDensityUnit.DbmPerMHz == mPsdUnit;
            }

            if (isRelative)
            {
                value = results.RelativePower;
            }
            else if (isLeftShift)
            {
                value = results.AbsolutePSD;
            }
            else if (isRightShift)
            {
                // Converts dBm/Hz to dBm/MHz by adding 10·log10(10^6) = 60 dB. For example, an
                // AbsolutePSD of -75 dBm/Hz is returned as -15 dBm/MHz.
                value = results.AbsolutePSD + 60.0;
            }
            else
            {
                value = results.AbsolutePower;
            }

            return value;
        }

        /// <summary>
        /// Returns -1 when the channel is disabled, or when the fail condition leaves out this kind
        /// of test. Absolute skips relative tests and Relative skips absolute tests. Otherwise it
        /// returns 0 or 1 from a strict comparison with the limit.
        /// </summary>
        private double LimitResult(bool enabled, double powerValue, double psdValue, double powerLimitValue, double psdLimitValue, int failCondition, bool isAbsPower)
        {
            double passFail = -1.0;

            if (enabled)
            {
                // With the Relative condition only relative results are judged, so absolute tests
                // stay -1.
                if (isAbsPower && failCondition == (int)FailCondition.Relative)
                {
                    passFail = -1.0;
                }
                else if (!isAbsPower && failCondition == (int)FailCondition.Absolute)
                {
                    passFail = -1.0;
                }
                else
                {
                    // The value passes only when it is strictly below the limit. Example: -45
                    // against a limit of -44 gives 0 (pass), while -44 against -44 gives 1 (fail).
                    // PSD measurements compare the PSD value with the PSD limit.
                    if (mMeasurementType != AclrMeasurementType.TPRef)
                    {
                        passFail = ((psdValue < psdLimitValue) ? 0.0 : 1.0);
                    }
                    else
                    {
                        passFail = ((powerValue < powerLimitValue) ? 0.0 : 1.0);
                    }
                }
            }

            return passFail;
        }

        /// <summary>
        /// Combines one offset side's relative and absolute verdicts and raises
        /// mMeasOverallPassFail to 1 on a failure. A pass sets it to 0 only if no earlier offset
        /// failed, and a disabled side leaves it untouched, so the overall verdict can only move
        /// from -1 to 0 to 1 across calls.
        /// </summary>
        private void CalculateOverallPassFail(bool state, int failCondition, ref double offsetRelPassFail, ref double offsetAbsPassFail)
        {
            double overallresult = -1.0;

            if (state)
            {
                // Under And, a pair where exactly one half fails and the other passes is not a
                // failure. The failing half is cleared to -1, so rel=1 with abs=0 becomes rel=-1
                // with abs=0, and the offset passes. When both halves fail, both stay 1.
                if (failCondition == (int)FailCondition.And)
                {
                    if (offsetRelPassFail == 1.0 && offsetAbsPassFail == 0.0)
                    {
                        offsetRelPassFail = -1.0;
                    }
                    else if (offsetRelPassFail == 0.0 && offsetAbsPassFail == 1.0)
                    {
                        offsetAbsPassFail = -1.0;
                    }
                }

                // With Or, or once And has been applied, any half still at 1 fails the side.
                // Halves at -1 count as not failed, so a side where both are -1 counts as a pass.
                bool anyFailed = offsetRelPassFail == 1.0 || offsetAbsPassFail == 1.0;
                overallresult = Convert.ToDouble(anyFailed);
            }

            if (overallresult == 1.0)
            {
                mMeasOverallPassFail = 1.0;
            }
            else if (overallresult != -1.0 && mMeasOverallPassFail != 1.0)
            {
                mMeasOverallPassFail = 0.0;
            }
        }

        /// <summary>
        /// Maps the verdict codes to text. Any value other than 0 or 1, including -1, shows as
        /// "---".
        /// </summary>
        private string PassFailString(double passFailResult)
        {
            if (passFailResult == 0.0)
            {
                return "Pass";
            }
            else if (passFailResult == 1.0)
            {
                return "Fail";
            }
            return "---";
        }

        /// <summary>
        /// Puts every verdict back to -1 and empties the result packet. mResults must exist before
        /// this is called, which is why the constructor creates it first.
        /// </summary>
        private void DoClearMeasurementResults()
        {
            mMeasOverallPassFail = -1.0;

            mLowerOffsetA_Rel_PassFail = -1.0;
            mLowerOffsetA_Abs_PassFail = -1.0;
            mUpperOffsetA_Rel_PassFail = -1.0;
            mUpperOffsetA_Abs_PassFail = -1.0;
            mLowerOffsetB_Rel_PassFail = -1.0;
            mLowerOffsetB_Abs_PassFail = -1.0;
            mUpperOffsetB_Rel_PassFail = -1.0;
            mUpperOffsetB_Abs_PassFail = -1.0;
            mLowerOffsetC_Rel_PassFail = -1.0;
            mLowerOffsetC_Abs_PassFail = -1.0;
            mUpperOffsetC_Rel_PassFail = -1.0;
            mUpperOffsetC_Abs_PassFail = -1.0;
            mLowerOffsetD_Rel_PassFail = -1.0;
            mLowerOffsetD_Abs_PassFail = -1.0;
            mUpperOffsetD_Rel_PassFail = -1.0;
            mUpperOffsetD_Abs_PassFail = -1.0;
            mLowerOffsetE_Rel_PassFail = -1.0;
            mLowerOffsetE_Abs_PassFail = -1.0;
            mUpperOffsetE_Rel_PassFail = -1.0;
            mUpperOffsetE_Abs_PassFail = -1.0;
            mLowerOffsetF_Rel_PassFail = -1.0;
            mLowerOffsetF_Abs_PassFail = -1.0;
            mUpperOffsetF_Rel_PassFail = -1.0;
            mUpperOffsetF_Abs_PassFail = -1.0;

            mResults.ResetResult();
        }
    }
}
