/*
 * Shapes an input spectrum in dB with a frequency-domain filter: a 0 dB passband around a centre,
 * a raised-cosine transition in dB, and -999 marking stop-band and invalid points, with the filter
 * added to the input point by point. All inputs and outputs live in the base class's m_Variables
 * store under the NameStrings keys, which the properties read and write. Setup must run before
 * Execute: it fixes the point count, sizes the filter and output buffers, and derives the start
 * and stop frequencies from center and span. Execute copies the remaining inputs into fields,
 * builds the filter through CreateFilter, then applies it in Filtering. One constructor selects
 * plain double arrays; the other selects float ArraySegmentEx buffers, which are filled region by
 * region from cached index bounds.
 */
using System;
using System.ComponentModel;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The storage mode is fixed by whichever constructor runs and cannot change afterwards, since
    /// m_useArraySegmentEx is set nowhere else.
    /// </summary>
    public class FreqDomainFilterEngine : MacEngineBase, IFreqDomainFilterEngine
    {
        #region FilterShape enum

        /// <summary>
        /// Selects the response that CreateFilter builds; any value other than RC falls through to
        /// the RRC shape.
        /// </summary>
        public enum FilterShape
        {
            RC,
            RRC
        }

        #endregion

        #region private members

        /// <summary>
        /// Filter buffer owned by this engine in segment mode; it is allocated at the maximum trace
        /// length in OnAllocateArraySegments, then resized to the point count in Setup.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_filterSpectrumArraySegmentFloat =
              new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// Output buffer for segment mode, allocated and sized like the filter buffer; the cutoff,
        /// passage and transient passes each fill part of it.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_OutSpectrumArraySegmentFloat =
            new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        /// <summary>
        /// Input spectrum for array mode, re-read from the variable store on every Execute;
        /// Filtering reads its first ValidSweptPoints values.
        /// </summary>
        private double[] m_InSpectrum;
        /// <summary>
        /// Array-mode filter and output buffers; Setup replaces them only when they are missing or
        /// the wrong length, and stores the new array back so FilterSpectrum and OutSpectrum return
        /// it.
        /// </summary>
        private double[] m_filterSpectrum;
        private double[] m_OutSpectrum;
        /// <summary>
        /// Caller-supplied input segment for segment mode, fetched on each Execute and read by the
        /// passage and transient passes.
        /// </summary>
        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_InSpectrumArraySegmentFloat;

        private int m_maxTraceLength; // to support use of ArraySegmentEx
        /// <summary>
        /// Chooses the segment path in Setup, CreateRRC and Filtering.
        /// </summary>
        private bool m_useArraySegmentEx; // to support use of ArraySegmentEx

        /// <summary>
        /// Derived in Setup from center and span, or directly in the numPoints constructor;
        /// CreateRRC places point i at m_startFreq + i times the grid spacing.
        /// </summary>
        private double m_startFreq;
        private double m_stopFreq;
        private int m_numPoints;
        private double m_outPassBandFrequency;

        /// <summary>
        /// Grid index of the upper stop-band edge, possibly fractional and clamped to the last
        /// point; Filtering requires every index up to it to be a valid swept point.
        /// </summary>
        private double m_minRequiredSweptIndex;
        private int m_validSweptPoints;
        private FilterShape m_filterShape;
        private double m_filterRollOffFactor, m_filterOffset, m_filterSymbolRate;

        /// <summary>
        /// Region bounds cached by CreateRRC in segment mode: indices at or below the lower cutoff,
        /// or at or above the upper cutoff, lie in the stop band; indices from the lower to the
        /// upper passage index lie in the 0 dB passband; the rest are transition points. They can
        /// fall outside 0..numPoints-1 and are clamped where used.
        /// </summary>
        private int m_lowerCutoffIndex;
        private int m_upperCutoffIndex;
        private int m_lowerPassageIndex;
        private int m_upperPassageIndex;

        #endregion

        #region ctors

        public FreqDomainFilterEngine()
            : base()
        { }

        public FreqDomainFilterEngine(int numPoints, double centerFreq, double span)
            : this()
        {
            // This constructor sets the start and stop frequencies directly, and also stores the
            // center, span and point count in the variables that Setup recomputes them from.
            m_filterSpectrum = new double[numPoints];
            m_OutSpectrum = new double[numPoints];

            m_Variables[NameStrings.FilterSpectrum].Value = m_filterSpectrum;
            m_Variables[NameStrings.OutSpectrum].Value = m_OutSpectrum;
            m_startFreq = centerFreq - (span / 2);
            m_stopFreq = centerFreq + (span / 2);
            m_numPoints = numPoints;
            m_Variables[NameStrings.CenterFrequency].Value = centerFreq;
            m_Variables[NameStrings.Span].Value = span;
            m_Variables[NameStrings.NumberOfPoints].Value = numPoints;
            // The whole trace counts as swept until a caller lowers ValidSweptPoints.
            m_Variables[NameStrings.ValidSweptPoints].Value = numPoints;
        }

        /// <summary>
        /// ValidSweptPoints keeps its default of 0 in this mode, so a caller sets it before Execute
        /// for the swept-points check in Filtering to pass.
        /// </summary>
        public FreqDomainFilterEngine(int maxTraceLength)
            : this()
        {
            m_maxTraceLength = maxTraceLength;

            m_Variables[NameStrings.FilterSpectrumArraySegmentFloat].Value = m_filterSpectrumArraySegmentFloat;
            m_Variables[NameStrings.OutSpectrumArraySegmentFloat].Value = m_OutSpectrumArraySegmentFloat;
            m_useArraySegmentEx = true;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Resize(0) leaves each segment empty after allocation; Setup later resizes it to the
        /// point count, and CreateRRC throws if that step did not happen.
        /// </summary>
        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            // Allocate InSpectrumArraySegment
            base.OnAllocateArraySegments(sender, args);

            // Allocate FilterSpectrumArraySegment
            AllocSegment(m_filterSpectrumArraySegmentFloat, m_maxTraceLength).Resize(0);

            //Allocate OutSpectrumArraySegment
            AllocSegment(m_OutSpectrumArraySegmentFloat, m_maxTraceLength).Resize(0);
        }

        /// <summary>
        /// The boxed types stored here (double, int, FilterShape, arrays) are what the getters and
        /// Execute cast back to, so a value stored under one of these keys with another type fails
        /// the cast. The defaults describe 1001 points over a 3.84 MHz span at 1 GHz with an RRC
        /// filter of roll-off 0.22 at 3.84 Msym/s.
        /// </summary>
        protected override void ConstructVariables()
        {
            // These arrays are required by desgin
            m_Variables.Add(NameStrings.CenterFrequency, 1.0E9);
            m_Variables.Add(NameStrings.Span, 3.84E6);
            m_Variables.Add(NameStrings.NumberOfPoints, 1001);
            m_Variables.Add(NameStrings.InSpectrum, null);
            m_Variables.Add(NameStrings.InSpectrumArraySegmentFloat, null);
            m_Variables.Add(NameStrings.RollOffFactor, 0.22);
            m_Variables.Add(NameStrings.FilterOffset, 0.0);
            m_Variables.Add(NameStrings.SymbolRate, 3.84E6);
            m_Variables.Add(NameStrings.ValidSweptPoints, 0);
            m_Variables.Add(NameStrings.FilterType, FilterShape.RRC);
            m_Variables.Add(NameStrings.FilterSpectrum, null);
            m_Variables.Add(NameStrings.FilterSpectrumArraySegmentFloat, null);
            m_Variables.Add(NameStrings.OutSpectrum, null);
            m_Variables.Add(NameStrings.OutSpectrumArraySegmentFloat, null);
        }

        #endregion

        #region variable accessing properties

        /// <summary>
        /// Gets the center frequency of the Filter spectrum to be created.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double CenterFrequency
        {
            get { return (double)m_Variables[NameStrings.CenterFrequency].Value; }
            set { m_Variables[NameStrings.CenterFrequency].Value = value; }
        }

        /// <summary>
        /// Gets the frequency span of the Filter spectrum to be created.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double Span
        {
            get { return (double)m_Variables[NameStrings.Span].Value; }
            set { m_Variables[NameStrings.Span].Value = value; }
        }

        /// <summary>
        /// Gets or sets the number of points in the Filter.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public int NumberOfPoints
        {
            get { return (int)m_Variables[NameStrings.NumberOfPoints].Value; }
            set { m_Variables[NameStrings.NumberOfPoints].Value = value; }
        }

        /// <summary>
        /// Sets the input spectrum of the engine
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double[] InSpectrum
        {
            // Write-only; Execute reads it back only in array mode.
            set { m_Variables[NameStrings.InSpectrum].Value = value; }
        }

        /// <summary>
        /// Sets the input spectrum ArraySegmentEx of the engine
        /// This property should be used if referring to a Segment from the block manager. Otherwise should be ignored.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> InSpectrumArraySegmentFloat
        {
            // Execute reads this only in segment mode.
            set { m_Variables[NameStrings.InSpectrumArraySegmentFloat].Value = value; }
        }

        /// <summary>
        /// Gets the rolloff factor of the RC/RRC filter if it is being used.Default value set to 0.22
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double RollOffFactor
        {
            get { return (double)m_Variables[NameStrings.RollOffFactor].Value; }
            set { m_Variables[NameStrings.RollOffFactor].Value = value; }
        }

        /// <summary>
        /// Sets the filter offset of the filter to be created.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double FilterOffset
        {
            // CreateRRC moves the filter centre away from the span centre by this many Hz.
            set { m_Variables[NameStrings.FilterOffset].Value = value; }
        }

        /// <summary>
        /// Sets the symbol rate of the filter to be created.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public double SymbolRate
        {
            // Sets the filter edges: the passband ends (1 - roll-off) times rate / 2 and the stop
            // band starts (1 + roll-off) times rate / 2 from the filter centre.
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        /// <summary>
        /// Sets the valid swept points in the incoming trace. Points at or beyond this count are marked invalid in the output.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public int ValidSweptPoints
        {
            // In segment mode this only feeds the swept-points check; in array mode it also limits
            // which points are filtered.
            set { m_Variables[NameStrings.ValidSweptPoints].Value = value; }
        }

        /// <summary>
        /// Read on each Execute and used by CreateFilter to pick the response.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public FilterShape FilterType
        {
            // Default FilterType is RRC
            get { return (FilterShape)m_Variables[NameStrings.FilterType].Value; }
            set { m_Variables[NameStrings.FilterType].Value = value; }
        }

        /// <summary>
        /// Gets the filter spectrum created by the engine
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Results")]
        public double[] FilterSpectrum
        {
            // Filled only in array mode; in segment mode this variable keeps its null default.
            get { return (double[])m_Variables[NameStrings.FilterSpectrum].Value; }
        }

        /// <summary>
        /// Gets the filter ArraySegment spectrum created by the engine.
        /// This property should be used if referring to a Segment from the block manager. Otherwise should be ignored.
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> FilterSpectrumArraySegmentFloat
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.FilterSpectrumArraySegmentFloat].Value; }
        }
        /// <summary>
        /// Gets the filtered output spectrum created by the engine
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Results")]
        public double[] OutSpectrum
        {
            // Like FilterSpectrum, this stays null in segment mode.
            get { return (double[])m_Variables[NameStrings.OutSpectrum].Value; }
        }

        [CategoryAttribute("FreqDomainFilterEngine Parameters")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> OutSpectrumArraySegmentFloat
        {
            get { return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.OutSpectrumArraySegmentFloat].Value; }

        }

        /// <summary>
        /// Gets the stop band edge offset frequency of the filter created by the engine
        /// </summary>
        [CategoryAttribute("FreqDomainFilterEngine Results")]
        public double OutPassBandFrequency
        {
            // Rewritten by each CreateRRC run; with the defaults it is 1.22 × 3.84 MHz / 2 =
            // 2.3424 MHz.
            get { return m_outPassBandFrequency; }
        }

        #endregion

        #region NameStrings nested class

        /// <summary>
        /// Keys into m_Variables; ConstructVariables registers all fourteen, and each matches the
        /// property of the same name.
        /// </summary>
        public class NameStrings
        {
            public const string CenterFrequency = "CenterFrequency";
            public const string Span = "Span";
            public const string NumberOfPoints = "NumberOfPoints";
            public const string InSpectrum = "InSpectrum";
            public const string InSpectrumArraySegmentFloat = "InSpectrumArraySegmentFloat";
            public const string RollOffFactor = "RollOffFactor";
            public const string FilterOffset = "FilterOffset";
            public const string SymbolRate = "SymbolRate";
            public const string ValidSweptPoints = "ValidSweptPoints";
            public const string FilterType = "FilterType";
            public const string FilterSpectrum = "FilterSpectrum";
            public const string FilterSpectrumArraySegmentFloat = "FilterSpectrumArraySegmentFloat";
            public const string OutSpectrum = "OutSpectrum";
            public const string OutSpectrumArraySegmentFloat = "OutSpectrumArraySegmentFloat";
        }

        #endregion

        #region IMac Members

        public override void Initialize(IMac obj)
        {
            // configure has to been called for initialization to occur.
        }
        /// <summary>
        /// Fixes the point count and frequency grid for the Execute runs that follow; changes to
        /// NumberOfPoints, CenterFrequency or Span take effect only after Setup runs again.
        /// </summary>
        public override void Setup()
        {
            m_numPoints = (int)m_Variables[NameStrings.NumberOfPoints].Value;

            if (m_useArraySegmentEx)
            {
                // CreateRRC checks the filter segment length against this count and throws on a
                // mismatch.
                m_filterSpectrumArraySegmentFloat.Resize(m_numPoints);
                m_OutSpectrumArraySegmentFloat.Resize(m_numPoints);
            }
            else
            {
                // A new array is made only when none exists or the length changed, and it is
                // stored back into the variable so the result getters return it.
                if ((m_filterSpectrum == null) || (m_filterSpectrum.Length != m_numPoints))
                {
                    m_filterSpectrum = new double[m_numPoints];
                    m_Variables[NameStrings.FilterSpectrum].Value = m_filterSpectrum;
                }

                if ((m_OutSpectrum == null) || (m_OutSpectrum.Length != m_numPoints))
                {
                    m_OutSpectrum = new double[m_numPoints];
                    m_Variables[NameStrings.OutSpectrum].Value = m_OutSpectrum;
                }
            }

            double center = (double)m_Variables[NameStrings.CenterFrequency].Value;
            double span = (double)m_Variables[NameStrings.Span].Value;
            // Example: center 1 GHz with span 3.84 MHz gives a grid from 998.08 MHz to 1001.92
            // MHz.
            m_startFreq = center - (span / 2);
            m_stopFreq = center + (span / 2);

        }

        // multiple runs in setup-execute-setup-execute...
        public override void Execute()
        {
            // Get all input variables 
            if (m_useArraySegmentEx)
            {
                m_InSpectrumArraySegmentFloat = (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables[NameStrings.InSpectrumArraySegmentFloat].Value;
            }
            else
            {
                m_InSpectrum = (double[])m_Variables[NameStrings.InSpectrum].Value;
            }
            // Filter parameters are re-read on each run, so they can change between Execute calls
            // without another Setup.
            m_filterRollOffFactor = (double)m_Variables[NameStrings.RollOffFactor].Value;
            m_filterOffset = (double)m_Variables[NameStrings.FilterOffset].Value;
            m_filterSymbolRate = (double)m_Variables[NameStrings.SymbolRate].Value;
            m_validSweptPoints = (int)m_Variables[NameStrings.ValidSweptPoints].Value;
            m_filterShape = (FilterShape)m_Variables[NameStrings.FilterType].Value;

            //Create the filter.
            CreateFilter();

            // Filtering depends on the filter values, region indices and required swept index that
            // CreateFilter has just computed for this run.
            Filtering();
        }

        /// <summary>
        /// Base abort handling runs first, then the aborted event is raised for listeners.
        /// </summary>
        protected override void AbortTask()
        {
            base.AbortTask();
            SafeInvokeAbortedEvent(this, EventArgs.Empty);
        }
        #endregion

        #region Local Functions
        private void CreateFilter()
        {
            switch (m_filterShape)
            {
                case FilterShape.RC:
                    CreateRC();
                    break;
                case FilterShape.RRC:
                    CreateRRC();
                    break;
                // Unknown shape values fall back to the RRC response.
                default:
                    CreateRRC();
                    break;
            }
        }
        private void CreateRC()
        {
        }

        private void CreateRRC()
        {
            // Grid spacing, which needs at least two points because one point makes the divisor
            // zero; the defaults give 3.84 MHz / 1000 = 3840 Hz.
            double freqResolution = (m_stopFreq - m_startFreq) / (m_numPoints - 1);
            double symbolTime = 1 / m_filterSymbolRate;
            double centerFreq = (m_stopFreq + m_startFreq) / 2 + m_filterOffset;
            // Passband-edge and stop-band-edge offsets from the filter centre; at 3.84 Msym/s and
            // roll-off 0.22 they are 1.4976 MHz and 2.3424 MHz. A roll-off of 0 makes them equal,
            // so the transition branch below is never entered and its division by the roll-off
            // never runs.
            double stopBandStartFreq = (1 - m_filterRollOffFactor) / (2 * symbolTime),
                stopBandEndFreq = (1 + m_filterRollOffFactor) / (2 * symbolTime);
            m_outPassBandFrequency = stopBandEndFreq;
            double gaussValue = 0.0;

            if (m_useArraySegmentEx)
            {
                if (m_filterSpectrumArraySegmentFloat.Length != m_numPoints)
                {
                    throw new System.Exception("FreqDomainFilterEngine: ArraySegmentEx not resized");
                }
                // Segment index i lives at inner-array position i + InnerLowerBound, which every
                // direct array access in this engine adds.
                float[] filterSpArray = m_filterSpectrumArraySegmentFloat.InnerArray();
                int filterSpLowerBound = m_filterSpectrumArraySegmentFloat.InnerLowerBound;
                for (int i = 0; i < m_numPoints; ++i)
                {
                    double freqVal = i * freqResolution + m_startFreq;
                    double freqOffset = Math.Abs(freqVal - centerFreq);
                    // -999 marks stop-band points; Filtering copies it to the output instead of
                    // adding it to the input.
                    if (freqOffset >= stopBandEndFreq)
                    {
                        filterSpArray[i + filterSpLowerBound] = (float)-999.0;
                    }
                    else if (freqOffset > stopBandStartFreq)
                    {
                        // The linear value falls from 1 at the passband edge (sine of -π/2),
                        // through 0.5 at half the symbol rate, toward 0 at the stop-band edge. In
                        // dB that runs from 0 through about -3.01 toward minus infinity, which the
                        // >= test above keeps out.
                        gaussValue = (1 - Math.Sin(Math.PI * ((2 * freqOffset * symbolTime) - 1) / (2 * m_filterRollOffFactor))) / 2;
                        double filterValue = 10 * Math.Log10(gaussValue);
                        filterSpArray[i + filterSpLowerBound] = (float)filterValue;
                    }
                    else
                    {
                        filterSpArray[i + filterSpLowerBound] = (float)0.0;
                    }

                }

                // Calculate cut off indices for ArraySegment fast calculations on top (above) of filterSpectrum
                m_lowerCutoffIndex = (int)Math.Floor(((centerFreq - m_startFreq - stopBandEndFreq) / freqResolution));
                m_upperCutoffIndex = (int)Math.Ceiling(((centerFreq - m_startFreq + stopBandEndFreq) / freqResolution));
                // With the defaults (centre 1.92 MHz above start, 3840 Hz steps) the bounds come
                // to about -110 and 1110 for cutoff and 110 and 890 for passage. No stop-band
                // point then lies in the span, and points 0–109 and 891–1000 are transition
                // points.
                m_lowerPassageIndex = (int)Math.Ceiling((centerFreq - m_startFreq - stopBandStartFreq) / freqResolution);
                m_upperPassageIndex = (int)Math.Floor((centerFreq - m_startFreq + stopBandStartFreq) / freqResolution);
            }
            else
            {
                // Same classification as the segment loop, written to the double array; no region
                // indices are cached in this mode.
                for (int i = 0; i < m_numPoints; ++i)
                {
                    double freqVal = i * freqResolution + m_startFreq;
                    double freqOffset = Math.Abs(freqVal - centerFreq);
                    if (freqOffset >= stopBandEndFreq)
                    {
                        m_filterSpectrum[i] = -999.0;
                    }
                    else if (freqOffset > stopBandStartFreq)
                    {
                        gaussValue = (1 - Math.Sin(Math.PI * ((2 * freqOffset * symbolTime) - 1) / (2 * m_filterRollOffFactor))) / 2;
                        m_filterSpectrum[i] = 10 * Math.Log10(gaussValue);
                    }
                    else
                    {
                        m_filterSpectrum[i] = 0.0;
                    }

                }
            }
            // With the defaults (1.92 + 2.3424 MHz) / 3840 Hz ≈ 1110, which is clamped to 1000, so
            // all 1001 points must be valid swept points.
            m_minRequiredSweptIndex = ((centerFreq + stopBandEndFreq - m_startFreq) / freqResolution);
            if (m_minRequiredSweptIndex > (m_numPoints - 1))
            {
                m_minRequiredSweptIndex = m_numPoints - 1;
            }

            return;
        }
        private void Filtering()
        {
            // Requires ValidSweptPoints - 1 to be at least m_minRequiredSweptIndex; when it is
            // not, the throw comes before any output point is written.
            if ((m_validSweptPoints - 1) < m_minRequiredSweptIndex)
            {
                throw new System.Exception("FreqDomainFilterEngine: Swept points not valid.");
            }
            if (m_useArraySegmentEx)
            {
                // Use "Cutoff Region" and "Passage Region" indices cached during CreateRRC to fill inSpectrum values directly into outSpectrum,
                // without addition (i.e. filter values are 0 in the passage region).  Then, iterate through transient regions and do addition.
                CalculateCutoffRegionValues();
                CalculatePassageRegionValues();
                CalculateTransientRegionValues();
            }
            else
            {
                // Decide point wise
                for (int i = 0; i < m_validSweptPoints; ++i)
                {
                    // Exact comparison matches because the filter stores the literal -999.0 for
                    // stop-band points.
                    if (m_filterSpectrum[i] == -999.0)
                    {
                        m_OutSpectrum[i] = -999.0;
                    }
                    else
                    {
                        // Adding the dB filter value applies its gain to the input point.
                        m_OutSpectrum[i] = m_InSpectrum[i] + m_filterSpectrum[i];
                    }
                }

                // Points past the valid swept count get -999 whatever the filter holds there.
                for (int i = m_validSweptPoints; i < m_numPoints; ++i)
                {
                    m_OutSpectrum[i] = -999.0; // invalid values
                }
            }
        }

        /// <summary>
        /// Copies the filter's -999 stop-band values into the output over 0..lowerCutoff and
        /// upperCutoff..numPoints-1, each range clamped to the grid and skipped when its bound lies
        /// outside it.
        /// </summary>
        private void CalculateCutoffRegionValues()
        {
            bool atLeastOneValue = (m_lowerCutoffIndex >= 0);
            if (atLeastOneValue)
            {
                int lastValueIndex = Math.Min(m_lowerCutoffIndex, m_numPoints - 1);
                int valueCount = lastValueIndex + 1;
                m_filterSpectrumArraySegmentFloat.CopyTo<float>(m_OutSpectrumArraySegmentFloat, 0, 0, valueCount);
            }
            atLeastOneValue = (m_upperCutoffIndex < m_numPoints);
            if (atLeastOneValue)
            {
                int firstValueIndex = Math.Max(m_upperCutoffIndex, 0);
                int valueCount = m_numPoints - firstValueIndex;
                m_filterSpectrumArraySegmentFloat.CopyTo<float>(m_OutSpectrumArraySegmentFloat, firstValueIndex, firstValueIndex, valueCount);
            }
        }
        /// <summary>
        /// Passage points have a 0 dB filter, so the input is copied straight to the output over
        /// lowerPassage..upperPassage, clamped to the grid, and skipped when that range lies wholly
        /// outside it.
        /// </summary>
        private void CalculatePassageRegionValues()
        {
            bool atLeastOneValue = (m_lowerPassageIndex < m_numPoints) && !(m_upperPassageIndex < 0);
            if (atLeastOneValue)
            {
                int firstValueIndex = Math.Max(m_lowerPassageIndex, 0);
                int lastValueIndex = Math.Min(m_upperPassageIndex, m_numPoints - 1);
                int valueCount = lastValueIndex - firstValueIndex + 1;
                this.m_InSpectrumArraySegmentFloat.CopyTo<float>(m_OutSpectrumArraySegmentFloat, firstValueIndex, firstValueIndex, valueCount);
            }
        }

        /// <summary>
        /// Adds filter to input only in the gaps that the cutoff and passage passes leave on each
        /// side, reading all three segments through their inner arrays and lower bounds.
        /// </summary>
        private void CalculateTransientRegionValues()
        {
            float[] filterArray = this.m_filterSpectrumArraySegmentFloat.InnerArray();
            float[] inArray = this.m_InSpectrumArraySegmentFloat.InnerArray();
            float[] outArray = this.m_OutSpectrumArraySegmentFloat.InnerArray();
            int filterArrayLowerBound = m_filterSpectrumArraySegmentFloat.InnerLowerBound;
            int inArrayLowerBound = m_InSpectrumArraySegmentFloat.InnerLowerBound;
            int outArrayLowerBound = m_OutSpectrumArraySegmentFloat.InnerLowerBound;

            // Lower transition runs from lowerCutoff+1 to lowerPassage-1, clamped to the grid; an
            // empty range skips the loop.
            int firstValueIndex = Math.Max(m_lowerCutoffIndex + 1, 0);
            int lastValueIndex = Math.Min(m_lowerPassageIndex - 1, m_numPoints - 1);
            for (int i = firstValueIndex; i <= lastValueIndex; ++i)
            {
                outArray[i + outArrayLowerBound] = inArray[i + inArrayLowerBound] + filterArray[i + filterArrayLowerBound];
            }

            // Upper transition runs from upperPassage+1 to upperCutoff-1; with the defaults that
            // is about 891 through 1000 after clamping.
            firstValueIndex = Math.Max(m_upperPassageIndex + 1, 0);
            lastValueIndex = Math.Min(m_upperCutoffIndex - 1, m_numPoints - 1);
            for (int i = firstValueIndex; i <= lastValueIndex; ++i)
            {
                outArray[i + outArrayLowerBound] = inArray[i + inArrayLowerBound] + filterArray[i + filterArrayLowerBound];
            }
        }

        #endregion
    }
}
