using System;
using Agilent.SA.RathMath;
using Agilent.Common.MemoryManager;


namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// A structure for defining an ORFS offset or offset.
    /// </summary>
    /// <param name="offset">the offset frequency</param>
    /// <param name="rbw">the resolution bandwidth</param>
    internal struct OffsetInformation
    {
        /// <summary>
        /// Holds the settings and measured powers for one offset; being a struct, a changed copy
        /// does not update the original held in a collection.
        /// </summary>
        private double m_offset;
        private double m_rbw;
        private double[] m_modPwr;
        private double[] m_transPwr;
        private bool m_modSel;
        private bool m_transSel;

        public OffsetInformation(double offset, double rbw, bool modSel, bool transSel)
        {
            m_offset = offset;
            m_rbw = rbw;
            // The power arrays stay null until a result is assigned, so readers must check for
            // null before use.
            m_modPwr = null;
            m_transPwr = null;
            m_modSel = modSel;
            m_transSel = transSel;
        }

        /// <summary>
        /// The offset frequency associated with this offset
        /// </summary>
        public double FreqOffset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        /// <summary>
        /// The RBW of the offset
        /// </summary>
        public double Rbw
        {
            get { return m_rbw; }
            set { m_rbw = value; }
        }

        /// <summary>
        /// The modulation power
        /// </summary>
        public double[] ModPwr
        {
            get { return m_modPwr; }
            set { m_modPwr = value; }
        }

        /// <summary>
        /// The transient power
        /// </summary>
        public double[] TransPwr
        {
            get { return m_transPwr; }
            set { m_transPwr = value; }
        }

        /// <summary>
        /// 1/0 - modulation selected/not selected
        /// </summary>
        public bool ModSel
        {
            get { return m_modSel; }
            set { m_modSel = value; }
        }

        /// <summary>
        /// 1/0 - transient selected/not selected
        /// </summary>
        public bool TransSel
        {
            get { return m_transSel; }
            set { m_transSel = value; }
        }
    }

    /// <summary>
    /// Pairs one RBW value with its filter coefficients and filter type, so coefficients can be
    /// looked up by bandwidth.
    /// </summary>
    internal struct RbwFilterCoefType
    {
        private double m_rbw;
        private Orfs.FilterType m_filterType;
        private float[] m_coeffs;

        internal RbwFilterCoefType(double rbw, float[] coeffs, Orfs.FilterType filterType)
        {
            m_rbw = rbw;
            m_coeffs = coeffs;
            m_filterType = filterType;
        }

        internal double Rbw
        {
            get { return m_rbw; }
            set { m_rbw = value; }
        }

        internal float[] Coeffs
        {
            get { return m_coeffs; }
            set { m_coeffs = value; }
        }

        internal Orfs.FilterType FilterType
        {
            get { return m_filterType; }
            set { m_filterType = value; }
        }
    }

    internal struct OrfsOffsetResult
    {
        /// <summary>
        /// The offset frequency associated with this offset
        /// </summary>

        //------------------------------
        // Offset Frequency Information
        //------------------------------
        internal double Frequency { get; set; }

        /// <summary>
        /// The RBW of the offset
        /// </summary>
        internal double RBW { get; set; }

        /// <summary>
        /// Absolute Limit
        /// </summary> 
        internal double AbsLimit { get; set; }

        /// <summary>
        /// Relative Limit
        /// </summary> 
        internal double RelLimit { get; set; }

        /// <summary>
        /// boolean Pass/Fail indicator
        /// </summary> 
        internal Boolean PassFail { get; set; }

        //---------------------------
        // Negative Measured Results
        //---------------------------
        internal double NegAbsPower { get; set; }

        /// <summary>
        /// Relative power for the negative side of the carrier offset, alongside the absolute value
        /// above.
        /// </summary>
        internal double NegRelPower { get; set; }

        internal double NegDeltaFromLimit { get; set; }

        //---------------------------
        // Positive Measured Results
        //---------------------------
        internal double PosAbsPower { get; set; }

        internal double PosRelPower { get; set; }

        internal double PosDeltaFromLimit { get; set; }
    }

    /// <summary>
    /// Owns the pooled buffers for magnitude-squared I/Q data and the span-trimmed spectrum; both
    /// are sized from the maximum FFT size when segments are allocated.
    /// </summary>
    public class OrfsResultsConductor : ArrayManagementBase
    {
        readonly int MAX_FFT_SIZE;
        private ArraySegmentEx<float> m_iqDataInMagSqr;
        private ArraySegmentEx<float> m_fftDataInVolts;

        private double m_sampleRate;
        private double m_spanSampleRateRatio;

        public ArraySegmentEx<float> FftDataInVolts
        {
            get { return m_fftDataInVolts; }
        }

        public ArraySegmentEx<float> IqDataInMagSqr
        {
            get { return m_iqDataInMagSqr; }
        }

        public double SampleRate
        {
            get { return m_sampleRate; }
        }

        public double SpanSampleRateRatio
        {
            get { return m_spanSampleRateRatio; }
        }

        public OrfsResultsConductor(int max_fft_points)
        {
            MAX_FFT_SIZE = max_fft_points;

            m_fftDataInVolts = new ArraySegmentEx<float>();
            m_iqDataInMagSqr = new ArraySegmentEx<float>();
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            // Twice MAX_FFT_SIZE floats are reserved for the trimmed spectrum, while the
            // magnitude-squared buffer needs one float per I/Q pair.
            AllocSegment(m_fftDataInVolts, MAX_FFT_SIZE * 2);
            AllocSegment(m_iqDataInMagSqr, MAX_FFT_SIZE);
        }

        public void PrepareTrace()
        {

        }

        public void ClearTrace()
        {
            m_iqDataInMagSqr.Resize(0);
            m_fftDataInVolts.Resize(0);
        }

        public void CalculateIqResults(ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            // extract the I and qs out of the data array
            ExtractIqDataFromComplexData(iqData, actualAcqPts);
        }

        public void CalculateFftResults(ArraySegmentEx<float> fftData)
        {
            // A null or empty spectrum leaves the previous trimmed data in place.
            if (fftData == null || fftData.Length == 0)
                return;

            // Trim to valid span
            GetValidSpanData(fftData);
        }

        public void CalculateSampleRate(double sampleInterval, double span)
        {
            // A zero interval leaves the previous sample rate in place rather than dividing by
            // zero.
            if (sampleInterval != 0)
                m_sampleRate = 1 / sampleInterval;

            // The span is limited to the sample rate, so the ratio never exceeds 1 and
            // GetValidSpanData never asks for more than half the points on each side.
            if (span > m_sampleRate)
            {
                span = m_sampleRate;
                m_spanSampleRateRatio = span / m_sampleRate;
            }
            else
                m_spanSampleRateRatio = span / m_sampleRate;
        }

        private void ExtractIqDataFromComplexData(ArraySegmentEx<float> iqData, int actualAcqPts)
        {
            // compute I^2 + Q^2 = mag^2, there are actualAcqPts sets of (I, Q) data points.
            // for now store it in m_iqDataInMagSqr, another processing step needs to be done after
            if (m_iqDataInMagSqr.Length != actualAcqPts)
                m_iqDataInMagSqr.Resize(actualAcqPts);

            float[] iqDataInner = iqData.InnerArray();
            float[] iqDataInMagSqrInner = m_iqDataInMagSqr.InnerArray();

            int xParkingPoint = iqData.InnerLowerBound;
            int mParkingPoint = m_iqDataInMagSqr.InnerLowerBound;

            // iqData holds interleaved I, Q pairs, so it must contain at least 2 * actualAcqPts
            // floats starting at its lower bound.
            for (int index = 0; index < actualAcqPts; index++)
            {
                float i = iqDataInner[xParkingPoint++];
                float q = iqDataInner[xParkingPoint++];

                // An exact zero sample is given a tiny floor power instead of 0, so that a later
                // decibel conversion yields a finite value rather than negative infinity.
                if (i != 0 || q != 0)
                {
                    iqDataInMagSqrInner[mParkingPoint++] = i * i + q * q;
                }
                else
                {
                    iqDataInMagSqrInner[mParkingPoint++] = 1e-13f;
                }
            }
        }

        public void GetValidSpanData(ArraySegmentEx<float> fftData)
        {
            int totalLength;
            int validPtLength;
            int validPtLengthMinusCarrier;
            int leftMostIndex;
            int rightMostIndex;
            int dataLength2x;

            totalLength = fftData.Length;

            // An odd length is rounded up to even so that halving gives the point count on each
            // side of the carrier, e.g. 1025 becomes 1026 and validPtLength is 513.
            if (totalLength % 2 != 0)
                totalLength += 1;

            validPtLength = totalLength / 2;
            validPtLengthMinusCarrier = validPtLength - 1;

            // There are n+2 points in FFT, however it is an interpolated spectrum
            // and we know that it lies on second last data point.
            validPtLengthMinusCarrier += 2;

            // This value will always be even because:
            // (a) If it is odd          - 1 = even
            // (b) If it is already even + 0 = even
            if (validPtLengthMinusCarrier % 2 != 0)
                validPtLengthMinusCarrier -= 1;

            // floor is used because we need data on both sides of the carrier.
            // rounding up could go over the edges of the span
            int index = (int)Math.Floor((SpanSampleRateRatio * validPtLength));

            // Forcing index even keeps the start offset even, since the carrier index is already
            // even; this can widen the span by one point.
            if (index % 2 != 0)
                index += 1;

            // Worked example: Length 1025 and ratio 0.5 give validPtLength 513, carrier index 512
            // + 2 = 514, index floor(256.5) = 256, so the copy starts at 514 - 256 = 258.
            leftMostIndex = validPtLengthMinusCarrier - index;
            rightMostIndex = validPtLengthMinusCarrier + index;

            // This doesn't include the Carrier Freq, therefore add 1
            dataLength2x = (index + 1) * 2;

            // The right most point may be > fftData.Length -1 therefore ensure the length is OK
            if (fftData.Length < leftMostIndex + dataLength2x)
            {
                // When the requested span runs past the data, the copy length is clamped to one
                // less than the points from the start offset to the end; when that leaves nothing
                // to copy, m_fftDataInVolts is unchanged.
                dataLength2x = fftData.Length - 1 - leftMostIndex;

                if (dataLength2x <= 0)
                    return;
            }

            // Finally copy the data
            fftData.CopyTo(m_fftDataInVolts, leftMostIndex, 0, dataLength2x, true);
        }

        public void ConvertToLog10(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Reference power for the selected measurement port
            // This value is the power in dbm that will generate 1 volt rms at the input
            // to the AtoD converter.
            double vsl = ActiveInput.GetVoltsSqToDbm();

            // Now do the work...
            // Copy in the data
            input.CopyTo(output, 0, 0, input.Length, true);

            // Decibels are computed in place on the output, so the input is copied into it first
            // and is left untouched.
            RathDspVector ov = new RathDspVector(output, false);

            // Process it
            ov.Inplace_Decibels(10, 1, vsl);
        }

        public void Log10ToMagSqr(ArraySegmentEx<float> input, ArraySegmentEx<float> output)
        {
            // Reference power for the selected measurement port
            // This value is the power in dbm that will generate 1 volt rms at the input
            // to the AtoD converter.
            double vsl = ActiveInput.GetVoltsSqToDbm();

            float[] inputInner = input.InnerArray();
            float[] outputInner = output.InnerArray();
            int outputParking = output.InnerLowerBound;

            // The output is written from its own lower bound and must have room for input.Length
            // values; it is not resized here.
            for (int index = input.InnerLowerBound; index < input.InnerLowerBound + input.Length; index++)
            {
                float hold = inputInner[index];
                // Inverse of ConvertToLog10: a value of vsl + 10 dBm gives 10 ^ (10 / 10) = 10,
                // and a value equal to vsl gives 1.
                float newHold = (float)Math.Pow(10, (hold - vsl) / 10);
                outputInner[outputParking++] = newHold;
            }
        }
        public void Log10ToMagSqr(ArraySegmentEx<double> input, ArraySegmentEx<float> output)
        {
            double vsl = ActiveInput.GetVoltsSqToDbm();

            float[] outputInner = output.InnerArray();
            int outputParking = output.InnerLowerBound;

            // This overload reads through the segment indexer from 0, so input offsets are handled
            // by the segment, unlike the float overload that walks the inner array.
            for (int index = 0; index < input.Length; index++)
            {
                float newHold = (float)Math.Pow(10, (input[index] - vsl) / 10);
                outputInner[outputParking++] = newHold;
            }
        }
    }
}
