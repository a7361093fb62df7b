/*
 * Holds the occupied-bandwidth measurement settings for the MAC sequencer as typed value objects,
 * one field per setting, each built at field initialization with a name and a default.
 * DoConstructVariables passes each of these field objects to the base class's Add. Each property
 * reads and writes TypedValue on its own field directly, instead of looking the entry up by name
 * as a string-keyed store would.
 */
using System;
 
namespace Agilent.SA.MAC.Sequencer
{
    using Agilent.SA.Types;
    using System.ComponentModel;

    /// <summary>
    /// Implements the MAC Sequencer interface for Obw
    /// </summary>
    public class ObwInterface : MeasInterfaceBase
    {
        #region Private members

        /// <summary>
        /// Instance field initializers run before the base constructor, so these objects already
        /// exist whenever DoConstructVariables runs.
        /// </summary>
        private TypedValueObj<Detector> m_DetectorMode = new TypedValueObj<Detector>("DetectorMode", Detector.Normal);
        private TypedValueObj<string> m_ResolutionBWType = new TypedValueObj<string>("ResolutionBWType", "Gaussian");
        /// <summary>
        /// Span, video bandwidth and resolution bandwidth all default to 1e6 as doubles.
        /// </summary>
        private TypedValueObj<double> m_Span = new TypedValueObj<double>("Span", 1e6);
        /// <summary>
        /// Defaults to the negative value -26.
        /// </summary>
        private TypedValueObj<Double> m_Xdb = new TypedValueObj<Double>("Xdb", -26);
        /// <summary>
        /// Default ratio 1.06, stored as a double.
        /// </summary>
        private TypedValueObj<Double> m_NoiseBwRatio = new TypedValueObj<Double>("NoiseBwRatio", 1.06);
        private TypedValueObj<Double> m_VideoBW = new TypedValueObj<Double>("VideoBW", 1000000);
        private TypedValueObj<Double> m_ResolutionBW = new TypedValueObj<Double>("ResolutionBW", 1000000);
        /// <summary>
        /// Percentage-of-power default of 99, stored as a double.
        /// </summary>
        private TypedValueObj<Double> m_ObwPercentagePwr = new TypedValueObj<Double>("ObwPercentagePwr", 99);
        
        /// <summary>
        /// The limit defaults to 0, and the flag that switches it on defaults to false.
        /// </summary>
        private TypedValueObj<Double> m_Limit = new TypedValueObj<Double>("OBW limit", 0);
        private TypedValueObj<Boolean> m_LimitOn = new TypedValueObj<bool>("OBW limit on", false);

        
        #endregion
        
        #region Construction
        /// <summary>
        /// Constructor for Obw Interface.
        /// </summary>
        public ObwInterface()
            : base(ListSequencerMeasBitMap.ObwSpectrum)
        {
        }
        /// <summary>
        /// Required construction of private members
        /// </summary>
        protected override void DoConstructVariables()
        {
            // Registers all ten field objects; a setting left out here would still work through
            // its property but would not be in the base collection.
            this.Add(m_Span);
            this.Add(m_ResolutionBW);
            this.Add(m_ResolutionBWType);
            this.Add(m_VideoBW);
            this.Add(m_DetectorMode);
            this.Add(m_NoiseBwRatio);
            this.Add(m_ObwPercentagePwr);
            this.Add(m_Xdb);
            this.Add(m_Limit);
            this.Add(m_LimitOn);
            
        }
        #endregion
        
        #region Measurement Parameters

        /// <summary>
        /// Has no CategoryAttribute, unlike the OccupiedBW Parameters properties that follow.
        /// </summary>
        public Agilent.SA.Types.Detector ObwDetectorMode
        {
            get { return m_DetectorMode.TypedValue; }
            set { m_DetectorMode.TypedValue = value; }
        }

        /// <summary>
        /// Stored as a string with default "Gaussian"; the setter stores any text without checking
        /// it.
        /// </summary>
        [CategoryAttribute("OccupiedBW Parameters")]
        public string ObwResolutionBWType
        {
            get { return m_ResolutionBWType.TypedValue; }
            set { m_ResolutionBWType.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double ObwSpan
        {
            get { return m_Span.TypedValue; }
            set { m_Span.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double Xdb
        {
            get { return m_Xdb.TypedValue; }
            set { m_Xdb.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double ObwNoiseBwRatio
        {
            get { return m_NoiseBwRatio.TypedValue; }
            set { m_NoiseBwRatio.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double ObwVideoBW
        {
            get { return m_VideoBW.TypedValue; }
            set { m_VideoBW.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double ObwResolutionBW
        {
            get { return m_ResolutionBW.TypedValue; }
            set { m_ResolutionBW.TypedValue = value; }
        }

        [CategoryAttribute("OccupiedBW Parameters")]
        public double ObwOBWPercentagePwr
        {
            get { return m_ObwPercentagePwr.TypedValue; }
            set { m_ObwPercentagePwr.TypedValue = value; }
        }

        /// <summary>
        /// The limit and its on flag have no CategoryAttribute, so a property grid shows them
        /// outside the OccupiedBW Parameters group.
        /// </summary>
        public double ObwLimit
        {
            get { return m_Limit.TypedValue; }
            set { m_Limit.TypedValue = value; }
        }

        /// <summary>
        /// Exposes the flag paired with ObwLimit, default false.
        /// </summary>
        public Boolean ObwLimitOn
        {
            get { return m_LimitOn.TypedValue; }
            set { m_LimitOn.TypedValue = value; }
        }

        #endregion

    }
}
