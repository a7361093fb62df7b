using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.BTAcpEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// The generic Bluetooth FFT class. Instead of having a separate class
    /// for each type of FFT scan, allow the individual Bluetooth measurements
    /// contain various members of this class.  The members are easier to
    /// manage and share between various measurements.
    /// </summary>
    public class IbemFFTExm : IbemFFT
    {
        public class NameStrings
        {
            public const string AcquisitionNumber = "AcquisitionNumber";
            public const string StartCenterFreq = "StartCenterFrequency";
        }
        private int m_acquisitionNumber = 1;

        private double m_startCenterFreq = 2441000000;

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_tmpBandPowers =
            new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        private Agilent.Common.MemoryManager.ArraySegmentEx<float> m_integFFT_MagSqr =
            new Agilent.Common.MemoryManager.ArraySegmentEx<float>();

        protected int m_acqCount = 0;

        public event EventHandler FftSpectrumCompleted;

        #region properties

        public double StartCenterFreq
        {
            get { return m_startCenterFreq; }
            set { m_startCenterFreq = value; }
        }

        public int AcquisitionNumber
        {
            get { return m_acquisitionNumber; }
            set { m_acquisitionNumber = value; }
        }

        private double m_deltaCenterFreq;

        public double DeltaCenterFreq
        {
            get { return m_deltaCenterFreq; }
            set { m_deltaCenterFreq = value; }
        }

        public ArraySegmentEx<float> IntegFFT_MagSqr
        {
            get { return m_integFFT_MagSqr; }
            set { m_integFFT_MagSqr = value; }
        }

        #endregion

        #region Member Functions

        public IbemFFTExm()
            :base()
        {
            m_acqCount = 0;
        }

        /// <summary>
        /// Allocate memory buffers
        /// </summary>
        public override void PrepareResources()
        {
            base.PrepareResources();

            // Capacities are fixed at 81 bands and 810 bins (10 per band); Resize(0) leaves them
            // empty until a scan sets the sizes.
            AllocSegment<float>(m_tmpBandPowers, 81);
            AllocSegment<float>(m_integFFT_MagSqr, 810);

            m_tmpBandPowers.Resize(0);
            m_integFFT_MagSqr.Resize(0);
        }


        /// <summary>
        /// Overrides the base class member variable initialization
        /// </summary>
        protected override void SetupTask()
        {
            base.SetupTask();
            m_acqCount = 0;
        }

        protected override void AbortTask()
        {
            base.AbortTask();
            m_acqCount = 0;
        }

        /// <summary>
        /// Overrides the method for calculating the FFT results
        /// </summary>
        override protected void ExecutePostAcqProcess()
        {
            // Called once per averaged acquisition. Each call either re-arms the handler and
            // returns, or, after the last acquisition and last average, merges and signals
            // completion.
            LogTimeToFile("Physics ACQ Finish: ");

            // Added extra checking of null array cause a few times here the array is empty, which may 
            // be caused by the failure of the previous data acquisition.
            if (m_Aborted == true)
            {
                m_acqCount = 0;
                return;
            }
            else if (m_IQAcqHandler == null)
            {
                // With no handler or no data the spectrum event still fires so listeners are not
                // left waiting, but the overall completed event is not raised.
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                m_acqCount = 0;
                return;
            }
            else if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0)
            {
                m_IQAcqHandler.CenterFrequency = CenterFrequency;
                EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                m_acqCount = 0;
                return;
            }
            else
            {
                CalculateSpectrum();
            }

            // Averages are taken at the same centre frequency; AverageCount starts at 1 for each
            // new step.
            if (AverageCount < AverageNumber)
            {
                ++AverageCount;
                m_IQAcqHandler.Execute();
                return;
            }
            else
            {
                // Merging happens once per centre-frequency step, after the final average, so the
                // averaged FftData_MagSqr is what gets copied.
                MergeTrace();

                if (m_acqCount < AcquisitionNumber - 1)
                {
                    ++m_acqCount;
                    AverageCount = 1;
                    // Steps the analyzer to the next segment; DeltaCenterFreq must equal the span
                    // covered per acquisition for the merged blocks to line up.
                    m_IQAcqHandler.CenterFrequency += m_deltaCenterFreq;
                    m_IQAcqHandler.Execute();
                    return;
                }
                else
                {
                    m_acqCount = 0;
                    // Restores the start frequency so the next scan begins at the first segment.
                    m_IQAcqHandler.CenterFrequency = StartCenterFreq;

                    if (m_Aborted == false)
                        EventHelper.SafeInvokeEvent(FftSpectrumCompleted, this, null);
                }
            }

            LogTimeToFile("FFT  Finish: ");

            if (m_Aborted == false)
                SafeInvokeCompletedEvent(this, EventArgs.Empty);

        }


        /// <summary>
        /// Refactored the code to calculate the FFT spectrum for each acquisition for better readability.
        /// This is a private function. The public API for retrieval of the FFT Spectrum data is
        /// fftMagSqr(NR).
        /// </summary>
        private void CalculateSpectrum()
        {
            GetAcquisitionResults();
            m_BTAcpFftEngine.IQDataV = m_IqRawData;
            m_BTAcpFftEngine.ActualIQPts = m_IQAcqHandler.ActualAcquisitionPoints;
            m_BTAcpFftEngine.SampleRate = (1 / (double)m_IQAcqHandler.Variables["SampleInterval"].Value);
            // Span is limited to the smaller of the channel count (1 MHz each) and the acquired IF
            // bandwidth.
            m_BTAcpFftEngine.ValidSpan = Math.Min(m_totalChannel * 1e6, (double)m_IQAcqHandler.Variables["ActualIFBW"].Value);
            m_BTAcpFftEngine.CenterFrequency = (double)m_IQAcqHandler.Variables["CenterFrequency"].Value;
            m_BTAcpFftEngine.FftMeasMethod = (FftMeasureMethod)m_Variables["FftMeasMethod"].Value;
            m_BTAcpFftEngine.FftAvgType = FftAverageType.PeakSquare;

            m_BTAcpFftEngine.Execute(true);
            GetFFTResults();

            // Accumulates the new spectrum into FftData_MagSqr using m_averageCount; band powers
            // are then taken from the running average.
            DoAverage(m_BTAcpFftEngine.SpecTraceBucketsVas, m_BTAcpFftEngine.SpecTraceBucketsVas.Length,
                      FftData_MagSqr, m_averageCount);

            // Calculate Band Power for Testcase 1D.2
            CalculateBandPower(FftData_MagSqr);
        }


        /// <summary>
        /// Rewrite the CalcBandPowers function for 1D.2_1 test. The purpose is
        /// to re-generate the band powers when span is 10MHz. The IntegBandPowers in
        /// fftMagSqr(NR) cannot fulfill the requirements. Cannot re-use the 
        /// CalcBandPowers(ArraySegmentEx<float> input, bool notch) function because
        /// it is tightly coupled with the FFT mag gui view.
        /// </summary>
        /// <param name="input"></param>
        private void CalculateBandPower(ArraySegmentEx<float> input)
        {
            // Reads the backing array directly, so indices must be offset by InnerLowerBound; the
            // spectrum has 10 points per 1 MHz (100 kHz bins).
            float[] arr = input.InnerArray();
            int arrStart = input.InnerLowerBound; // First index in the array that has valid data

            // Find spectrum starting with lowest freq trace
            double startTraceStartFreq = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStartFreq, 1e6);
            double startFreqSpecTraceIndexFreq = 550e3;
            if (startTraceStartFreq > startFreqSpecTraceIndexFreq)
                startFreqSpecTraceIndexFreq += 1e6;
            // Since startFreqSpecTraceIndexFreq could be above the array start frequency that will be increaded
            // to find the proper start index in the array.
            int iArrStart = (int)((startFreqSpecTraceIndexFreq - startTraceStartFreq) / 100e3); // Index of proper start point in the array for Spectrum Power
            // Spectrum start frequency when the first trace (550 kHz) or second trace (650 kHz)
            double spectrumStartFreq = m_SpecTraceBucketsStartFreq + iArrStart * 100e3;

            // Find spectrum ending with highest freq trace
            double endTraceStopFreq = BTDSPUtils.DivRemainder(m_SpecTraceBucketsStopFreq, 1e6);
            double endFreqSpecTraceIndexFreq = 450e3;
            if (endTraceStopFreq < endFreqSpecTraceIndexFreq)
                endTraceStopFreq += 1e6;
            // The count of trailing bins beyond the 450 kHz point is dropped from the end.
            int iLast = input.Count - (int)((endTraceStopFreq - endFreqSpecTraceIndexFreq) / 100e3) - 1; // Index of proper end point in array for Spectrum Power
            double spectrumStopFreq = m_SpecTraceBucketsStartFreq + iLast * 100e3;

            // The 100e3 adds back the width of the last bin, so the 550 kHz to 450 kHz window
            // counts whole MHz. Example: start and stop 9.9 MHz apart give (9.9e6 + 0.1e6) / 1e6 =
            // 10 bands.
            int iBPowerLength = (int)(((spectrumStopFreq - spectrumStartFreq) + 100e3) / 1e6);  			// number of valid band powers
            // First band's nominal centre: 550 kHz + 450 kHz lands on a whole MHz.
            double centerFreq = spectrumStartFreq + 450e3; //first band power center freq written out to new list

            // Absolute index in the backing array of the first bin of band 0; it advances by 10
            // per band.
            int iNumLow = arrStart + iArrStart;  // First valid data in array

            // Resize the TmpBandPowers if needed, this should never change during a scan.
            if ((m_tmpBandPowers != null) && (m_tmpBandPowers.Length != iBPowerLength))
            {
                m_tmpBandPowers.Resize(iBPowerLength);
            }

            // Band edges are reported as centre minus 500 kHz, so each band spans exactly 1 MHz.
            BandPowersStartFreq = centerFreq - 500e3;
            BandPowersStopFreq = BandPowersStartFreq + iBPowerLength * 1e6;


            // Get the volts squared to dbm (power) conversion ratio
            double dbm = ActiveInput.GetVoltsSqToDbm();

            // Now calculate the band powers.
            for (int i = 0; i < iBPowerLength; i++)
            {
                double sum;
                // Bands 1.5 MHz or more from TxFrequency only go into the band power list. The
                // three nearest also set the reference powers; the Tx band lies within half a band.
                if (Math.Abs(TxFrequency - centerFreq) >= 1.5e6)
                {
                    sum = arr[iNumLow];  // V^2
                    for (int j = (iNumLow + 1); j < iNumLow + 10; j++)
                    {
                        sum += arr[j]; // MHz: 10 points per MHz, startPlusOneMHz
                    }
                }
                else if ((TxFrequency - centerFreq) >= 0.5e6)
                {
                    sum = arr[iNumLow];  // V^2
                    for (int j = (iNumLow + 1); j < iNumLow + 10; j++)
                    {
                        sum += arr[j]; // MHz: 10 points per MHz, startPlusOneMHz
                    }
                    Neg1MHzTxPower = (10.0 * Math.Log10(sum) + dbm);
                }
                else if (Math.Abs(TxFrequency - centerFreq) < 0.5e6)
                {
                    sum = arr[iNumLow];  // V^2
                    for (int j = (iNumLow + 1); j < iNumLow + 10; j++)
                    {
                        sum += arr[j]; // MHz: 10 points per MHz, startPlusOneMHz
                    }
                    TxRefPower = (10.0 * Math.Log10(sum) + dbm);
                }
                else
                {
                    sum = arr[iNumLow];  // V^2
                    for (int j = (iNumLow + 1); j < iNumLow + 10; j++)
                    {
                        sum += arr[j]; // MHz: 10 points per MHz, startPlusOneMHz
                    }
                    Pos1MHzTxPower = (10.0 * Math.Log10(sum) + dbm);
                }


                // A zero sum gives -Infinity here, since Log10(0) is negative infinity.
                m_tmpBandPowers[i] = (float)(10.0 * Math.Log10(sum) + dbm);
                centerFreq += 1e6;
                iNumLow += 10;
            }
        }


        /// <summary>
        /// Merge the Traces into one Band by combining TmpBandPowers into BandPowers,
        /// in order to get the attribute of BandPowers correctly.
        /// </summary>
        private void MergeTrace()
        {
            // BandPowers always spans TotalChannel bands and the integrated spectrum spans 10 bins
            // per band, whatever each acquisition covered.
            if (BandPowers.Count != TotalChannel)
            {
                BandPowers.Resize(TotalChannel);
            }

            if (m_integFFT_MagSqr.Count != TotalChannel * 10)
            {
                m_integFFT_MagSqr.Resize(TotalChannel * 10);
            }

            // Bands produced by one acquisition. Each acquisition's block is placed at offset
            // m_acqCount * size, so every acquisition must yield the same band count.
            int size = m_tmpBandPowers.Length;

            // Single acquisition: copies TotalChannel bands directly, so m_tmpBandPowers must hold
            // at least TotalChannel entries.
            if (AcquisitionNumber == 1)
            {
                for (int i = 0; i < TotalChannel; i++)
                {
                    BandPowers[i] = m_tmpBandPowers[i];
                }

                for (int i = 0; i < TotalChannel * 10 ; i++)
                {
                    m_integFFT_MagSqr[i] = FftData_MagSqr[i];
                }
            }
            else if (AcquisitionNumber == 2)
            {
                if (m_acqCount == 0)
                {
                    for (int i = 0; i < size; i++)
                    {
                        BandPowers[i] = m_tmpBandPowers[i];
                    }

                    for (int i = 0; i < size * 10; i++)
                    {
                        m_integFFT_MagSqr[i] = FftData_MagSqr[i];
                    }
                }
                else
                {
                    // The last acquisition fills only up to TotalChannel, so a final block shorter
                    // than size is tolerated.
                    for (int i = size; i < TotalChannel; i++)
                    {
                        BandPowers[i] = m_tmpBandPowers[i - size];
                    }

                    for (int i = size * 10; i < TotalChannel * 10 ; i++)
                    {
                        m_integFFT_MagSqr[i] = FftData_MagSqr[i - size*10];
                    }
                }
            }
            else if (AcquisitionNumber == 3)
            {
                if (m_acqCount == 0)
                {
                    for (int i = 0; i < size; i++)
                    {
                        BandPowers[i] = m_tmpBandPowers[i];
                    }

                    for (int i = 0; i < size *10; i++)
                    {
                        m_integFFT_MagSqr[i] = FftData_MagSqr[i];
                    }
                }
                else if (m_acqCount == 1)
                {
                    for (int i = size; i < size * 2; i++)
                    {
                        BandPowers[i] = m_tmpBandPowers[i - size];
                    }

                    for (int i = size * 10; i < size * 20; i++)
                    {
                        m_integFFT_MagSqr[i] = FftData_MagSqr[i - size*10];
                    }
                }
                else
                {
                    // Third block starts at 2*size, and FftData_MagSqr is read from its own start,
                    // scaled to 10 bins per band.
                    for (int i = size * 2; i < TotalChannel; i++)
                    {
                        BandPowers[i] = m_tmpBandPowers[i - size * 2];
                    }

                    for (int i = size * 20; i < TotalChannel * 10 ; i++)
                    {
                        m_integFFT_MagSqr[i] = FftData_MagSqr[i - size*20];
                    }
                }

            }

        }



        #endregion
    }
}
