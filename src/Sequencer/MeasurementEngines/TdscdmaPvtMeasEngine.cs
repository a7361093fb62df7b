/*
 * Measures the power of one TD-SCDMA slot over time, working from IQ captures taken as part of a
 * cooperated list-sequencer measurement. RunCooperatedCalcuation finds the slot in one of two
 * ways. With BebopDemod set, it passes the IQ to m_TdPvtBebopHandler and takes the slot position
 * from the timing the handler returns. Otherwise it turns the raw or decimated IQ into a
 * magnitude-squared trace and runs FindSlot's burst search. On success it stores the range results
 * on the primary cooperator's descriptor. DoCooperatedMeasSpecificCalculations then reads
 * m_combinedMagSqrDataAvg, which this class fills only through its CombinedMagSqrDataAvg setter,
 * and computes mean power, ramp times, windowed off powers, a chip-decimated dBm trace and, if
 * enabled, a limit mask and pass/fail. The slot and merge points, sample interval and acquisition
 * point count stay in fields between the two calls, so the second call depends on the first.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Physics;
using Agilent.SA.Physics.Internal;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
using AverageType = Agilent.SA.GPSA.AverageType;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /////////////////////////////////////////////////////////////////////////////
    //
    //  Filename   : TdscdmaPvtMeasEngine.cs
    //  Description:
    ///    This  TD-SCDMA PVT MeasEngine to do PVT measurement for TD-SCDMA signal,
    ///    And the sub-layer classes are used to create Bebop object, call Bebop 
    ///    DLL to do calculation, get calculated data from vector Bebop's Dlls.
    ///    And those resultes will  be transported to measurement engine for pass/fail 
    ///    checking.
    //  
    //
    /////////////////////////////////////////////////////////////////////////////
    internal class TdscdmaPvtMeasEngine : MeasEngineBase
    {
        /////////////////////////////////////////////////////////////////////////
        //  Constants
        /////////////////////////////////////////////////////////////////////////
        private const double LIMIT_LEVEL = 2.511886E-16;       //-186dBm
        /// <summary>
        /// Window widths and the chip decimation are counted in multiples of this value. At the
        /// 1.953125E-7 s interval used on the handler path, one chip spans exactly 4 samples.
        /// </summary>
        private const double CHIP_TIME = 0.78125e-6;   // chip time 0.78125us
        private const float GUSSIAN_FILTER_FIX = 1.0785742f;

        /////////////////////////////////////////////////////////////////////////
        //  Singleton
        /////////////////////////////////////////////////////////////////////////
        public static TdscdmaPvtMeasEngine CreateInstance(string name)
        {
            // The instance is created on the first call only. Once it exists, the name passed on
            // later calls is ignored and every caller gets the same engine.
            if (null == m_TdscdmaPVTMeasEngineInstance)
            {
                m_TdscdmaPVTMeasEngineInstance = new TdscdmaPvtMeasEngine(name);
            }

            return m_TdscdmaPVTMeasEngineInstance;
        }
        /// <summary>
        /// Holds the single engine shared by all callers of CreateInstance.
        /// </summary>
        private static TdscdmaPvtMeasEngine m_TdscdmaPVTMeasEngineInstance;

        /// <summary>
        /// Runs the handler-based calculation. It is also assigned to the base-class field
        /// m_BebopHandlerBase, so both references point to one object.
        /// </summary>
        private LseqTdscdmaPvtBebopHandler m_TdPvtBebopHandler;

        #region  Properties

        /// <summary>
        /// Configured and run by FindSlot for every local (non-handler) slot search.
        /// </summary>
        private BurstSearchMop m_burstSearchMop;
        /// <summary>
        /// Used to convert magnitude-squared values to dBm in FindSlot, CalcSlotPower and
        /// ConvertWattToDBm.
        /// </summary>
        private SlopeMop m_slopeMop;
        #endregion

        /// <summary>
        /// Makes a second Dispose call return at once, so the handler is not disabled and disposed
        /// twice.
        /// </summary>
        private bool m_disposed = false;

        /////////////////////////////////////////////////////////////////////////
        //  Process
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Constructor
        //
        /// </summary>
        // -----------------------------------------------------------------------
        private TdscdmaPvtMeasEngine(string name) : base(name)
        {
            // The handler is built around the IBebopServer service, so that service must be
            // registered before the first CreateInstance call.
            IBebopServer bebopServer = InstrumentServiceProvider.GetService<IBebopServer>();
            m_TdPvtBebopHandler = new LseqTdscdmaPvtBebopHandler(bebopServer);
            // Exposes the same handler object through the base class field.
            m_BebopHandlerBase = m_TdPvtBebopHandler;
            // The handler is initialized here with a null argument, once, when the engine is
            // constructed.
            m_TdPvtBebopHandler.Initialize(null);
            // Registers the base class's ArrayManagerObserver with the handler.
            m_TdPvtBebopHandler.AddParentArrayManagerObserver(ArrayManagerObserver);

            // Both helper objects live as long as the engine and are reconfigured on every search.
            m_burstSearchMop = new BurstSearchMop();
            m_slopeMop = new SlopeMop();
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// C L E A N U P
        //
        /// </summary>
        // -----------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // A repeat call exits here, before any field is touched.
            if (m_disposed)
            {
                return;
            }

            // The handler is disabled and disposed only on the managed path (disposing true) and
            // only if it still exists. It is switched off before Dispose is called on it.
            if (disposing && null != m_TdPvtBebopHandler)
            {
                m_TdPvtBebopHandler.Enabled = false;
                m_TdPvtBebopHandler.Dispose();
            }

            // These references are dropped whether or not disposing is true.
            m_burstSearchMop = null;
            m_slopeMop = null;
            m_TdPvtBebopHandler = null;

            // The base class is disposed before the flag is set, so an exception thrown by the
            // base leaves m_disposed false.
            base.Dispose(disposing);

            m_disposed = true;
        }  // end Dispose()

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Calculation for normal single measurement
        //
        /// </summary>
        // -----------------------------------------------------------------------
        public override void RunCalculation(ArraySegmentEx<float> iqSamples,
                                            double sampleInterval,
                                            MeasurementDescriptorBase measDescriptor)
        {
            // A plain single measurement does no calculation here. It only reports a measurement
            // error; the real work is done by the cooperated entry point below.
            mIntegrityResult = IntegrityResult.MEAS_MEASUREMENT_ERROR;
        }  // end RunCalculation
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Calculation for cooperated measurement
        //
        /// </summary>
        // -----------------------------------------------------------------------
        public override void RunCooperatedCalcuation(ArraySegmentEx<float> iqSamples,
                                                     double sampleInterval,
                                                     MeasurementDescriptorBase measDescriptor)
        {
            // AmpCorr comes from the acquisition step of the descriptor passed in, and every dBm
            // result computed later adds it.
            AmpCorr = measDescriptor.AnalysisStep.AcqAmpCorr;
            // Integrity, slot-found flag and slot count are reset on every call, so nothing from a
            // previous capture carries into this one.
            mIntegrityResult = IntegrityResult.INTEGRITY_OK;
            mSlotFound = false;
            mNumOfSlotsFound = 0;
            

            // BebopDemod picks the path. When true, slot timing comes from the handler's analysis
            // of the signal; when false, it comes from the local power burst search in FindSlot.
            if (BebopDemod)
            {
                // The "SOA" measurement is selected on the handler interface before the settings
                // are copied in and Execute runs.
                m_TdPvtBebopHandler.BebopInterface.setMeasurement("SOA");
                // Copies every TD-SCDMA and general setting from this engine into the handler.
                // Changing a setting after this line has no effect on this Execute.
                SetupBebopHandler();

                m_TdPvtBebopHandler.Data = iqSamples;
                m_TdPvtBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
                // Both the double and float sample rates are derived from the caller's interval.
                // For example, 1e-7 s gives 10 MHz.
                m_TdPvtBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
                m_TdPvtBebopHandler.SamplingFrequencyLocal = (float)(1.0 / sampleInterval);
                // Execute fills TdscdmaFilteredResampledV, its delay, TS1Timing and the rough
                // timing vector that are read below.
                m_TdPvtBebopHandler.Execute();
                // The handler's error number is mapped to integrity flags and ORed into the
                // result. The success branch is taken only while the combined value still equals
                // INTEGRITY_OK.
                int bebopErrorId = m_TdPvtBebopHandler.BebopErrorId;
                IntegrityResult int2 = MeasEngineBase.BebopErrorToIntegrityResult(bebopErrorId);
                mIntegrityResult = mIntegrityResult | int2;
                if (mIntegrityResult == IntegrityResult.INTEGRITY_OK)
                {
                    mSlotFound = true;
                    // The handler's resampled trace is treated as having this fixed interval,
                    // which is 5.12 MHz, whatever the caller's sample interval was. At this rate
                    // one 0.78125 µs chip is 4 samples.
                    double iqAcqDataSampleInterval = 1.953125E-7;
                    SamplingFrequency = 1.0 / iqAcqDataSampleInterval;

                    mActualSampleInterval = iqAcqDataSampleInterval;
                    mActualAcquisitionPoints = m_TdPvtBebopHandler.TdscdmaFilteredResampledV.Length / 2;
                    // The acquisition time here is points times interval. For example, 25600
                    // points give 25600 × 1.953125E-7 = 5 ms.
                    mAcquisitionTime = (iqAcqDataSampleInterval * mActualAcquisitionPoints);

                    // The local buffer is reallocated only when its size differs from the
                    // resampled vector; otherwise the previous allocation is reused.
                    if((m_iqAcqData == null) ||
                  (m_iqAcqData.MaxLength != m_TdPvtBebopHandler.TdscdmaFilteredResampledV.Length))
                    {
                        m_iqAcqData = new ArraySegmentEx<float>();
                        AllocSegment(m_iqAcqData, m_TdPvtBebopHandler.TdscdmaFilteredResampledV.Length);
                    }
                    // Copies all interleaved floats (points × 2) from the start of the handler's
                    // vector into the local buffer.
                    m_iqAcqData.CopyFrom(m_TdPvtBebopHandler.TdscdmaFilteredResampledV, 0, 0, mActualAcquisitionPoints*2);

                    float maxMagSqrFloat;
                    // The volts-squared to dBm factor of the active input. It is added together
                    // with AmpCorr to turn 10·log10 of magnitude squared into dBm.
                    double voltsSqTodbm = ActiveInput.GetVoltsSqToDbm();
                    // Fills m_rawMagSqrData with one I²+Q² value per point and returns the largest
                    // of them.
                    ConvertToMagSqr(m_iqAcqData, ref m_rawMagSqrData, out maxMagSqrFloat);
                    // Peak power in dBm. It is the reference for the 40 dB edge test further down.
                    double maxPowerdbM = 10 * Math.Log10(maxMagSqrFloat) + AmpCorr + voltsSqTodbm;
                    // Offset of the resampled vector's first sample on the absolute time axis.
                    // Subtracting it from the handler's absolute timings gives times measured from
                    // the start of m_iqAcqData.
                    double absSubFrameBoundaryStartS = m_TdPvtBebopHandler.TdscdmaFilteredResampledVDelay;

                    // For slots 3 to 5, the start comes from TS1Timing and the width is 3392
                    // points. At 1.953125E-7 s that is 662.5 µs, or 848 chips.
                    if (StartSlot >= 3 && StartSlot <= 5)
                    {

                        m_slotStartTime = m_TdPvtBebopHandler.TS1Timing - absSubFrameBoundaryStartS;
        
                        // Rounding up picks the first sample at or after the slot start. For
                        // example, 100.1 µs / 0.1953125 µs = 512.5, which gives point 513.
                        m_slotStartPoint = (int)Math.Ceiling(m_slotStartTime / iqAcqDataSampleInterval);
                        m_slotWidthPoint = 3392;
                    }
                    else if (StartSlot == 2)
                    {
                        // For StartSlot 2, the start is element 2 of the rough sub-frame timing
                        // vector. The width is 512 points, which is 100 µs or 128 chips.
                        m_slotStartTime = m_TdPvtBebopHandler.TdscdmaAbsSubFrameRoughTimingV[2] - absSubFrameBoundaryStartS;
                        m_slotStartPoint = (int)Math.Ceiling(m_slotStartTime / iqAcqDataSampleInterval);
                        m_slotWidthPoint = 512;
                    }

                    // Power at the first slot sample and at the first sample past the slot end.
                    // Both are compared with the peak to judge whether this capture sees both slot
                    // edges.
                    double slotStartPowerdbM = 10 * Math.Log10(m_rawMagSqrData[m_slotStartPoint]) + voltsSqTodbm + AmpCorr;
                    double slotStopPowerdbM = 10 * Math.Log10(m_rawMagSqrData[m_slotStartPoint + m_slotWidthPoint]) + voltsSqTodbm + AmpCorr;

                    // The merge window is computed from this capture when cooperation is
                    // OneTrigsAll, or in AutoMode when both edge samples are less than 40 dB below
                    // the peak. Example: peak -10 dBm, start -45 dBm, stop -30 dBm gives
                    // differences of 35 and 20, so the window is computed locally.
                    if (CooperationType == ListSequencerCooperationType.OneTrigsAll
                        || (CooperationType == ListSequencerCooperationType.AutoMode
                            && (maxPowerdbM - slotStartPowerdbM < 40.0) && (maxPowerdbM - slotStopPowerdbM < 40.0)))
                    {
                        // -1 marks the merge points as unset, which the check after this block
                        // reads as insufficient data.
                        m_mergeStartPoint = -1;
                        m_mergeStopPoint = -1;
                        // 10.15625E-6 / 1.953125E-7 = 52 points, which is 13 chips. So the merge
                        // window starts 51 points before the slot start, for example at 461 when
                        // the slot starts at 512.
                        m_mergeStartPoint = m_slotStartPoint - (int)Math.Floor(10.15625E-6 / iqAcqDataSampleInterval) + 1;
                        // The merge stop depends on the slot, measured from the slot start point.
                        if (StartSlot >= 3 && StartSlot <= 5)
                        {
                            // 671.875E-6 / 1.953125E-7 = 3440 points, which is 860 chips. So the
                            // stop is the slot start + 3439.
                            m_mergeStopPoint = m_slotStartPoint + (int)Math.Ceiling(671.875E-6 / iqAcqDataSampleInterval) - 1;
                        }
                        else if (StartSlot == 2)
                        {
                            // 109.375E-6 / 1.953125E-7 = 560 points, which is 140 chips. So the
                            // stop is the slot start + 559 for StartSlot 2.
                            m_mergeStopPoint = m_slotStartPoint + (int)Math.Ceiling(109.375E-6 / iqAcqDataSampleInterval) - 1;
                        }
                        else
                        {
                            // Any other StartSlot uses the same 3440-point span as slots 3 to 5.
                            m_mergeStopPoint = m_slotStartPoint + (int)Math.Ceiling(671.875E-6 / iqAcqDataSampleInterval) - 1;
                        }

                    }
                    else if (CooperationType == ListSequencerCooperationType.AutoMode)
                    {
                        // In AutoMode, if an edge is more than 40 dB below the peak, this capture
                        // does not use its own slot timing. It copies the slot start and merge
                        // window saved on the primary cooperator's descriptor, so it lines up with
                        // the primary capture.
                        if ((slotStartPowerdbM < (maxPowerdbM - 40.0)) || (slotStopPowerdbM < (maxPowerdbM - 40.0)))
                        {
                            m_slotStartPoint = (measDescriptor.PrimaryCooperator as TdscdmaPvtMeasurementDescriptor).mStartPointOfPrimary;
                            m_mergeStartPoint = (measDescriptor.PrimaryCooperator as TdscdmaPvtMeasurementDescriptor).mMergeStartPointOfPrimary;
                            m_mergeStopPoint = (measDescriptor.PrimaryCooperator as TdscdmaPvtMeasurementDescriptor).mMergeStopPointOfPrimary;
                        }
                    }

                    // The window is rejected if either merge point still has the -1 sentinel or if
                    // the stop lies beyond the magnitude trace. The slot is then marked not found
                    // and the result flagged as insufficient data.
                    if ((m_mergeStartPoint == -1) || (m_mergeStopPoint == -1) || m_mergeStopPoint > m_rawMagSqrData.Length)
                    {
                        mSlotFound = false;
                        mIntegrityResult = mIntegrityResult | IntegrityResult.MEAS_INSUFFICIENT_DATA;
                    }
                }
                else
                {
                    // Any handler error or integrity flag on this path is reported as
                    // burst-not-found as well.
                    mSlotFound = false;
                    mIntegrityResult = mIntegrityResult | IntegrityResult.MEAS_BURST_NOT_FOUND;
                }
            }
            else
            {
                // Local path: the slot is located from power alone by FindSlot.
                float maxMagSqrFloat = 0.0f;
                // Decimation is applied only when the input rate is above 1.875e6 Hz and the
                // Decimation flag is set. Lower rates, or the flag cleared, use the samples as
                // they are.
                if (((1.0 / sampleInterval) > 1.875e06) && Decimation)
                {
                    // The handler receives the raw interleaved IQ and its rate, as on the other
                    // path, but ExecuteTaskIFSpan is run instead of Execute.
                    m_TdPvtBebopHandler.Data = iqSamples;
                    m_TdPvtBebopHandler.AcquisitionPoints = iqSamples.Length / 2;
                    m_TdPvtBebopHandler.SamplingFrequency = 1.0 / sampleInterval;
                    double decimatedsamplerate = 1.46484375e06;
                    m_TdPvtBebopHandler.ExecuteTaskIFSpan(decimatedsamplerate);
                    // From here on, the output is treated as sampled at 1.875e6 Hz (interval
                    // 5.333…E-7 s). This interval feeds FindSlot and all later time conversions.
                    sampleInterval = 5.333333333333333E-07;
                    SamplingFrequency = 1.875e06;
                    mActualSampleInterval = 5.333333333333333E-07;
                    // Point count is half of DataFloat's float count.
                    mActualAcquisitionPoints = m_TdPvtBebopHandler.DataFloat.Length / 2;
                    // On this path the acquisition time spans points − 1 intervals. For example,
                    // 1000 points give 999 × 5.333E-7 ≈ 532.8 µs.
                    mAcquisitionTime = (sampleInterval * (mActualAcquisitionPoints - 1));

                    // As on the handler path, the buffer is reallocated only when its size
                    // changes.
                    if ((m_iqAcqData == null) ||
                        (m_iqAcqData.MaxLength != m_TdPvtBebopHandler.DataFloat.Length))
                    {
                        m_iqAcqData = new ArraySegmentEx<float>();
                        AllocSegment(m_iqAcqData, m_TdPvtBebopHandler.DataFloat.Length);
                    }

                    // Copies the whole interleaved output into the engine's buffer.
                    m_iqAcqData.CopyFrom(m_TdPvtBebopHandler.DataFloat, 0, 0, mActualAcquisitionPoints * 2);
                }
                else
                {
                    // Without decimation, the caller's buffer is used directly with no copy. The
                    // reference is cleared at the end of this method, so it is not kept past this
                    // call.
                    m_iqAcqData = iqSamples;
                    // Rate, interval and point count all come straight from the caller's sample
                    // interval. For example, 2e-7 s gives 5 MHz.
                    SamplingFrequency = 1.0 / sampleInterval;
                    mActualSampleInterval = sampleInterval;
                    mActualAcquisitionPoints = m_iqAcqData.Length / 2;
                    mAcquisitionTime = (sampleInterval * (mActualAcquisitionPoints - 1));
                }
                // Builds the magnitude-squared trace that FindSlot searches, along with its peak.
                ConvertToMagSqr(m_iqAcqData, ref m_rawMagSqrData, out maxMagSqrFloat);
                // FindSlot sets mSlotFound and the slot count, and on success writes the slot
                // start, width and merge points into the fields.
                FindSlot(mAcquisitionTime, ExpectSlotWidthTime, maxMagSqrFloat, out mSlotFound, out mNumOfSlotsFound);

                // The local path flags only burst-not-found. Integrity otherwise stays as it was
                // reset at the top.
                if (!mSlotFound)
                {
                    mIntegrityResult = mIntegrityResult | IntegrityResult.MEAS_BURST_NOT_FOUND;
                }
            }

            // On success, the range results are saved on the primary cooperator's descriptor, with
            // this capture's descriptor passed in. This lets later captures in AutoMode reuse the
            // primary's points.
            if(mSlotFound)
            { 
                (measDescriptor.PrimaryCooperator as TdscdmaPvtMeasurementDescriptor).SaveCooperatedRangeResults(measDescriptor);
            }

            // Both buffers are released after each call. The next call finds them null and
            // allocates again.
            m_iqAcqData = null;
            m_rawMagSqrData = null;
        }  // end RunCooperatedCalcuation()

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Calculation for cooperated measurement
        //
        /// </summary>
        // -----------------------------------------------------------------------
        public void DoCooperatedMeasSpecificCalculations(TdscdmaPvtMeasurementDescriptor measDescriptor)
        {
            // The slot start time is rebuilt from the stored start point and the interval recorded
            // by the last RunCooperatedCalcuation. For example, point 512 × 1.953125E-7 gives 100
            // µs.
            m_slotStartTime = m_slotStartPoint * ActualSampleInterval;
            // The order matters. CalcSlotPower sets mMeanPower, which the custom mask uses.
            // CalcPowerResult sets mMaxPower and the off-window powers, which the mobile mask and
            // pass/fail use. OutputResults sets decimationFactor, the decimated sizes and mIqdBm,
            // which the limit check reads.
            CalcSlotPower();
            CalcBurstResults();
            CalcPowerResult();
            //  ... Gather Results ...
            OutputResults();
            // Limit checking runs only after all results and the decimated dBm trace exist.
            if (LimitTestOnOff)
            {
                DoLimitChecking();
            }
            else
            {
                // -1 marks that no limit test was made, as distinct from the 0 and 1 values
                // written by CalcSlotResult.
                mPassFailOverall = -1.0;
            }
        }
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Convert the power from IQtrace to square power
        ///        Parameters:
        /// <param name="iqTrace"></param>          -- IQ power
        /// <param name="magSqrTrace"></param>      -- convert iqTrace to square power and store in magSqrTrace
        /// <param name="maxMagSqr"></param>        -- max square power in magSqrTrace
        /// </summary>
        // -----------------------------------------------------------------------
        private void ConvertToMagSqr(ArraySegmentEx<float> iqTrace, ref ArraySegmentEx<float> magSqrTrace, out float maxMagSqr)
        {
            // Interleaved IQ must come in pairs. This check is a debug assertion only.
            AssertUtil.DebugAssert(Name, iqTrace.Length % 2 == 0,
                string.Format("Input iqTrace's length {0} shall be multiple of 2", iqTrace.Length));

            // Starts below any possible I²+Q² value, so the first point always replaces it. For an
            // empty trace the method returns -999.
            maxMagSqr = -999.0f;

            // One output value per complex point.
            int halfTraceLength = iqTrace.Length / 2;
            // The output buffer is reused when its size matches and reallocated otherwise. Because
            // the parameter is passed by ref, the caller's field receives the new buffer.
            if ((magSqrTrace == null) ||
                (magSqrTrace.MaxLength != halfTraceLength))
            {
                magSqrTrace = new ArraySegmentEx<float>();
                AllocSegment(magSqrTrace, halfTraceLength);
            }

            for (int i = 0; i < halfTraceLength; i++)
            {
                double I = iqTrace[i * 2];
                double Q = iqTrace[i * 2 + 1];

                if ((I == 0) && (Q == 0))
                {   // handle gaps in IQ in gapped trace
                    if (i == 0)
                    {
                        I = iqTrace[i * 2 + 2];
                        Q = iqTrace[i * 2 + 3];
                    }
                    else if (i == halfTraceLength - 1)
                    {
                        I = iqTrace[i * 2 - 2];
                        Q = iqTrace[i * 2 - 1];
                    }
                    else
                    {
                        // The average uses only the two adjacent points, so a neighbour that is
                        // itself zero pulls the filled value toward zero.
                        I = (iqTrace[i * 2 - 2] + iqTrace[i * 2 + 2]) / 2.0f;
                        Q = (iqTrace[i * 2 - 1] + iqTrace[i * 2 + 3]) / 2.0f;
                    }
                }

                // Magnitude squared, for example I=0.3, Q=0.4 gives 0.25. It is computed in double
                // and stored as float.
                magSqrTrace[i] = (float)(I * I + Q * Q);

                // Tracks the peak over the gap-filled values, not the raw ones.
                if (magSqrTrace[i] > maxMagSqr)
                {   // find peak IQ value
                    maxMagSqr = magSqrTrace[i];
                }
            }
        }  // end ConvertToMagSqr()

        /// <summary>
        /// Copies the engine's current settings into the handler. It must run before Execute, as
        /// RunCooperatedCalcuation does.
        /// </summary>
        private void SetupBebopHandler()
        {
            //  Global Attribute Configuration Inside Bebop
            m_TdPvtBebopHandler.DisableFilterDelayTruncation = DisableFilterDelayTruncation;
            m_TdPvtBebopHandler.Alpha = Alpha;
            m_TdPvtBebopHandler.SignalChipRate = SignalChipRate;
            m_TdPvtBebopHandler.SpectralInversion = SpectralInversion;
            m_TdPvtBebopHandler.Enable8PSKFeatures = Enable8PSKFeatures;
            m_TdPvtBebopHandler.EnableHSDPAFeatures = EnableHSDPAFeatures;
            m_TdPvtBebopHandler.ModFormatIDMode = ModFormatIDMode;
            m_TdPvtBebopHandler.ModFormatUserEntryV = ModFormatUserEntryV;
            //  TD-SCDMA-Specific Configuration Setup
            m_TdPvtBebopHandler.TdscdmaSubFrameNumberUnderTest = TdscdmaSubFrameNumberUnderTest;
            m_TdPvtBebopHandler.TdscdmaSubFrameUnderTest = TdscdmaSubFrameUnderTest;
            m_TdPvtBebopHandler.TdscdmaSlotUnderTest = TdscdmaSlotUnderTest;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum = TdscdmaMaxUserNum;
            m_TdPvtBebopHandler.ActiveIDThresholdSettingMode = ActiveIDThresholdSettingMode;
            m_TdPvtBebopHandler.ActiveIDPowerThreshold = ActiveIDPowerThreshold;
            m_TdPvtBebopHandler.TdscdmaScrambleCodeID = TdscdmaScrambleCodeID;
            m_TdPvtBebopHandler.TdscdmaBaseMidAmbleID = TdscdmaBaseMidAmbleID;
            m_TdPvtBebopHandler.PhaseRotateEstimateFlag = PhaseRotateEstimateFlag;
            m_TdPvtBebopHandler.FrequencyReference = FrequencyReference;
            m_TdPvtBebopHandler.UpDnSwitchPoint = UpDnSwitchPoint;
            m_TdPvtBebopHandler.TdscdmaDLPilotID = TdscdmaDLPilotID;
            m_TdPvtBebopHandler.EvmIncludingIQOffset = EvmIncludingIQOffset;
            m_TdPvtBebopHandler.UseMultiChannelEstimator = UseMultiChannelEstimator;
            m_TdPvtBebopHandler.ActiveIDMode = ActiveIDMode;
            m_TdPvtBebopHandler.ActiveStatusV = ActiveStatusV;
            m_TdPvtBebopHandler.MidambleShiftPowerMode = MidambleShiftPowerMode;
            m_TdPvtBebopHandler.MidambleShiftsCodeChannelEntryV = MidambleShiftsCodeChannelEntryV;
            m_TdPvtBebopHandler.PhaseRotateCodeChannelEntryV = PhaseRotateCodeChannelEntryV;
            m_TdPvtBebopHandler.TdscdmaMidAmbleDerivationDirection = TdscdmaMidAmbleDerivationDirection;
            m_TdPvtBebopHandler.TdscdmaSubFrameBoundaryStart = TdscdmaSubFrameBoundaryStart;
            m_TdPvtBebopHandler.TdscdmaSubFrameOffset = TdscdmaSubFrameOffset;
            m_TdPvtBebopHandler.TdscdmaSOADLPilotID = TdscdmaSOADLPilotID;
            m_TdPvtBebopHandler.TdscdmaULPilotID = TdscdmaULPilotID;
            m_TdPvtBebopHandler.TdscdmaRelativeTimingReference = TdscdmaRelativeTimingReference;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum0 = TdscdmaMaxUserNum0;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum1 = TdscdmaMaxUserNum1;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum2 = TdscdmaMaxUserNum2;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum3 = TdscdmaMaxUserNum3;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum4 = TdscdmaMaxUserNum4;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum5 = TdscdmaMaxUserNum5;
            m_TdPvtBebopHandler.TdscdmaMaxUserNum6 = TdscdmaMaxUserNum6;
            m_TdPvtBebopHandler.ActiveSlotThresholdIndB = ActiveSlotThresholdIndB;
            m_TdPvtBebopHandler.NoPilot = NoPilot;
            m_TdPvtBebopHandler.MBDFlag = MBDFlag;
            // Always set to true here, because RunCooperatedCalcuation reads
            // TdscdmaFilteredResampledV and its delay after Execute.
            m_TdPvtBebopHandler.CreateResampledVectorFlag = true;
            m_TdPvtBebopHandler.TDSCDMAMultiCarrierFilterOn = TDSCDMAMultiCarrierFilterOn;
            m_TdPvtBebopHandler.MidambleShiftMode = MidambleShiftMode;
            m_TdPvtBebopHandler.MidambleShiftsUserEntryV = MidambleShiftsUserEntryV;
            m_TdPvtBebopHandler.FrameTriggerOn = FrameTriggerOn;
            m_TdPvtBebopHandler.FrameTriggerDelayInSeconds = FrameTriggerDelayInSeconds;
            m_TdPvtBebopHandler.CarrierFreqShiftFlag = CarrierFreqShiftFlag;
            m_TdPvtBebopHandler.CarrierFreqOffset = CarrierFreqOffset;
        }

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// FindSlot
        ///        Parameters:
        /// <param name="entireCaptureTime"></param>    -- time of the whole capture
        /// <param name="expectWidthArray"></param>     -- expected slot widths
        /// <param name="maxMagSqrFloat"></param>       -- max square power of the raw data
        /// <param name="slotFound"></param>            -- whether a slot was found
        /// <param name="numOfSlotsFound"></param>      -- number of slots found
        /// </summary>
        // -----------------------------------------------------------------------
        private void FindSlot(double entireCaptureTime, double[] expectWidthArray, float maxMagSqrFloat, out bool slotFound, out int numOfSlotsFound)
        {
            // Reads m_rawMagSqrData and mActualSampleInterval, so ConvertToMagSqr and the interval
            // setup must have run first. On success it writes the slot start, width and merge
            // points.
            int rawLength;
            double chipTime = CHIP_TIME;
            // This starting value is only a default; every return path below overwrites slotFound.
            slotFound = SlotFound;
            // An empty trace cannot hold a slot, so the method returns with nothing found.
            if (m_rawMagSqrData.Length == 0)
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            // Search bound for the threshold crossing below.
            rawLength = m_rawMagSqrData.Length;
            double maxPowerdbM;

            // The peak starts as a linear magnitude-squared value and is converted to dBm in place
            // on the next line.
            maxPowerdbM = maxMagSqrFloat;

            // Uses the two-argument conversion with LIMIT_LEVEL. The result is compared with
            // NoiseFloor and drives the trigger setup.
            maxPowerdbM = m_slopeMop.magSqTodBm(maxPowerdbM, LIMIT_LEVEL);

            // A peak below NoiseFloor means there is only noise, so no search is run.
            if (maxPowerdbM < NoiseFloor)
            {
                slotFound = false;
                numOfSlotsFound = 0;
                return;
            }

            // The burst-search trigger depends on the peak. At or below -20 the search uses an
            // absolute level of -48; above -20 it uses a level of -20 in DBDownMax mode, which is
            // relative to the peak.
            if (maxPowerdbM <= -20.0)
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.Absolute;
                m_burstSearchMop.AbsLevel = -48;
            }
            else
            {
                m_burstSearchMop.TrigType = BurstSearchMop.TrigTypeEnum.DBDownMax;
                m_burstSearchMop.Level = -20;
            }
            // With loops = 1 the loop below runs exactly once, for StartSlot.
            int loops = 1;

            numOfSlotsFound = 0;
            int trigPointIndex = 0;

            // numOfSlotsFound is zeroed on every failure branch, so after the single pass it is
            // either 0 or 1.
            for (int slotNumber = StartSlot; slotNumber < StartSlot + loops; slotNumber++)
            {
                // With an RF burst or video trigger, the trigger point comes from TriggerDelay and
                // not from the data. For example, a delay of -10 µs at 5.333E-7 s gives 18.75,
                // truncated to index 18.
                if (TrigSrc == Agilent.SA.MAC.PhysicsEnums.TriggerSource.RFBurst || TrigSrc == Agilent.SA.MAC.PhysicsEnums.TriggerSource.Video)
                {
                    trigPointIndex = (int)(0 - TriggerDelay / mActualSampleInterval);
                }
                else
                {
                    // Otherwise the trigger point is the first sample within 10 dB of the peak.
                    // For example, a peak of -20 dBm gives a threshold of 10^-3 in linear
                    // magnitude-squared units.
                    float threshold = (float)Math.Pow(10, (maxPowerdbM - 10) / 10);

                    // Scans from the first sample and stops at the first value at or above the
                    // threshold.
                    for (int i = 0; i < rawLength; i++)
                    {
                        if (m_rawMagSqrData[i] >= threshold)
                        {
                            trigPointIndex = i;
                            break;
                        }
                    }

                    // Index 0 also means failure here, so a crossing at the very first sample is
                    // treated the same as no crossing.
                    if (trigPointIndex == 0)
                    {
                        slotFound = false;
                        numOfSlotsFound = 0;
                        return;
                    }
                }

                // Use trigIndex to get burst search start point and stop point

                int mlsTrigIndex = trigPointIndex;

                // 16 chips on each side of the trigger, which is 12.5 µs. Convert.ToInt32 rounds
                // to the nearest integer, so 12.5 µs / 5.333E-7 s = 23.4375 gives 23 points.
                int burstSearchPointNumBeforeTrigIndex = Convert.ToInt32(chipTime * 16 / mActualSampleInterval);
                int burstSearchPointNumAfterTrigIndex = Convert.ToInt32(chipTime * 16 / mActualSampleInterval);

                int mlsOffset = mlsTrigIndex - burstSearchPointNumBeforeTrigIndex;
                int mlsStop = mlsTrigIndex + burstSearchPointNumAfterTrigIndex;
                // The allowed slot width runs from the expected width minus 24 chips (18.75 µs) to
                // plus 12 chips (9.375 µs). ExpectSlotWidthTime is indexed by StartSlot, so it
                // needs more than StartSlot entries.
                double minOn = expectWidthArray[StartSlot] - chipTime * 24;
                double maxOn = expectWidthArray[StartSlot] + chipTime * 12;
                // burst search
                m_burstSearchMop.Offset = 0;
                // Search settings fixed for this engine: trigger delta 3.0, edge time 10 µs, and
                // the MinOn and MaxOn width range. The noise floor comes from the engine's
                // property.
                m_burstSearchMop.TrigDelta = 3.0;
                m_burstSearchMop.EdgeTime = 10e-6;
                m_burstSearchMop.MinOn = minOn;
                m_burstSearchMop.MaxOn = maxOn;
                m_burstSearchMop.NoiseFloor = NoiseFloor;
                // The search gets 9 attempts.
                m_burstSearchMop.Attempts = 9;
                // Searches the whole magnitude-squared trace, with the capture time as its time
                // span.
                m_burstSearchMop.operateLseqTDSCDMA(m_rawMagSqrData, entireCaptureTime);
                // R_error of 0 means the search returned a burst. Its width is then checked again
                // in seconds against the same MinOn and MaxOn.
                if (m_burstSearchMop.R_error == 0)
                {
                    bool valid = true;
                    // R_width is in points, so it is multiplied by the sample interval. For
                    // example, 1242 points × 5.333E-7 s ≈ 662.4 µs.
                    if ((m_burstSearchMop.R_width * mActualSampleInterval < minOn)
                        || (m_burstSearchMop.R_width * mActualSampleInterval > maxOn))
                    {
                        valid = false;
                    }
                    if (!valid)  // burst search found a burst but width is too large/small to be valid slot
                    {
                        slotFound = false;
                        numOfSlotsFound = 0;
                    }
                    else
                    {
                        // Start and width are taken in points, straight from the search result.
                        m_slotStartPoint = m_burstSearchMop.R_start;
                        m_slotWidthPoint = m_burstSearchMop.R_width;
                        // On this path the merge window is exactly the slot, unlike the handler
                        // path, which widens it around the slot.
                        m_mergeStartPoint = m_slotStartPoint;
                        m_mergeStopPoint = m_slotStartPoint + m_slotWidthPoint;
                        // Only a burst that passes the width check is counted.
                        numOfSlotsFound++;
                    }
                }
                else
                {
                    // A search error leaves no slot and no count.
                    slotFound = false;
                    numOfSlotsFound = 0;
                }

            }
            // The final flag follows the count, not the intermediate assignments inside the loop.
            if (numOfSlotsFound > 0)
            {
                slotFound = true;
                return;
            }
            slotFound = false;
            return;
        }  // end FindSlot(...)
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// CalcSlotPower
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcSlotPower()
        {

            // Mean slot power: the linear average of m_combinedMagSqrDataAvg over [start, start +
            // width), converted to dBm with the input's volts-squared factor.
            double meanPowerdBm = 0.0;
            double totalBurstPower = 0.0;
            // This factor is passed to the three-argument magSqTodBm below.
            double vSqToDbm = ActiveInput.GetVoltsSqToDbm();
            // Without a slot, the mean is set to INVALID_RESULT_VALUE instead of being computed.
            if (SlotFound)
            {
                totalBurstPower = 0;
                // The stop point is exclusive, so exactly m_slotWidthPoint samples are summed.
                int stopPoint = m_slotStartPoint + m_slotWidthPoint;
                for (int i = m_slotStartPoint; i < stopPoint; i++)
                {
                    totalBurstPower += m_combinedMagSqrDataAvg[i];
                }

                // The mean is taken before the conversion. For example, 4 samples summing to 0.004
                // give 0.001.
                meanPowerdBm = m_slopeMop.magSqTodBm(totalBurstPower / m_slotWidthPoint, LIMIT_LEVEL, vSqToDbm);
            }
            else
            {
                meanPowerdBm = INVALID_RESULT_VALUE;
            }

            // AmpCorr is added to the converted mean.
            mMeanPower = meanPowerdBm + AmpCorr;

        }  // end CalcSlotPower()

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Calculate burst results
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcBurstResults()
        {

            // Rise Time Stuff
            double averagePowerWattsRising = 0.0;
            // The falling-edge average is computed separately from the rising one but over the
            // same slot samples, so the two come out equal.
            double averagePowerWattsFalling = 0.0;
            double rampUpPowerLow = 0.0;
            double rampUpPowerHigh = 0.0;
            double rampDownPowerLow = 0.0;
            double rampDownPowerHigh = 0.0;
            int start_point = 0;
            int stop_point = 0;
            int startRamp = 0;

            // All rise results start as invalid and stay that way unless both edge points are
            // found.
            mRampUpStartTime = INVALID_RESULT_VALUE;
            mRampUpStopTime = INVALID_RESULT_VALUE;
            mRampUpTime = INVALID_RESULT_VALUE;


            // Calculations for Rise Time:
            // Calculate the Rise Time.
            //  First we compute the mean power of the on segment
            // Then calculate the 1 percent and 81 percent points
            if (SlotFound)
            {
                // Averages the combined trace over the slot in linear units.
                stop_point = m_slotStartPoint + m_slotWidthPoint;
                for (int k = m_slotStartPoint; k < stop_point; k++)
                {
                    averagePowerWattsRising = averagePowerWattsRising + m_combinedMagSqrDataAvg[k];
                }
                averagePowerWattsRising = averagePowerWattsRising / m_slotWidthPoint;

                // The rise is timed from the first sample above 1 % to the first above 81 % of the
                // slot's mean linear power. For example, a mean of 0.01 gives 0.0001 and 0.0081.
                rampUpPowerLow = averagePowerWattsRising * 0.01;
                // Calculate the 1 percent point for the rise time measurement
                rampUpPowerHigh = averagePowerWattsRising * 0.81;
                // Calculate the 81 percent point for the rise time measurement

                int spanPointNumToSearch = (int)(SamplingFrequency / (1.5e7) * 128);     // search leading 128chips

                // The window spans ± spanPointNumToSearch around the slot start. The span is
                // SamplingFrequency / 1.5e7 × 128; at 5.12e6 Hz that gives 43 points (43.69
                // truncated).
                start_point = m_slotStartPoint - spanPointNumToSearch;
                stop_point = m_slotStartPoint + spanPointNumToSearch;

                // Search for Ramp Start Time
                for (int m = start_point; m < stop_point; m++)
                {
                    // The first sample in the window above the 1 % level is the ramp-up start. Its
                    // index is kept so the stop search begins after it.
                    if (RampUpStartTime == INVALID_RESULT_VALUE && m_combinedMagSqrDataAvg[m] > rampUpPowerLow)
                    {
                        mRampUpStartTime = m * mActualSampleInterval;
                        startRamp = m;
                        break;
                    }
                }

                // The stop search begins one sample after the start. If no start was found,
                // startRamp is still 0, but the pair check below then discards any stop it finds.
                start_point = startRamp + 1;

                // Search for Ramp StopTime
                for (int m = start_point; m < stop_point; m++)
                {
                    // The first later sample above 81 % is the ramp-up stop.
                    if (RampUpStopTime == INVALID_RESULT_VALUE && m_combinedMagSqrDataAvg[m] > rampUpPowerHigh)
                    {
                        mRampUpStopTime = m * mActualSampleInterval;
                        break;
                    }
                }

                // A rise time is reported only when both points exist; otherwise all three rise
                // results are reset to invalid together.
                if (RampUpStartTime != INVALID_RESULT_VALUE && RampUpStopTime != INVALID_RESULT_VALUE)
                {

                    // For example, a start at 100.0 µs and a stop at 100.8 µs give a 0.8 µs rise.
                    mRampUpTime = RampUpStopTime - RampUpStartTime;
                }
                else
                {
                    mRampUpStartTime = INVALID_RESULT_VALUE;
                    mRampUpStopTime = INVALID_RESULT_VALUE;
                    mRampUpTime = INVALID_RESULT_VALUE;
                }
            }
            // End Rise Time Calcs.


            // Start Fall Time Calcs

            startRamp = 0;
            // Fall results also start as invalid. startRamp was reset just above so the rising
            // result cannot leak into the falling one.
            mRampDownStartTime = INVALID_RESULT_VALUE;
            mRampDownStopTime = INVALID_RESULT_VALUE;
            mRampDownTime = INVALID_RESULT_VALUE;

            if (SlotFound)
            {
                // The stop point is exclusive, as in CalcSlotPower.
                stop_point = m_slotStartPoint + m_slotWidthPoint;
                // stop_point needs to be one beyond the end of the burst.
                for (int k = m_slotStartPoint; k < stop_point; k++)
                {
                    averagePowerWattsFalling = averagePowerWattsFalling + m_combinedMagSqrDataAvg[k];
                }
                averagePowerWattsFalling = averagePowerWattsFalling / m_slotWidthPoint;

                // Same 1 % and 81 % levels as the rise, taken from the slot mean.
                rampDownPowerLow = averagePowerWattsFalling * 0.01;
                // Calculate the 1 percent point for the fall time measurement
                rampDownPowerHigh = averagePowerWattsFalling * 0.81;
                // Calculate the 81 percent point for the fall time measurement

                int spanPointNumToSearch = (int)(SamplingFrequency / (1.5e7) * 128);     // search leading 128chips

                // The window is centred on the slot end, which is start + width, with the same
                // point span as the rise search.
                start_point = m_slotStartPoint + m_slotWidthPoint - spanPointNumToSearch;
                stop_point = m_slotStartPoint + m_slotWidthPoint + spanPointNumToSearch;

                // Search for Ramp Start Time
                for (int m = stop_point; m > start_point; m--)
                {
                    // Scans backward from the window end. The first sample above 81 % met this
                    // way, which is the last such sample in the window, becomes the ramp-down
                    // start.
                    if (RampDownStartTime == INVALID_RESULT_VALUE && m_combinedMagSqrDataAvg[m] > rampDownPowerHigh)
                    {
                        mRampDownStartTime = m * mActualSampleInterval;
                        startRamp = m;
                        break;
                    }
                }

                // The stop search runs forward from the sample after the ramp-down start.
                start_point = startRamp + 1;

                // Search for Ramp StopTime
                for (int m = start_point; m < stop_point; m++)
                {
                    // The first sample below 1 % after the start is the ramp-down stop.
                    if (RampDownStopTime == INVALID_RESULT_VALUE && m_combinedMagSqrDataAvg[m] < rampDownPowerLow)
                    {
                        mRampDownStopTime = m * mActualSampleInterval;
                        break;
                    }
                }

                // As with the rise, all three fall results are cleared unless both points were
                // found.
                if (RampDownStartTime != INVALID_RESULT_VALUE && RampDownStopTime != INVALID_RESULT_VALUE)
                {
                    mRampDownTime = RampDownStopTime - RampDownStartTime;
                }
                else
                {
                    mRampDownStartTime = INVALID_RESULT_VALUE;
                    mRampDownStopTime = INVALID_RESULT_VALUE;
                    mRampDownTime = INVALID_RESULT_VALUE;
                }

            }
        }  // end CalcBurstResults()

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// OutputResults
        /// </summary>
        // -----------------------------------------------------------------------
        private void OutputResults()
        {
            // Slot start and width are published in seconds only when a slot was found.
            if (SlotFound)
            {
                // For example, point 512 × 1.953125E-7 gives 100 µs, and 3392 points give 662.5
                // µs.
                SlotStartTime = m_slotStartPoint * ActualSampleInterval;
                SlotWidthTime = m_slotWidthPoint * ActualSampleInterval;
                mNumOfSlotsFound = 1;
            }

            // The target length is one point per chip over the acquisition. For example, 5 ms /
            // 0.78125 µs = 6400 points.
            int newTraceLen = (int)(mAcquisitionTime / CHIP_TIME);
            // DecimateByChip averages the combined trace into mIqDataMagSqr. It may lower
            // newTraceLen to the source length, and it returns the factor actually used.
            decimationFactor = DecimateByChip(m_combinedMagSqrDataAvg, ref mIqDataMagSqr, ref newTraceLen);

            // A factor of 1 means no decimation, so the decimated interval equals the actual one.
            if (decimationFactor > 1)
            {
                mDecimatedSampleInterval = ActualSampleInterval * decimationFactor;
            }
            else
            {
                mDecimatedSampleInterval = ActualSampleInterval;
            }
            // The returned length is used, not the first estimate, so the mask buffers match the
            // trace.
            mDecimatedAcquisitionPoints = newTraceLen;

            // Decimated duration is points times the decimated interval.
            mDecimatedAcquisitionTime = DecimatedAcquisitionPoints * DecimatedSampleInterval;
            // mIqdBm is what CalcSlotResult compares with the masks.
            ConvertWattToDBm(mIqDataMagSqr, ref mIqdBm);

        }  // end OutputResults()

        /// <summary>
        /// 
        ///     Decimate by chip
        ///         Parameters:
        ///             srcMagSqr               --- source, input trace
        ///             dstMagSqr               --- destination, output trace, after decimation
        ///             newNumOfPoints          --- new number of point of destination's trace, for decimaton
        ///         Returns
        ///             return value            --- decimation factor
        /// 
        /// </summary>
        private double DecimateByChip(ArraySegmentEx<float> srcMagSqr, ref ArraySegmentEx<float> dstMagSqr, ref int newNumOfPoints)
        {
            // Null or too-short input, or a target below 2 points, returns factor 1 and leaves the
            // destination untouched.
            if (srcMagSqr == null)
            {
                return 1;
            }
            if (2 > srcMagSqr.Length)
            {
                return 1;
            }
            if (2 > newNumOfPoints)
            {
                return 1;
            }

            // The source length, not an acquisition count, defines how many points are averaged.
            int srcNumOfPoints = srcMagSqr.Length;

            // The destination is sized to the requested length before the copy-or-average choice
            // is made.
            if ((dstMagSqr == null) ||
                (dstMagSqr.MaxLength != newNumOfPoints))
            {
                dstMagSqr = new ArraySegmentEx<float>();
                AllocSegment(dstMagSqr, newNumOfPoints);
            }

            // If the source is no longer than the target, the points are copied one to one and
            // newNumOfPoints shrinks to the source length. The destination buffer keeps its larger
            // allocation.
            if (newNumOfPoints >= srcNumOfPoints)
            {   // if chip time is smaller than sample interval, skip decimation
                newNumOfPoints = srcNumOfPoints;
                for (int i = 0; i < newNumOfPoints; i++)
                {
                    dstMagSqr[i] = srcMagSqr[i];
                }
                return 1;
            }

            // The factor is recomputed from the real lengths. For example, 10000 → 3000 gives
            // 3.333…, so bins run [0,3), [3,6), [6,10), … and each holds 3 or 4 samples.
            double decimationFactor = srcNumOfPoints / (double)newNumOfPoints;     //calc decimationFactor again
            // The += accumulation below relies on every bin starting from zero.
            dstMagSqr.Clear();
            for (int i = 0; i < newNumOfPoints; i++)
            {
                int numOfAddFloat = 0;
                // Bin edges are truncated from i × factor, so consecutive bins share edges with no
                // gaps or overlaps.
                int end = (int)((i + 1) * decimationFactor);
                for (int j = (int)(i * decimationFactor); j < end; j++)
                {
                    numOfAddFloat++;
                    dstMagSqr[i] += srcMagSqr[j];
                }
                // Each bin is divided by its own count, which makes it the mean of its samples
                // even when bin sizes differ.
                dstMagSqr[i] /= numOfAddFloat;
            }
            // The caller multiplies the sample interval by this fractional factor to get the
            // decimated interval.
            return decimationFactor;

        }  // end DecimateByChip(...)

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Do Limit Checking
        /// </summary>
        // -----------------------------------------------------------------------
        private void DoLimitChecking()
        {
            // MobileStation builds only the upper mask. Any other selection goes to the custom
            // mask builder, which also fills the lower mask.
            if (MaskSelection.Equals(LimitMaskType.MobileStation))
            {
                CalcMsMask();
            }
            else
            {
                // The custom builder reads mMeanPower, so CalcSlotPower must have run first.
                CalcCustLimitMaskLevel();
            }

            // Pass/fail is judged against the masks just built, or against the window powers when
            // MomentumCriterion is set.
            CalcSlotResult();

        }  // end DoLimitChecking()
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// CalcPowerResult
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcPowerResult()
        {
            // All windows below are in actual sample points, built from m_slotStartTime and the
            // chip time.
            double sum = 0.0;
            int sampleCount = 0;
            int start_point = 0;
            int end_point = 0;
            double chip_time = CHIP_TIME;
            // Off power is averaged over the window from 48 to 16 chips before the slot start. For
            // example, with the slot at 100 µs and a 0.1953125 µs interval, that is points 320 up
            // to 448.
            start_point = (int)Math.Ceiling((m_slotStartTime - 48 * chip_time) / mActualSampleInterval);
            end_point = (int)Math.Ceiling((m_slotStartTime - 16 * chip_time) / mActualSampleInterval);
            // An end point of 0 marks the window as unusable and gives INVALID_RESULT_VALUE.
            if (end_point != 0)
            {
                sampleCount = 0;
                for (int i = start_point; i < end_point; i++)
                {
                    sum += m_combinedMagSqrDataAvg[i];
                    sampleCount++;
                }
                // If the window is empty, sampleCount is 0 and the result is 10*log10(0/0), which is not a
                // number.
                mOffPower = 10 * Math.Log10(sum / sampleCount) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;
            }
            else
            {
                mOffPower = INVALID_RESULT_VALUE;
            }
            // Maximum over the first mActualAcquisitionPoints samples, seeded with sample 0.
            sum = m_combinedMagSqrDataAvg[0];
            for (int i = 1; i < mActualAcquisitionPoints; i++)
            {
                if (m_combinedMagSqrDataAvg[i] > sum)
                    sum = m_combinedMagSqrDataAvg[i];
            }
            // Converted with the input's volts-squared factor and AmpCorr, as the other window
            // powers are.
            mMaxPower = 10 * Math.Log10(sum) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;
            // 999 seeds the minimum search. Only positive samples count, so a zero sample cannot
            // drive log10 to minus infinity.
            sum = 999;
            for (int i = 0; i < mActualAcquisitionPoints; i++)
            {
                // A sample must be both below the current minimum and above zero to be taken.
                if (m_combinedMagSqrDataAvg[i] < sum && m_combinedMagSqrDataAvg[i] > 0)
                    sum = m_combinedMagSqrDataAvg[i];
            }
            // If no sample is positive, the minimum stays at the 999 seed.
            mMinPower = 10 * Math.Log10(sum) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;

            // The "before" window runs from sample 0 up to 33 chips before the slot start, rounded
            // down. With the slot at 100 µs, (100 − 25.78125) / 0.1953125 = 380.
            end_point = (int)Math.Floor((m_slotStartTime - 33 * chip_time) / mActualSampleInterval);
            // It is used only if the end point falls inside the acquisition and is above 0.
            if (end_point > 0 && end_point < mActualAcquisitionPoints)
            {
                sampleCount = 0;
                sum = 0;
                for (int i = 0; i < end_point; i++)
                {
                    sum += m_combinedMagSqrDataAvg[i];
                    sampleCount++;
                }
                // Mean linear power of the window, converted to dBm.
                mOffPowerBefore = 10 * Math.Log10(sum / sampleCount) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;
            }
            else
            {
                mOffPowerBefore = INVALID_RESULT_VALUE;
            }

            // The -50 dBm check window runs from 33 to 13 chips before the slot start. With the
            // slot at 100 µs that is points 380 up to 460, an 80-point span. The 13-chip edge
            // equals the 52-point lead of the merge start.
            start_point = (int)Math.Ceiling((m_slotStartTime - 33 * chip_time) / mActualSampleInterval);
            // The end point is rounded down and the start rounded up, so the window has no partial
            // samples.
            end_point = (int)Math.Floor((m_slotStartTime - 13 * chip_time) / mActualSampleInterval);
            // As with off power, only an end point of 0 makes this window invalid.
            if (end_point != 0)
            {
                sampleCount = 0;
                sum = 0;
                for (int i = start_point; i < end_point; i++)
                {
                    sum += m_combinedMagSqrDataAvg[i];
                    sampleCount++;
                }
                mNeg50dBmPower = 10 * Math.Log10(sum / sampleCount) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;
            }
            else
            {
                mNeg50dBmPower = INVALID_RESULT_VALUE;
            }
           
            // The "after" window starts 172 chips (134.375 µs) after the slot start for StartSlot
            // 2, and 860 chips (671.875 µs) after it otherwise. 860 chips is the same span used
            // for the merge stop.
            if (StartSlot == 2)//slot 0
            {
                start_point = (int)Math.Ceiling((m_slotStartTime + 172 * chip_time) / mActualSampleInterval);  //172chips
            }
            else
            {
                start_point = (int)Math.Ceiling((m_slotStartTime + 860 * chip_time) / mActualSampleInterval);  //860chips
            }
            // The window runs from there to the last acquired sample. If it starts past the end,
            // the result is INVALID_RESULT_VALUE.
            if (start_point < mActualAcquisitionPoints)
            {
                sampleCount = 0;
                sum = 0;
                for (int i = start_point; i < mActualAcquisitionPoints; i++)
                {
                    sum += m_combinedMagSqrDataAvg[i];
                    sampleCount++;
                }
                // Mean linear power from the start point to the end of the acquisition, converted
                // to dBm.
                mOffPowerAfter = 10 * Math.Log10(sum / sampleCount) + IoUtils.GetVoltsSqToDbmForInput() + AmpCorr;
            }
            else
            {
                mOffPowerAfter = INVALID_RESULT_VALUE;
            }
           
        }  // end CalcPowerResult()

        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Convert Watt to DBm
        ///        
        ///        Parameters:
        ///        <param name="input"></param>     --- Input array.
        ///        <param name="output"></param>    --- Output array that need to be calculatd.
        /// </summary>
        // -----------------------------------------------------------------------
        private void ConvertWattToDBm(ArraySegmentEx<float> input, ref ArraySegmentEx<float> output)
        {
            // allocate the new output values
            if ((output == null) || // make sure we don't illegaly-access a null array
                (output.MaxLength != input.Length))
            {
                // The output is reallocated to the input length when the size differs, and the new
                // buffer is passed back through the ref parameter.
                output = new ArraySegmentEx<float>();
                AllocSegment(output, input.Length);
            }
            // Holds the input's volts-squared to dBm factor.
            double voltsSqToDbm = IoUtils.GetVoltsSqToDbmForInput();

            // Each value goes through the two-argument magSqTodBm with LIMIT_LEVEL, and AmpCorr is
            // added afterwards.
            for (int i = 0; i < input.Length; i++)
                output[i] = (float)(m_slopeMop.magSqTodBm(input[i], LIMIT_LEVEL)+AmpCorr);

        }  // end ConvertWattToDBm()
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// calculate mobile station mask
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcMsMask()
        {
            int end_point;
            int start_point;
            double chip_time = CHIP_TIME;
            // The upper mask is sized to the decimated trace so it can be compared point by point
            // with mIqdBm.
            if (m_upperLimitMaskDecimated == null ||
                m_upperLimitMaskDecimated.MaxLength != mDecimatedAcquisitionPoints)
            {
                m_upperLimitMaskDecimated = new ArraySegmentEx<float>();
                AllocSegment(m_upperLimitMaskDecimated, mDecimatedAcquisitionPoints);
            }
            // The base level everywhere is -65.
            for (int i = 0; i < mDecimatedAcquisitionPoints; i++)
                m_upperLimitMaskDecimated[i] = -65;
            // The slot start and end are moved into decimated points by dividing by
            // decimationFactor. The mask then widens by 13 chips before the start and 12 chips
            // after the end. For example, start 2000 with factor 4 and a 0.78125 µs decimated
            // interval gives point 487.
            start_point = (int)Math.Ceiling((m_slotStartPoint / decimationFactor) - 13 * chip_time / mDecimatedSampleInterval);
            // The end is clamped to the trace length just below.
            end_point = (int)Math.Ceiling(((m_slotStartPoint + m_slotWidthPoint) / decimationFactor) + 12 * chip_time / mDecimatedSampleInterval);
            if (end_point > mDecimatedAcquisitionPoints)
            {
                end_point = mDecimatedAcquisitionPoints;
            }
            for (int i = start_point; i < end_point; i++)
            {
                // Over the slot and its margins, the limit sits 0.01 dB above the measured max
                // power.
                m_upperLimitMaskDecimated[i] = (float)(mMaxPower + 0.01);
            }
            // The 20 chips before the slot region are set to -50. In the example, that is points
            // 467 up to 487.
            end_point = start_point;
            // The new end is the old start, and the new start lies 20 chips further back. For
            // example, 20 chips at 0.78125 µs is 20 points.
            start_point = start_point - (int)Math.Ceiling(20 * chip_time / mDecimatedSampleInterval);

            if (end_point > mDecimatedAcquisitionPoints)
            {
                end_point = mDecimatedAcquisitionPoints;
            }
            for (int i = start_point; i < end_point; i++)
            {
                m_upperLimitMaskDecimated[i] = -50;
            }
        }  // end CalcMsMask()
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// CalcCustLimitMaskLevel
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcCustLimitMaskLevel()
        {

            // Both custom masks are sized to the decimated trace before any segment is written.
            if (m_upperLimitMaskDecimated == null || m_upperLimitMaskDecimated.MaxLength != mDecimatedAcquisitionPoints)
            {
                m_upperLimitMaskDecimated = new ArraySegmentEx<float>();
                AllocSegment(m_upperLimitMaskDecimated, mDecimatedAcquisitionPoints);
            }
            // The lower mask is built only here, so CalcSlotResult reads it only for the custom
            // mask type.
            if (m_lowerLimitMaskDecimated == null || m_lowerLimitMaskDecimated.MaxLength != mDecimatedAcquisitionPoints)
            {
                m_lowerLimitMaskDecimated = new ArraySegmentEx<float>();
                AllocSegment(m_lowerLimitMaskDecimated, mDecimatedAcquisitionPoints);
            }

            int EndPoints;
            int StartPoints;
            // The lower mask is written only when the absolute, relative and time arrays all have
            // exactly 4 entries. Otherwise the buffer keeps whatever it already held.
            if (CustomLowMaskAbs.Length == 4 && CustomLowMaskRel.Length == 4 && CustomLowMaskTime.Length == 4)
            {

                // Each level is the higher of the absolute limit and the mean power minus the
                // relative limit. For example, abs -60, mean -10 and rel 40 give max(-60, -50) =
                // -50.
                if ((CustomLowMaskAbs[0] > (mMeanPower - CustomLowMaskRel[0])))
                {
                    for (int j = 0; j < mDecimatedAcquisitionPoints; j++)
                    {
                        m_lowerLimitMaskDecimated[j] = (float)(CustomLowMaskAbs[0]);
                    }
                }
                else
                {
                    for (int j = 0; j < mDecimatedAcquisitionPoints; j++)
                    {
                        m_lowerLimitMaskDecimated[j] = (float)(mMeanPower - (double)CustomLowMaskRel[0]);
                    }
                }

                // Entry 0 fills the whole trace first. Entries 1 to 3 then overwrite the spans
                // from time[0] to time[1], time[1] to time[2] and time[2] to time[3].
                for (int i = 0; i < 3; i++)
                {
                    // Times are in seconds and are converted to decimated points by rounding up.
                    // For example, 50 µs / 0.78125 µs = 64.
                    StartPoints = (int)Math.Ceiling(CustomLowMaskTime[i] / mDecimatedSampleInterval);
                    EndPoints = (int)Math.Ceiling(CustomLowMaskTime[i + 1] / mDecimatedSampleInterval);
                    // A span starting past the trace end collapses to an empty span at the end.
                    if (StartPoints > mDecimatedAcquisitionPoints)
                    {
                        StartPoints = mDecimatedAcquisitionPoints;
                        EndPoints = mDecimatedAcquisitionPoints;
                    }
                    // A span that runs past the end is cut to the trace length.
                    if (EndPoints > mDecimatedAcquisitionPoints)
                    {
                        EndPoints = mDecimatedAcquisitionPoints;
                    }

                    // The same higher-of-two rule is applied, using that span's own absolute and
                    // relative entries.
                    if (CustomLowMaskAbs[i + 1] > (mMeanPower - CustomLowMaskRel[i + 1]))
                    {
                        for (int j = StartPoints; j < EndPoints; j++)
                        {
                            m_lowerLimitMaskDecimated[j] = (float)(CustomLowMaskAbs[i + 1]);
                        }
                    }
                    else
                    {
                        for (int j = StartPoints; j < EndPoints; j++)
                        {
                            m_lowerLimitMaskDecimated[j] = (float)(mMeanPower - (double)CustomLowMaskRel[i + 1]);
                        }
                    }

                }
            }

            // The upper mask follows the same 4-entry, higher-of-two, three-span construction as
            // the lower mask.
            if (CustomUpMaskAbs.Length == 4 && CustomUpMaskRel.Length == 4 && CustomUpMaskTime.Length == 4)
            {

                // Entry 0 sets the upper level over the whole trace before the spans are applied.
                if ((CustomUpMaskAbs[0] > (mMeanPower - CustomUpMaskRel[0])))
                {
                    for (int j = 0; j < mDecimatedAcquisitionPoints; j++)
                    {
                        m_upperLimitMaskDecimated[j] = (float)(CustomUpMaskAbs[0]);
                    }
                }
                else
                {
                    for (int j = 0; j < mDecimatedAcquisitionPoints; j++)
                    {
                        m_upperLimitMaskDecimated[j] = (float)(mMeanPower - (double)CustomUpMaskRel[0]);
                    }
                }
                // Spans 1 to 3 overwrite the base level between consecutive time entries.
                for (int i = 0; i < 3; i++)
                {
                    StartPoints = (int)Math.Ceiling(CustomUpMaskTime[i] / mDecimatedSampleInterval);
                    EndPoints = (int)Math.Ceiling(CustomUpMaskTime[i + 1] / mDecimatedSampleInterval);
                    if (StartPoints > mDecimatedAcquisitionPoints)
                    {
                        StartPoints = mDecimatedAcquisitionPoints;
                        EndPoints = mDecimatedAcquisitionPoints;
                    }
                    if (EndPoints > mDecimatedAcquisitionPoints)
                    {
                        EndPoints = mDecimatedAcquisitionPoints;
                    }
                    // The span level is the larger of the absolute value and the mean minus the
                    // relative value.
                    if (CustomUpMaskAbs[i + 1] > (mMeanPower - CustomUpMaskRel[i + 1]))
                    {
                        for (int j = StartPoints; j < EndPoints; j++)
                        {
                            m_upperLimitMaskDecimated[j] = (float)(CustomUpMaskAbs[i + 1]);
                        }
                    }
                    else
                    {
                        for (int j = StartPoints; j < EndPoints; j++)
                        {
                            m_upperLimitMaskDecimated[j] = (float)(mMeanPower - (double)CustomUpMaskRel[i + 1]);
                        }
                    }
                }
            }
        }  // end CalcCustLimitMaskLevel()
        /////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// CalcSlotResult
        /// </summary>
        // -----------------------------------------------------------------------
        private void CalcSlotResult()
        {
            // The result stays 0 unless a check below trips, which sets it to 1.
            mPassFailOverall = 0;
            // With MomentumCriterion set, the masks are ignored. The result is 1 if the before
            // window is at or above -65, the -50 window at or above -50, or the after window at or
            // above -65 (all in dBm).
            if (MomentumCriterion)
            {
                if ((mOffPowerBefore >= -65.0)
                    || (mNeg50dBmPower >= -50.0)
                    || (mOffPowerAfter >= -65.0))
                {
                    mPassFailOverall = 1;
                }
            }
            else
            {
                // Otherwise the decimated dBm trace is compared point by point with the upper
                // mask, and the loop stops at the first point above it.
                for (int i = 0; i < mDecimatedAcquisitionPoints; i++)
                {
                    if (mIqdBm[i] > m_upperLimitMaskDecimated[i])
                    {
                        mPassFailOverall = 1;
                        break;
                    }
                    // The lower bound is checked only for the custom mask type, since the
                    // mobile-station mask builds no lower mask.
                    if (MaskSelection.Equals(LimitMaskType.CustomLimitMask) == true)
                    {
                        if (mIqdBm[i] < m_lowerLimitMaskDecimated[i])
                        {
                            mPassFailOverall = 1;
                            break;
                        }
                    }
                }
            }
        }  // end CalcSlotResult()

        #region Properties
        public bool RrcFilterIsUsed
        {
            get;
            set;
        }

        public AverageType AverageType
        {
            get;
            set;
        }
        /// <summary>
        /// Picks how RunCooperatedCalcuation fills the merge window on the handler path: always
        /// from this capture for OneTrigsAll, or conditionally for AutoMode.
        /// </summary>
        public ListSequencerCooperationType CooperationType
        {
            get;
            set;
        }
        /// <summary>
        /// MobileStation selects the fixed mask. Any other value selects the custom masks, and
        /// CustomLimitMask also enables the lower-limit check.
        /// </summary>
        public LimitMaskType MaskSelection
        {
            get;
            set;
        }
        /// <summary>
        /// When false, no mask is built and PassFailOverall reads -1.
        /// </summary>
        public bool LimitTestOnOff
        {
            get;
            set;
        }
        /// <summary>
        /// Must have exactly 4 entries, together with CustomLowMaskRel and CustomLowMaskTime, or
        /// the lower mask is not written.
        /// </summary>
        public double[] CustomLowMaskAbs
        {
            get;
            set;
        }
        public double[] CustomLowMaskRel
        {
            get;
            set;
        }
        /// <summary>
        /// Span edges in seconds from the trace start, converted to decimated points by rounding
        /// up.
        /// </summary>
        public double[] CustomLowMaskTime
        {
            get;
            set;
        }
        public int CustomLowMaskPoints
        {
            get;
            set;
        }
        /// <summary>
        /// Same 4-entry rule as the lower arrays, for the upper mask.
        /// </summary>
        public double[] CustomUpMaskAbs
        {
            get;
            set;
        }
        public double[] CustomUpMaskRel
        {
            get;
            set;
        }
        public double[] CustomUpMaskTime
        {
            get;
            set;
        }
        public int CustomUpMaskPoints
        {
            get;
            set;
        }
        public int PointsInResultTrace
        {
            get;
            set;
        }
        /// <summary>
        /// A peak below this level, in dBm, makes FindSlot return no slot. The value is also handed
        /// to the burst search.
        /// </summary>
        public double NoiseFloor
        {
            get;
            set;
        }

        #region... Search for Burst Properties That Control The TDMA Measurements...

        /// <summary>
        /// Selects the timing source and widths on the handler path (2, or 3 to 5), the "after"
        /// window offset in CalcPowerResult, and the index into ExpectSlotWidthTime.
        /// </summary>
        public int StartSlot
        {
            get;
            set;
        }

        public int SlotNum
        {
            get;
            set;
        }

        public double[] ExpectSlotStartTime
        {
            get;
            set;
        }

        /// <summary>
        /// Expected slot widths in seconds, indexed by StartSlot. They set FindSlot's MinOn and
        /// MaxOn.
        /// </summary>
        public double[] ExpectSlotWidthTime
        {
            get;
            set;
        }

        public bool DisableFilterDelayTruncation
        {
            get;
            set;
        }
        public float Alpha
        {
            get;
            set;
        }
        /// <summary>
        /// Set by RunCooperatedCalcuation on each path. CalcBurstResults scales its ramp search
        /// span with it.
        /// </summary>
        public double SamplingFrequency
        {
            get;
            set;
        }
        public float SignalChipRate
        {
            get;
            set;
        }
        public bool SpectralInversion
        {
            get;
            set;
        }
        public bool Enable8PSKFeatures
        {
            get;
            set;
        }
        public bool EnableHSDPAFeatures
        {
            get;
            set;
        }
        public int ModFormatIDMode
        {
            get;
            set;
        }
        public int[] ModFormatUserEntryV
        {
            get;
            set;
        }
        public int TdscdmaSubFrameNumberUnderTest
        {
            get;
            set;
        }
        public int TdscdmaSubFrameUnderTest
        {
            get;
            set;
        }
        public string TdscdmaSlotUnderTest
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum
        {
            get;
            set;
        }
        public int ActiveIDThresholdSettingMode
        {
            get;
            set;
        }
        public float ActiveIDPowerThreshold
        {
            get;
            set;
        }
        public int TdscdmaScrambleCodeID
        {
            get;
            set;
        }
        public int TdscdmaBaseMidAmbleID
        {
            get;
            set;
        }
        public bool PhaseRotateEstimateFlag
        {
            get;
            set;
        }
        public int FrequencyReference
        {
            get;
            set;
        }
        public int UpDnSwitchPoint
        {
            get;
            set;
        }
        public int TdscdmaDLPilotID
        {
            get;
            set;
        }
        public bool EvmIncludingIQOffset
        {
            get;
            set;
        }
        public bool UseMultiChannelEstimator
        {
            get;
            set;
        }
        public int ActiveIDMode
        {
            get;
            set;
        }
        public int[] ActiveStatusV
        {
            get;
            set;
        }
        public int MidambleShiftPowerMode
        {
            get;
            set;
        }
        public int[] MidambleShiftsCodeChannelEntryV
        {
            get;
            set;
        }
        public float[] PhaseRotateCodeChannelEntryV
        {
            get;
            set;
        }
        public bool TdscdmaMidAmbleDerivationDirection
        {
            get;
            set;
        }
        public int TdscdmaSubFrameBoundaryStart
        {
            get;
            set;
        }
        public int TdscdmaSubFrameOffset
        {
            get;
            set;
        }
        public int TdscdmaSOADLPilotID
        {
            get;
            set;
        }
        public int TdscdmaULPilotID
        {
            get;
            set;
        }
        public int TdscdmaRelativeTimingReference
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum0
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum1
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum2
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum3
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum4
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum5
        {
            get;
            set;
        }
        public int TdscdmaMaxUserNum6
        {
            get;
            set;
        }
        public float ActiveSlotThresholdIndB
        {
            get;
            set;
        }
        public bool NoPilot
        {
            get;
            set;
        }
        public bool MBDFlag
        {
            get;
            set;
        }
        public bool TDSCDMAMultiCarrierFilterOn
        {
            get;
            set;
        }
        public int MidambleShiftMode
        {
            get;
            set;
        }
        public int[] MidambleShiftsUserEntryV
        {
            get;
            set;
        }
        public bool FrameTriggerOn
        {
            get;
            set;
        }
        public float FrameTriggerDelayInSeconds
        {
            get;
            set;
        }
        public bool CarrierFreqShiftFlag
        {
            get;
            set;
        }
        public float CarrierFreqOffset
        {
            get;
            set;
        }
        /// <summary>
        /// Amplitude correction in dB, taken from the descriptor in RunCooperatedCalcuation and
        /// added to every dBm result.
        /// </summary>
        public double AmpCorr
        {
            get;
            set;
        }
        /// <summary>
        /// True chooses handler-based slot timing; false chooses the local burst search.
        /// </summary>
        public bool BebopDemod
        {
            get;
            set;
        }
        /// <summary>
        /// Allows decimation through ExecuteTaskIFSpan on the local path, but only for input rates
        /// above 1.875e6 Hz.
        /// </summary>
        public bool Decimation
        {
            get;
            set;
        }
        /// <summary>
        /// Switches pass/fail from mask comparison to the three window power thresholds.
        /// </summary>
        public bool MomentumCriterion
        {
            get;
            set;
        }
        /// <summary>
        /// For RFBurst or Video, FindSlot takes the trigger point from TriggerDelay instead of a
        /// power threshold.
        /// </summary>
        public TriggerSource TrigSrc
        {
            get;
            set;
        }
        #endregion

        #region... Buffers ...

        /// <summary>
        /// Filled by ConvertToMagSqr and released at the end of each RunCooperatedCalcuation, so
        /// this property reads null after that method returns.
        /// </summary>
        public ArraySegmentEx<float> RawMagSqrData
        {
            get
            {
                return m_rawMagSqrData;
            }
            set
            {
                m_rawMagSqrData = value;
            }
        }
        /// <summary>
        /// The trace every result calculation reads. It must be set here, with indices covering the
        /// slot and its windows, before DoCooperatedMeasSpecificCalculations runs.
        /// </summary>
        public ArraySegmentEx<float> CombinedMagSqrDataAvg
        {
            get
            {
                return m_combinedMagSqrDataAvg;
            }
            set
            {
                m_combinedMagSqrDataAvg = value;
            }
        }
        /// <summary>
        /// The chip-decimated linear trace written by OutputResults.
        /// </summary>
        public ArraySegmentEx<float> IqDataMagSqr
        {
            get
            {
                return mIqDataMagSqr;
            }
            set
            {
                mIqDataMagSqr = value;
            }
        }
        /// <summary>
        /// The decimated trace in dBm that the masks are compared with.
        /// </summary>
        public ArraySegmentEx<float> IqdBm
        {
            get
            {
                return mIqdBm;
            }
            set
            {
                mIqdBm = value;
            }
        }
        /// <summary>
        /// The upper mask built by the last limit check, at the decimated resolution.
        /// </summary>
        public ArraySegmentEx<float> UpperLimit
        {
            get
            {
                return m_upperLimitMaskDecimated;
            }
            set
            {
                m_upperLimitMaskDecimated = value;
            }
        }

        #endregion

        #region... Results above that are passed to the GUI...

        /// <summary>
        /// 0 when no check tripped, 1 on a violation, -1 when limit testing is off.
        /// </summary>
        internal double PassFailOverall
        {
            get
            {
                return mPassFailOverall;
            }
        }
        internal double ActualSampleInterval
        {
            get
            {
                return mActualSampleInterval;
            }
        }

        internal double AquisitionTime
        {
            get
            {
                return mAcquisitionTime;
            }
        }

        internal int ActualAcquisitionPoints
        {
            get
            {
                return mActualAcquisitionPoints;
            }
        }

        internal double DecimatedAcquisitionTime
        {
            get
            {
                return mDecimatedAcquisitionTime;
            }
        }

        internal int DecimatedAcquisitionPoints
        {
            get
            {
                return mDecimatedAcquisitionPoints;
            }
        }

        internal double DecimatedSampleInterval
        {
            get
            {
                return mDecimatedSampleInterval;
            }
        }

        /// <summary>
        /// The slot start in seconds, as recomputed at the top of
        /// DoCooperatedMeasSpecificCalculations.
        /// </summary>
        internal double BurstStartTime
        {
            get
            {
                return m_slotStartTime;
            }
        }

        internal double MeanPower
        {
            get
            {
                return mMeanPower;
            }
        }

        internal double RampUpStartTime
        {
            get
            {
                return mRampUpStartTime;
            }
        }

        internal double RampUpStopTime
        {
            get
            {
                return mRampUpStopTime;
            }
        }

        internal double RampUpTime
        {
            get
            {
                return mRampUpTime;
            }
        }

        internal double RampDownStartTime
        {
            get
            {
                return mRampDownStartTime;
            }
        }

        internal double RampDownStopTime
        {
            get
            {
                return mRampDownStopTime;
            }
        }

        internal double RampDownTime
        {
            get
            {
                return mRampDownTime;
            }
        }

        /// <summary>
        /// Reflects the outcome of the last RunCooperatedCalcuation. All result methods read it to
        /// decide whether to compute or report invalid values.
        /// </summary>
        public bool SlotFound
        {
            get
            {
                return mSlotFound;
            }
        }

        internal int NumOfSlotsFound
        {
            get
            {
                return mNumOfSlotsFound;
            }
        }

        /// <summary>
        /// Written by OutputResults only when a slot was found, so otherwise it keeps its earlier
        /// value.
        /// </summary>
        internal double SlotStartTime
        {
            get;
            set;
        }

        internal double SlotWidthTime
        {
            get;
            set;
        }

        internal double OffPower
        {
            get
            {
                return mOffPower;
            }
        }

        internal double MaxPower
        {
            get
            {
                return mMaxPower;
            }
        }

        internal double MinPower
        {
            get
            {
                return mMinPower;
            }
        }

        internal double OffPowerBefore
        {
            get
            {
                return mOffPowerBefore;
            }
        }

        internal double Neg50dBmPower
        {
            get
            {
                return mNeg50dBmPower;
            }
        }

        internal double OffPowerAfter
        {
            get
            {
                return mOffPowerAfter;
            }
        }
        #endregion

        #region  --Properties for output of cooperation of multiple measurement --
        /// <summary>
        /// The slot start in actual sample points. It is exposed so cooperating measurements can
        /// read it or set it before results are calculated.
        /// </summary>
        public int StartPoint
        {
            get
            {
                return m_slotStartPoint;
            }

            set
            {
                m_slotStartPoint = value;
            }
        }
        public int WidthPoints
        {
            get
            {
                return m_slotWidthPoint;
            }

            set
            {
                m_slotWidthPoint = value;
            }
        }

        /// <summary>
        /// The merge window start, in the same sample points as StartPoint. Both paths set it, and
        /// AutoMode can copy it from the primary cooperator.
        /// </summary>
        public int MergeStartPoint
        {
            get
            {
                return m_mergeStartPoint;
            }

            set
            {
                m_mergeStartPoint = value;
            }
        }

        public int MergeStopPoint
        {
            get
            {
                return m_mergeStopPoint;
            }

            set
            {
                m_mergeStopPoint = value;
            }
        }
        #endregion
        #endregion
        // results bit
        private int m_slotStartPoint;
        /// <summary>
        /// The slot width in actual sample points, used as the exclusive span for mean power and
        /// ramp averages.
        /// </summary>
        private int m_slotWidthPoint;
        /// <summary>
        /// Derived from m_slotStartPoint and the sample interval. It anchors all chip-offset
        /// windows in CalcPowerResult.
        /// </summary>
        private double m_slotStartTime;
        /// <summary>
        /// -1 marks the merge window as unset during the handler path.
        /// </summary>
        private int m_mergeStartPoint;
        private int m_mergeStopPoint;

        // measurement data bit
        double decimationFactor = 0.0;
        /// <summary>
        /// Either the engine's own copy of the handler output or a direct alias of the caller's
        /// samples. It is nulled after every cooperated calculation.
        /// </summary>
        private ArraySegmentEx<float> m_iqAcqData;         // the local IQ acquisition data within this meas engine
        private ArraySegmentEx<float> m_rawMagSqrData=null;
        /// <summary>
        /// Only the CombinedMagSqrDataAvg setter writes this field.
        /// </summary>
        private ArraySegmentEx<float> m_combinedMagSqrDataAvg=null;
        private ArraySegmentEx<float> m_lowerLimitMaskDecimated = null;
        /// <summary>
        /// Shared by both mask builders and CalcSlotResult, and reused across calls while its size
        /// stays the same.
        /// </summary>
        private ArraySegmentEx<float> m_upperLimitMaskDecimated = null;

        // output result bit
        //GUI related
        private double mPassFailOverall;
        /// <summary>
        /// The interval of the trace the slot points refer to: 1.953125E-7 s on the handler path,
        /// 5.333…E-7 s after decimation, or the caller's interval otherwise.
        /// </summary>
        private double mActualSampleInterval;

        private double mAcquisitionTime;

        private int mActualAcquisitionPoints;
        private double mDecimatedAcquisitionTime;
        private int    mDecimatedAcquisitionPoints;
        private double mDecimatedSampleInterval;
       

        private double mMeanPower;

        private double mRampUpStartTime;        // Starts HERE!
        private double mRampUpStopTime;         // Stops HERE!
        private double mRampUpTime;             // StopPower - StartPower

        private double mRampDownStartTime;
        private double mRampDownStopTime;
        private double mRampDownTime;

        /// <summary>
        /// Output of DecimateByChip, reused across calls while its size matches.
        /// </summary>
        private ArraySegmentEx<float> mIqDataMagSqr;
        private ArraySegmentEx<float> mIqdBm;
        /// <summary>
        /// Set by RunCooperatedCalcuation and read through SlotFound by every result step.
        /// </summary>
        private bool mSlotFound;
        private int mNumOfSlotsFound;
        
        private double mOffPower;
        
        private double mMaxPower;
        private double mMinPower;
        private double mOffPowerBefore;
        private double mNeg50dBmPower;
        private double mOffPowerAfter;
    }  // end class TdscdmaPvtMeasEngine
}
