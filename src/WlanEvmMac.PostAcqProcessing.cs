/*
 * Processes each finished IQ acquisition for the WLAN EVM measurement. The captured samples are
 * checked and copied into m_iqRawDataVr, or into m_iqRawDataSeg2Vr for a second capture. RunBebop
 * then feeds them to m_bebop, and ExitExecutePostAcqProcess records CaptureSuccess and raises the
 * completed event. For Two80 radio standards a measurement spans two acquisitions tracked by
 * m_caputreCounter: the first pass stores segment 1, retunes m_IQAcqHandler and runs the task
 * again, and the second pass stores segment 2, optionally frequency-shifting and resampling it,
 * before demodulating. ReprocessResults reruns demodulation on the stored buffers, and
 * RunBebopEngineForCaptureBuffer loads samples from a text file or from CaptureBuffer instead of
 * the hardware. TransferParameterVariablesToBebop copies settings from m_Variables into
 * m_bebop.Variables, several of them under more than one engine name.
 */
#region Using Directives

using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

using Agilent.SA.MAC;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Agilent.SA.SystemInternal;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.Common.MemoryManager; // ArraySegmentEx

using Keysight.NativeMemory.Arrays; // NativeArray
using Keysight.Ccl.Api; // ScpiStatusNumber

#endregion

namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {
        #region Event handlers

        /// <summary>
        /// Executed after the acquisition is completed to process the results
        /// </summary>
        protected override void ExecutePostAcqProcess()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ExecutePostAcqProcess (acq complete)", "WlanMacName");

            // An aborted measurement ends here without setting CaptureSuccess, resetting
            // m_caputreCounter or raising the completed event, so nothing is signalled from this
            // path.
            if (m_Aborted)
            {
                return;
            }

            // When GetPhysicsResults rejects the capture (no handler, no data, or more than
            // MAX_NUM_OF_SAMPLES points), the status bits are still copied so acquisition errors
            // stay visible. The measurement then ends with CaptureSuccess false, which after a
            // Two80 second pass also puts the handler back on segment 1.
            if (!GetPhysicsResults())
            {
                // Added for not giving error handling in ModQual for licensing issue.
                CopyAcqStatusBits();
                ExitExecutePostAcqProcess(false);
                return;
            }
            // Process additional signal source (peak excitation) for certian measurements on post acq stage only
            ExecutePostAcqProcessExtraJobs();

            // m_caputreCounter is below 1 on the first acquisition of a measurement and 1 on the
            // Two80 second acquisition, so actual acquisition values land in the plain variables
            // first and in the Segm2 variables second. The image-avoiding second pass writes
            // neither set.
            if (m_caputreCounter < 1)
            {
                // Setting the ActualAcq variables in case of part(segment) 1
                m_Variables["ActualIFBW"].Value = m_IQAcqHandler.ActualIFBw;
                m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
                m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
            }
            else if (!OFDM11acTwo80AvoidImage) // The 1st and the 2nd capture values acquired in prior to this point as we want to call RunBebop only when both are available
            {
                // Setting the ActualAcq variables in case of part(segment) 2
                m_Variables["ActualIFBWSegm2"].Value = m_IQAcqHandler.ActualIFBw;
                m_Variables["ActualAcquisitionPointsSegm2"].Value = m_IQAcqHandler.ActualAcquisitionPoints;
                m_Variables["SampleIntervalSegm2"].Value = m_IQAcqHandler.SampleInterval;
                m_Variables["ActualAcqTimeSegm2"].Value = m_IQAcqHandler.ActualAcqTime;

                // When IsCaptureMatch returns false, the existing comment treats this as an
                // interrupted continuous capture. The measurement ends as failed, and the counter
                // reset in ExitExecutePostAcqProcess makes the next attempt start again from
                // segment 1.
                if (!IsCaptureMatch()) //Continuous capture has been interupted
                {
                    // Retried to 0, because we want it to restart capture next time it tries to measure.
                    ExitExecutePostAcqProcess(false);
                    return;
                }
            }

            // Copied on both passes and before any retune, so the table reflects the acquisition
            // that just finished.
            CopyAcqStatusBits();

            // First pass of a Two80 measurement: instead of demodulating, the handler is retuned
            // and the task is run again for the second capture. Demodulation waits until
            // m_caputreCounter is 1.
            if (IsTwo80(RadioStd) && m_caputreCounter < 1) // Two80MHz segment1
            {
                if (OFDM11acTwo80AvoidImage) // Two80MHz segment1 to avoid image
                {
                    // Capture segment1 first in case of no acq error
                    double fMin = Math.Min(FreqencySegment1, FreqencySegment2);
                    double fMax = Math.Max(FreqencySegment1, FreqencySegment2);
                    // The capture is centred 30 MHz below the higher segment. Example: segments at
                    // 5.21 GHz and 5.53 GHz give fMax 5.53 GHz and fx_center 5.50 GHz.
                    // GetPhysicsResults later removes FreqencySegment2 - fx_center (30 MHz when
                    // segment 2 is the higher one) with a complex frequency shift.
                    fx_center = fMax - 30e6;
                    m_IQAcqHandler.CenterFrequency = fx_center;
                    // 5e-9 s per sample is 200 MSa/s, wider than the 160 MHz IF bandwidth set on
                    // the next line.
                    m_IQAcqHandler.SampleInterval = 5e-9; // sample rate = 200MHz
                    m_IQAcqHandler.IFBW = 1.6e8; //the same as LSA impl
                    
                }
                else
                {
                    //Capture segment2 first in case of no acq error
                    m_IQAcqHandler.CenterFrequency = FreqencySegment2;
                }
                // Setup applies the new centre frequency, plus the sample interval and IF
                // bandwidth in the image-avoiding case, before the task runs again.
                m_IQAcqHandler.Setup();
                base.ExecuteTask();
                // The incremented counter makes the next pass through this method,
                // GetPhysicsResults, RunBebop's callers and ExitExecutePostAcqProcess treat the
                // data as segment 2.
                m_caputreCounter++;

                // Returning here skips ExitExecutePostAcqProcess, so no completed event is raised
                // between the two acquisitions.
                return;
            }

            // m_newAcq true reaches the engine as its NewAcquistion variable in RunBebop, marking
            // these samples as fresh rather than a reprocess.
            m_newAcq = true;
            RunBebop();

            ExitExecutePostAcqProcess(true);
        }

        /// <summary>
        /// Common exit for a measurement, whether it succeeded or failed. After a Two80 second pass
        /// it restores segment-1 tuning, resets the counter, stores the outcome and raises the
        /// completed event, in that order.
        /// </summary>
        protected void ExitExecutePostAcqProcess(bool captureSuccess)
        {
            // A counter above 0 means the handler was retuned for segment 2 on the first pass, so
            // it must be put back before the next measurement. On a first-pass failure nothing was
            // retuned and this step is skipped.
            if (IsTwo80(RadioStd) && m_caputreCounter > 0) // Two80MHz segment2
            {
                //Recover the acq para to segment1
                m_IQAcqHandler.CenterFrequency = FreqencySegment1;
                m_IQAcqHandler.SampleInterval = 1.0 / m_sampleRate;
                // The IF bandwidth is the sample rate divided by 1.25. For example, an
                // m_sampleRate of 200e6 gives a 5e-9 s interval and a 160e6 IF bandwidth.
                m_IQAcqHandler.IFBW = m_sampleRate / 1.25;
                m_IQAcqHandler.Setup();
            }

            // Resetting here on every exit makes the next measurement begin with segment 1.
            m_caputreCounter = 0;

            m_Variables["CaptureSuccess"].Value = captureSuccess;

            // Raised only after CaptureSuccess is written, so handlers can read the outcome of
            // this capture.
            SafeInvokeCompletedEvent(this, null);
        }

        /// <summary>
        /// Replaces the StatusBits table contents with the handler's current bits. Clearing first
        /// drops bits left over from an earlier acquisition that the handler no longer reports.
        /// </summary>
        protected void CopyAcqStatusBits()
        {
            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            CopyStatusTable(m_IQAcqHandler.StatusBits, (Hashtable)m_Variables["StatusBits"].Value);
        }

        /// <summary>
        /// Extra post acquisition jobs works for certian measurements only
        /// </summary>
        protected virtual void ExecutePostAcqProcessExtraJobs()
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// Reruns demodulation on the buffers already held from the last capture, without
        /// acquiring, and with m_newAcq false. Status bits are cleared rather than copied, and
        /// CaptureSuccess, m_caputreCounter and the handler tuning are left as they were.
        /// </summary>
        public void ReprocessResults()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ReProcess", "WlanMacName");

            if (m_Aborted)
            {
                return;
            }

            ((Hashtable)m_Variables["StatusBits"].Value).Clear();

            m_newAcq = false;
            RunBebop();

            SafeInvokeCompletedEvent(this, null);
        }

        /// <summary>
        /// SaveCaptureResults
        /// </summary>
        public void SaveCaptureResults(Hashtable iqDataTable)
        {
            double sampleRate = (double)iqDataTable["SampleInterval"];

            // Copies acquisition details from a caller-supplied table into m_Variables. Each key
            // must hold a value of exactly the boxed type used in these casts (int for points,
            // double otherwise), or the cast throws.
            m_Variables["ActualAcquisitionPoints"].Value = (int)iqDataTable["ActualAcquisitionPoints"];
            m_Variables["SampleInterval"].Value = (double)iqDataTable["SampleInterval"];
            m_Variables["ActualAcqTime"].Value = (double)iqDataTable["ActualAcqTime"];
            m_Variables["ActualIFBW"].Value = (double)iqDataTable["ActualIFBW"];
        }

        /// <summary>
        /// Validates the capture and copies its interleaved I/Q floats into the segment-1 or
        /// segment-2 buffer chosen by m_caputreCounter. Returns false, leaving both buffers
        /// untouched, when there is no handler or data or too many points.
        /// </summary>
        protected virtual bool GetPhysicsResults()
        {
            if (m_IQAcqHandler == null || m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0)
            {
                MessageLogger.Instance.Publish("wlanEVM.GetPhysicsResults: Couldn't IQ captured correctly.", EventLogEntryType.Warning);
                return false;
            }
            // The limit applies to complex points, before they are doubled into interleaved
            // floats.
            if (m_IQAcqHandler.ActualAcquisitionPoints > MAX_NUM_OF_SAMPLES)
            {
                MessageLogger.Instance.Publish("wlanEVM.GetPhysicsResults: Captured length exceeds the limit(4MSa)", EventLogEntryType.Warning);
                return false;
            }

            // variable naming is confusing. Explicit I and Q pairs in memory
            m_acquisitionPoints = 2 * m_IQAcqHandler.ActualAcquisitionPoints;

            if (m_caputreCounter < 1)
            {
                // m_sampleRate is taken only from the first capture. It is later used to restore
                // segment-1 tuning, so the image-avoiding second capture at 200 MSa/s does not
                // overwrite it.
                m_sampleRate = 1.0 / m_IQAcqHandler.SampleInterval;

                // Store IQ data obtained from the Physics (SA1531) for post acquisition jobs
                if (m_iqRawDataVr.Length != m_acquisitionPoints)
                {
                    // Resize runs only when the length changes, so repeated captures of the same
                    // size keep the existing buffer.
                    m_iqRawDataVr.Resize(m_acquisitionPoints);
                }
                m_iqRawDataVr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);
            }
            else // Two80MHz segment2
            {
                // Store IQ data obtained from the Physics (SA1531) for post acquisition jobs
                if (m_iqRawDataSeg2Vr.Length != m_acquisitionPoints)
                {
                    m_iqRawDataSeg2Vr.Resize(m_acquisitionPoints);
                }
                // The raw second capture is stored first. In the image-avoiding case it is then
                // modified in place and finally replaced by the resampled output.
                m_iqRawDataSeg2Vr.CopyFrom(m_IQAcqHandler.DataFloat, 0, 0, m_acquisitionPoints);

                // The second capture was centred at fx_center, so segment 2 is shifted down to
                // baseband, handed to the engine's IF span step at 2.0e8, and the engine output
                // replaces m_iqRawDataSeg2Vr.
                if (OFDM11acTwo80AvoidImage)
                {
                    // Capture msmt of segment2 first
                    // Step 1: Frequency shift capture 2nd IQ samples
                    double delta_freq = FreqencySegment2 - fx_center;
                    double sampleInterval = m_IQAcqHandler.SampleInterval;
                    // Each sample is multiplied by exp(-j*2*pi*delta_freq*t) with t =
                    // i*sampleInterval, giving I' = I*cos + Q*sin and Q' = Q*cos - I*sin. With
                    // delta_freq 30 MHz and 5 ns samples the phase advances 0.3*pi per sample.
                    for (int i = 0; i < m_IQAcqHandler.ActualAcquisitionPoints; i++)
                    {
                        double phase_args = 2.0 * Math.PI * delta_freq * sampleInterval * i;
                        double data_i = m_iqRawDataSeg2Vr[2 * i];
                        double data_q = m_iqRawDataSeg2Vr[2 * i + 1];
                        m_iqRawDataSeg2Vr[2 * i] = (float)(data_i * Math.Cos(phase_args) + data_q * Math.Sin(phase_args));
                        m_iqRawDataSeg2Vr[2 * i + 1] = (float)(data_q * Math.Cos(phase_args) - data_i * Math.Sin(phase_args));
                    }

                    int demodPtNum = 0;

                    // The shifted buffer and its complex point count are loaded into the engine's
                    // inputs before the IF span step reads them.
                    m_bebop.Variables["InputData"].Value = m_iqRawDataSeg2Vr;
                    m_bebop.Variables["AcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;

                    // Step 2: Determine the sample rate for resampled IQ
                    m_bebop.IFSpanSamplingFreq = 2.0e8;
                    // Step 3: frequency shift with sample rate from 100MHz to 200MHz
                    m_bebop.ExecuteTaskIFSpan(80e6);

                    // Store the processed 2nd IQ 
                    demodPtNum = ((float[])m_bebop.Variables["IFSpanOUtputData"].Value).Length;
                    // The buffer is resized to the engine's output length. It then no longer
                    // matches m_acquisitionPoints, which is why RunBebop derives segment-2 point
                    // counts from the buffer length.
                    if (m_iqRawDataSeg2Vr.Length != demodPtNum)
                    {
                        m_iqRawDataSeg2Vr.Resize(demodPtNum);
                    }

                    // Copies the engine's output floats into the segment-2 buffer index for index.
                    for (int i = 0; i < demodPtNum; i++)
                    {
                        m_iqRawDataSeg2Vr[i] = ((float[])m_bebop.Variables["IFSpanOUtputData"].Value)[i];
                    }
                    // Selects EVM on the engine interface after the IF span output has been taken,
                    // ahead of the later demodulation in RunBebop.
                    m_bebop.BebopInterface.setMeasurement("EVM");

                    // After this process, we replace the original 2nd IQ samples and its sample rate 
                    // Subsequent process can treat it as the 80MHz capture
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the stored I/Q buffers to the engine and runs demodulation. Non-Two80 standards
        /// get one full run. Two80 gets a full run on the segment chosen by SegmentNum, plus a
        /// scalar-only run on the other segment when averaging is on.
        /// </summary>
        protected virtual void RunBebop()
        {
            if (m_Aborted)
            {
                return;
            }

            InitBebopResults();

            // Transfer control values to Bebop
            m_Variables["SampleRate"].Value = m_sampleRate;
            m_bebop.Variables["NewAcquistion"].Value = m_newAcq;
            // Assign BurstIndex
            m_bebop.Variables["BurstIndex"].Value = m_Variables["BurstIndex"].Value;

            if (!IsTwo80(RadioStd))
            {
                m_bebop.Variables["InputData"].Value = m_iqRawDataVr;
                // AcquisitionPoints is the complex point count, half the interleaved buffer
                // length: a 2000-float buffer gives 1000.
                m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataVr.Length / 2;
                m_bebop.Variables["InputDataSegm2"].Value = false;
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demod measurement", "WlanMacName");
                ExecuteDemodMeasurement();
            }
            else if (SegmentNum == SegmentType.SEGM1)  // 80MHz or 80+80
            {
                m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataVr.Length / 2;
                m_bebop.Variables["InputData"].Value = m_iqRawDataVr;
                m_bebop.Variables["InputDataSegm2"].Value = false;
                if (OFDM11acTwo80AvoidImage) // Only for Two80MHz and two80 avoid image
                {
                    m_Variables["SampleRate"].Value = m_sampleRate;
                }
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demod measurement (segment 1)", "WlanMacName");
                ExecuteDemodMeasurement();

                // With averaging on, the segment-2 buffer also goes through
                // ExecuteDemodScalerOnly. InputDataSegm2 true tells the engine which segment it
                // holds.
                if (AverageState) // averaging is ON, so, trigger scaler only measurement
                {
                    m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataSeg2Vr.Length / 2;
                    m_bebop.Variables["InputData"].Value = m_iqRawDataSeg2Vr;
                    m_bebop.Variables["InputDataSegm2"].Value = true;
                    if (OFDM11acTwo80AvoidImage) // Only for Two80MHz and two80 avoid image
                    {
                        // The resampled segment-2 buffer runs at the IF span rate set to 2.0e8 in
                        // GetPhysicsResults, not at m_sampleRate.
                        m_Variables["SampleRate"].Value = m_bebop.IFSpanSamplingFreq;
                    }
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demod measurement scaler resluts only (segment 2)", "WlanMacName");
                    ExecuteDemodScalerOnly();
                }
            }
            else  // 80+80 MHz. primary segment must be 80MHz. This is 80MHz.
            {
                // Here segment 2 gets the full demodulation and segment 1 the optional scalar-only
                // run, the reverse of the SEGM1 branch.
                m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataSeg2Vr.Length / 2;
                m_bebop.Variables["InputData"].Value = m_iqRawDataSeg2Vr;
                m_bebop.Variables["InputDataSegm2"].Value = true;
                if (OFDM11acTwo80AvoidImage) // Only for Two80MHz and two80 avoid image
                {
                    m_Variables["SampleRate"].Value = m_bebop.IFSpanSamplingFreq;
                }
                Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demod measurement (segment 2)", "WlanMacName");
                ExecuteDemodMeasurement();

                if (AverageState) // averaging is ON, so, trigger scaler only measurement
                {
                    m_bebop.Variables["AcquisitionPoints"].Value = m_iqRawDataVr.Length / 2;
                    m_bebop.Variables["InputData"].Value = m_iqRawDataVr;
                    m_bebop.Variables["InputDataSegm2"].Value = false;
                    if (OFDM11acTwo80AvoidImage) // Only for Two80MHz and two80 avoid image
                    {
                        // SampleRate goes back to the segment-1 rate before the segment-1 scalar
                        // run, since the full run above left it at the IF span rate.
                        m_Variables["SampleRate"].Value = m_sampleRate;
                    }
                    Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Execute demod measurement scaler resluts only (segment 1)", "WlanMacName");
                    ExecuteDemodScalerOnly();
                }
            }

            // Cleared after the runs so the engine's NewAcquistion flag stays false until a caller
            // sets m_newAcq again for a fresh capture.
            m_newAcq = false;

        }


        /// <summary>
        /// RunBebopEngineForCaptureBuffer
        /// </summary>
        private void RunBebopEngineForCaptureBuffer()
        {
            // File simulation path. The first line of the text file is the sample interval. A tab
            // or comma in the second line selects two values per line; otherwise each line holds
            // one value and consecutive lines alternate.
            if (DataSourceLocationType == LocationType.File && DataSourceSimulationType == VsaNoSaSimulatorType.MakeCaptureFromFile)
            {
                if (File.Exists(DataSourceLocation))
                {
                    StreamReader streamReader = new StreamReader(DataSourceLocation);
                    String line = streamReader.ReadLine();
                    m_IQAcqHandler.SampleInterval = Convert.ToDouble(line);

                    bool isDataMagPhase = false;
                    line = streamReader.ReadLine();
                    if (line != null && (line.Contains("\t") || line.Contains(",")))
                    {
                        isDataMagPhase = true;
                    }

                    int numbOfLines = 0;
                    int iii = 1;
                    // Counts the remaining lines, with iii starting at 1 to include the second
                    // line already read. Example: 2000 data lines after the interval line give iii
                    // = 2000, which is numbOfLines for two-value lines and 1000 for one-value
                    // lines.
                    while (streamReader.ReadLine() != null)
                    {
                        iii++;
                    }
                    if (isDataMagPhase == true)
                    {
                        numbOfLines = iii;
                    }
                    else
                    {
                        numbOfLines = iii / 2;
                    }
                    streamReader.Close();
                    // A zero count only posts a MissingParameter message. Processing continues and
                    // the buffers are resized to zero length.
                    if (numbOfLines == 0)
                    {
                        IMessageService ims1 = InstrumentServiceProvider.GetService<IMessageService>();
                        if (ims1 != null)
                        {
                            ims1.PostErrorMsg(ScpiStatusNumber.MissingParameter, "No data in file");
                        }
                    }
                    // The file is reopened and its interval line skipped, so the next read returns
                    // the first data line.
                    streamReader = File.OpenText(DataSourceLocation);
                    line = streamReader.ReadLine();

                    // For Two80 the data is split in half. The first half fills m_iqRawDataVr and
                    // the second half m_iqRawDataSeg2Vr, each resized to numbOfLines floats; for
                    // example, 1000 two-value lines give 500 lines and 1000 floats per segment.
                    if (IsTwo80(RadioStd))
                    {
                        m_iqRawDataVr.Resize(numbOfLines);
                        m_iqRawDataSeg2Vr.Resize(numbOfLines);
                        if (isDataMagPhase == true)
                        {
                            for (int iiii = 0; iiii < numbOfLines / 2; iiii++)
                            {
                                line = streamReader.ReadLine();
                                string[] splitd = line.Split('\t', ',');

                                m_iqRawDataVr[2 * iiii] = (float)Convert.ToDouble(splitd[0]);
                                m_iqRawDataVr[2 * iiii + 1] = (float)Convert.ToDouble(splitd[1]);

                            }
                            for (int iiii = numbOfLines / 2; iiii < numbOfLines; iiii++)
                            {
                                line = streamReader.ReadLine();
                                string[] splitd = line.Split('\t', ',');

                                m_iqRawDataSeg2Vr[2 * (iiii - numbOfLines / 2)] = (float)Convert.ToDouble(splitd[0]);
                                m_iqRawDataSeg2Vr[2 * (iiii - numbOfLines / 2) + 1] = (float)Convert.ToDouble(splitd[1]);
                            }
                        }
                        else
                        {
                            for (int iiii = 0; iiii < numbOfLines; iiii++)
                            {
                                line = streamReader.ReadLine();

                                m_iqRawDataVr[iiii] = (float)Convert.ToDouble(line);
                            }
                            for (int iiii = numbOfLines; iiii < 2 * numbOfLines; iiii++)
                            {
                                line = streamReader.ReadLine();

                                m_iqRawDataSeg2Vr[iiii - numbOfLines] = (float)Convert.ToDouble(line);
                            }
                        }
                    }
                    else
                    {
                        // Other standards use one buffer of numbOfLines*2 floats, filled from one
                        // pair per line or from two consecutive one-value lines per pair.
                        m_iqRawDataVr.Resize(numbOfLines * 2);
                        if (isDataMagPhase == true)
                        {
                            for (int iiii = 0; iiii < numbOfLines; iiii++)
                            {
                                line = streamReader.ReadLine();
                                string[] splitd = line.Split('\t', ',');

                                m_iqRawDataVr[2 * iiii] = (float)Convert.ToDouble(splitd[0]);
                                m_iqRawDataVr[2 * iiii + 1] = (float)Convert.ToDouble(splitd[1]);

                            }
                        }
                        else
                        {
                            for (int iiii = 0; iiii < numbOfLines * 2; iiii++)
                            {
                                line = streamReader.ReadLine();

                                m_iqRawDataVr[iiii] = (float)Convert.ToDouble(line);
                            }
                        }
                    }

                    streamReader.Close();
                }
                else
                {
                    IMessageService ims1 = InstrumentServiceProvider.GetService<IMessageService>();
                    if (ims1 != null)
                    {
                        ims1.PostErrorMsg(ScpiStatusNumber.FileNameNotFound, DataSourceLocation);
                    }
                }
                // ExitExecutePostAcqProcess resets the capture counter, sets CaptureSuccess and
                // raises the completed event after demodulation runs on the loaded data.
                m_newAcq = true;
                RunBebop();

                // If m_Aborted is set by the time demodulation returns, the exit step is skipped
                // and no completed event is raised for the file run.
                if (!m_Aborted)
                {
                    ExitExecutePostAcqProcess(true);
                }

                // The file path returns here, so CaptureBuffer is not consulted in file
                // simulation.
                return;
            } //End VSA offline simulator

            // Handle a missing CaptureBuffer like other apps. scpi, ACLR, XApp, etc.
            if (CaptureBuffer == null || CaptureBuffer.Length == 0)
            {
                // With nothing to demodulate, every scalar result is set to INVALID_RESULT_VALUE
                // and completion is still signalled, so listeners see invalid values rather than
                // those from an earlier run.
                for (int index = 0; index < ModScalerReslutsTable.Length; index++)
                {
                    ModScalerReslutsTable[index] = INVALID_RESULT_VALUE;
                }
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
                return;
            }

            ((Hashtable)m_Variables["StatusBits"].Value).Clear();

            // Assuming Capture Buffer Sample Rate is same as what's in Physics.
            m_IQAcqHandler.SampleInterval = (double)m_Variables["SampleInterval"].Value;

            // This method does not support Capture Buffers that started during a trigger delay.

            // variable naming is confusing. Explicit I and Q pairs in memory
            if (m_iqRawDataVr.Length != CaptureBuffer.Length)
            {
                // CaptureBuffer is copied as it stands, so its elements must already be
                // interleaved pairs. RunBebop halves the length to get the point count.
                m_iqRawDataVr.Resize(CaptureBuffer.Length);
            }

            // The copy starts at the buffer's inner lower bound, so the data lands at element 0 of
            // m_iqRawDataVr.
            NativeArray.CopyTo(CaptureBuffer, m_iqRawDataVr.InnerArray(), 0, m_iqRawDataVr.InnerLowerBound, CaptureBuffer.Length);

            m_newAcq = true;
            RunBebop();

            // Unlike the file path, this raises the completed event directly rather than through
            // ExitExecutePostAcqProcess, leaving CaptureSuccess and m_caputreCounter unchanged.
            if (!m_Aborted)
            {
                SafeInvokeCompletedEvent(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Copies settings from m_Variables into m_bebop.Variables under the engine's names.
        /// Several MAC settings go to more than one entry, such as ofdmFFTLength to both
        /// ofdm11acFFTLen and ofdm11ahFFTLen. The sampling-frequency entries carry whatever
        /// m_Variables["SampleRate"] held last, such as the value RunBebop stores.
        /// </summary>
        protected virtual void TransferParameterVariablesToBebop()
        {
            m_bebop.Variables["ofdmDataModAuto"].Value = m_Variables["ofdmDataModAuto"].Value;
            m_bebop.Variables["ofdmDataModFmtIn"].Value = m_Variables["ofdmDataModFmtIn"].Value;
            m_bebop.Variables["ofdmDoBurstSearching"].Value = m_Variables["DoBurstSearching"].Value; // Bursting is determined in Bebop - MAC avg which changed in TRM cause the change
            m_bebop.Variables["ofdmEqTraining"].Value = m_Variables["ofdmEqTraining"].Value;
            m_bebop.Variables["ofdmGuardIntervalLength"].Value = m_Variables["ofdmGuardIntervalLength"].Value;
            m_bebop.Variables["ofdmMaximumResultLength"].Value = m_Variables["ofdmMaximumResultLength"].Value;
            m_bebop.Variables["ofdmMeasInt"].Value = m_Variables["ofdmMeasInt"].Value;
            m_bebop.Variables["ofdmMeasOffset"].Value = m_Variables["ofdmMeasOffset"].Value;
            m_bebop.Variables["ofdmMirrorFreq"].Value = m_Variables["ofdmMirrorFreq"].Value;
            m_bebop.Variables["ofdmResultLengthAuto"].Value = m_Variables["ofdmResultLengthAuto"].Value;
            m_bebop.Variables["ofdmResultLengthIn"].Value = m_Variables["ofdmResultLengthIn"].Value;
            // init MAC vars since now the BW is also controlled by MAC
            m_bebop.Variables["ofdmSamplingFrequency"].Value = m_Variables["SampleRate"].Value;
            m_bebop.Variables["ofdmStd"].Value = m_Variables["ofdmStd"].Value;
            m_bebop.Variables["ofdmSubcarrierIndex"].Value = m_Variables["ofdmSubcarrierIndex"].Value;
            m_bebop.Variables["ofdmSubcarrierSelect"].Value = m_Variables["ofdmSubcarrierSelect"].Value;
            m_bebop.Variables["ofdmSubcarrierSpacing"].Value = m_Variables["ofdmSubcarrierSpacing"].Value;
            m_bebop.Variables["ofdmSymbolTimeAdjust"].Value = m_Variables["ofdmSymbolTimeAdjust"].Value;
            m_bebop.Variables["ofdmSyncType"].Value = m_Variables["ofdmSyncType"].Value;
            m_bebop.Variables["ofdmTrkAmp"].Value = m_Variables["ofdmTrkAmp"].Value;
            m_bebop.Variables["ofdmTrkPhase"].Value = m_Variables["ofdmTrkPhase"].Value;
            m_bebop.Variables["ofdmTrkTiming"].Value = m_Variables["ofdmTrkTiming"].Value;
            m_bebop.Variables["ofdmUndoEq"].Value = m_Variables["ofdmUndoEq"].Value;
            m_bebop.Variables["ofdmEnableDecode"].Value = m_Variables["ofdmEnableDecode"].Value;

            m_bebop.Variables["useMcFilt"].Value = m_Variables["UseMcFilter"].Value;
            m_bebop.Variables["passBandBw"].Value = m_Variables["McFilterPassBW"].Value;
            m_bebop.Variables["transBandBw"].Value = m_Variables["McFilterTransBW"].Value;

            // DSSS parameters
            m_bebop.Variables["DsssChipRate"].Value = m_Variables["DsssChipRate"].Value;
            m_bebop.Variables["DsssClockAdjust"].Value = m_Variables["DsssClockAdjust"].Value;
            m_bebop.Variables["DsssDataModAuto"].Value = m_Variables["DsssDataModAuto"].Value;
            m_bebop.Variables["DsssDataModFmtIn"].Value = m_Variables["DsssDataModFmtIn"].Value;
            m_bebop.Variables["DsssDescramble"].Value = m_Variables["DsssDescramble"].Value;
            m_bebop.Variables["DsssEqFilter"].Value = m_Variables["DsssEqFilter"].Value;
            m_bebop.Variables["DsssEqFiltAlpha"].Value = m_Variables["DsssEqFiltAlpha"].Value;
            m_bebop.Variables["DsssEqFiltLen"].Value = m_Variables["DsssEqFiltLen"].Value;
            m_bebop.Variables["DsssMeasFilter"].Value = m_Variables["DsssMeasFilter"].Value;
            m_bebop.Variables["DsssMeasInterval"].Value = m_Variables["DsssMeasInterval"].Value;
            m_bebop.Variables["DsssMeasOffset"].Value = m_Variables["DsssMeasOffset"].Value;
            m_bebop.Variables["DsssSmpFreq"].Value = m_Variables["SampleRate"].Value;
            m_bebop.Variables["DsssMirrorFreq"].Value = m_Variables["DsssMirrorFreq"].Value;
            m_bebop.Variables["DsssRefFilter"].Value = m_Variables["DsssRefFilter"].Value;
            m_bebop.Variables["DsssResLenIn"].Value = m_Variables["DsssResLenIn"].Value;
            m_bebop.Variables["DsssResLenMax"].Value = m_Variables["DsssResLenMax"].Value;
            m_bebop.Variables["DsssResultLengthAuto"].Value = m_Variables["DsssResultLengthAuto"].Value;
            m_bebop.Variables["DsssTrkPhase"].Value = m_Variables["DsssTrkPhase"].Value;
            m_bebop.Variables["DsssTrkPhaseLen"].Value = m_Variables["DsssTrkPhaseLen"].Value;

            // fofdm/wlan etc bebop v3.0 features

            m_bebop.Variables["wlanDoBurstSearch"].Value = m_Variables["DoBurstSearching"].Value;
            // The fofdm entries reuse the same ofdm MAC variables sent above, so one MAC setting
            // drives both groups. DoBurstSearching feeds ofdmDoBurstSearching, wlanDoBurstSearch
            // and fofdmDoBurstSearch alike.
            m_bebop.Variables["fofdmDataModFmt"].Value = m_Variables["ofdmDataModFmtIn"].Value;
            m_bebop.Variables["fofdmDataModSel"].Value = m_Variables["fofdmDataModSel"].Value;
            m_bebop.Variables["fofdmDoBurstSearch"].Value = m_Variables["DoBurstSearching"].Value;
            m_bebop.Variables["fofdmEqTraining"].Value = m_Variables["ofdmEqTraining"].Value;
            m_bebop.Variables["ofdm11acFFTLen"].Value = m_Variables["ofdmFFTLength"].Value;
            m_bebop.Variables["ofdm11ahFFTLen"].Value = m_Variables["ofdmFFTLength"].Value;
            m_bebop.Variables["fofdmGuardInt"].Value = m_Variables["ofdmGuardIntervalLength"].Value;
            m_bebop.Variables["ofdm11acGuardIntervalSel"].Value = m_Variables["ofdmGuardIntervalSel"].Value;
            m_bebop.Variables["ofdm11ahGuardIntervalSel"].Value = m_Variables["ofdmGuardIntervalSel"].Value;
            m_bebop.Variables["fofdmResLenMax"].Value = m_Variables["ofdmMaximumResultLength"].Value;
            m_bebop.Variables["fofdmMeasInt"].Value = m_Variables["ofdmMeasInt"].Value;
            m_bebop.Variables["fofdmMeasOffset"].Value = m_Variables["ofdmMeasOffset"].Value;
            m_bebop.Variables["fofdmMirrorFreq"].Value = m_Variables["ofdmMirrorFreq"].Value;
            m_bebop.Variables["fofdmResLen"].Value = m_Variables["ofdmResultLengthIn"].Value;
            m_bebop.Variables["fofdmResLenSel"].Value = m_Variables["ofdmResultLengthAuto"].Value;
            // init MAC vars since now the BW is also controlled by MAC
            m_bebop.Variables["fofdmSmpFreq"].Value = m_Variables["SampleRate"].Value;
            m_bebop.Variables["fofdmSubcarNum"].Value = m_Variables["ofdmSubcarrierIndex"].Value;
            m_bebop.Variables["fofdmSubcarSel"].Value = m_Variables["ofdmSubcarrierSelect"].Value;
            m_bebop.Variables["fofdmSubcarSpacing"].Value = m_Variables["ofdmSubcarrierSpacing"].Value;
            m_bebop.Variables["fofdmSymTimeAdj"].Value = m_Variables["ofdmSymbolTimeAdjust"].Value;
            m_bebop.Variables["fofdmSymTimeAdjSel"].Value = m_Variables["ofdmSymbolTimeAdjustSel"].Value;
            m_bebop.Variables["fofdmTrkAmp"].Value = m_Variables["ofdmTrkAmp"].Value;
            m_bebop.Variables["fofdmTrkPhase"].Value = m_Variables["ofdmTrkPhase"].Value;
            m_bebop.Variables["fofdmTrkTiming"].Value = m_Variables["ofdmTrkTiming"].Value;
            m_bebop.Variables["ofdm11acTrkMIMOType"].Value = m_Variables["ofdmTrkMode"].Value;
            m_bebop.Variables["ofdm11ahTrkMIMOType"].Value = m_Variables["ofdmTrkMode"].Value;
            m_bebop.Variables["fofdmUndoEq"].Value = m_Variables["ofdmUndoEq"].Value;
            m_bebop.Variables["N_FromSTG"].Value = m_Variables["ofdmFromHTSIG"].Value;
            m_bebop.Variables["ofdm11acIQCompen"].Value = m_Variables["ofdmIQCompensation"].Value;
            m_bebop.Variables["fofdmIQGainImbComp"].Value = m_Variables["ofdmIqGainImbalanceCompensation"].Value;
            m_bebop.Variables["fofdmIQQuadErrComp"].Value = m_Variables["ofdmIqQuadratureErrorCompensation"].Value;
            m_bebop.Variables["fofdmIQTimeSkewComp"].Value = m_Variables["ofdmIqTimingSkewCompensation"].Value;
            m_bebop.Variables["ofdm11ahIQCompen"].Value = m_Variables["ofdmIQCompensation"].Value;
            m_bebop.Variables["ofdm11acIQEstForSubcar"].Value = m_Variables["OfdmCarrIQEst"].Value;
            m_bebop.Variables["ofdm11ahIQEstForSubcar"].Value = m_Variables["OfdmCarrIQEst"].Value;

            m_bebop.Variables["fofdmUseEqSmoothing"].Value = m_Variables["SmoothEqFilter"].Value;
            m_bebop.Variables["fofdmEqSmoothingLen"].Value = m_Variables["SmoothEqFiltLen"].Value;
            m_bebop.Variables["fofdmEqUseLLtf"].Value = m_Variables["EqUseLLtf"].Value;

            m_bebop.Variables["fofdmSymClkErrComp"].Value = m_Variables["SymClkErrCompensate"].Value;
            m_bebop.Variables["ofdm11acMIMOUsageType"].Value = m_Variables["ofdm11acMIMOUsageType"].Value;
            m_bebop.Variables["ofdm11ahMIMOUsageType"].Value = m_Variables["ofdm11acMIMOUsageType"].Value; // MAC Typo. Variable name in MAC is 11ac for 11ah as well.
            m_bebop.Variables["ofdm11acTxChans"].Value = m_Variables["ofdm11acTxChans"].Value;

            // Streamno = 1 for 11n/11ac/11ax and SU 
            // user Num can only be 1 when MU is on, User number can be changed by the parameter ofdm11acUserSel
            if (Is11n(RadioStd) || Is11ac(RadioStd) || Is11af(RadioStd) || Is11ax(RadioStd))
            {
                if ((int)m_Variables["ofdm11acMIMOUsageType"].Value == (int)MIMOUsageType.MIMO)
                {// When SU or MU MIMO turned on, set stream No to Tx chains. When MU MIMO, Vht simulation folder does not include any STS issues E.g streams=2, N_users=2, STS allocation:wlan-ac/simulated/VHT80/2x2_MU/2SS_2Users_1-2-2_M1_6_00GI_64QAM_5-6_Seg1of2_MIMO.wv
                    m_bebop.Variables["ofdm11acStreams"].Value = m_Variables["ofdm11acTxChans"].Value;
                    // need to use this parameter in a uniform manner. skip updating bebop for 11ah
                    m_bebop.Variables["ofdm11ahStreams"].Value = m_Variables["ofdm11acTxChans"].Value;
                }
                else
                {
                    m_bebop.Variables["ofdm11acStreams"].Value = m_Variables["ofdm11acStreams"].Value;
                    m_bebop.Variables["ofdm11ahStreams"].Value = m_Variables["ofdm11acStreams"].Value;
                }

            }
            else
            {
                m_bebop.Variables["ofdm11acStreams"].Value = m_Variables["ofdm11acStreams"].Value;
                // need to use this parameter in a uniform manner. skip updating bebop for 11ah
                m_bebop.Variables["ofdm11ahStreams"].Value = m_Variables["ofdm11acStreams"].Value;
            }


            m_bebop.Variables["BebopDiagLogParameters"].Value = m_Variables["DiagLogBebopParameters"].Value;
            m_bebop.Variables["BebopLogOn"].Value = m_Variables["DiagBebopLogOn"].Value;
            m_bebop.Variables["BebopLogOverwrite"].Value = m_Variables["DiagBebopLogOverwrite"].Value;

            // Burst controller settings
            m_bebop.Variables["detBurstNum"].Value = m_Variables["detBurstNum"].Value;
            m_bebop.Variables["detAllBursts"].Value = m_Variables["detAllBursts"].Value;
            bool m_ExternalBurstDetect;
            // External burst detection is forced on when the radio standard is automatic.
            // Otherwise it is on only when averaging is enabled and the average number is at least
            // 1.
            if (m_RadioStdAuto)
            {
                m_ExternalBurstDetect = true;
            }
            else
            {
                m_ExternalBurstDetect = (bool)m_Variables["Average State"].Value && (int)m_Variables["Average Number"].Value >= 1;
            }
            m_bebop.Variables["ExternalBurstDetect"].Value = m_ExternalBurstDetect;
            m_bebop.Variables["ignoreInvalidBurst"].Value = m_Variables["ignoreInvalidBurst"].Value;

            // Bebop 802.11ac channel estimator/eq selection
            // Mandatory for segment 1)
            m_bebop.Variables["ofdm11acUserSel"].Value = m_Variables["ofdm11acUserSel"].Value;
            m_bebop.Variables["ofdm11ahUserSel"].Value = m_Variables["ofdm11acUserSel"].Value; //// WLanMAC Typo: variable name in MAC is 11ac for 11ah as well.
            // Mandatory for segment 1)
            m_bebop.Variables["ofdm11acFreqEstOpt"].Value = m_Variables["ofdm11acFreqSync"].Value;

            // 11ax parameters
            m_bebop.Variables["ofdm11axRuAllocdAutoDet"].Value = m_Variables["ofdm11axRuAllocation"].Value;
            m_bebop.Variables["ofdm11axHELTFMode"].Value = m_Variables["ofdm11axHELTFMode"].Value;
            m_bebop.Variables["ofdm11axHELTFModeSel"].Value = m_Variables["ofdm11axHELTFModeSel"].Value;
            m_bebop.Variables["ofdm11axIsR80M"].Value = m_Variables["ofdm11axIsR80M"].Value;

            m_bebop.Variables["ofdm11axDataSubcarSpacing"].Value = m_Variables["ofdmHESubcarrierSpacing"].Value;
            m_bebop.Variables["ofdm11axSigBNums"].Value = m_Variables["SIG-B Symbols"].Value;
            m_bebop.Variables["ofdm11axRuSizeV"].Value = m_Variables["Vector-RU Size"].Value;
            m_bebop.Variables["ofdm11axRuActV"].Value = m_Variables["Vector-RU State"].Value;
            m_bebop.Variables["ofdm11axRuUserV"].Value = m_Variables["Vector-Number of Users Per each RU"].Value;
            m_bebop.Variables["ofdm11axRuInChanV"].Value = m_Variables["Vector-Number of Tx Chains Per each RU"].Value;
            m_bebop.Variables["ofdm11axRuUserNstsV"].Value = m_Variables["Vector-Number of STS Per each user in each RU"].Value;
            m_bebop.Variables["ofdm11axRuUserModFmtV"].Value = m_Variables["Vector-Modulation Format Per each user in each RU"].Value;
            m_bebop.Variables["ofdm11axRuUserMcsV"].Value = m_Variables["Vector-MCS Per each user in each RU"].Value;

            m_bebop.Variables["EvmNoiseCorrection"].Value = m_Variables["EvmNoiseCorrection"].Value;
            // The first-run flag and burst total are assigned as engine members rather than
            // Variables entries, after all variables have been written.
            m_bebop.FirstRunBebop = m_FirstRunBebop;
            m_bebop.SumBurstNumber = m_SumBurstNumber;
        }
        #endregion
    }
}
