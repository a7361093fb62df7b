namespace Agilent.SA.Measurements.DigitalVideo
{
    #region using directives

    using Agilent.Common.MemoryManager;

    #endregion

    /// <summary>
    /// DVBAmpcorHandler
    /// </summary>
    public class DVBAmpcorHandler
    {
        /// <summary>The number of corrections</summary>
        private readonly int m_numCorrections;

        /// <summary> Whether or not to apply amp corrections</summary>
        private bool m_applyCorrections = false;

        /// <summary>The ampcor collection</summary>
        private DVBAmpcor[] m_ampcor;

        #region Constructors

        /// <summary>
        /// Constructor for the amplitude corrections
        /// </summary>
        /// <param name="numCorrections">The number of ampcorrections</param>
        public DVBAmpcorHandler(int numCorrections)
        {
            // set the number of corrections
            this.m_numCorrections = numCorrections;

            // redimension the array
            this.m_ampcor = new DVBAmpcor[numCorrections];

            // add new ampcor class for each one
            for (int i = 0; i < numCorrections; i++)
            {
                // Each correction is built with its own index, so slot i of the array always holds
                // the correction created for index i.
                this.m_ampcor[i] = new DVBAmpcor(i);
            }
        }

        #endregion

        #region Properties

        /// <summary>Gets the number of corrections that were made</summary>
        public int Length
        {
            // This is the count given to the constructor, fixed for the handler's lifetime, not
            // how many corrections are currently On.
            get { return this.m_numCorrections; }
        }

        /// <summary>Accessor for the ampcor classes</summary>
        public DVBAmpcor this[int i]
        {
            // Indexes outside 0 to Length-1 throw from the array access.
            get { return this.m_ampcor[i]; }
        }

        #endregion

        /// <summary>
        /// Execute the corrections
        /// </summary>
        /// <param name="inTrace">The input trace</param>
        /// <param name="inTraceStartFreq">The trace start frequency</param>
        /// <param name="inTraceStopFreq">The trace stop frequency</param>
        public void Execute(
            ArraySegmentEx<double> inTrace,
            double inTraceStartFreq,
            double inTraceStopFreq)
        {
            // The master switch gates every correction; an individual correction that is On still
            // does nothing while this is false.
            if (this.m_applyCorrections)
            {
                // Corrections run in index order and each one modifies the same trace in place, so
                // later corrections see the output of earlier ones.
                for (int i = 0; i < this.m_numCorrections; i++)
                {
                    if (this.m_ampcor[i].On)
                    {
                        this.m_ampcor[i].ApplyCorrection(
                            inTrace, inTraceStartFreq, inTraceStopFreq);
                    }
                }
            }
        }

        /// <summary>
        /// Execute the corrections
        /// </summary>
        /// <param name="inTrace">The input trace</param>
        /// <param name="inTraceStartFreq">The trace start frequency</param>
        /// <param name="inTraceStopFreq">The trace stop frequency</param>
        public void ExecuteDoubleArray(
            double[] inTrace,
            double inTraceStartFreq,
            double inTraceStopFreq)
        {
            // Same rules as Execute, but the corrections work on a plain double array instead of
            // an ArraySegmentEx.
            if (this.m_applyCorrections)
            {
                for (int i = 0; i < this.m_numCorrections; i++)
                {
                    if (this.m_ampcor[i].On)
                    {
                        this.m_ampcor[i].ApplyCorrectionDoubleArray(
                            inTrace, inTraceStartFreq, inTraceStopFreq);
                    }
                }
            }
        }

        /// <summary>
        /// Whether or Not to apply amp corrections
        /// </summary>
        public bool ApplyCorrections
        {
            get
            {
                return this.m_applyCorrections;
            }
            set
            {
                this.m_applyCorrections = value;
            }
        }
    }
}
