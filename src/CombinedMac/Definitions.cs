namespace Agilent.SA.MAC.CombinedMac
{
    /// <summary>
    /// Offset power information type for Spectral mask
    /// </summary>
    public struct OffsetInformationType
    {
        /// <summary>
        /// This is a struct, so a copy taken from an array or list must be written back for setter
        /// changes to persist.
        /// </summary>
        private double m_offset;
        private double m_rbw;
        /// <summary>
        /// One modulation power value per entry; the length is set by whoever assigns it, not by
        /// this struct.
        /// </summary>
        private double[] m_modPwr;
        private double[] m_transPwr;
        /// <summary>
        /// Jagged array of traces, each row its own length; nothing here checks that rows match.
        /// </summary>
        private double[][] m_modAverageTrace;
        private double[][] m_transPeakHoldTrace;
        /// <summary>
        /// Selection flags are only stored here; no member of the struct consults them.
        /// </summary>
        private bool m_modSel;
        private bool m_transSel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="rbw"></param>
        /// <param name="modSel"></param>
        /// <param name="transSel"></param>
        public OffsetInformationType(double offset, double rbw, bool modSel, bool transSel)
        {
            // The constructor leaves all power and trace arrays null, so readers must check
            // ModPwr, TransPwr and both trace arrays before use until a caller assigns them.
            m_offset = offset;
            m_rbw = rbw;
            m_modPwr = null;
            m_transPwr = null;
            m_modAverageTrace = null;
            m_transPeakHoldTrace = null;
            m_modSel = modSel;
            m_transSel = transSel;
        }

        /// <summary>
        /// Offset 
        /// </summary>
        public double FreqOffset
        {
            get { return m_offset; }
            set { m_offset = value;}
        }
        /// <summary>
        /// rbw
        /// </summary>
        public double Rbw
        {
            get { return m_rbw; }
            set { m_rbw = value; }
        }
        /// <summary>
        /// Modulation power
        /// </summary>
        public double[] ModPwr
        {
            get { return m_modPwr; }
            set { m_modPwr = value; }
        }
        /// <summary>
        /// Transient power
        /// </summary>
        public double[] TransPwr
        {
            get { return m_transPwr; }
            set { m_transPwr = value; }
        }
        /// <summary>
        /// Modulation average multi trace data array
        /// </summary>
        public double[][] ModAverageTrace
        {
            get { return m_modAverageTrace; }
            set { m_modAverageTrace = value; }
        }
        /// <summary>
        /// Transient peakhold multi trace data array
        /// </summary>
        public double[][] TransPeakHoldTrace
        {
            get { return m_transPeakHoldTrace; }
            set { m_transPeakHoldTrace = value; }
        }
        /// <summary>
        /// modulation sel
        /// </summary>
        public bool ModSel
        {
            get { return m_modSel; }
            set { m_modSel = value; }
        }
        /// <summary>
        /// transient sel
        /// </summary>
        public bool TransSel
        {
            get { return m_transSel; }
            set { m_transSel = value; }
        }
    }
    /// <summary>
    /// RBW FIR Filter coefs data
    /// </summary>
    public struct RbwFilterCoefType
    {
        /// <summary>
        /// Coefficients are tied to this RBW value; replacing one without the other leaves the pair
        /// out of step.
        /// </summary>
        private double m_rbw;
        private double[] m_coeffs;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rbw"></param>
        /// <param name="coeffs"></param>
        public RbwFilterCoefType(double rbw, double[] coeffs)
        {
            // The coefficient array is stored by reference, so later edits to the caller's array
            // change this filter too.
            m_rbw = rbw;
            m_coeffs = coeffs;
        }
        /// <summary>
        /// rbw
        /// </summary>
        public double Rbw
        {
            get { return m_rbw; }
            set { m_rbw = value; }
        }
        /// <summary>
        /// Filter coefficients
        /// </summary>
        public double[] Coeffs
        {
            get { return m_coeffs; }
            set { m_coeffs = value; }
        }
    }
}
