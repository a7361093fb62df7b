using System;
using System.Linq;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.GPSA;
using Agilent.SA.MAC.MiscEnums;
using OnOff = Agilent.SA.MAC.MiscEnums.OnOff;

namespace Agilent.SA.MAC.Sequencer
{
    /// <summary>
    /// This class contains the spectrum emission mask measurement parameters
    /// as well as utility functions getting parameter values based on parameter names. 
    /// </summary>
    public class SemInterface : MeasInterfaceBase
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public SemInterface()
            : base(ListSequencerMeasBitMap.Sem)
        {
        }

        #endregion



        #region Parameters
        /// <summary>
        ///  Channel detector.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public DetectorMode SemChannelDetector
        {
            get
            { return (DetectorMode)this["ChannelDetector"].Value; }

            set
            { this["ChannelDetector"].Value = value; }
        }

        /// <summary>
        ///  Offset detector.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public DetectorMode SemOffsetDetector
        {
            get
            { return (DetectorMode)this["OffsetDetector"].Value; }

            set
            { this["OffsetDetector"].Value = value; }
        }

        /// <summary>
        /// Video average type.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public AverageType SemVbwAvgType
        {
            get
            { return (AverageType)this["VbwAvgType"].Value; }

            set
            { this["VbwAvgType"].Value = value; }
        }

        /// <summary>
        /// Video average type state.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public bool SemVbwAvgTypeAuto
        {
            get
            { return (bool)this["VbwAvgTypeAuto"].Value; }

            set
            { this["VbwAvgTypeAuto"].Value = value; }
        }

        /// <summary>
        /// Display mode.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public Sem.Display SemDisplay
        {
            get
            { return (Sem.Display)this["Display"].Value; }

            set
            { this["Display"].Value = value; }
        }

        /// <summary>
        /// Limit line.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public OnOff SemLimitLine
        {
            get
            { return (OnOff)this["LimitLine"].Value; }

            set
            { this["LimitLine"].Value = value; }
        }

        /// <summary>
        /// Measurement type.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public Sem.RefType SemMeasType
        {
            get
            { return (Sem.RefType)this["MeasType"].Value; }

            set
            { this["MeasType"].Value = value; }
        }

        /// <summary>
        /// Pass/Fail indicator.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public OnOff SemPassFail
        {
            get
            { return (OnOff)this["PassFail"].Value; }

            set
            { this["PassFail"].Value = value; }
        }

        /// <summary>
        /// RF filter alpha.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemRrcFilterAlpha
        {
            get
            { return (double)this["RrcFilterAlpha"].Value; }
            set
            { this["RrcFilterAlpha"].Value = value; }
        }

        /// <summary>
        ///  RF filter indicator.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public bool SemRrcFilterState
        {
            get { return (bool)this["RrcFilterState"].Value; }
            set
            { this["RrcFilterState"].Value = value; }
        }

        /// <summary>
        /// Channel integration bandwidth.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanIntegBw
        {
            get
            { return (double)this["ChanIntegBw"].Value; }

            set
            { this["ChanIntegBw"].Value = value; }
        }

        /// <summary>
        /// Span.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanSpan
        {
            get
            { return (double)this["ChanSpan"].Value; }

            set
            { this["ChanSpan"].Value = value; }
        }

        /// <summary>
        /// ResBW.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanResBw
        {
            get
            { return (double)this["ChanResBw"].Value; }

            set
            { this["ChanResBw"].Value = value; }
        }

        /// <summary>
        /// ResBW type(gauss or flat).
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public Sem.FilterType SemChanFilterType
        {
            get
            { return (Sem.FilterType)this["ChanFilterType"].Value; }

            set
            { this["ChanFilterType"].Value = value; }
        }

        /// <summary>
        /// Video BW.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanVideoBw
        {
            get
            { return (double)this["ChanVideoBw"].Value; }

            set
            { this["ChanVideoBw"].Value = value; }
        }

        /// <summary>
        /// Sweep time.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanSweepTime
        {
            get
            { return (double)this["ChanSweepTime"].Value; }

            set
            { this["ChanSweepTime"].Value = value; }
        }

        /// <summary>
        /// Noise BW ratio.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanNoiseBwRatio
        {
            get
            { return (double)this["ChanNoiseBwRatio"].Value; }

            set
            { this["ChanNoiseBwRatio"].Value = value; }
        }

        /// <summary>
        /// Channel power reference.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanPwrRef
        {
            get
            { return (double)this["ChanPwrRef"].Value; }

            set
            { this["ChanPwrRef"].Value = value; }
        }

        /// <summary>
        /// Channel PSD reference.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanPsdRef
        {
            get
            { return (double)this["ChanPSDRef"].Value; }

            set
            { this["ChanPSDRef"].Value = value; }
        }

        /// <summary>
        /// Channel peak reference.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public double SemChanPeakRef
        {
            get
            { return (double)this["ChanPeakRef"].Value; }

            set
            { this["ChanPeakRef"].Value = value; }
        }


        /// <summary>
        /// Indicates whether the channel is used for power reference in "relative power" mask test.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public bool SemChanPwrRefState
        {
            get
            { return (bool)this["ChanPwrRefState"].Value; }

            set
            { this["ChanPwrRefState"].Value = value; }
        }

        /// <summary>
        /// Offset parameters.
        /// </summary>
        [System.ComponentModel.Category("Spectrum Emission Mask Parameters")]
        public Sem.OffsetParameters[] SemOffsetParametersTable
        {
            get
            { return (Sem.OffsetParameters[])this["OffsetParametersTable"].Value; }

            set
            { this["OffsetParametersTable"].Value = value; }
        }

        /// <summary>
        /// Indicates whether it's WLAN measurement. This property is not supposed to show on UI. Used by the test bench.
        /// </summary>
        public bool SemIsWlan { get; set; }

        /// <summary>
        ///  SEM margin limit state. This property is not supposed to show on UI. Used by the test bench.
        /// </summary>
        public Sem.LimitState SemWlanLimitState { get; set; }

        /// <summary>
        /// SEM margin limit states under the names the WLAN SEM descriptor uses.
        /// </summary>
        public static class SemWlanLimit
        {
            // The state's default, standard limits.
            public const Sem.LimitState Off = Sem.LimitState.STD;
        }

        /// <summary>
        /// WLAN radio standard that is created by Sequencer. This property is not supposed to show on UI. Used by the test bench.
        /// </summary>
        public WLANRadioStandard SemWlanRadioStd { get; set; }

        /// <summary>
        /// Offset minimum margin values.
        /// </summary>
        public double[] SemOffsetMinMargin
        {
            get
            {
                return (double[])this["OffsetMinMargin"].Value;
            }

            set
            {
                this["OffsetMinMargin"].Value = value;
            }
        }

        /// <summary>
        /// Offset minimum margin level values.
        /// </summary>
        public double[] SemOffsetMinMarginLevel
        {
            get
            { return (double[])this["OffsetMinMarginLevel"].Value; }

            set
            { this["OffsetMinMarginLevel"].Value = value; }
        }

        /// <summary>
        /// Offset minimum margin frequency values.
        /// </summary>
        public double[] SemOffsetMinMarginFrequency
        {
            get
            { return (double[])this["OffsetMinMarginFrequency"].Value; }

            set
            { this["OffsetMinMarginFrequency"].Value = value; }
        }

        #endregion



        #region Override

        /// <summary>
        /// Construct variables of spectrum emission mask measurement parameters.
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Every key read by a property getter must be added here, because each getter indexes
            // this["..."] by name and casts the stored object to a fixed type. A default whose
            // runtime type differs from the cast (for example an int where a getter casts to
            // double) makes that getter throw.
            Add("RrcFilterState", false);
            // The roll-off factor is only meaningful when RrcFilterState is true, and the filter
            // starts disabled.
            Add("RrcFilterAlpha", 0.22);

            // The channel defaults to the average detector, while offsets default to the peak
            // detector.
            Add("ChannelDetector", DetectorMode.Average);
            Add("OffsetDetector", DetectorMode.Peak);

            // This is the default video averaging type, and VbwAvgTypeAuto starts true.
            Add("VbwAvgType", AverageType.Rms);
            Add("VbwAvgTypeAuto", true);

            Add("Display", Sem.Display.ABSPeakFreq);
            Add("LimitLine", OnOff.On);
            Add("MeasType", Sem.RefType.TPRef);
            // FailMask, OffsetSide and ChanSweepTimeState are stored here but have no typed
            // property on this class, so they can only be reached by name.
            Add("FailMask", Sem.FailMask.ABSolute);

            Add("OffsetSide", Sem.OffsetSide.Both);
            Add("PassFail", OnOff.On);

            // Default channel settings are a 3.84 MHz integration bandwidth inside a 5 MHz span.
            Add("ChanIntegBw", 3.84E6);
            Add("ChanSpan", 5E6);

            // The sweep time is in seconds, and ChanSweepTimeState starts true.
            Add("ChanSweepTime", .1);
            Add("ChanSweepTimeState", true);

            // RBW and VBW both default to 30 kHz, so the default VBW/RBW ratio is 1.
            Add("ChanResBw", 30e3);
            Add("ChanFilterType", Sem.FilterType.Gaussian);
            Add("ChanVideoBw", 30e3);

            // -999 is the initial reference value for power, PSD and peak until a channel
            // reference is set, and ChanPwrRefState starts true.
            Add("ChanPwrRef", -999.0);
            Add("ChanPSDRef", -999.0);
            Add("ChanPeakRef", -999.0);
            Add("ChanPwrRefState", true);

            // This default is the ratio of noise bandwidth to resolution bandwidth, 1.06 : 1.
            Add("ChanNoiseBwRatio", 1.06);

            // The table has room for 12 offsets, and every element starts as its default value. If
            // Sem.OffsetParameters is a class, each slot is null until it is assigned, so readers
            // of SemOffsetParametersTable must allow for empty slots.
            Add("OffsetParametersTable", new Sem.OffsetParameters[12]);

            //Add variables to hold min margin value, frequency and level of min margin.
            Add("OffsetMinMargin", null);
            // These three margin arrays start as null, not as empty arrays. The matching getters
            // then return null, so callers must check for null before indexing.
            Add("OffsetMinMarginLevel", null);
            Add("OffsetMinMarginFrequency", null);

        }

        #endregion
    }
}
