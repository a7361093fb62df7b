/*
 * Measures channel powers over 81 channels from IQ data through an FFT engine. SetupTask prepares
 * the IQ acquisition, publishes its sample interval and point count, and finds the Tx channel
 * index. After each acquisition ExecutePostAcqProcess builds the envelope, runs the FFT, averages
 * the spectrum and measures power, repeating acquisitions until m_averageCount reaches
 * m_averageNumber.
 */
namespace Agilent.SA.MAC
{
    using Agilent.SA.Dsp;
    using Agilent.SA.MAC.BTAcpEnums;
    using Agilent.SA.MAC.PhysicsEnums;
    using Agilent.SA.Types;
    using Agilent.SA.Utils;
    using System;

    public class IbemFFT : BTAcpFFT
    {
        private Agilent.SA.MAC.BTAcpEnums.FftAverageType _avgType = Agilent.SA.MAC.BTAcpEnums.FftAverageType.PeakSquare;

        public IbemFFT()
            : base()
        {
            this.GetMaxIQPoints();
            m_totalChannel = 81;
        }

        protected override void SetupTask()
        {
            base.SetupTask();
            m_IQAcqHandler.Setup();

            m_IQAcqHandler.PreviewSettings();
            
            base.m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
            base.m_Variables["AcquisitionPoints"].Value = m_IQAcqHandler.AcquisitionPoints;
            
            // Same Tx index rule as BTAcpSweep: (TxFrequency − StartFrequency − 450 kHz) / 1 MHz,
            // truncated.
            TxRefIndex = (int)((TxFrequency - StartFrequency - BTAcpConstants.STOP_FTEQ_OFFSET) / Agilent.SA.MAC.BTAcpConstants.CHANNEL_SPACE);
        }

        protected override void SetupBtAcpFttEngileParameter()
        {
            base.SetupBtAcpFttEngileParameter();

            // Set after the base parameters so they override them: PeakSquare averaging and no FFT
            // overlap.
            m_BTAcpFftEngine.FftAvgType = _avgType;
            m_BTAcpFftEngine.OverlapFFT = false;
        }

        protected override void ExecutePostAcqProcess()
        {
            // An aborted run stops here, with no further acquisition and no completed event.
            if (m_Aborted)
                return;

            GetAcquisitionResults();
            GetRFEnvelope(m_IqRawData, RF_Envelope);
            MaxRfEnvPower = GetMaxBinPower(RF_Envelope);
            SetupBtAcpFttEngileParameter();
            m_BTAcpFftEngine.Execute(true);
            GetFFTResults();

            DoAverage(m_BTAcpFftEngine.SpecTraceBucketsVas, m_BTAcpFftEngine.SpecTraceBucketsVas.Length, FftData_MagSqr, m_averageCount);
            ExecutePowerMeasurement(FftData_MagSqr);

            if (m_averageCount < m_averageNumber)
            {
                m_averageCount++;
                m_IQAcqHandler.Execute();
            }
            else
            {
                if (!m_Aborted)
                    SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }

        }
    }
}
