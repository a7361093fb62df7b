using System;

using Keysight.NativeMemory.Arrays;
using Agilent.SA;

using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
    //---------------------------------------

    // measurement science object
    // no instrument io!

    //---------------------------------------
    public class MagPhsDeltaResultsConductor
    {
        /// <summary>
        /// Copies of the selected window of each trace, still interleaved, so each holds
        /// validLength floats.
        /// </summary>
        SingleArray m_IValidFftData = null;
        SingleArray m_QValidFftData = null;

        SingleArray m_IMagSqr = null; // I intermediate magnitude squared
        SingleArray m_IdBm = null;    // I inermediate dBm
        SingleArray m_IPhase = null;  // I intermediate phase
        SingleArray m_QMagSqr = null; // Q intermediate magnitude squared
        SingleArray m_QdBm = null;    // Q intermediate dBm
        SingleArray m_QPhase = null;  // Q intermediate phase

        SingleArray m_DeltaMagnitude = null;
        SingleArray m_DeltaPhase = null;

        public SingleArray IdBm
        {
            get { return m_IdBm; }
        }
        public SingleArray IPhase
        {
            get { return m_IPhase; }
        }
        public SingleArray QdBm
        {
            get { return m_QdBm; }
        }
        public SingleArray QPhase
        {
            get { return m_QPhase; }
        }
        public SingleArray DeltaMagnitude
        {
            get { return m_DeltaMagnitude; }
        }
        public SingleArray DeltaPhase
        {
            get { return m_DeltaPhase; }
        }

        public MagPhsDeltaResultsConductor()
        {
        }

        /// <summary>
        /// Creates every working array at length 1 so that later Resize calls have an array to
        /// grow.
        /// </summary>
        public void PrepareResources()
        {
            m_IValidFftData = ArrayUtil.Allocate(m_IValidFftData, 1);
            m_QValidFftData = ArrayUtil.Allocate(m_QValidFftData, 1);

            m_IMagSqr = ArrayUtil.Allocate(m_IMagSqr, 1);
            m_IdBm = ArrayUtil.Allocate(m_IdBm, 1);
            m_IPhase = ArrayUtil.Allocate(m_IPhase, 1);

            m_QMagSqr = ArrayUtil.Allocate(m_QMagSqr, 1);
            m_QdBm = ArrayUtil.Allocate(m_QdBm, 1);
            m_QPhase = ArrayUtil.Allocate(m_QPhase, 1);

            m_DeltaMagnitude = ArrayUtil.Allocate(m_DeltaMagnitude, 1);
            m_DeltaPhase = ArrayUtil.Allocate(m_DeltaPhase, 1);
        }

        /// <summary>
        /// Frees all working and result arrays. PrepareResources is needed again before another
        /// calculation.
        /// </summary>
        public void ReleaseResources()
        {
            ArrayUtil.Release(ref m_IValidFftData);
            ArrayUtil.Release(ref m_QValidFftData);

            ArrayUtil.Release(ref m_IMagSqr);
            ArrayUtil.Release(ref m_IdBm);
            ArrayUtil.Release(ref m_IPhase);

            ArrayUtil.Release(ref m_QMagSqr);
            ArrayUtil.Release(ref m_QdBm);
            ArrayUtil.Release(ref m_QPhase);

            ArrayUtil.Release(ref m_DeltaMagnitude);
            ArrayUtil.Release(ref m_DeltaPhase);
        }

        /// <summary>
        /// validStartIndex and validLength count floats in the interleaved traces, so an even start
        /// keeps pairs aligned. For example, start 10 and length 8 copy floats 10 to 17, which are
        /// four complex bins and give four results in each output.
        /// </summary>
        public void CalculateMagPhsDeltaResults(SingleArray iFftData, SingleArray qFftData, int validStartIndex, int validLength)
        {
            // On null or empty input the method returns early, leaving results from an earlier
            // call unchanged.
            if ((iFftData == null) || (iFftData.Length == 0) || (qFftData == null) || (qFftData.Length == 0))
            {
                return;
            }

            // Make sure each FFT Array (I and Q) contain the same number of points
            AssertUtil.DebugAssert("MagPhsDeltaResultsConductor.CalculateMagPhsDeltaResults", iFftData.Length == qFftData.Length,
                string.Format("I and Q FFT data are not the same size. I.Length={0}, Q.Length={1}", iFftData.Length, qFftData.Length));

            GetValidData(iFftData, m_IValidFftData, validStartIndex, validLength);
            GetValidData(qFftData, m_QValidFftData, validStartIndex, validLength);

            // Each element in the array represents a (real, imag) pair, so we need actually the array will
            // only hold half of validLength - which is why we divide by 2 here
            int arraySize = validLength / 2;
            m_IMagSqr.Resize(arraySize);
            m_IdBm.Resize(arraySize);
            m_IPhase.Resize(arraySize);

            m_QMagSqr.Resize(arraySize);
            m_QdBm.Resize(arraySize);
            m_QPhase.Resize(arraySize);

            m_DeltaMagnitude.Resize(arraySize);
            m_DeltaPhase.Resize(arraySize);

            // dBm is derived from the magnitude squared, so the MagSq conversion must run before
            // the dBm conversion for each channel.
            Utilities.TraceComplexVoltsToMagSqPhase(m_IValidFftData, m_IMagSqr, m_IPhase);
            Utilities.TraceVoltsSqToDBm(m_IMagSqr, m_IdBm);

            Utilities.TraceComplexVoltsToMagSqPhase(m_QValidFftData, m_QMagSqr, m_QPhase);
            Utilities.TraceVoltsSqToDBm(m_QMagSqr, m_QdBm);

            // Both delta steps read only the intermediate arrays filled above and can run in
            // either order.
            ComputeDeltaMagnitude();
            ComputeDeltaPhase();
        }

        /// <summary>
        /// Resizes the destination to validLength floats, then copies from startIndex in the
        /// source. The caller must keep startIndex + validLength within fullFftData.
        /// </summary>
        private void GetValidData(SingleArray fullFftData, SingleArray validFftData, int startIndex, int validLength)
        {
            validFftData.Resize(validLength);
            NativeArray.CopyTo(fullFftData, validFftData, startIndex, 0, validLength, false);
        }

        private unsafe void ComputeDeltaMagnitude()
        {
            AssertUtil.DebugAssert("MagPhsDeltaResultsConductor.ComputeDeltaMagnitude", m_IdBm != null && m_QdBm != null && m_DeltaMagnitude != null 
                                    && m_IdBm.Length == m_QdBm.Length && m_IdBm.Length == m_DeltaMagnitude.Length, 
                                    "m_IdBm, m_QdBm, and m_DeltaMagnitude should all have the same length, but do not");
            
            // In practice all of these share the same length, but they don't have to
            int index = 0;
            int qIndex = 0;
            // The loop bound comes from the output array, and the debug assert is the only check
            // that both inputs are at least that long.
            int lastIndex = m_DeltaMagnitude.Length;
            float iValue = 0.0f;
            float qValue = 0.0f;


            unsafe
            {
                float* iDbmPtr = m_IdBm.AsPointer();
                float* qDbmPtr = m_QdBm.AsPointer();
                float* deltaMagnitudePtr = m_DeltaMagnitude.AsPointer();
                for (int ix = 0; ix < lastIndex; ix++)
                {
                    iValue = iDbmPtr[index++];
                    qValue = qDbmPtr[qIndex++];
 
                    deltaMagnitudePtr[ix] = qValue - iValue;
               }
            }
        }

        private unsafe void ComputeDeltaPhase()
        {
            AssertUtil.DebugAssert("MagPhsDeltaResultsConductor.ComputeDeltaPhase", m_IPhase != null && m_QPhase != null && m_DeltaPhase != null
                                    && m_IPhase.Length == m_QPhase.Length && m_IPhase.Length == m_DeltaPhase.Length,
                                    "m_IPhase, m_QPhase, and m_DeltaPhase should all have the same length, but do not");

            // In practice all of these share the same length, but they don't have to
            int index = 0;
            int qIndex = 0;
            int lastIndex = m_DeltaPhase.Length;
            float iValue = 0.0f;
            float qValue = 0.0f;
            float deltaValue = 0.0f;
            const float OnePi = (float)Math.PI;
            const float TwoPi = (float)Math.PI * 2.0f;
            const float NegativeOnePi = (float)-Math.PI;

            unsafe
            {
                float* deltaPhasePtr = m_DeltaPhase.AsPointer();
                float* iPhasePtr = m_IPhase.AsPointer();
                float* qPhasePtr = m_QPhase.AsPointer();
                for (int ix = 0; ix < lastIndex; ix++)
                {
                        iValue = iPhasePtr[index++];
                        qValue = qPhasePtr[qIndex++];
                        deltaValue = qValue - iValue;
                        // Values exactly at -pi or pi fail both strict comparisons and are stored
                        // unchanged.
                        if (deltaValue < NegativeOnePi)
                        {
                            deltaValue += TwoPi;
                        }
                        else if (deltaValue > OnePi)
                        {
                            deltaValue -= TwoPi;
                        }
                        deltaPhasePtr[ix] = deltaValue;
                    }
                }
            }
    }
}
