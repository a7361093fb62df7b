using System;
using System.Linq;
using Agilent.SAPhysics;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using System.Runtime.Remoting.Lifetime;
using Agilent.SAPhysics.Interfaces17.ComponentInterfaces;
using Keysight.SAPhysics.Interfaces30.HardwareInterfaces;
using Keysight.SA.Instrument.Configuration.Devices;
using Keysight.NativeMemory;
using Keysight.NativeMemory.Arrays;
using Instrument.Shared.AcqSys;
using Instrument.Shared.AcqSys.KtlApdNallatech;
using Agilent.SA.Physics;
using Agilent.SAPhysics.Interfaces20;
using PeriodTrigSyncSource = Agilent.SA.MAC.PhysicsEnums.PeriodTrigSyncSource;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// MacOptBse's MAC engine.  Provides all baseline functionality for analyzers.
    /// </summary>
    public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine
    {
        #region Methods
        /// <summary>
        /// Gets current pulse off measurement mode
        /// </summary>
        private object GetRecycleData()
        {
            // Reads follow a fixed order of priority: APD first, then baseband if that input is
            // active, otherwise RF.
            if (IsApd)
            {
                return (OffLowMedHigh)m_ApdVariables["RecycleData"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (OffLowMedHigh)m_BbVariables["RecycleData"].Value;
            }
            else
            {
                return (OffLowMedHigh)m_RfVariables["RecycleData"].Value;
            }
        }

        /// <summary>
        /// Sets the value of recycle data, so that the RBW filter can recover its transient after being switched back on again
        /// </summary>
        private object SetRecycleData(object nval)
        {
            // The APD handler is optional; its variables are written only when it exists, while
            // baseband and RF are always kept in step so that switching inputs keeps the value.
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["RecycleData"].Value = (OffLowMedHigh)nval;
            }
            m_BbVariables["RecycleData"].Value = (OffLowMedHigh)nval;
            m_RfVariables["RecycleData"].Value = (OffLowMedHigh)nval;

            return GetRecycleData();
        }

        /// <summary>
        /// Get the resource lock guid
        /// </summary>
        private object GetResourceLock()
        {
            if (IsApd)
            {
                return (Guid)(m_ApdVariables["ResourceLock"].Value);
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (Guid)(m_BbVariables["ResourceLock"].Value);
            }
            else
            {
                return (Guid)(m_RfVariables["ResourceLock"].Value);
            }
        }

        /// <summary>
        /// Set the resource lock guid. Multiple acqHandlers need to share the same resource lock to maintain shared soft resource ownership.
        /// </summary>
        private object SetResourceLock(object nval)
        {
            // Every path gets the same Guid so that all handlers count as a single owner of the
            // shared resources.
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["ResourceLock"].Value = (Guid)(nval);
            }
            m_BbVariables["ResourceLock"].Value = (Guid)(nval);
            m_RfVariables["ResourceLock"].Value = (Guid)(nval);
            // Returns the input unchanged instead of reading back from the active path.
            return nval;
        }

        /// <summary>
        /// Get the auto-trigger time, units seconds.  
        /// </summary>
        private object GetAutoTriggerTime()
        {
            return GetDoubleForActiveInput("AutoTriggerTime");
        }
        /// <summary>
        /// Set the auto-trigger time, units seconds.  
        /// </summary>
        private object SetAutoTriggerTime(object nval)
        {
            // Written to both RF and baseband and read from the active input; the APD variable is
            // not touched by this helper.
            SetDoubleForBothRfAndBb("AutoTriggerTime", (double)nval);
            return GetAutoTriggerTime();
        }
        /// <summary>
        /// Gets status of auto-trigger enablement.
        /// </summary>
        /// <returns>true--auto-triggering enabled; false--disabled</returns>
        private object GetAutoTrigger()
        {
            if (IsApd)
            {
                return (bool)m_ApdVariables["AutoTrigger"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (bool)m_BbVariables["AutoTrigger"].Value;
            }
            else
            {
                return (bool)m_RfVariables["AutoTrigger"].Value;
            }
        }
        /// <summary>
        /// Sets state of auto-trigger.
        /// </summary>
        /// <param name="nval">true--Auto-triggering enabled; false--disabled</param>
        private object SetAutoTrigger(object nval)
        {
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["AutoTrigger"].Value = (bool)nval;
            }
            m_BbVariables["AutoTrigger"].Value = (bool)nval;
            m_RfVariables["AutoTrigger"].Value = (bool)nval;
            return GetAutoTrigger();
        }

        /// <summary>
        /// The frame trigger settings exist only on the RF path and are stored there whatever input
        /// is active.
        /// </summary>
        private object GetFrameTriggerPeriod()
        {
            return (double)m_RfVariables["FrameTriggerPeriod"].Value;
        }
        private object SetFrameTriggerPeriod(object nval)
        {
            m_RfVariables["FrameTriggerPeriod"].Value = (double)nval;
            return GetFrameTriggerPeriod();
        }
        private object GetFrameTriggerSync()
        {
            return (PeriodTrigSyncSource)m_RfVariables["FrameTriggerSync"].Value;
        }
        private object SetFrameTriggerSync(object nval)
        {
            m_RfVariables["FrameTriggerSync"].Value = (PeriodTrigSyncSource)nval;
            return GetFrameTriggerSync();
        }
        private object GetForceFrameTrigSync()
        {
            return (bool)m_RfVariables["ForceFrameTrigSync"].Value;
        }
        private object SetForceFrameTrigSync(object nval)
        {
            m_RfVariables["ForceFrameTrigSync"].Value = (bool)nval;
            return GetForceFrameTrigSync();
        }
        private object GetFrameTrigOffsetOnce()
        {
            return (double)m_RfVariables["FrameTrigOffsetOnce"].Value;
        }
        private object SetFrameTrigOffsetOnce(object nval)
        {
            m_RfVariables["FrameTrigOffsetOnce"].Value = (double)nval;
            return GetFrameTrigOffsetOnce();
        }
        private object GetFrameTriggerSyncRfBurstBandwidth()
        {
            return (RfBurstTriggerBandwidth)m_RfVariables["FrameTrigSyncRfBurstBandwidth"].Value;
        }
        private object SetFrameTriggerSyncRfBurstBandwidth(object nval)
        {
            m_RfVariables["FrameTrigSyncRfBurstBandwidth"].Value = (RfBurstTriggerBandwidth)nval;
            return GetFrameTriggerSyncRfBurstBandwidth();
        }

        /// <summary>
        /// Get trigger delay, units seconds. 
        /// </summary>
        private object GetTriggerDelay()
        {
            return GetDoubleForActiveInput("TriggerDelay");
        }
        /// <summary>
        /// Set trigger delay, units seconds. 
        /// </summary>
        private object SetTriggerDelay(object nval)
        {
            SetDoubleForBothRfAndBb("TriggerDelay", (double)nval);
            return GetTriggerDelay();
        }

        /// <summary>
        /// Get trigger delay state (enabled/disabled)
        /// </summary>
        /// <returns>true--trigger delay enabled; false--disabled</returns>
        object GetTriggerDelayState()
        {
            return GetBoolForActiveInput("TriggerDelayState");
        }
        /// <summary>
        /// Set trigger delay state (enabled/disabled)
        /// </summary>
        /// <param name="nval">true--trigger delay enabled; false--disabled</param>
        object SetTriggerDelayState(object nval)
        {
            SetBoolForBothRfAndBb("TriggerDelayState", (bool)nval);
            return GetTriggerDelayState();
        }

        /// <summary>
        /// Get a delay in points. GetTriggerDelay will reflect delays in time
        /// only if sample frequency is not set to "arbitrary", and intended
        /// to be the normal condition, for baseband triggering.  Might return
        /// different sign for TriggerDelayPoints, so GetTriggerDelay() and
        /// GetTriggerDelayPoints() should not be used except for testing.
        /// </summary>
        private object GetTriggerDelayPoints()
        {
            // The point delay is kept only on RF, so it is independent of the time delay read from
            // the active input.
            return (int)m_RfVariables["TriggerDelayPoints"].Value;
        }
        /// <summary>
        /// Set a delay in points. GetTriggerDelay will reflect delays in time
        /// only if sample frequency is not set to "arbitrary", and intended
        /// to be the normal condition, for baseband triggering.  Might return
        /// different sign for TriggerDelayPoints, so GetTriggerDelay() and
        /// GetTriggerDelayPoints() should not be used except for testing.
        /// </summary>
        /// <param name="nval">number of acquisition points to delay before declaring "trigger".</param>
        private object SetTriggerDelayPoints(object nval)
        {
            m_RfVariables["TriggerDelayPoints"].Value = (int)nval;
            return GetTriggerDelayPoints();
        }
        /// <summary>
        /// Gets length of time to ignore after a trigger event.  Any other trigger events within
        /// this time period are ignored.
        /// </summary>
        private object GetTriggerHoldoff()
        {
            return GetDoubleForActiveInput("TriggerHoldoff");
        }
        /// <summary>
        /// Sets length of time to ignore after a trigger event.  Any other trigger events within
        /// this time period are ignored.
        /// </summary>
        private object SetTriggerHoldoff(object nval)
        {
            SetDoubleForBothRfAndBb("TriggerHoldoff", (double)nval);
            return GetTriggerHoldoff();
        }
        /// <summary>
        /// Gets the trigger holdoff type which controls either defining the time over which the trigger is not active 
        /// until a certain time after the end of the last acquisition, until a certain time after the start of the 
        /// last acquisition, until a ceratin time after the last trigger, until a certain time after the frame 
        /// boundary, or waits for all hardware in the sychonization system to be finished.
        /// </summary>
        private object GetTriggerHoldoffType()
        {
            return (TriggerHoldoffType)m_RfVariables["TriggerHoldoffType"].Value;
        }
        /// <summary>
        /// Sets the trigger holdoff type.
        /// </summary>
        private object SetTriggerHoldoffType(object nval)
        {
            m_RfVariables["TriggerHoldoffType"].Value = (TriggerHoldoffType)nval;
            return GetTriggerHoldoffType();
        }

        /// <summary>
        /// Get the trigger level, units Volts.
        /// </summary>
        private object GetTriggerLevel()
        {
            return GetDoubleForActiveInput("TriggerLevel");
        }
        /// <summary>
        /// Set the trigger level, units Volts.  
        /// </summary>
        private object SetTriggerLevel(object nval)
        {
            SetDoubleForBothRfAndBb("TriggerLevel", (double)nval);
            return GetTriggerLevel();
        }

        /// <summary>
        /// Normalized baseband trigger level.
        /// </summary>
        private object GetTriggerLevelStable()
        {
            // Stored only on the baseband path and returned even when RF is active.
            return (double)m_BbVariables["TriggerLevelStable"].Value;
        }
        /// <summary>
        /// Normalized baseband trigger level.
        /// </summary>
        private object SetTriggerLevelStable(object nval)
        {
            m_BbVariables["TriggerLevelStable"].Value = (double)nval;
            return GetTriggerLevelStable();
        }

        /// <summary>
        /// Gets length of time to ignore after a trigger event. Any other
        /// trigger events are ignored. Value is in increments of the sample
        /// rate.
        /// </summary>
        private object GetTriggerPeriod()
        {
            return (int)m_BbVariables["TriggerPeriod"].Value;
        }
        /// <summary>
        /// Sets length of time to ignore after a trigger event. Any other
        /// trigger events are ignored. Value is in increments of the sample
        /// rate.
        /// </summary>
        private object SetTriggerPeriod(object nval)
        {
            m_BbVariables["TriggerPeriod"].Value = (int)nval;
            return GetTriggerPeriod();
        }

        /// <summary>
        /// Gets length of time to ignore after a trigger event. Any other
        /// trigger events are ignored. Value is in increments of the sample
        /// rate.
        /// </summary>
        private object GetTriggerPeriodTimeShiftIncrement()
        {
            return (double)m_BbVariables["TriggerPeriodTimeShiftIncrement"].Value;
}
        /// <summary>
        /// Sets length of time to ignore after a trigger event. Any other
        /// trigger events are ignored. Value is in increments of the sample
        /// rate.
        /// </summary>
        private object SetTriggerPeriodTimeShiftIncrement(object nval)
        {
            m_BbVariables["TriggerPeriodTimeShiftIncrement"].Value = (double)nval;
            return GetTriggerPeriodTimeShiftIncrement();
        }

        /// <summary>
        /// Get the slope of the trigger signal at which a measurement is triggered (rising, falling, or either).
        /// </summary>
        private object GetTriggerSlope()
        {
            if (IsApd)
            {
                return (TriggerSlope)m_ApdVariables["TriggerSlope"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (TriggerSlope)m_BbVariables["TriggerSlope"].Value;

            }
            else
            {
                return (TriggerSlope)m_RfVariables["TriggerSlope"].Value;
            }
        }
        /// <summary>
        /// Set the slope of the trigger signal at which a measurement is triggered (rising, falling, or either).
        /// </summary>
        private object SetTriggerSlope(object nval)
        {
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["TriggerSlope"].Value = (TriggerSlope)nval;
            }
            m_BbVariables["TriggerSlope"].Value = (TriggerSlope)nval;
            m_RfVariables["TriggerSlope"].Value = (TriggerSlope)nval;

            return GetTriggerSlope();
        }
        // SCPI name: SourceInterface.TriggerSource. Also known as "Trigger Type".
        /// <summary>
        /// Get the [BBIQ] or [RF] trigger source.  [BBIQ] Available types are pulse/manu.
        /// </summary>
        private object GetTriggerSource()
        {
            // Both RF and BB hold a reference to the same APD ACQ, need only set via the global active input type.  
            // Get value from the instrument's parent ACQ.
            if (IsApd)
            {
                return (TriggerSource)m_ApdVariables["TriggerSource"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (TriggerSource)m_BbVariables["TriggerSource"].Value;

            }
            else
            {
                return (TriggerSource)m_RfVariables["TriggerSource"].Value;
            }
        }
        /// <summary>
        /// Set the [BBIQ] or [RF] trigger source.  [BBIQ] Available types are pulse/manu.
        /// </summary>
        private object SetTriggerSource(object nval)
        {
            // Both RF and BB hold a reference to the same APD ACQ, need only set via the global active input type. 
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["TriggerSource"].Value = (TriggerSource)nval;
            }
            m_BbVariables["TriggerSource"].Value = (TriggerSource)nval;
            m_RfVariables["TriggerSource"].Value = (TriggerSource)nval;

            // The baseband aux channel setup depends on the trigger source, so it is recomputed
            // after all paths have the new source.
            SetBBAuxChannelCfAndBw();

            return GetTriggerSource();
        }

        /// <summary>
        /// Get how long the analyzer waits during a measurement for a trigger before automatically taking data.
        /// </summary>
        private object GetTriggerTimeout()
        {
            // Shares the AutoTriggerTime variable with GetAutoTriggerTime, so the two settings
            // always move together.
            return GetDoubleForActiveInput("AutoTriggerTime");
        }
        /// <summary>
        /// Set how long the analyzer waits during a measurement for a trigger before automatically taking data.
        /// </summary>
        private object SetTriggerTimeout(object nval)
        {
            SetDoubleForBothRfAndBb("AutoTriggerTime", (double)nval);
            return GetTriggerTimeout();
        }

        /// <summary>
        /// Get the bandwidth detector used for determining a 10 dB rise or fall in the signal magnitude.
        /// </summary>
        object GetRfBurstTriggerBandwidth()
        {
            return (RfBurstTriggerBandwidth)m_RfVariables["RfBurstTriggerBandwidth"].Value;
        }
        /// <summary>
        /// Set the bandwidth detector used for determining a 10 dB rise or fall in the
        /// signal magnitude. Units are Hz, can be 3 MHz, 5 MHz, 7 MHz, or 10 MHz.
        /// Bandwidth is not implemented via 3-pole filter.
        /// </summary>
        object SetRfBurstTriggerBandwidth(object nval)
        {
            m_RfVariables["RfBurstTriggerBandwidth"].Value = (RfBurstTriggerBandwidth)nval;
            return GetRfBurstTriggerBandwidth();
        }

        /// <summary>
        /// Query the RF burst trigger level reference.  Choices are MINPeak (relative to
        /// minimum peak in signal received), or Internal (relative to an internally-defined
        /// reference level).
        /// </summary>
        object GetRfBurstTriggerLevelType()
        {
            return (RfBurstTriggerLevelType)m_RfVariables["RfBurstTriggerLevelType"].Value;
        }
        /// <summary>
        /// Set the RF burst trigger level reference.  can be MINPeak (relative to
        /// minimum peak in signal received), or Internal (relative to an internally-defined
        /// reference level).
        /// </summary>
        object SetRfBurstTriggerLevelType(object nval)
        {
            m_RfVariables["RfBurstTriggerLevelType"].Value = (RfBurstTriggerLevelType)nval;
            return GetRfBurstTriggerLevelType();
        }


        /// <summary>
        /// Query the use self trigger glitch masking state. Self glitch masking allowed
        /// disabling of trigger hi and lo threshold and reducing the trigger gap to
        /// a smaller internal minimum when the evnet times state is evaluated.
        /// </summary>
        object GetUseTriggerGlitchMask()
        {
            return (bool)m_RfVariables["UseTriggerGlitchMask"].Value;
        }
        /// <summary>
        /// Enable (1, true) and disable (0, false) trigger self glitch masking.
        /// </summary>
        object SetUseTriggerGlitchMask(object nval)
        {
            m_RfVariables["UseTriggerGlitchMask"].Value = (bool)nval;
            return GetUseTriggerGlitchMask();
        }

        /// <summary>
        /// Get the RF burst self glitch masking upper time duration threshold.
        /// </summary>
        object GetTriggerGlitchMaskHi()
        {
            return (double)m_RfVariables["TriggerGlitchMaskHi"].Value;
        }
        /// <summary>
        /// Set the RF burst self glitch masking upper time duration threshold.
        /// </summary>
        object SetTriggerGlitchMaskHi(object nval)
        {
            m_RfVariables["TriggerGlitchMaskHi"].Value = (double)nval;
            return GetTriggerGlitchMaskHi();
        }
        /// <summary>
        /// Get the RF burst self glitch masking lower time duration threshold.
        /// </summary>
        object GetTriggerGlitchMaskLo()
        {
            return (double)m_RfVariables["TriggerGlitchMaskLo"].Value;
        }

        /// <summary>
        /// Set the RF burst self glitch masking lower time duration threshold.
        /// </summary>
        object SetTriggerGlitchMaskLo(object nval)
        {
            m_RfVariables["TriggerGlitchMaskLo"].Value = (double)nval;
            return GetTriggerGlitchMaskLo();
        }


        ///////////////////
        // Configurations
        ///////////////////
        /// <summary>
        /// Get the total number of points to collect.
        /// </summary>
        private object GetAcquisitionPoints()
        {
            if (IsApd)
            {
                return (int)m_ApdVariables["AcquisitionPoints"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // Baseband has no stored point count; it is BlockSize[0] times
                // BlocksPerCapture[0], so the value read back can differ from the one requested
                // once the block size has been rounded.
                int[] blocksPerCapture = (int[])m_BbVariables["BlocksPerCapture"].Value;
                int[] blockSize = (int[])m_BbVariables["BlockSize"].Value;
                return (blockSize[0] * blocksPerCapture[0]);
            }
            else
            {
                return (int)m_RfVariables["AcquisitionPoints"].Value;  // Typical SA use.
            }
        }
        /// <summary>
        /// Set the total number of points to collect.
        /// </summary>
        private object SetAcquisitionPoints(object nval)
        {
            {
                // Values of zero or less leave the baseband block size and time mode unchanged,
                // but they are still written to the RF path below.
                int sNval = (int)nval;
                if (sNval > 0)
                {
                    int[] blocksPerCapture = (int[])m_BbVariables["BlocksPerCapture"].Value;
                    int[] blockSize = (int[])m_BbVariables["BlockSize"].Value;
                    // BlocksPerCapture stays fixed and only the block size is recomputed to reach
                    // the requested total.
                    blockSize[0] = ComputeBbBlockSizeForAcqPts(sNval, blocksPerCapture[0]);
                    // The array is written back through Value so the variable sees a change even
                    // though the same array was modified in place.
                    m_BbVariables["BlockSize"].Value = blockSize;
                    // Clearing time mode records that points, not time, were the last capture
                    // length given, so later bandwidth or rate changes keep the point count.
                    m_BbIsAcqTimeMode = false;
                    // The bandwidth and sample rate are recomputed after the block size changes,
                    // so this call must follow the write above.
                    SetBbChBwAndSampleRate();
                }
                // Make sure RF paths updates state info.
                m_RfVariables["AcquisitionPoints"].Value = sNval;
            }
            return GetAcquisitionPoints();
        }

        /// <summary>
        /// Get the requested acquisition time.
        /// </summary>
        private object GetAcquisitionTime()
        {
            if (IsApd)
            {
                return (double)m_ApdVariables["AcquisitionTime"].Value;
            }
            double result = 0.0;
            // Baseband time is derived from block geometry, not stored: with BlockSize 1000,
            // BlocksPerCapture 2 and SampleRate 1e6, (2000 - 1) / 1e6 gives 1.999e-3 s, because N
            // points span N - 1 sample intervals.
            if (ActiveInput.BasebandIsActive)
            {
                int[] blocksPerCapture = (int[])m_BbVariables["BlocksPerCapture"].Value;
                int[] blockSize = (int[])m_BbVariables["BlockSize"].Value;
                double[] sampleRate = (double[])m_BbVariables["SampleRate"].Value;
                // Only channel A (index 0) of the baseband arrays is used; the other channels do
                // not enter the point count or the time.
                int sAcqPts = (blockSize[0] * blocksPerCapture[0]);
                double treq = ((sAcqPts - 1) / sampleRate[0]);
                result = treq;
            }
            else
            {
                result = (double)m_RfVariables["AcquisitionTime"].Value;
            }
            return result;
        }
        /// <summary>
        /// Set the minimum acquisition time.
        /// </summary>
        private object SetAcquisitionTime(object nval)
        {
            {
                double dNval = (double)nval;
                // A time of zero or less skips the baseband update, and the previous baseband
                // capture length stays in force.
                if (dNval > 0.0)
                {
                    // Points are set before time mode is switched on and before the last time is
                    // stored; SetBbChBwAndSampleRate is then run with all three already in place.
                    SetBbAcqPointsFromTime(dNval);
                    m_BbIsAcqTimeMode = true;
                    // The requested time is kept because the time read back is rebuilt from
                    // rounded points and can differ from it.
                    m_BbLastAcqTimeSet = dNval;
                    SetBbChBwAndSampleRate();
                }
                // Make sure RF paths updates state info.
                m_RfVariables["AcquisitionTime"].Value = dNval;
            }
            return GetAcquisitionTime();
        }

        /// <summary>
        /// True: Data passes through the ADC so that captured data is the full input BW rather than the actual measured BW.
        /// False: Data is low-passed to the measured BW.
        /// </summary>      
        private object GetADCDirect()
        {
            if (IsApd)
            {
                return (bool)m_ApdVariables["ADCDirect"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // Baseband has no ADC-direct variable, so it always reports false; the setter
                // writes only RF.
                return false; /* Parameter not used with Baseband */
            }
            else
            {
                return (bool)m_RfVariables["ADCDirect"].Value;
            }
        }
        /// <summary>
        /// True: Data passes through the ADC so that captured data is the full input BW rather than the actual measured BW.
        /// False: Data is low-passed to the measured BW.
        /// </summary>      
        private object SetADCDirect(object nval)
        {
            m_RfVariables["ADCDirect"].Value = (bool)nval;
            return GetADCDirect();
        }

        /// <summary>
        /// The form of dither that should be applied to IF within the ADC.
        /// </summary>      
        private object GetADCDither()
        {
            // There is no APD branch, so on APD the value comes from RF or baseband even though
            // the setter also writes it to APD.
            if (ActiveInput.BasebandIsActive)
            {
                return (AdcDither)m_BbVariables["ADCDither"].Value;
            }
            else
            {
                return (AdcDither)m_RfVariables["ADCDither"].Value;
            }
        }
        /// <summary>
        /// The form of dither that should be applied to IF within the ADC.
        /// </summary>      
        private object SetADCDither(object nval)
        {
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["ADCDither"].Value = (AdcDither)nval;
            }

            m_BbVariables["ADCDither"].Value = (AdcDither)nval;

            m_RfVariables["ADCDither"].Value = (AdcDither)nval;

            return GetADCDither();
        }
        /// <summary>
        /// True: LO Lock Dithering is ON. False: LO Lock Dithering is OFF
        /// </summary>      
        private object GetLoDither()
        {
            // Only RF keeps LO dither; APD and baseband always report false.
            if (IsApd)
            {
                return false; /* Parameter not used with APD */
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return false; /* Not used with Baseband */
            }
            else
            {
                return (bool)m_RfVariables["LoDither"].Value;  // Typical SA use.
            }
        }
        /// <summary>
        /// True: LO Lock Dithering is ON. False: LO Lock Dithering is OFF
        /// </summary>      
        private object SetLoDither(object nval)
        {
            m_RfVariables["LoDither"].Value = (bool)nval;
            return GetLoDither();
        }

        /// <summary>
        /// Gets the current LO Mixing Mode to use to convert the roof segment and bw segment to image shifted spans.
        /// </summary>
        private object GetLoMixingMode()
        {
            if (IsApd)
            {
                // APD and baseband report the enum default instead of a stored mode.
                return default(ImageShiftMixingLockEnum); /* Feature not applicable when used with APD. */
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return default(ImageShiftMixingLockEnum); /* Feature not applicable when used with BB. */
            }
            else
            {
                return (ImageShiftMixingLockEnum)(m_RfVariables["LoMixingMode"].Value);  // Typical SA use.
            }
        }
        /// <summary>
        /// Sets the LO Mixing Mode to use to convert the roof segment and bw segment to image shifted spans.
        /// This function causes a reconfiguration and reset of the acquistion system.
        /// </summary>
        private object SetLoMixingMode(object nval)
        {
            m_RfVariables["LoMixingMode"].Value = (ImageShiftMixingLockEnum)nval;
            return GetLoMixingMode();
        }

        /// <summary>
        /// [BBIQ] and [APD] allow arbitrary Fs.  [RF] does not.
        /// </summary>
        private object GetArbitrarySampleRate()
        {
            if (IsApd)
            {
                return (bool)m_ApdVariables["ArbitrarySampleRate"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // Baseband always reports true here; the setter writes only RF.
                return true; // BB acquisition can set arbitrary sample rate internally.  Query fails.
            }
            else
            {
                return (bool)m_RfVariables["ArbitrarySampleRate"].Value;  // Typical SA use.
            }
        }
        /// <summary>
        /// [BBIQ] and [APD] allow arbitrary Fs.  [RF] does not.
        /// </summary>
        private object SetArbitrarySampleRate(object nval)
        {
            m_RfVariables["ArbitrarySampleRate"].Value = (bool)nval;
            return GetArbitrarySampleRate();
        }

        /// <summary>
        /// Get center frequency.
        /// Returns valid CF, or REF on [APD], or a CCL acquisition range on [BB].
        /// </summary>
        private object GetCenterFrequency()
        {
            // Only the channel-A element is used for a multi-channel baseband value.
            return GetDoubleForActiveInputChA("CenterFrequency");
        }
        /// <summary>
        /// Set center frequency.
        /// Must be valid on [APD], or a CCL acquisition range on [BB].
        /// </summary>
        private object SetCenterFrequency(object nval)
        {
            SetDoubleForActiveInputChA("CenterFrequency", (double)nval);
            return GetCenterFrequency();
        }

        /// <summary>
        /// Gets the data format of the active input.
        /// </summary>
        private object GetDataFormat()
        {
            if (IsApd)
            {
                return (DataFormat)m_ApdVariables["DataFormat"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (DataFormat)m_BbVariables["DataFormat"].Value;
            }
            else
            {
                return (DataFormat)m_RfVariables["DataFormat"].Value;  // Typical SA use.
            }
        }

        /// <summary>
        /// Sets the data format on all inputs.
        /// </summary>
        private object SetDataFormat(object nval)
        {
            if (m_ApdAcqHandler != null)
            {
                // The value is stored without a cast, so whatever type the caller passes goes into
                // every path.
                m_ApdVariables["DataFormat"].Value = nval;
            }
            m_BbVariables["DataFormat"].Value = nval;
            m_RfVariables["DataFormat"].Value = nval;
            return GetDataFormat();
        }

        /// <summary>
        /// Gets the current RBW filter shape of the RBW hw filter.
        /// </summary>
        private object GetFilterShape()
        {
            if (IsApd)
            {
                return (RBWType)(m_ApdVariables["FilterShape"].Value);
            }
            else if (ActiveInput.BasebandIsActive)
            {
                ChannelFilterShapeEnum[] sCfShape = (ChannelFilterShapeEnum[])(m_BbVariables["ChannelFilterShape"].Value);
                return ToRBWType(sCfShape[0]);
            }
            else
            {
                return (RBWType)(m_RfVariables["FilterShape"].Value);
            }
        }
        /// <summary>
        /// Sets the current RBW filter shape of the RBW hw filter.  This function causes 
        /// a reconfiguration and reset of the acquistion system.
        /// </summary>
        private object SetFilterShape(object nval)
        {
            // When both are used, write the corresponding channel filter choice.
            if (ActiveInput.BasebandIsActive)
            {
                ChannelFilterShapeEnum[] sCfShape =
                    (ChannelFilterShapeEnum[])(m_BbVariables["ChannelFilterShape"].Value);
                sCfShape[0] = ToChannelFilterShape((RBWType)nval);
                // Channel 1 is forced to None unless the baseband input is complex, and otherwise
                // keeps its earlier shape.
                if (BbiqInputCurrentProxy.SystemCurrentPropertyValues.BbiqSignalInput !=
                    BbiqSignalInput.ComplexOutput)
                {
                    // No useful aux filter on real inputs--don't write channel 1.
                    sCfShape[1] = ChannelFilterShapeEnum.None;
                }
                m_BbVariables["ChannelFilterShape"].Value = sCfShape;
            }

            // APD and RF are always written, so they keep the shape even while baseband is active.
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["FilterShape"].Value = (RBWType)nval;
            }

            m_RfVariables["FilterShape"].Value = (RBWType)nval;

            return GetFilterShape();
        }

        /// <summary>
        /// Get the IF filter shape.  This is the V1000 RBW shaping filter used
        /// on [APD], [RF], or the "master" filter for the [BB] channels.
        /// This parameter is ignored for [BB] once ChannelFilterShape is applied--
        /// Use SA.Input.GetFilterShape() to select the ChannelFilterShape for both [BB] and [RF].
        /// </summary>
        private object GetChannelFilterShape()
        {
            if (ActiveInput.BasebandIsActive)
            {
                ChannelFilterShapeEnum[] sCfShape =
                    (ChannelFilterShapeEnum[])(m_BbVariables["ChannelFilterShape"].Value);
                return sCfShape[0];
            }
            else
            {
                return (ChannelFilterShapeEnum)(m_RfVariables["ChannelFilterShape"].Value);
            }
        }
        /// <summary>
        /// Set the IF filter shape.  This is the V1000 RBW shaping filter used
        /// on [APD], [RF], or the "master" filter for the [BB] channels.
        /// This parameter is ignored for [BB] once ChannelFilterShape is applied--
        /// Use SA.Input.GetFilterShape() to select the ChannelFilterShape for both [BB] and [RF].
        /// </summary>
        private object SetChannelFilterShape(object nval)
        {
            // Only the active path is written, so the inactive path keeps its old value, unlike
            // SetFilterShape.
            if (ActiveInput.BasebandIsActive)
            {
                // When [BB] is the input used, write the corresponding channel-A filter choice.
                ChannelFilterShapeEnum[] sCfShape = (ChannelFilterShapeEnum[])(m_BbVariables["ChannelFilterShape"].Value);
                sCfShape[0] = (ChannelFilterShapeEnum)nval;
                m_BbVariables["ChannelFilterShape"].Value = sCfShape;
            }
            else
            {
                m_RfVariables["ChannelFilterShape"].Value = (ChannelFilterShapeEnum)nval;
            }
            return GetChannelFilterShape();
        }


        /// <summary>
        /// Get what tap mode is in use for IF filtering internal to acquisition device, set to None if the device does not have a filter tap setup.
        /// </summary>
        private object GetChannelFilterMode()
        {
            if (ActiveInput.BasebandIsActive)
            {
                ChannelFilterTapMode[] sCfTaps = (ChannelFilterTapMode[])(m_BbVariables["ChannelFilterMode"].Value);
                return sCfTaps[0];
            }
            else
            {
                return (ChannelFilterTapMode)(m_RfVariables["ChannelFilterMode"].Value);
            }
        }
        /// <summary>
        /// Set the tap mode that should be used when a user defines an IF filter shape and corresponding filter taps, set to None if the device does not have a filter tap setup.
        /// </summary>
        private object SetChannelFilterMode(object nval)
        {
            if (ActiveInput.BasebandIsActive)
            {
                ChannelFilterTapMode[] sCfTaps = (ChannelFilterTapMode[])(m_BbVariables["ChannelFilterMode"].Value);
                sCfTaps[0] = (ChannelFilterTapMode)nval;
                m_BbVariables["ChannelFilterMode"].Value = sCfTaps;
            }
            else
            {
                m_RfVariables["ChannelFilterMode"].Value = (ChannelFilterTapMode)nval;
            }
            return GetChannelFilterMode();
        }

        /// <summary>
        /// Get the filter taps used internal to acquisition device.
        /// </summary>
        private object GetChannelFilterTaps()
        {
            if (ActiveInput.BasebandIsActive)
            {
                // Baseband stores taps per receive channel, and only channel A is read and written
                // here.
                return (double[])(m_BbVariables["ChannelFilterTapsRxChA"].Value);
            }
            else
            {
                return (double[])(m_RfVariables["ChannelFilterTaps"].Value);
            }
        }
        /// <summary>
        /// Set the filter taps to use internal to acquisition device.
        /// </summary>
        private object SetChannelFilterTaps(object nval)
        {
            if (ActiveInput.BasebandIsActive)
            {
                m_BbVariables["ChannelFilterTapsRxChA"].Value = (double[])nval;
            }
            else
            {
                m_RfVariables["ChannelFilterTaps"].Value = (double[])nval;
            }
            return GetChannelFilterTaps();
        }

        /// <summary>
        /// Get the number of filter taps used internal to acquisition device.
        /// </summary>
        private object GetChannelFilterTapCount()
        {
            if (ActiveInput.BasebandIsActive)
            {
                int[] sCfTapCount =(int[])(m_BbVariables["ChannelFilterTapCount"].Value);
                return sCfTapCount[0];
            }
            else
            {
                return (int)(m_RfVariables["ChannelFilterTapCount"].Value);
            }
        }
        /// <summary>
        /// Set the number of filter taps to use internal to acquisition device.
        /// </summary>
        private object SetChannelFilterTapCount(object nval)
        {
            if (ActiveInput.BasebandIsActive)
            {
                int[] sCfTapCount = (int[])(m_BbVariables["ChannelFilterTapCount"].Value);
                sCfTapCount[0] = (int)nval;
                m_BbVariables["ChannelFilterTapCount"].Value = sCfTapCount;
            }
            else
            {
                m_RfVariables["ChannelFilterTapCount"].Value = (int)nval;
            }
            return GetChannelFilterTapCount();
        }

        /// <summary>
        /// Get what, if any, delay the filter taps used represents internal to acquisition device.
        /// </summary>
        private object GetChannelFilterDelay()
        {
            if (ActiveInput.BasebandIsActive)
            {
                double[] sCfDelay = (double[])(m_BbVariables["ChannelFilterDelay"].Value);
                return sCfDelay[0];
            }
            else
            {
                return (double)(m_RfVariables["ChannelFilterDelay"].Value);
            }
        }
        /// <summary>
        /// Set what, if any, delay the filter taps used represents internal to acquisition device.
        /// </summary>
        private object SetChannelFilterDelay(object nval)
        {
            if (ActiveInput.BasebandIsActive)
            {
                double[] sCfDelay = (double[])(m_BbVariables["ChannelFilterDelay"].Value);
                sCfDelay[0] = (double)nval;
                m_BbVariables["ChannelFilterDelay"].Value = sCfDelay;
            }
            else
            {
                m_RfVariables["ChannelFilterDelay"].Value = (double)nval;
            }
            return GetChannelFilterDelay();
        }

        /// <summary>
        /// ChannelFilterAlpha does not apply to [RF], returns NaN, but as supported
        /// here, the value is the HW filter alpha.  Set and get are client
        /// sensitive -- the indirect UI path affects both "FilterShape()" and
        /// "ChannelFilterAlpha()".  Direct SCPI access is independent (except in
        /// SARemo).
        /// </summary>       
        private object GetChannelFilterAlpha()
        {
            // Alpha values are only supported in RF mode since there is no associated BB setting
            return (double)(m_RfVariables["ChannelFilterAlpha"].Value);
        }
        private object SetChannelFilterAlpha(object nval)
        {
            // Alpha values are only supported in RF mode since there is no associated BB setting
            m_RfVariables["ChannelFilterAlpha"].Value = (double)nval;
            return GetChannelFilterAlpha();
        }

        /// <summary>
        /// Applies to both [RF] and [BB] -- set and get are client sensitive.
        /// </summary>       
        private object GetChannelFilterBandwidth()
        {
            // Bandwidth and ratio are held only on the RF variable, whatever input is active.
            return (double)(m_RfVariables["ChannelFilterBandwidth"].Value);
        }
        private object SetChannelFilterBandwidth(object nval)
        {
            m_RfVariables["ChannelFilterBandwidth"].Value = (double)nval;

            return GetChannelFilterBandwidth();
        }

        /// <summary>
        /// ChannelFilterBandwidthRatio unclear-- filter will be already implemented.
        /// </summary>       
        private object GetChannelFilterBandwidthRatio()
        {
            return (double)(m_RfVariables["ChannelFilterBandwidthRatio"].Value);
        }
        private object SetChannelFilterBandwidthRatio(object nval)
        {
            m_RfVariables["ChannelFilterBandwidthRatio"].Value = (double)nval;
            return GetChannelFilterBandwidthRatio();
        }

        /// <summary>
        /// Get the hardware display (RBW) filter "3 dB" bandwidth, does not apply to [BB].
        /// </summary>
        private object GetIFBW()
        {
            if (IsApd)
            {
                return (double)m_ApdVariables["IFBW"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // Baseband keeps no IFBW variable of its own, so the value comes from the cached
                // copy set by SetIFBW.
                return m_BbIFBW;
            }
            else
            {
                return (double)m_RfVariables["IFBW"].Value;  // Typical SA use.
            }
        }
        /// <summary>
        /// Set the hardware display (RBW) filter "3 dB" bandwidth.  Gets warning if out of range, resolved to min or max BW.
        /// </summary>
        private object SetIFBW(object nval)
        {
            // On APD only the APD variable is written, and the RF and baseband bandwidths are left
            // unchanged.
            if (IsApd)
            {
                m_ApdVariables["IFBW"].Value = nval;
                return GetIFBW();
            }
            else
            {
                // The RF block clamps the value to its range, so the baseband copy below is taken
                // from the read-back and not from nval.
                m_RfVariables["IFBW"].Value = nval;  // Rf block recomputes and resets to range.
                // Read back RF IFBW.  It imposes limits.
                m_BbIFBW = (double)m_RfVariables["IFBW"].Value;
                SetBbChBwAndSampleRate();
            }
            // On the RF and baseband path this returns the clamped RF value even when RF is the
            // active input.
            return m_BbIFBW;
        }

        // Sample Rate ("Sample Time" APIs for backwards compatibility).
        /// <summary>
        /// The duration of a data point.  For BBIQ, if arbitrary Fs is used, returns 0.
        /// </summary>
        private object GetSampleTime()
        {
            if (IsApd)
            {
                return (double)m_ApdVariables["SampleTime"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // IQ sample rate SA parameter uses sample time (inverse of Fs).
                return m_BbSampleTime;
            }
            else
            {
                return (double)m_RfVariables["SampleTime"].Value;  // Typical SA use.
            }
        }
        /// <summary>
        /// The duration of a data point in seconds.
        /// </summary>
        private object SetSampleTime(object nval)
        {
            // The RF path is the one that validates the sample time, and baseband takes the value
            // it accepts.
            m_RfVariables["SampleTime"].Value = nval;
            m_BbSampleTime = (double)m_RfVariables["SampleTime"].Value;

            // A sample time of zero marks an arbitrary baseband rate, so the channel bandwidth and
            // rate are recomputed only for a positive time.
            if (m_BbSampleTime > 0)
            {
                SetBbChBwAndSampleRate();
            }

            return m_BbSampleTime;
        }

        /// <summary>
        /// Gets the current trace accumulation mode.
        /// </summary>
        private object GetAccumulationMode()
        {
            if (IsApd)
            {
                return (int)m_ApdVariables["AccumulationMode"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                // On baseband this returns the whole per-channel int array, not a single int, so
                // callers must handle both types.
                return (int[])m_BbVariables["AccumulationMode"].Value;
            }
            else
            {
                return (int)m_RfVariables["AccumulationMode"].Value;
            }
        }
        /// <summary>
        /// Sets the trace accumulation mode.
        /// </summary>
        private object SetAccumulationMode(object nval)
        {
            // Returns nval instead of reading back, so any limit a path applies is not reflected
            // in the result.
            SetIntForBothRfAndBbChA("AccumulationMode", (int)nval);
            return nval;
        }

        /// <summary>
        /// Gets the accumulation count.
        /// </summary>
        private object GetAccumulationCount()
        {
            // Accumulation count and period exist only on the RF path and are returned whatever
            // input is active.
            return (int)m_RfVariables["AccumulationCount"].Value;
        }
        /// <summary>
        /// Sets the accumulation count.
        /// </summary>
        private object SetAccumulationCount(object nval)
        {
            m_RfVariables["AccumulationCount"].Value = (int)nval;
            return nval;
        }

        /// <summary>
        /// Gets the accumulation period.
        /// </summary>
        private object GetAccumulationPeriod()
        {
            return (int)m_RfVariables["AccumulationPeriod"].Value;
        }
        /// <summary>
        /// sets the accumulation period.
        /// </summary>
        private object SetAccumulationPeriod(object nval)
        {
            m_RfVariables["AccumulationPeriod"].Value = (int)nval;
            return nval;
        }

        /// <summary>
        /// Get all the frequency mask trigger parameters together (it can also change the widthscale of the mask)
        /// </summary>
        private object GetFrequencyMaskTriggerSetup()
        {
            // The whole setup object is stored and returned as one value, so its fields are never
            // updated one by one.
            return (Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup)(m_RfVariables["FrequencyMaskTriggerSetup"].Value);
        }
        /// <summary>
        /// Set all the frequency mask trigger parameters together (it can also change the widthscale of the mask)
        /// </summary>
        private object SetFrequencyMaskTriggerSetup(object nval)
        {
            m_RfVariables["FrequencyMaskTriggerSetup"].Value = (Agilent.SAPhysics.FrequencyMaskTrigger.FrequencyMaskTriggerSetup)nval;
            // Returns nval without reading back, so the caller sees its own object and not the
            // value the path holds.
            return nval;
        }
        /// <summary>
        /// Gets the current time qualification criterion.
        /// </summary>
        private object GetTriggerTimeQualificationCriterion()
        {
            return (Agilent.Physics.TriggerTimeQualificationCriteria)(m_RfVariables["TriggerTimeQualificationCriterion"].Value);
        }
        /// <summary>
        /// Sets the time qualification criterion to the value given in the input argument.
        /// </summary>
        private object SetTriggerTimeQualificationCriterion(object nval)
        {
            m_RfVariables["TriggerTimeQualificationCriterion"].Value = (Agilent.Physics.TriggerTimeQualificationCriteria)nval;
            return nval;
        }
        private object GetTriggerTimeQualifyDuration1()
        {
            return (double)(m_RfVariables["TriggerTimeQualifyDuration1"].Value);
        }
        private object SetTriggerTimeQualifyDuration1(object nval)
        {
            m_RfVariables["TriggerTimeQualifyDuration1"].Value = (double)nval;
            return nval;
        }
        private object GetTriggerTimeQualifyDuration2()
        {
            return (double)(m_RfVariables["TriggerTimeQualifyDuration2"].Value);
        }
        private object SetTriggerTimeQualifyDuration2(object nval)
        {
            m_RfVariables["TriggerTimeQualifyDuration2"].Value = (double)nval;
            return nval;
        }

        /// <summary>Gets whether or not Fast Capture is activated.</summary>
        private object GetFastCaptureActivated()
        {
            if (IsApd)
            {
                // Fast capture reads use the same APD, then baseband, then RF priority as the
                // other settings.
                return (bool)m_ApdVariables["FastCaptureActivated"].Value;  
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (bool)m_BbVariables["FastCaptureActivated"].Value;
            }
            else
            {
                return (bool)m_RfVariables["FastCaptureActivated"].Value;  // Typical SA use.
            }
        }
        /// <summary>Sets whether or not Fast Capture is activated, returns the new value.</summary>
        private object SetFastCaptureActivated(object nval)
        {
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["FastCaptureActivated"].Value = (bool)nval;
            }

            // The setters write RF before baseband, the reverse of the order used elsewhere, but
            // every path receives the same value.
            m_RfVariables["FastCaptureActivated"].Value = (bool)nval;
            m_BbVariables["FastCaptureActivated"].Value = (bool)nval;
            
            return GetFastCaptureActivated();
        }

        /// <summary>Gets the length of the capture when Fast Capture is activated.</summary>
        private object GetFastCaptureLength()
        {
            if (IsApd)
            {
                return (long)m_ApdVariables["FastCaptureLength"].Value;   
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (long)m_BbVariables["FastCaptureLength"].Value;
            }
            else
            {
                return (long)m_RfVariables["FastCaptureLength"].Value;  // Typical SA use.
            }
        }
        /// <summary>Sets the length of the capture when Fast Capture is activated.</summary>
        private object SetFastCaptureLength(object nval)
        {
            long qnval = (long)nval;
            // The length is held in a long but capped at int.MaxValue before it reaches any path;
            // negative values pass through unchanged.
            if (qnval > int.MaxValue)
            {
                qnval = int.MaxValue;
            }

            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["FastCaptureLength"].Value = qnval;
            }

            m_RfVariables["FastCaptureLength"].Value = qnval;
            m_BbVariables["FastCaptureLength"].Value = qnval;

            return GetFastCaptureLength();
        }

        /// <summary>Gets the data format to retrieve/view the FastCapture Data.</summary>      
        private object GetFastCaptureDataFormat()
        {
            // There is no setter here, so the format is read from the active path only.
            if (IsApd)
            {
                return (FastCaptureDataFormatType)m_ApdVariables["FastCaptureDataFormat"].Value;
            }
            else if (ActiveInput.BasebandIsActive)
            {
                return (FastCaptureDataFormatType)m_BbVariables["FastCaptureDataFormat"].Value;
            }
            else
            {
                return (FastCaptureDataFormatType)m_RfVariables["FastCaptureDataFormat"].Value;
            }
        }

        #endregion
    }
}
