using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using Agilent.Common.MemoryManager;
using Agilent.SA.Dsp;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.MAC;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.RathMath;
using Agilent.SA.Types;

using Agilent.SAPhysicsInterfaces11;


namespace Agilent.SA.MAC
{
    #region MAC Engine - ORFS Measurement
    
    /// <summary>
    /// This class defines the ORFS measurement class for E4443A/E4445A PSA concepts.   
    /// </summary>    
    public partial class Orfs : MacMeasBase, ISAInputOutput
    {
        #region Instance Parameter Properties

        // Multi-Offset Frequency List Configure Dialog Box

        /// <summary>
        /// Multi-Offset Frequency List variables
        /// </summary>
        [Category("04) Meas Parameters")]
        public bool MultiCarrierLimitException
        {
            // Each property here wraps one entry of m_Variables, looked up by its string key. The
            // getter unboxes with an exact cast. The stored object must therefore already be of
            // that type, or the read throws InvalidCastException. For example, a boxed int stored
            // under a double key cannot be read back as double.
            get { return (bool)m_Variables["MultiCarrierLimitException"].Value; }
            // The setter stores the value boxed and does no range check. The only check is the
            // cast on the next read.
            set { m_Variables["MultiCarrierLimitException"].Value = value; }
        }

        [Category("04) Meas Parameters")]
        public TestLimitExceptionType TestLimitExceptionRuleType
        {
            // The getter casts straight to the enum type. A stored integer that matches no member
            // still casts without error and comes back as an unnamed enum value.
            get { return (TestLimitExceptionType)m_Variables["TestLimitExceptionRuleType"].Value; }
            set { m_Variables["TestLimitExceptionRuleType"].Value = value; }
        }

        /// <summary>
        /// Setup carrier power method mode type
        /// </summary>
        [Category("04) Meas Parameters")]
        public TransRefPowerType TransRefPowerTypeSelection
        {
            // The property name and the key differ. The value is stored under "TransRefPowerType",
            // so anything that reads m_Variables directly must use that key, not the property
            // name.
            get { return (TransRefPowerType)m_Variables["TransRefPowerType"].Value; }
            set { m_Variables["TransRefPowerType"].Value = value; }
        }

        [Category("05) Offset Parameters")]
        public MultiOffsetFreqencyList MultiOffsetFrequencyList
        {
            // The getter returns the stored list object itself, not a copy. Changes made through
            // the returned reference land in the stored value without going through the setter.
            get { return (MultiOffsetFreqencyList)m_Variables["MultiOffsetFrequencyList"].Value; }
            set { m_Variables["MultiOffsetFrequencyList"].Value = value; }
        }

        /// <summary>
        /// Number of modulation offsets
        /// </summary>
        [Category("05) Offset Parameters")]
        public int NumModOffsets
        {
            // These counts are stored apart from the offset arrays below. Nothing in this file
            // keeps them in step with the arrays' lengths.
            get { return (int)m_Variables["NumModOffsets"].Value; }
            set { m_Variables["NumModOffsets"].Value = value; }
        }

        /// <summary>
        /// Number of transient offsets
        /// </summary>
        [Category("05) Offset Parameters")]
        public int NumTransOffsets
        {
            get { return (int)m_Variables["NumTransOffsets"].Value; }
            set { m_Variables["NumTransOffsets"].Value = value; }
        }

        /// <summary>
        /// Modulation offsets
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] ModulationOffsetRbw
        {
            // Array properties hand out the stored array itself. Writing an element changes the
            // measurement state in place, and a null stored here is returned as null.
            get { return (double[])m_Variables["ModulationOffsetRbw"].Value; }
            set { m_Variables["ModulationOffsetRbw"].Value = value; }
        }

        /// <summary>
        /// Modulation offsets frequency
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] ModulationOffsetFrequency
        {
            get { return (double[])m_Variables["ModulationOffsetFrequency"].Value; }
            set { m_Variables["ModulationOffsetFrequency"].Value = value; }
        }

        /// <summary>
        /// Switching offset frequency
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] SwitchingOffsetFrequency
        {
            // Like the modulation arrays, the switching frequency and RBW arrays are separate
            // entries. Any pairing by index is kept by whoever fills them, not by this class.
            get { return (double[])m_Variables["SwitchingOffsetFrequency"].Value; }
            set { m_Variables["SwitchingOffsetFrequency"].Value = value; }
        }

        /// <summary>
        /// Switching offset rbw
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] SwitchingOffsetRbw
        {
            get { return (double[])m_Variables["SwitchingOffsetRbw"].Value; }
            set { m_Variables["SwitchingOffsetRbw"].Value = value; }
        }

        [Category("05) Offset Parameters")]
        // It's required in measurement: MultiOffset
        public double MinFreqUsingDirectTime
        {
            // The getter casts the stored object to double. It must therefore be stored as a
            // double, even for a whole-number frequency.
            get { return (double)m_Variables["MinFreqUsingDirectTime"].Value; }
            set { m_Variables["MinFreqUsingDirectTime"].Value = value; }
        }

        /// <summary>
        /// Modulation carrier rbw
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] ModCarrRbw
        {
            get { return (double[])m_Variables["ModCarrRbw"].Value; }
            set { m_Variables["ModCarrRbw"].Value = value; }
        }

        /// <summary>
        /// Modulation upper carrier rbw
        /// </summary>
        [Category("05) Offset Parameters")]
        public double[] ModUpperCarrRbw
        {
            get { return (double[])m_Variables["ModUpperCarrRbw"].Value; }
            set { m_Variables["ModUpperCarrRbw"].Value = value; }
        }

        /// <summary>
        /// Flags whether the carrier rbw is different
        /// </summary>
        [Category("05) Offset Parameters")]
        public bool[] IsCarrRbwDifferent
        {
            // Each flag sits in its own bool array, separate from the RBW arrays above. Lengths
            // are not tied together here.
            get { return (bool[])m_Variables["IsCarrRbwDifferent"].Value; }
            set { m_Variables["IsCarrRbwDifferent"].Value = value; }
        }
        
        /// <summary>
        /// Modulation offset RBW target type
        /// </summary> 
        [Category("05) Offset Parameters")]
        public TargetOffset[] ModOffsetRbwTarget
        {
            get { return (TargetOffset[])m_Variables["ModOffsetRbwTarget"].Value; }
            set { m_Variables["ModOffsetRbwTarget"].Value = value; }
        }

        /// <summary>
        /// For Modulation exception. Index of Modulation and trnsient follow the same list 
        /// </summary>
        [Category("05) Offset Parameters")]
        public bool[] IsModExceptionApplied
        {
            // Because modulation and transient offsets share the same index list, this array is
            // read with the same index as the offset arrays.
            get { return (bool[])m_Variables["IsModExceptionApplied"].Value; }
            set { m_Variables["IsModExceptionApplied"].Value = value; }
        }

        /// <summary>
        /// Modulation exception applied in a single offset test case
        /// </summary> 
        [Category("05) Offset Parameters")]
        public bool IsSingleOffsetModException
        {
            get { return (bool)m_Variables["IsSingleOffsetModException"].Value; }
            set { m_Variables["IsSingleOffsetModException"].Value = value; }
        }

        #region Swept Scan

        [Category("06) Swept Parameters")]
        public bool WidebandNoise
        {
            get { return (bool)m_Variables["WidebandNoise"].Value; }
            set { m_Variables["WidebandNoise"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public ModAverage ModulationAverageMethod
        {
            // ModulationAverageMethod and VbwAvgType share the ModAverage type but are stored
            // under separate keys. Setting one leaves the other unchanged.
            get { return (ModAverage)m_Variables["ModulationAverageMethod"].Value; }
            set { m_Variables["ModulationAverageMethod"].Value = value; }
        }


        /// <summary>
        /// This property has no Category attribute, unlike the ones around it. A property grid
        /// therefore lists it outside the numbered groups.
        /// </summary>
        public ModAvgTypeLogBts ModAvgMethodLogBts
        {
            get { return (ModAvgTypeLogBts)m_Variables["ModAvgMethodLogBts"].Value; }
            set { m_Variables["ModAvgMethodLogBts"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public ModAvgTypeLogMs ModAvgMethodLogMs
        {
            get { return (ModAvgTypeLogMs)m_Variables["ModAvgMethodLogMs"].Value; }
            set { m_Variables["ModAvgMethodLogMs"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public ModAverage VbwAvgType
        {
            get { return (ModAverage)m_Variables["VbwAvgType"].Value; }
            set { m_Variables["VbwAvgType"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public bool VbwAvgTypeAuto
        {
            get { return (bool)m_Variables["VbwAvgTypeAuto"].Value; }
            set { m_Variables["VbwAvgTypeAuto"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double SweepTime
        {
            // The swept numeric settings below all unbox to double, so each key must hold a boxed
            // double.
            get { return (double) m_Variables["SweepTime"].Value; }
            set { m_Variables["SweepTime"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double ResolutionBW
        {
            get { return (double) m_Variables["ResolutionBW"].Value; }
            set { m_Variables["ResolutionBW"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double VideoBW
        {
            get { return (double)m_Variables["VideoBW"].Value; }
            set { m_Variables["VideoBW"].Value = value; }
        }


        [Category("06) Swept Parameters")]
        public PhysicsEnums.GateMethod GateMethod
        {
            // The gate settings are stored as separate entries. No rule here ties method, source,
            // control, polarity, delay, duration and level together.
            get { return (PhysicsEnums.GateMethod)m_Variables["GateMethod"].Value; }
            set { m_Variables["GateMethod"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public PhysicsEnums.GateSource GateSource
        {
            get { return (PhysicsEnums.GateSource)m_Variables["GateSource"].Value; }
            set { m_Variables["GateSource"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public PhysicsEnums.GateControl GateControl
        {
            get { return (PhysicsEnums.GateControl)m_Variables["GateControl"].Value; }
            set { m_Variables["GateControl"].Value = value; }
        }


        [Category("06) Swept Parameters")]
        public PhysicsEnums.GatePolarity GatePolarity
        {
            get { return (PhysicsEnums.GatePolarity)m_Variables["GatePolarity"].Value; }
            set { m_Variables["GatePolarity"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double GateDelay
        {
            get { return (double)m_Variables["GateDelay"].Value; }
            set { m_Variables["GateDelay"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double GateDuration
        {
            get { return (double)m_Variables["GateDuration"].Value; }
            set { m_Variables["GateDuration"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double GateLevel
        {
            get { return (double)m_Variables["GateLevel"].Value; }
            set { m_Variables["GateLevel"].Value = value; }
        }


        [Category("06) Swept Parameters")]
        public double ModRefPower
        {
            // The power value and its Auto flag live under separate keys. Setting the value does
            // not clear the Auto flag, and setting the flag does not change the value.
            get { return (double)m_Variables["ModRefPower"].Value; }
            set { m_Variables["ModRefPower"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public bool ModRefPowerAuto
        {
            get { return (bool)m_Variables["ModRefPowerAuto"].Value; }
            set { m_Variables["ModRefPowerAuto"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public double TransRefPower
        {
            get { return (double)m_Variables["TransRefPower"].Value; }
            set { m_Variables["TransRefPower"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public bool TransRefPowerAuto
        {
            get { return (bool)m_Variables["TransRefPowerAuto"].Value; }
            set { m_Variables["TransRefPowerAuto"].Value = value; }
        }

        [Category("06) Swept Parameters")]
        public int DtdSweptPoints
        {
            get { return (int)m_Variables["DtdSweptPoints"].Value; }
            set { m_Variables["DtdSweptPoints"].Value = value; }
        }
        #endregion

        #region Trace Results

        // Swept results
        [Category("07) Meas Results")]
        public double[] SingleOffsetResults
        {
            // Result arrays are stored and returned by reference. A caller holding an old array
            // keeps seeing it after the setter stores a new one.
            get { return (double[])m_Variables["SingleOffsetResults"].Value; }
            set { m_Variables["SingleOffsetResults"].Value = value; }
        }

        // Swept results
        [Category("07) Meas Results")]
        public double[] MultiOffsetResults
        {
            get { return (double[])m_Variables["MultiOffsetResults"].Value; }
            set { m_Variables["MultiOffsetResults"].Value = value; }
        }

        // Swept results
        [Category("07) Meas Results")]
        public double[] SweptResults
        {
            get { return (double[])m_Variables["SweptResults"].Value; }
            set { m_Variables["SweptResults"].Value = value; }
        }

        [Category("07) Meas Results")]
        public ArraySegmentEx<float> SingleOffsetModulationTrace
        {
            // The trace getters cast to ArraySegmentEx<float>. A segment of any other element type
            // stored here fails on read.
            get { return (ArraySegmentEx<float>)m_Variables["SingleOffsetModulationTrace"].Value; }
            set { m_Variables["SingleOffsetModulationTrace"].Value = value; }
        }

        [Category("07) Meas Results")]
        public ArraySegmentEx<float> SingleOffsetSwitchingTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["SingleOffsetSwitchingTrace"].Value; }
            set { m_Variables["SingleOffsetSwitchingTrace"].Value = value; }
        }

        [Category("07) Meas Results")]
        public ArraySegmentEx<float> SweptSpectrumTrace
        {
            get { return (ArraySegmentEx<float>)m_Variables["SweptSpectrumTrace"].Value; }
            set { m_Variables["SweptSpectrumTrace"].Value = value; }
        }

        [Category("07) Meas Results")]
        public ArraySegmentEx<float> SweptSpectrumTrace2
        {
            // The numbered traces are three separate entries, with no shared storage between them.
            get { return (ArraySegmentEx<float>)m_Variables["SweptSpectrumTrace2"].Value; }
            set { m_Variables["SweptSpectrumTrace2"].Value = value; }
        }

        [Category("07) Meas Results")]
        public ArraySegmentEx<float> SweptSpectrumTrace3
        {
            get { return (ArraySegmentEx<float>)m_Variables["SweptSpectrumTrace3"].Value; }
            set { m_Variables["SweptSpectrumTrace3"].Value = value; }
        }

        [Category("07) Meas Results")]
        public double[] MultiOffsetDeltaAndLimit
        {
            get { return (double[])m_Variables["MultiOffsetDeltaAndLimit"].Value; }
            set { m_Variables["MultiOffsetDeltaAndLimit"].Value = value; }
        }

        [Category("07) Meas Results")]
        public double[] ModulationSection
        {
            get { return (double[])m_Variables["ModulationSection"].Value; }
            set { m_Variables["ModulationSection"].Value = value; }
        }

        [Category("07) Meas Results")]
        public double[] ModCarrRefPowerList
        {
            get { return (double[])m_Variables["ModCarrRefPowerList"].Value; }
            set { m_Variables["ModCarrRefPowerList"].Value = value; }
        }

        [Category("07) Meas Results")]
        public double[] TransCarrRefPowerList
        {
            get { return (double[])m_Variables["TransCarrRefPowerList"].Value; }
            set { m_Variables["TransCarrRefPowerList"].Value = value; }
        }
      


        /// <summary>
        /// Modulation carrier reference power List with RBW = 100k
        /// </summary>
        [Category("07) Meas Results")]
        public double[] ModCarrRefPowerFor100kRbwList
        {
            // The RBW in the name belongs to what the list holds. This class does not check the
            // RBW at which the list was filled.
            get { return (double[])m_Variables["ModCarrRefPowerFor100kRbwList"].Value; }
            set { m_Variables["ModCarrRefPowerFor100kRbwList"].Value = value; }
        }

       /// <summary>
       /// Modulation carrier reference  power List with RBW = 300k
       /// </summary>
        [Category("07) Meas Results")]
        public double[] ModCarrRefPowerFor300kRbwList
        {
            get { return (double[])m_Variables["ModCarrRefPowerFor300kRbwList"].Value; }
            set { m_Variables["ModCarrRefPowerFor300kRbwList"].Value = value; }
        }

        /// <summary>
        /// When Using multi-offset, user would choose a different reference carrier with the parameter <TRANSMITTER_REFERENCE_CARRIER>.
        /// According 3GPP, if carrier with index = 0 is not used, one carrier which share different RBW with other carriers is selected as the reference carrier.
        /// Otherwise, the first carrier would be used as the reference carrier
        /// </summary>
        [Category("07) Meas Results")]
        public int ActualRefCarrier 
        {
            // The stored value is an int carrier index. The summary above gives the rule for
            // choosing it.
            get { return (int)m_Variables["ActualRefCarrier"].Value; }
            set { m_Variables["ActualRefCarrier"].Value = value; }
        }


        /// <summary>
        /// The current rbw value list for modulation carriers under single-offset mode
        /// </summary>
        [Category("07) Meas Results")]
        public double[] ModCarrRbwListForSingleOffset
        {
            get { return (double[])m_Variables["ModCarrRbwListForSingleOffset"].Value; }
            set { m_Variables["ModCarrRbwListForSingleOffset"].Value = value; }
        }

        /// <summary>
        /// The current rbw value list for transient carriers under single-offset mode
        /// </summary>
        [Category("07) Meas Results")]
        public double[] TransCarrRbwListForSingleOffset
        {
            get { return (double[])m_Variables["TransCarrRbwListForSingleOffset"].Value; }
            set { m_Variables["TransCarrRbwListForSingleOffset"].Value = value; }
        }
        
        
        /// <summary>
        /// The number of lower points which are exceptioned
        /// </summary>
        [Category("07) Meas Results")]        
        public int NumOfLowerExceptionPoints 
        {
            // These counts are stored apart from the start, stop and mode arrays that follow.
            // Nothing here makes them equal to those arrays' lengths.
            get { return (int)m_Variables["NumOfLowerExceptionPoints"].Value; }
            set { m_Variables["NumOfLowerExceptionPoints"].Value = value; }
        }

        /// <summary>
        /// The number of upper points which are exceptioned
        /// </summary>
        [Category("07) Meas Results")]        
        public int NumOfUpperExceptionPoints 
        {
            get { return (int)m_Variables["NumOfUpperExceptionPoints"].Value; }
            set { m_Variables["NumOfUpperExceptionPoints"].Value = value; }
        }

        /// <summary>
        /// Exception lower start point
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionLowerStartPoint
        {
            // The start and stop arrays for each side are separate entries. Any pairing of
            // start[i] with stop[i] is kept by the code that fills them.
            get { return (int[])m_Variables["ExceptionLowerStartPoint"].Value; }
            set { m_Variables["ExceptionLowerStartPoint"].Value = value; }
        }

        /// <summary>
        /// Exception lower stop point
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionLowerStopPoint
        {
            get { return (int[])m_Variables["ExceptionLowerStopPoint"].Value; }
            set { m_Variables["ExceptionLowerStopPoint"].Value = value; }
        }

        /// <summary>
        /// Exception upper start point
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionUpperStartPoint
        {
            get { return (int[])m_Variables["ExceptionUpperStartPoint"].Value; }
            set { m_Variables["ExceptionUpperStartPoint"].Value = value; }
        }

        /// <summary>
        /// Exception upper stop point
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionUpperStopPoint
        {
            get { return (int[])m_Variables["ExceptionUpperStopPoint"].Value; }
            set { m_Variables["ExceptionUpperStopPoint"].Value = value; }
        }

        /// <summary>
        /// List to state whether the lower point is valid or not (1, 2, 3)
        /// 0: the range is invalid
        /// 1: the current range is within valid-range, both start and stop point are in.
        /// 2: only stop point is in the valid-range
        /// 3: only start point is in the valid-range
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionLowerPointModeList
        {
            // The codes 0 to 3 are plain ints. No check here keeps a stored code within that
            // range.
            get { return (int[])m_Variables["ExceptionLowerPointModeList"].Value; }
            set { m_Variables["ExceptionLowerPointModeList"].Value = value; }
        }

        /// <summary>
        /// List to state whether the upper point is valid or not (1, 2, 3)
        /// 0: the range is invalid
        /// 1: the current range is within valid-range, both start and stop point are in.
        /// 2: only stop point is in the valid-range
        /// 3: only start point is in the valid-range
        /// </summary>
        [Category("07) Meas Results")]
        public int[] ExceptionUpperPointModeList
        {
            get { return (int[])m_Variables["ExceptionUpperPointModeList"].Value; }
            set { m_Variables["ExceptionUpperPointModeList"].Value = value; }
        }

        #endregion

        #endregion

        #region I/Q request and acquistion stuff

        /// <summary>
        /// ARB-MOD Related IF bandwidth
        /// </summary> 
        private double IqRequestIFBW
        {
            // These private I/Q request properties use short keys that differ from their names,
            // such as "IFBW" and "FilterShape". Direct access to m_Variables must use those keys.
            get { return (double)m_Variables["IFBW"].Value; }
            set { m_Variables["IFBW"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD Related Filter shape
        /// </summary> 
        private PhysicsEnums.RBWType IqRequestFilterShape
        {
            get { return (PhysicsEnums.RBWType)m_Variables["FilterShape"].Value; }
            set { m_Variables["FilterShape"].Value = value; }
        }

        /// <summary>
        /// To set AVTU prefilter, this should be used together with PreFilterEnable.
        /// ARB-MOD related prefilter bandwidth
        /// </summary> 
        private double IqRequestPreFilterBW
        {
            // The prefilter bandwidth and the enable flag are separate entries. Setting one leaves
            // the other as it was, which is why the summary says to set both.
            get { return (double)m_Variables["PreFilterBW"].Value; }
            set { m_Variables["PreFilterBW"].Value = value; }
        }

        /// <summary>
        /// To set AVTU prefilter, this should be used together with PreFilterBW.
        /// ARB-MOD Prefilter enable
        /// </summary> 
        private PhysicsEnums.PreFilterEnable IqRequestPreFilterEnable
        {
            get { return (PhysicsEnums.PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
            set { m_Variables["PreFilterEnable"].Value = value; }
        }

        /// <summary>
        /// List of possible IF Routings   
        /// IF Type Radiobuttons (Integrate Corrected, Integrate Uncorrected, Unintegrated Corrected, Unintegrated Uncorrected)
        /// </summary> 
        private PhysicsEnums.IFTypes IqRequestIFType
        {
            get { return (PhysicsEnums.IFTypes)m_Variables["IFType"].Value; }
            set { m_Variables["IFType"].Value = value; }
        }

        /// <summary>
        /// Use AcquisitionTime to control the requested record length in seconds.
        ///
        /// Use AcquisitionPoints to control the requested record length in samples.
        /// </summary>
        private double IqRequestAcquisitionTime
        {
            // The time and the point count are separate entries. Setting one does not recompute
            // the other here.
            get { return (double)m_Variables["AcquisitionTime"].Value; }
            set { m_Variables["AcquisitionTime"].Value = value; }
        }

        private int IqRequestAcquisitionPoints
        {
            get { return (int)m_Variables["AcquisitionPoints"].Value; }
            set { m_Variables["AcquisitionPoints"].Value = value; }
        }

        private PhysicsEnums.DataFormat IqRequestDataFormat
        {
            get { return (PhysicsEnums.DataFormat)m_Variables["DataFormat"].Value; }
            set { m_Variables["DataFormat"].Value = value; }
        }

        #endregion

        #region Arbitrary MOD Parameters and Results


        /// <summary>
        /// User-specified video decimation value.
        /// </summary>
        [Category("12) I/Q Params & Results")]
        public int IqRequestVideoDecimation
        {
            // This setting is public, while its AUTO/MANUAL mode below is private. Outside callers
            // can set the value but not the mode through this class.
            get { return (int)m_Variables["VideoDecimation"].Value; }
            set { m_Variables["VideoDecimation"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD Decimation mode (AUTO or MANUAL)
        /// </summary> 
        private PhysicsEnums.AutoManual IqRequestVideoDecimationMode
        {
            get { return (PhysicsEnums.AutoManual)m_Variables["VideoDecimationMode"].Value; }
            set { m_Variables["VideoDecimationMode"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD ADC Dither
        /// </summary>
        private PhysicsEnums.AdcDither IqRequestADCDither
        {
            get { return (PhysicsEnums.AdcDither)m_Variables["ADCDither"].Value; }
            set { m_Variables["ADCDither"].Value = value; }
        }


        /// <summary>
        /// double value of sample rate
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public double SampleRate
        {
            // SampleRate, IqData, SampleInterval, ActualSweepTime and SweptData are backed by
            // fields, not m_Variables. They are not part of the keyed variable set, and reads and
            // writes skip the unboxing cast.
            get { return m_sampleRate; }
            set { m_sampleRate = value; }
        }

        #endregion

        #region Sweep Scan

        #region Arbitrary MOD Parameters and Results

        /// <summary>
        /// The shape to use for the fft window function.
        /// </summary>
        [Category("10) FFT Parameters")]
        public Agilent.SA.Dsp.FourierTransform.WindowShape FftWindowShape
        {
            get { return (Agilent.SA.Dsp.FourierTransform.WindowShape)(m_Variables["WindowShape"].Value); }
            set { m_Variables["WindowShape"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD Start time of FFT analysis window.
        /// </summary> 
        [Category("10) FFT Parameters")]
        public double FftWindowDelay
        {
            get { return (double)m_Variables["WindowDelay"].Value; }
            set { m_Variables["WindowDelay"].Value = value; }
        }

        /// <summary>
        /// This property controls the length of the data passed to the FFT function. Its value in points in the record.
        /// </summary>
        [Category("10) FFT Parameters")]
        public int FftLengthInPoints
        {
            get { return (int)m_Variables["FftLengthInPoints"].Value; }
            set { m_Variables["FftLengthInPoints"].Value = value; }
        }

        /// <summary>
        /// This property returns to the client the actual number of points acquired.
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public int ActualAcquisitionPoints
        {
            get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
            set { m_Variables["ActualAcquisitionPoints"].Value = value; }
        }

        /// <summary>
        /// This property returns to the Client the actual value of IFBW as returned by data acquisition.
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public double ActualIFBW
        {
            get { return (double)m_Variables["ActualIFBW"].Value; }
            set { m_Variables["ActualIFBW"].Value = value; }
        }

        /// <summary>
        /// This property returns to the Client the actual value of AQT as returned by data acquisition.
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public double ActualAcquisitionTime
        {
            // The property name and the key differ. The value is stored under "ActualAcqTime".
            get { return (double)m_Variables["ActualAcqTime"].Value; }
            set { m_Variables["ActualAcqTime"].Value = value; }
        }

        /// <summary>
        /// This property shows the actual value of the trigger interpolator time. It is reported in seconds.
        /// </summary>
        [Category("12) I/Q Params & Results")]
        public double TriggerInterpolatorTime
        {
            get { return (double)m_Variables["TriggerInterpolatorTime"].Value; }
            set { m_Variables["TriggerInterpolatorTime"].Value = value; }
        }

        /// <summary>
        /// This property returns to the Client the I/Q data, and it is in complex form.
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public ArraySegmentEx<float> IqData
        {
            // The stored segment is returned as is. The caller shares the same underlying buffer.
            get { return m_iqData; }
            set { m_iqData = value; }
        }

        /// <summary>
        /// This property is the IQ sample interval. It is reported in seconds.
        /// </summary> 
        [Category("12) I/Q Params & Results")]
        public double SampleInterval
        {
            get { return m_sampleInterval; }
            set { m_sampleInterval = value; }
        }

        private int DataAmount
        {
            get { return (int)m_Variables["DataAmount"].Value; }
            set { m_Variables["DataAmount"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD RBW type (NATIVE, NYQUIST, NOISE, etc.)
        /// </summary> 
        private string ResolutionBWType
        {
            // The RBW type is kept as a free string, not an enum. Any text is accepted and no
            // check is made against the listed types.
            get { return (string)m_Variables["ResolutionBWType"].Value; }
            set { m_Variables["ResolutionBWType"].Value = value; }
        }

        /// <summary>
        /// ARB-MOD If Mixer enable = not used
        /// </summary> 
        private bool IFMixACPFilter
        {
            get { return (bool)m_Variables["IFMixACPFilter"].Value; }
            set { m_Variables["IFMixACPFilter"].Value = value; }
        }

        #endregion

        #region Orfs Parameters

        public double SweptSpan
        {
            // These two swept settings are public but carry no Category attribute, so a property
            // grid lists them ungrouped.
            get { return (double)m_Variables["SweptSpan"].Value; }
            set { m_Variables["SweptSpan"].Value = value; }
        }

        public double WidebandSweptStartFreq
        {
            get { return (double)m_Variables["WidebandSweptStartFreq"].Value; }
            set { m_Variables["WidebandSweptStartFreq"].Value = value; }
        }
        //
        // Orfs Measurement Specific Properties
        //
        // Swept Scan Configuration

        private bool SweepModeAuto
        {
            get { return (bool)m_Variables["SweepModeAuto"].Value; }
            set { m_Variables["SweepModeAuto"].Value = value; }
        }

        private PhysicsEnums.SweepModeAutoRule SweepModeAutoRule
        {
            // The auto-mode flag and its rule are separate entries. The rule is stored whether or
            // not the auto flag is set.
            get { return (PhysicsEnums.SweepModeAutoRule)m_Variables["SweepModeAutoRule"].Value; }
            set { m_Variables["SweepModeAutoRule"].Value = value; }
        }


        /// <summary>
        /// Selected different sucheme to calculate the sweep time
        /// </summary> 

        private PhysicsEnums.SweepTimeAutoRule SweepTimeAutoRule
        {
            get { return (PhysicsEnums.SweepTimeAutoRule)m_Variables["SweepTimeAutoRule"].Value; }
            set { m_Variables["SweepTimeAutoRule"].Value = value; }
        }

        private double UpdateInterval
        {
            get { return (double)m_Variables["UpdateInterval"].Value; }
            set { m_Variables["UpdateInterval"].Value = value; }
        }

        #endregion

        public int PhaseNoiseOpt
        {
            get { return (int)m_Variables["PhaseNoiseOpt"].Value; }
            set { m_Variables["PhaseNoiseOpt"].Value = value; }
        }

        public double AmplitudeAdjustment
        {
            // The extra parentheses around the lookup change nothing. The value must still be
            // stored as a double.
            get { return (double)(m_Variables["AmplitudeAdjustment"].Value); }
            set { m_Variables["AmplitudeAdjustment"].Value = value; }
        }
        
        public double ActualSweepTime
        {
            get { return m_actualSweepTime; }
            set { m_actualSweepTime = value; }
        }

        private ArraySegmentEx<float> SweptData
        {
            get { return m_sweptData; }
            set { m_sweptData = value; }
        }

        private int NumValidBuckets
        {
            // This count is stored apart from SweptData. Nothing here bounds it by the segment's
            // length.
            get { return (int)m_Variables["NumValidBuckets"].Value; }
            set { m_Variables["NumValidBuckets"].Value = value; }
        }

        #endregion

        #region ARB MODULATION Protected Instance Parameters
        /// <summary>
        /// ARB MOD AutoRange Mode
        /// </summary>
        private string SelectedAutorangeMode
        {
            get { return (string)m_Variables["SelectedAutorangeMode"].Value; }
            set { m_Variables["SelectedAutorangeMode"].Value = value; }
        }

        /// <summary>
        /// ARB MOD Dither State
        /// </summary>
        private bool SelectedDitherState
        {
            get { return (bool)m_Variables["SelectedDitherState"].Value; }
            set { m_Variables["SelectedDitherState"].Value = value; }
        }

        private string TriggerTime
        {
            get { return (string)m_Variables["TriggerTime"].Value; }
            set { m_Variables["TriggerTime"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Reference to the Bebop server.
        /// </summary>
        public IBebopServer BebopServer
        {
            // The server reference is stored in m_Variables like a setting. Reading it before any
            // value is stored returns whatever that entry holds, including null.
            get { return (IBebopServer)m_Variables["BebopServer"].Value; }
            set { m_Variables["BebopServer"].Value = value; }
        }
        /// <summary>
        /// Training sequence code selected by user.
        /// </summary>
        public int Tsc
        {
            // The code and the auto-detect flag below are separate entries. Setting Tsc does not
            // turn auto-detect off.
            get { return (int)m_Variables["Tsc"].Value; }
            set { m_Variables["Tsc"].Value = value; }
        }

        /// <summary>
        /// Status of AutoTsc mode (on or off).
        /// </summary>
        public bool TscStateAutoDet
        {
            get { return (bool)m_Variables["TscStateAutoDet"].Value; }
            set { m_Variables["TscStateAutoDet"].Value = value; }
        }

        /// <summary>
        /// Current burst type. Also wraps up Bits per slot. 
        /// Replaces BitsPerSlot variable.
        /// </summary>
        public GsmBurstType BurstType
        {
            get { return (GsmBurstType)m_Variables["BurstType"].Value; }
            set { m_Variables["BurstType"].Value = value; }
        }

        /// <summary>
        /// Flag to indicate whether sync failed; such as Tsc / AutoDetect
        /// Analysis.
        /// </summary>
        public bool SyncFailed
        {
            // SyncFailed is read-only here. m_syncFailed is changed only by code inside the class.
            get { return m_syncFailed; }
        }

        /// <summary>
        /// The basis for when to look for bursts in OscDemod input;
        /// DslPercent or Modulation Index
        /// </summary>
        public int TscSyncMode
        {
            // The key is lower-case "tscSyncMode", unlike the property name. The value is an int,
            // not an enum, so any integer is accepted.
            get { return (int)m_Variables["tscSyncMode"].Value; }
            set { m_Variables["tscSyncMode"].Value = value; }
        }

        public double SymbolRate
        {
            // The symbol rate and samples per symbol are lower-case keys, separate from the
            // SampleRate field above. No relation among the three is enforced here.
            get { return (double)m_Variables["symbolRate"].Value; }
            set { m_Variables["symbolRate"].Value = value; }
        }

        public int SamplesPerSymbol
        {
            get { return (int)m_Variables["samplesPerSymbol"].Value; }
            set { m_Variables["samplesPerSymbol"].Value = value; }
        }

        /// <summary>
        /// Boolean flags for GSM slot types
        /// </summary>
        public bool DemodGsmNormalSlot
        {
            // Each slot-type flag is a separate bool entry, so several can be true at once. Keys
            // end in "Flag", and the EDGE one is stored as "demodEdgeSlotFlag".
            get { return (bool) m_Variables["demodGsmNormalSlotFlag"].Value; }
            set { m_Variables["demodGsmNormalSlotFlag"].Value = value; }
        }

        public bool DemodGsmAccessSlot
        {
            get { return (bool)m_Variables["demodGsmAccessSlotFlag"].Value; }
            set { m_Variables["demodGsmAccessSlotFlag"].Value = value; }
        }

        public bool DemodGsmSyncSlot
        {
            get { return (bool)m_Variables["demodGsmSyncSlotFlag"].Value; }
            set { m_Variables["demodGsmSyncSlotFlag"].Value = value; }
        }

        public bool DemodOscDLSlotFlag
        {
            get { return (bool)m_Variables["demodOscDLSlotFlag"].Value; }
            set { m_Variables["demodOscDLSlotFlag"].Value = value; }
        }

        public bool DemodEdgeNb8PskSlot
        {
            get { return (bool) m_Variables["demodEdgeSlotFlag"].Value; }
            set { m_Variables["demodEdgeSlotFlag"].Value = value; }
        }
    }
    #endregion
}
