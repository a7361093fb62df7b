/*
 * Maps named acquisition variables onto three per-path stores, m_RfVariables, m_BbVariables and
 * m_ApdVariables, each indexed by a variable name and read or written through Value. Getters unbox
 * the stored object to the type the variable is expected to hold. Most setters write the store and
 * then return the matching getter's result, so callers get the value as read back rather than
 * their input. Variables shared between paths choose their store at call time: IsApd is tested
 * first, then ActiveInput.BasebandIsActive, and the RF store is the fallback. Baseband per-channel
 * values are two-element arrays, where index 0 is channel A (I) and index 1 is channel B (Q); the
 * private helpers at the end hold these lookup rules.
 */
using Agilent.Physics;
using Agilent.SA.GpsaTypes;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Interfaces1;
using Agilent.SAPhysics.Interfaces10;
using Agilent.SAPhysics.Interfaces11;
using Agilent.SAPhysics.Interfaces17;
using Agilent.SAPhysics.Interfaces18;
using Agilent.SAPhysics.Interfaces20;
using Agilent.SAPhysics.Interfaces3;
using Agilent.SAPhysics.Interfaces5;
using Agilent.SAPhysics.Interfaces9;
using Keysight.SAPhysics.Interfaces30;
using System.Collections;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This is the acquisition handler for any combination of RF/IF, APD, or BB/IQ.
    /// It acts like any other acquisition handler within SA Labs. This is a partial
    /// class, and only contains the varibale getters and setters from the IMac API
    /// method GetVariable and SetVariable. To add additional IMac
    /// methods and merge into the overall acquisition handler, simply make an
    /// additionall partial class file with "class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, IMac"
    /// declared in the file.
    /// </summary>
    public partial class RfAndBbIQAcqHandler
    {
        #region Variable Getters
        #region Common Variables

        /// <summary>
        /// Writes the format to every store and returns what GetFastCaptureDataFormat reports
        /// afterwards. The APD and RF stores receive nval unboxed as FastCaptureDataFormatType, and
        /// the BB store receives it unboxed as int.
        /// </summary>
        private object SetFastCaptureDataFormat(object nval)
        {
            // The APD copy is guarded by the handler reference rather than by IsApd, so it is kept
            // in step whenever an APD handler exists, even while APD is not the active path.
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["FastCaptureDataFormat"].Value = (FastCaptureDataFormatType)nval;
            }
            m_RfVariables["FastCaptureDataFormat"].Value = (FastCaptureDataFormatType)nval;
            // The BB store keeps the integer form of the same setting, while APD and RF keep the
            // enum type.
            m_BbVariables["FastCaptureDataFormat"].Value = (int)nval;
            return GetFastCaptureDataFormat();
        }

        // SegmentedCaptureActivated
        private object GetSegmentedCaptureActivated()
        {
            // Every segmented-capture variable from here down to FastSegmentRearm lives only in
            // the RF store, whichever input path is active.
            return (bool)m_RfVariables["SegmentedCaptureActivated"].Value;
        }

        /// <summary>
        /// nval is stored uncast, and the getter then unboxes it as bool, so the returned object is
        /// the read-back value and not nval itself.
        /// </summary>
        private object SetSegmentedCaptureActivated(object nval)
        {
            m_RfVariables["SegmentedCaptureActivated"].Value = nval;
            return GetSegmentedCaptureActivated();
        }

        // SegmentCount
        private object GetSegmentCount()
        {
            return (int)m_RfVariables["SegmentCount"].Value;
        }

        // SegmentTimeout
        private object GetSegmentTimeout()
        {
            // This getter has no cast, so the caller receives whatever object the RF store holds
            // under SegmentTimeout.
            return m_RfVariables["SegmentTimeout"].Value;
        }

        // SegmentCount
        private object SetSegmentCount(object nval)
        {
            // nval is passed through uncast, and the read-back through GetSegmentCount unboxes it
            // as int, so the stored value must be a boxed int for the return to succeed.
            m_RfVariables["SegmentCount"].Value = nval;
            return GetSegmentCount();
        }

        // SegmentTimeout
        private object SetSegmentTimeout(object nval)
        {
            // Neither this setter nor its getter casts, so the timeout round-trips any type the RF
            // store accepts.
            m_RfVariables["SegmentTimeout"].Value = nval;
            return GetSegmentTimeout();
        }

        // SegmentPreTrigger
        private object GetSegmentPreTrigger()
        {
            return (double)m_RfVariables["SegmentPreTrigger"].Value;
        }

        /// <summary>
        /// The pre-trigger time and SegmentPreTriggerPoints are separate entries. This setter
        /// writes only the double entry and leaves the point count as it was.
        /// </summary>
        private object SetSegmentPreTrigger(object nval)
        {
            m_RfVariables["SegmentPreTrigger"].Value = nval;
            return GetSegmentPreTrigger();
        }

        // SegmentPreTriggerPoints
        private object GetSegmentPreTriggerPoints()
        {
            return (int)m_RfVariables["SegmentPreTriggerPoints"].Value;
        }

        /// <summary>
        /// This writes only the point-count entry. SegmentPreTrigger is not recalculated here.
        /// </summary>
        private object SetSegmentPreTriggerPoints(object nval)
        {
            m_RfVariables["SegmentPreTriggerPoints"].Value = nval;
            return GetSegmentPreTriggerPoints();
        }

        // SegmentPostTrigger
        private object GetSegmentPostTrigger()
        {
            return (double)m_RfVariables["SegmentPostTrigger"].Value;
        }

        /// <summary>
        /// The post-trigger time is stored uncast and read back as double. SegmentPostTriggerPoints
        /// is a separate entry and is left unchanged.
        /// </summary>
        private object SetSegmentPostTrigger(object nval)
        {
            m_RfVariables["SegmentPostTrigger"].Value = nval;
            return GetSegmentPostTrigger();
        }

        // SegmentPostTriggerPoints
        private object GetSegmentPostTriggerPoints()
        {
            return (int)m_RfVariables["SegmentPostTriggerPoints"].Value;
        }

        /// <summary>
        /// This writes only the post-trigger point count. The double-valued SegmentPostTrigger
        /// entry is untouched.
        /// </summary>
        private object SetSegmentPostTriggerPoints(object nval)
        {
            m_RfVariables["SegmentPostTriggerPoints"].Value = nval;
            return GetSegmentPostTriggerPoints();
        }

        // SegmentTrigger
        private object GetSegmentTrigger()
        {
            return (PhysicsEnums.TriggerSource)m_RfVariables["SegmentTrigger"].Value;
        }

        /// <summary>
        /// nval is unboxed as TriggerSource before the assignment, so an object of another type
        /// throws before the RF store is written.
        /// </summary>
        private object SetSegmentTrigger(object nval)
        {
            m_RfVariables["SegmentTrigger"].Value = (PhysicsEnums.TriggerSource)nval;
            return GetSegmentTrigger();
        }

        // SegmentTriggerLevel
        private object GetSegmentTriggerLevel()
        {
            return (double)m_RfVariables["SegmentTriggerLevel"].Value;
        }

        /// <summary>
        /// The level is stored uncast, and the read-back unboxes it as double, so the caller must
        /// pass a boxed double.
        /// </summary>
        private object SetSegmentTriggerLevel(object nval)
        {
            m_RfVariables["SegmentTriggerLevel"].Value = nval;
            return GetSegmentTriggerLevel();
        }

        // SegmentTriggerSlope
        private object GetSegmentTriggerSlope()
        {
            return (PhysicsEnums.TriggerSlope)m_RfVariables["SegmentTriggerSlope"].Value;
        }

        /// <summary>
        /// The cast to TriggerSlope runs before the store write, so a wrong type leaves the
        /// previous slope in place.
        /// </summary>
        private object SetSegmentTriggerSlope(object nval)
        {
            m_RfVariables["SegmentTriggerSlope"].Value = (PhysicsEnums.TriggerSlope)nval;
            return GetSegmentTriggerSlope();
        }

        // FixedSegmentLength
        private object GetFixedSegmentLength()
        {
            return (bool)m_RfVariables["FixedSegmentLength"].Value;
        }

        /// <summary>
        /// This writes only the flag. SegmentLength and SegmentLengthPoints stay as they are and
        /// are set through their own setters.
        /// </summary>
        private object SetFixedSegmentLength(object nval)
        {
            m_RfVariables["FixedSegmentLength"].Value = nval;
            return GetFixedSegmentLength();
        }

        // SegmentLength
        private object GetSegmentLength()
        {
            return (double)m_RfVariables["SegmentLength"].Value;
        }

        /// <summary>
        /// The length is stored uncast, and the read-back unboxes it as double.
        /// </summary>
        private object SetSegmentLength(object nval)
        {
            m_RfVariables["SegmentLength"].Value = nval;
            return GetSegmentLength();
        }

        // SegmentLengthPoints
        private object GetSegmentLengthPoints()
        {
            return (int)m_RfVariables["SegmentLengthPoints"].Value;
        }

        /// <summary>
        /// This writes only the point form of the length. The double SegmentLength entry is
        /// separate and is not changed here.
        /// </summary>
        private object SetSegmentLengthPoints(object nval)
        {
            m_RfVariables["SegmentLengthPoints"].Value = nval;
            return GetSegmentLengthPoints();
        }

        // FastSegmentRearm
        private object GetFastSegmentRearm()
        {
            return (bool)m_RfVariables["FastSegmentRearm"].Value;
        }

        /// <summary>
        /// The flag is stored uncast and read back as bool from the RF store only.
        /// </summary>
        private object SetFastSegmentRearm(object nval)
        {
            m_RfVariables["FastSegmentRearm"].Value = nval;
            return GetFastSegmentRearm();
        }

        // PipelinedAcqEnabled
        private object GetPipelinedAcqEnabled()
        {
            // The getter reads from the active path in priority order: APD first, then baseband,
            // then RF. If IsApd is true and baseband is also active, the APD value wins.
            if (IsApd) return (bool)m_ApdVariables["PipelinedAcqEnabled"].Value;
            if (ActiveInput.BasebandIsActive) return (bool)m_BbVariables["PipelinedAcqEnabled"].Value;
            return (bool)m_RfVariables["PipelinedAcqEnabled"].Value;
        }

        /// <summary>
        /// The flag is written to every store that owns a pipelined acquisition, so switching the
        /// active path later finds the same setting. The read-back then comes from whichever store
        /// GetPipelinedAcqEnabled selects.
        /// </summary>
        private object SetPipelinedAcqEnabled(object nval)
        {
            // set for each acq handler that has a pipelined acq (not channel)
            if (m_ApdAcqHandler != null)
            {
                m_ApdVariables["PipelinedAcqEnabled"].Value = (bool)nval;
            }
            // BB and RF are written unconditionally; only the APD copy depends on an APD handler
            // existing.
            m_BbVariables["PipelinedAcqEnabled"].Value = (bool)nval;
            m_RfVariables["PipelinedAcqEnabled"].Value = (bool)nval;
            return GetPipelinedAcqEnabled();
        }
        #endregion

        #region RF Variables

        // AutoAttenuator
        private object GetAutoAttenuator()
        {
            // From here the RF front-end variables mostly use only the RF store. ExternalAtten,
            // MechAttenuation, PreAmpMode, RFCenterFrequency and ExtendIfFlatness also consult
            // IsApd.
            return (bool)m_RfVariables["AutoAttenuator"].Value;
        }

        private object SetAutoAttenuator(object nval)
        {
            m_RfVariables["AutoAttenuator"].Value = (bool)nval;
            return GetAutoAttenuator();
        }

        // ClippingLevel
        private object GetClippingLevel()
        {
            return (double)m_RfVariables["ClippingLevel"].Value;
        }

        private object SetClippingLevel(object nval)
        {
            // Unboxing with (double) requires an exact boxed double. A boxed int such as 5 throws
            // InvalidCastException here, so callers must pass 5.0.
            m_RfVariables["ClippingLevel"].Value = (double)nval;
            return GetClippingLevel();
        }

        // ElecAttenuation
        private object GetElecAttenuation()
        {
            return (double)m_RfVariables["ElecAttenuation"].Value;
        }

        private object SetElecAttenuation(object nval)
        {
            // The attenuation is stored uncast, and GetElecAttenuation unboxes it as double on the
            // way back.
            m_RfVariables["ElecAttenuation"].Value = nval;
            return GetElecAttenuation();
        }

        private object GetElecAttBypass()
        {
            // ElecAttBypass is a separate RF entry from ElecAttenuation; changing one does not
            // change the other here.
            return (bool)m_RfVariables["ElecAttBypass"].Value;
        }

        private object SetElecAttBypass(object nval)
        {
            m_RfVariables["ElecAttBypass"].Value = nval;
            return GetElecAttBypass();
        }

        // ExternalAtten
        private object GetExternalAtten()
        {
            // APD keeps its own copy. Only IsApd is tested, so while baseband is active this still
            // reads the RF entry.
            if (IsApd)
                return (double)m_ApdVariables["ExternalAtten"].Value;
            return (double)m_RfVariables["ExternalAtten"].Value;
        }

        /// <summary>
        /// The setter writes the same store the getter reads: the APD store when IsApd, otherwise
        /// the RF store, including while baseband is active.
        /// </summary>
        private object SetExternalAtten(object nval)
        {
            if (IsApd)
                m_ApdVariables["ExternalAtten"].Value = (double)nval;
            else
                m_RfVariables["ExternalAtten"].Value = (double)nval;
            return GetExternalAtten();
        }

        // GateLevel
        private object GetGateLevel()
        {
            return (double)m_RfVariables["GateLevel"].Value;
        }

        private object SetGateLevel(object nval)
        {
            // The level is unboxed as double before storing, so a non-double nval throws before
            // the RF entry changes.
            m_RfVariables["GateLevel"].Value = (double)nval;
            return GetGateLevel();
        }

        // GateMethod
        private object GetGateMethod()
        {
            // The gate method is unboxed as PhysicsGateMethod, which is the same enum the setter
            // accepts.
            return (PhysicsEnums.PhysicsGateMethod)m_RfVariables["GateMethod"].Value;
        }

        private object SetGateMethod(object nval)
        {
            m_RfVariables["GateMethod"].Value = (PhysicsEnums.PhysicsGateMethod)nval;
            return GetGateMethod();
        }

        // GateRecoveryMode
        private object GetGateRecoveryMode()
        {
            // GateRecoveryMode is stored and returned as the same type, with no translation.
            return (GateRecoveryMode)m_RfVariables["GateRecoveryMode"].Value;
        }

        private object SetGateRecoveryMode(object nval)
        {
            m_RfVariables["GateRecoveryMode"].Value = (GateRecoveryMode)nval;
            return GetGateRecoveryMode();
        }

        // GateControl
        private object GetGateControl()
        {
            // The value is stored as GateType, not as the PhysicsEnums.GateControl that the setter
            // takes.
            return (GateType)m_RfVariables["GateControl"].Value;
        }

        /// <summary>
        /// The setter translates PhysicsEnums.GateControl into the stored GateType: Edge becomes
        /// GateType.GateEdge and Level becomes GateType.GateLevel. Any other value matches no case
        /// and leaves the entry unchanged, and the read-back then reports the setting still in
        /// effect.
        /// </summary>
        private object SetGateControl(object nval)
        {
            switch ((PhysicsEnums.GateControl)nval)
            {
                case PhysicsEnums.GateControl.Edge:
                    m_RfVariables["GateControl"].Value = (GateType)GateType.GateEdge;
                    break;
                case PhysicsEnums.GateControl.Level:
                    m_RfVariables["GateControl"].Value = (GateType)GateType.GateLevel;
                    break;
            }
            return GetGateControl();
        }

        // GatePolarity
        private object GetGatePolarity()
        {
            // The polarity is stored as GateSlope, so the getter returns a different enum type
            // from the PhysicsEnums.GatePolarity the setter receives.
            return (GateSlope)m_RfVariables["GatePolarity"].Value;
        }

        /// <summary>
        /// Positive maps to GateSlope.Positive and Negative maps to GateSlope.Negative. Other
        /// values write nothing, and the current polarity is returned.
        /// </summary>
        private object SetGatePolarity(object nval)
        {
            switch ((PhysicsEnums.GatePolarity)nval)
            {
                case PhysicsEnums.GatePolarity.Positive:
                    m_RfVariables["GatePolarity"].Value = (GateSlope)GateSlope.Positive;
                    break;
                case PhysicsEnums.GatePolarity.Negative:
                    m_RfVariables["GatePolarity"].Value = (GateSlope)GateSlope.Negative;
                    break;
            }
            return GetGatePolarity();
        }

        // GateDelay
        private object GetGateDelay()
        {
            return (double)m_RfVariables["GateDelay"].Value;
        }

        private object SetGateDelay(object nval)
        {
            // The delay is unboxed as double, so integer arguments must be converted by the caller
            // first.
            m_RfVariables["GateDelay"].Value = (double)nval;
            return GetGateDelay();
        }

        // HWAccListIqConfig
        private object GetHWAccListIqConfig()
        {
            // The getter casts only. The stored object must be a ListIqInfo[] array, or the cast
            // throws.
            return (ListIqInfo[])m_RfVariables["HWAccListIqConfig"].Value;
        }

        private object SetHWAccListIqConfig(object nval)
        {
            // The array cast happens before the write, so an object of another type fails without
            // touching the RF entry.
            m_RfVariables["HWAccListIqConfig"].Value = (ListIqInfo[])nval;
            return GetHWAccListIqConfig();
        }

        // IFGain
        private object GetIFGain()
        {
            return (double)m_RfVariables["IFGain"].Value;
        }

        private object SetIFGain(object nval)
        {
            // The gain is stored uncast and read back as double.
            m_RfVariables["IFGain"].Value = nval;
            return GetIFGain();
        }

        // IFType
        private object GetIFType()
        {
            return (PhysicsEnums.IFTypes)m_RfVariables["IFType"].Value;
        }

        private object SetIFType(object nval)
        {
            // nval must be a boxed PhysicsEnums.IFTypes, or the unbox throws before the store is
            // written.
            m_RfVariables["IFType"].Value = (PhysicsEnums.IFTypes)nval;
            return GetIFType();
        }

        // IFTypeAuto
        private object GetIFTypeAuto()
        {
            // IFTypeAuto is returned uncast, as whatever object the RF store holds.
            return m_RfVariables["IFTypeAuto"].Value;
        }

        /// <summary>
        /// Unlike most setters here, this returns nval itself instead of reading the store back.
        /// </summary>
        private object SetIFTypeAuto(object nval)
        {
            m_RfVariables["IFTypeAuto"].Value = nval;
            return nval;
        }

        // IFPathSelectionScheme
        private object GetIFPathSelectionScheme()
        {
            return m_RfVariables["IFPathSelectionScheme"].Value;
        }
        /// <summary>
        /// Like SetIFTypeAuto, this stores nval uncast and hands the same object straight back
        /// without a read-back.
        /// </summary>
        private object SetIFPathSelectionScheme(object nval)
        {
            m_RfVariables["IFPathSelectionScheme"].Value = nval;
            return nval;
        }

        // ExtendIfFlatness
        private object GetExtendIfFlatness()
        {
            // When IsApd, the APD entry is returned. When baseband is active, the result is always
            // false whatever the RF entry holds. Otherwise the RF entry is returned.
            if (IsApd)
                return m_ApdVariables["ExtendIfFlatness"].Value;
            if (ActiveInput.BasebandIsActive)
                return false;
            return m_RfVariables["ExtendIfFlatness"].Value;
        }

        /// <summary>
        /// Only the RF entry is written and nval is returned, so with APD or baseband active the
        /// next GetExtendIfFlatness can report a different value from the one just set.
        /// </summary>
        private object SetExtendIfFlatness(object nval)
        {
            m_RfVariables["ExtendIfFlatness"].Value = nval;
            return nval;
        }

        // LOMode
        private object GetLOMode()
        {
            return (PhysicsEnums.LOMode)m_RfVariables["LOMode"].Value;
        }

        private object SetLOMode(object nval)
        {
            // The mode is unboxed as PhysicsEnums.LOMode, and the same type is read back.
            m_RfVariables["LOMode"].Value = (PhysicsEnums.LOMode)nval;
            return GetLOMode();
        }

        // LowBandSwitchBypass
        private object GetLowBandSwitchBypass()
        {
            return (bool)m_RfVariables["LowBandSwitchBypass"].Value;
        }

        private object SetLowBandSwitchBypass(object nval)
        {
            // The bypass flag is unboxed as bool before storing and is read back from the RF
            // store.
            m_RfVariables["LowBandSwitchBypass"].Value = (bool)nval;
            return GetLowBandSwitchBypass();
        }

        // MechAttenuation
        private object GetMechAttenuation()
        {
            // This selects APD or RF on IsApd alone, in the same way as ExternalAtten.
            if (IsApd)
                return (double)m_ApdVariables["MechAttenuation"].Value;
            return (double)m_RfVariables["MechAttenuation"].Value;
        }

        /// <summary>
        /// It writes the store the getter will read. Unlike SetExternalAtten, nval is stored uncast
        /// and only the read-back unboxes it as double.
        /// </summary>
        private object SetMechAttenuation(object nval)
        {
            if (IsApd)
                m_ApdVariables["MechAttenuation"].Value = nval;
            else
                m_RfVariables["MechAttenuation"].Value = nval;
            return GetMechAttenuation();
        }

        // SecondInputAttenuation
        private object GetSecondInputAttenuation()
        {
            return (double)m_RfVariables["SecondInputAttenuation"].Value;
        }

        private object SetSecondInputAttenuation(object nval)
        {
            // The second-input attenuation has only an RF entry. It is stored uncast and read back
            // as double.
            m_RfVariables["SecondInputAttenuation"].Value = nval;
            return GetSecondInputAttenuation();
        }

        // FeGain
        private object GetFeGain()
        {
            // The store key is FrontEndGain, so the accessor names and the key differ here.
            return (double)m_RfVariables["FrontEndGain"].Value;
        }

        private object SetFeGain(object nval)
        {
            m_RfVariables["FrontEndGain"].Value = nval;
            return GetFeGain();
        }

        // FeGainMode
        private object GetFeGainMode()
        {
            // The mode is stored under FrontEndGainMode and unboxed as ManualAutoOff.
            return (ManualAutoOff)m_RfVariables["FrontEndGainMode"].Value;
        }

        private object SetFeGainMode(object nval)
        {
            // nval is stored uncast, and the ManualAutoOff unbox happens only in the read-back.
            m_RfVariables["FrontEndGainMode"].Value = nval;
            return GetFeGainMode();
        }

        // RFInputPowerRange
        private object GetRFInputPowerRange()
        {
            // The getter has no cast, so the power-range object is returned as the RF store holds
            // it.
            return m_RfVariables["RFInputPowerRange"].Value;
        }

        private object SetRFInputPowerRange(object nval)
        {
            m_RfVariables["RFInputPowerRange"].Value = nval;
            return GetRFInputPowerRange();
        }

        // SignalPathOptimizationMode
        private object GetSignalPathOptimizationMode()
        {
            // The getter has no cast, so the optimization mode is returned as stored.
            return m_RfVariables["SignalPathOptimizationMode"].Value;
        }

        private object SetSignalPathOptimizationMode(object nval)
        {
            m_RfVariables["SignalPathOptimizationMode"].Value = nval;
            return GetSignalPathOptimizationMode();
        }

        // MechAttBypass
        private object GetMechAttBypass()
        {
            // The store key is MechAttenBypass, which differs from the accessor name
            // MechAttBypass.
            return (bool)m_RfVariables["MechAttenBypass"].Value;
        }

        private object SetMechAttBypass(object nval)
        {
            m_RfVariables["MechAttenBypass"].Value = nval;
            return GetMechAttBypass();
        }

        // PreAmpMode
        private object GetPreAmpMode()
        {
            // PreAmpMode follows IsApd only. Baseband being active does not change which store is
            // read.
            if (IsApd) return (PhysicsEnums.PreAmpMode)m_ApdVariables["PreAmpMode"].Value;
            return (PhysicsEnums.PreAmpMode)m_RfVariables["PreAmpMode"].Value;
        }

        /// <summary>
        /// The setter writes uncast to the APD or RF store, matching the getter's choice, and the
        /// read-back unboxes the value as PreAmpMode.
        /// </summary>
        private object SetPreAmpMode(object nval)
        {
            if (IsApd)
                m_ApdVariables["PreAmpMode"].Value = nval;
            else
                m_RfVariables["PreAmpMode"].Value = nval;
            return GetPreAmpMode();
        }

        // PreFilterBW
        private object GetPreFilterBW()
        {
            return (double)m_RfVariables["PreFilterBW"].Value;
        }

        private object SetPreFilterBW(object nval)
        {
            // The bandwidth is unboxed as double before storing.
            m_RfVariables["PreFilterBW"].Value = (double)nval;
            return GetPreFilterBW();
        }

        // PreFilterEnable
        private object GetPreFilterEnable()
        {
            return (PhysicsEnums.PreFilterEnable)m_RfVariables["PreFilterEnable"].Value;
        }

        private object SetPreFilterEnable(object nval)
        {
            // The enable state is unboxed as PhysicsEnums.PreFilterEnable on both the write and
            // the read.
            m_RfVariables["PreFilterEnable"].Value = (PhysicsEnums.PreFilterEnable)nval;
            return GetPreFilterEnable();
        }

        // PreSelectorOffset
        private object GetPreSelectorOffset()
        {
            return (double)m_RfVariables["PreSelectorOffset"].Value;
        }

        private object SetPreSelectorOffset(object nval)
        {
            // The offset is unboxed as double, so a non-double nval throws before the RF store
            // changes.
            m_RfVariables["PreSelectorOffset"].Value = (double)nval;
            return GetPreSelectorOffset();
        }

        // RFCenterFrequency
        private object GetRFCenterFrequency()
        {
            // The RF center frequency comes from the APD store when IsApd. Otherwise it reads the
            // RF entry even while baseband is active, and that entry is separate from
            // BBCenterFrequency, which is element 0 of the BB array.
            if (IsApd)
                return (double)m_ApdVariables["CenterFrequency"].Value;
            return (double)m_RfVariables["CenterFrequency"].Value;
        }

        /// <summary>
        /// The setter writes uncast to the same store the getter selects, and the read-back unboxes
        /// the value as double.
        /// </summary>
        private object SetRFCenterFrequency(object nval)
        {
            if (IsApd)
                m_ApdVariables["CenterFrequency"].Value = nval;
            else
                m_RfVariables["CenterFrequency"].Value = nval;
            return GetRFCenterFrequency();
        }

        // RFGain
        private object GetRFGain()
        {
            return (double)m_RfVariables["RFGain"].Value;
        }

        private object SetRFGain(object nval)
        {
            // The gain is stored uncast and read back as double from the RF store.
            m_RfVariables["RFGain"].Value = nval;
            return GetRFGain();
        }

        // TimeCorrections
        private object GetTimeCorrections()
        {
            return (PhysicsEnums.OnOff)m_RfVariables["TimeCorrections"].Value;
        }

        private object SetTimeCorrections(object nval)
        {
            // The corrections flag is unboxed as PhysicsEnums.OnOff before storing.
            m_RfVariables["TimeCorrections"].Value = (PhysicsEnums.OnOff)nval;
            return GetTimeCorrections();
        }

        // UsePreSelector
        private object GetUsePreSelector()
        {
            return (bool)m_RfVariables["UsePreSelector"].Value;
        }

        private object SetUsePreSelector(object nval)
        {
            // The preselector flag is unboxed as bool before storing.
            m_RfVariables["UsePreSelector"].Value = (bool)nval;
            return GetUsePreSelector();
        }

        // VideoDecimation
        private object GetVideoDecimation()
        {
            return (int)m_RfVariables["VideoDecimation"].Value;
        }

        private object SetVideoDecimation(object nval)
        {
            // VideoDecimation and VideoDecimationMode are separate entries. This writes only the
            // decimation factor and does not switch the mode.
            m_RfVariables["VideoDecimation"].Value = (int)nval;
            return GetVideoDecimation();
        }

        // VideoDecimationMode
        private object GetVideoDecimationMode()
        {
            return (PhysicsEnums.AutoManual)m_RfVariables["VideoDecimationMode"].Value;
        }

        private object SetVideoDecimationMode(object nval)
        {
            // This writes only the mode. The decimation factor is left as stored.
            m_RfVariables["VideoDecimationMode"].Value = (PhysicsEnums.AutoManual)nval;
            return GetVideoDecimationMode();
        }
        #endregion

        #region BB Variables
        #region BB Aux Variables

        /// <summary>
        /// The aux channel bandwidth and center frequency are kept in fields of this class, not in
        /// any variable store.
        /// </summary>
        private object GetBBAuxChannelBandwidth()
        {
            return m_BbAuxIFBW;
        }

        /// <summary>
        /// The bandwidth is assigned to the field before SetBbChBwAndSampleRate and then
        /// SetBBAuxChannelCfAndBw run, so both calls see the new value. The field is returned after
        /// those calls, so any change they make to it is what the caller gets.
        /// </summary>
        private object SetBBAuxChannelBandwidth(object nval)
        {
            m_BbAuxIFBW = (double)nval;
            SetBbChBwAndSampleRate();
            SetBBAuxChannelCfAndBw();
            return m_BbAuxIFBW;
        }

        private object GetBBAuxChannelCenterFrequency()
        {
            return m_BbAuxCF;
        }

        /// <summary>
        /// The field is assigned before SetBBAuxChannelCfAndBw runs. Unlike the bandwidth setter,
        /// SetBbChBwAndSampleRate is not called here.
        /// </summary>
        private object SetBBAuxChannelCenterFrequency(object nval)
        {
            m_BbAuxCF = (double)nval;
            SetBBAuxChannelCfAndBw();
            return m_BbAuxCF;
        }
        #endregion

        #region BB Standard Variables
        // BBCenterFrequency
        private object GetBBCenterFrequency()
        {
            // The BB center frequency is element 0 (channel A) of the BB CenterFrequency array.
            // Element 1 is not read by this pair.
            return GetDoubleForBbChA("CenterFrequency");
        }

        private object SetBBCenterFrequency(object nval)
        {
            // Only element 0 is replaced; element 1 of the array keeps its value.
            SetDoubleForBbChA("CenterFrequency", (double)nval);
            return GetBBCenterFrequency();
        }

        // BlocksPerCapture
        private object GetBlocksPerCapture()
        {
            // BlocksPerCapture is an int array in the BB store, and only channel A's element is
            // used here.
            return GetIntForBbChA("BlocksPerCapture");
        }

        private object SetBlocksPerCapture(object nval)
        {
            SetIntForBbChA("BlocksPerCapture", (int)nval);
            return GetBlocksPerCapture();
        }

        // IGainRange
        private object GetIGainRange()
        {
            // The BB store holds the gain range as a double. GainRangeToSystemEnum turns channel
            // A's double into the BbiqGainRange returned to callers.
            return BBIQAcqHandler.GainRangeToSystemEnum(GetDoubleForBbChA("GainRange"));
        }

        private object SetIGainRange(object nval)
        {
            // The enum is converted to the stored double by SystemEnumToGainRange and written to
            // element 0. The read-back converts it again, so the caller gets the enum value the
            // store now implies.
            SetDoubleForBbChA("GainRange", BBIQAcqHandler.SystemEnumToGainRange((BbiqGainRange)nval));
            return GetIGainRange();
        }

        // QGainRange
        private object GetQGainRange()
        {
            // The Q gain range uses the same GainRange array but element 1 (channel B).
            return BBIQAcqHandler.GainRangeToSystemEnum(GetDoubleForBbChB("GainRange"));
        }

        private object SetQGainRange(object nval)
        {
            SetDoubleForBbChB("GainRange", BBIQAcqHandler.SystemEnumToGainRange((BbiqGainRange)nval));
            return GetQGainRange();
        }

        // InputConfigI
        private object GetInputConfigI()
        {
            return ((BBIQAcqHandler.InputConfigEnum[])m_BbVariables["InputConfig"].Value)[0];
        }

        private object SetInputConfigI(object nval)
        {
            BBIQAcqHandler.InputConfigEnum inputConfig = (BBIQAcqHandler.InputConfigEnum)nval;
            BBIQAcqHandler.InputConfigEnum[] inputCfgArr = (BBIQAcqHandler.InputConfigEnum[])m_BbVariables["InputConfig"].Value;
            inputCfgArr[0] = inputConfig;
            m_BbVariables["InputConfig"].Value = inputCfgArr;
            return GetInputConfigI();
        }

        // InputConfigQ
        private object GetInputConfigQ()
        {
            return ((BBIQAcqHandler.InputConfigEnum[])m_BbVariables["InputConfig"].Value)[1];
        }

        /// <summary>
        /// This mirrors SetInputConfigI on element 1. With {x, y} stored, setting Q to z leaves {x,
        /// z}.
        /// </summary>
        private object SetInputConfigQ(object nval)
        {
            BBIQAcqHandler.InputConfigEnum inputConfig = (BBIQAcqHandler.InputConfigEnum)nval;
            BBIQAcqHandler.InputConfigEnum[] inputCfgArr = (BBIQAcqHandler.InputConfigEnum[])m_BbVariables["InputConfig"].Value;
            inputCfgArr[1] = inputConfig;
            m_BbVariables["InputConfig"].Value = inputCfgArr;
            return GetInputConfigQ();
        }

        // InputImpedanceI
        private object GetInputImpedanceI()
        {
            return ((BBIQAcqHandler.InputImpedanceEnum[])m_BbVariables["InputImpedance"].Value)[0];
        }

        /// <summary>
        /// Only element 0 changes, and the Q impedance in element 1 is preserved before the array
        /// is assigned back.
        /// </summary>
        private object SetInputImpedanceI(object nval)
        {
            BBIQAcqHandler.InputImpedanceEnum inputImpedance = (BBIQAcqHandler.InputImpedanceEnum)nval;
            BBIQAcqHandler.InputImpedanceEnum[] inputImpArr = (BBIQAcqHandler.InputImpedanceEnum[])m_BbVariables["InputImpedance"].Value;
            inputImpArr[0] = inputImpedance;
            m_BbVariables["InputImpedance"].Value = inputImpArr;
            return GetInputImpedanceI();
        }

        // InputImpedanceQ
        private object GetInputImpedanceQ()
        {
            return ((BBIQAcqHandler.InputImpedanceEnum[])m_BbVariables["InputImpedance"].Value)[1];
        }

        private object SetInputImpedanceQ(object nval)
        {
            BBIQAcqHandler.InputImpedanceEnum inputImpedance = (BBIQAcqHandler.InputImpedanceEnum)nval;
            BBIQAcqHandler.InputImpedanceEnum[] inputImpArr = (BBIQAcqHandler.InputImpedanceEnum[])m_BbVariables["InputImpedance"].Value;
            inputImpArr[1] = inputImpedance;
            m_BbVariables["InputImpedance"].Value = inputImpArr;
            return GetInputImpedanceQ();
        }

        // InputSkewI
        private object GetInputSkewI()
        {
            return ((double[])m_BbVariables["InputSkew"].Value)[0];
        }

        private object SetInputSkewI(object nval)
        {
            double inputSkew = (double)nval;
            double[] inputSkewArr = (double[])m_BbVariables["InputSkew"].Value;
            inputSkewArr[0] = inputSkew;
            m_BbVariables["InputSkew"].Value = inputSkewArr;
            return GetInputSkewI();
        }

        // InputSkewQ
        private object GetInputSkewQ()
        {
            return ((double[])m_BbVariables["InputSkew"].Value)[1];
        }

        /// <summary>
        /// nval must be a boxed double. Example: with InputSkew {1e-9, 0} stored,
        /// SetInputSkewQ(2e-9) leaves {1e-9, 2e-9} and returns 2e-9 from the read-back.
        /// </summary>
        private object SetInputSkewQ(object nval)
        {
            double inputSkew = (double)nval;
            double[] inputSkewArr = (double[])m_BbVariables["InputSkew"].Value;
            inputSkewArr[1] = inputSkew;
            m_BbVariables["InputSkew"].Value = inputSkewArr;
            return GetInputSkewQ();
        }

        // InputMode
        private object GetInputMode()
        {
            // Only element 0 of the InputMode array is read here, and no accessor in this class
            // touches element 1.
            return ((BBIQAcqHandler.InputModeEnum[])m_BbVariables["InputMode"].Value)[0];
        }

        private object SetInputMode(object nval)
        {
            // Element 0 is replaced in place and the array is assigned back, leaving any other
            // elements unchanged.
            BBIQAcqHandler.InputModeEnum[] inputModeArr = (BBIQAcqHandler.InputModeEnum[])m_BbVariables["InputMode"].Value;
            inputModeArr[0] = (BBIQAcqHandler.InputModeEnum)nval;
            m_BbVariables["InputMode"].Value = inputModeArr;
            return GetInputMode();
        }

        // IQExternalAtten
        private object GetIQExternalAtten()
        {
            // The whole array is returned, covering both channels, rather than a single element.
            return (double[])m_BbVariables["IQExternalAtten"].Value;
        }

        private object SetIQExternalAtten(object nval)
        {
            // The whole array is replaced, so both channel entries come from nval.
            m_BbVariables["IQExternalAtten"].Value = (double[])nval;
            return GetIQExternalAtten();
        }

        // QExternalAttenCoupled
        private object GetQExternalAttenCoupled()
        {
            return (bool)m_BbVariables["QExternalAttenCoupled"].Value;
        }

        private object SetQExternalAttenCoupled(object nval)
        {
            // The coupling flag is a single bool in the BB store, not a per-channel array.
            m_BbVariables["QExternalAttenCoupled"].Value = (bool)nval;
            return GetQExternalAttenCoupled();
        }

        // PhaseShift
        private object GetPhaseShift()
        {
            // The phase shift is read from element 0 (channel A) of the BB PhaseShift array.
            return GetDoubleForBbChA("PhaseShift");
        }

        private object SetPhaseShift(object nval)
        {
            // Only channel A's element is written; channel B's entry in the same array is kept.
            SetDoubleForBbChA("PhaseShift", (double)nval);
            return GetPhaseShift();
        }
        #endregion
        #endregion

        #region APD Variables
        // Offset
        private object GetOffset()
        {
            // The APD variables below read and write only the APD store and do not consult IsApd
            // or the APD handler reference.
            return (double)m_ApdVariables["Offset"].Value;
        }

        private object SetOffset(object nval)
        {
            // The offset is unboxed as double before storing.
            m_ApdVariables["Offset"].Value = (double)nval;
            return GetOffset();
        }
        // Shift
        private object GetShift()
        {
            return (double)m_ApdVariables["Shift"].Value;
        }

        private object SetShift(object nval)
        {
            // The shift is unboxed as double before storing and is read back from the APD store.
            m_ApdVariables["Shift"].Value = (double)nval;
            return GetShift();
        }
        
        // MeasurementTime
        private object GetMeasurementTime()
        {
            return (double)m_ApdVariables["MeasurementTime"].Value;
        }

        private object SetMeasurementTime(object nval)
        {
            // The measurement time is unboxed as double, so an integer argument throws before the
            // APD store changes.
            m_ApdVariables["MeasurementTime"].Value = (double)nval;
            return GetMeasurementTime();
        }

        // CenterAmptd
        private object GetCenterAmptd()
        {
            return (double)m_ApdVariables["CenterAmptd"].Value;
        }

        private object SetCenterAmptd(object nval)
        {
            // The center amplitude is unboxed as double and read back as double.
            m_ApdVariables["CenterAmptd"].Value = (double)nval;
            return GetCenterAmptd();
        }

        // SingleCapture
        private object GetSingleCapture()
        {
            return (bool)m_ApdVariables["SingleCapture"].Value;
        }

        private object SetSingleCapture(object nval)
        {
            // The flag is unboxed as bool before storing.
            m_ApdVariables["SingleCapture"].Value = (bool)nval;
            return GetSingleCapture();
        }
        
        // SetupOnly
        private object GetSetupOnly()
        {
            return (bool)m_ApdVariables["SetupOnly"].Value;
        }

        private object SetSetupOnly(object nval)
        {
            // The flag is unboxed as bool and read back from the APD store.
            m_ApdVariables["SetupOnly"].Value = (bool)nval;
            return GetSetupOnly();
        }
        #endregion
        #endregion

        #region Status Bits
        /// <summary>
        /// The status table follows the shared priority: the APD table when IsApd, the BB table
        /// when baseband is active, and otherwise the RF table.
        /// </summary>
        private object GetStatusBits()
        {
            if (IsApd)
                return (Hashtable)m_ApdVariables["StatusBits"].Value;
            if (ActiveInput.BasebandIsActive)
                return (Hashtable)m_BbVariables["StatusBits"].Value;
            return (Hashtable)m_RfVariables["StatusBits"].Value;
        }

        /// <summary>
        /// The same Hashtable is written to the BB and RF entries but not to the APD entry. The
        /// read-back follows GetStatusBits' priority, so with IsApd it returns the APD table.
        /// </summary>
        private object SetStatusBits(object nval)
        {
            m_BbVariables["StatusBits"].Value = (Hashtable)nval;
            m_RfVariables["StatusBits"].Value = (Hashtable)nval;
            return GetStatusBits();
        }
        #endregion

        #region Private Helpers

        /// <summary>
        /// These helpers hold the shared lookup rule: a name is resolved in the APD store when
        /// IsApd, otherwise in BB when baseband is active, otherwise in RF, and the value is
        /// unboxed to the helper's type.
        /// </summary>
        private bool GetBoolForActiveInput(string parameterName)
        {
            if (IsApd)
                return (bool)m_ApdVariables[parameterName].Value;
            if (ActiveInput.BasebandIsActive)
                return (bool)m_BbVariables[parameterName].Value;
            return (bool)m_RfVariables[parameterName].Value;
        }

        /// <summary>
        /// The same bool goes to the BB and RF entries; the APD store is never written by this
        /// helper.
        /// </summary>
        private void SetBoolForBothRfAndBb(string parameterName, bool value)
        {
            m_BbVariables[parameterName].Value = value;
            m_RfVariables[parameterName].Value = value;
        }

        /// <summary>
        /// The stored value must be a boxed double in whichever store is selected, or the unbox
        /// throws.
        /// </summary>
        private double GetDoubleForActiveInput(string parameterName)
        {
            if (IsApd)
                return (double)m_ApdVariables[parameterName].Value;
            if (ActiveInput.BasebandIsActive)
                return (double)m_BbVariables[parameterName].Value;
            return (double)m_RfVariables[parameterName].Value;
        }

        /// <summary>
        /// The BB store holds a per-channel array under this name, while the APD and RF stores hold
        /// a scalar. Example: a BB value of {3.0, 4.0} returns 3.0.
        /// </summary>
        private double GetDoubleForActiveInputChA(string parameterName)
        {
            if (IsApd)
                return (double)m_ApdVariables[parameterName].Value;
            if (ActiveInput.BasebandIsActive)
            {
                double[] values = (double[])m_BbVariables[parameterName].Value;
                return values[0];
            }
            return (double)m_RfVariables[parameterName].Value;
        }

        /// <summary>
        /// There is no path check. The BB entry must be a double[] with at least one element, or
        /// indexing throws IndexOutOfRangeException.
        /// </summary>
        private double GetDoubleForBbChA(string parameterName)
        {
            double[] values = (double[])m_BbVariables[parameterName].Value;
            return values[0];
        }

        /// <summary>
        /// This reads channel B, so the BB array needs at least two elements.
        /// </summary>
        private double GetDoubleForBbChB(string parameterName)
        {
            double[] values = (double[])m_BbVariables[parameterName].Value;
            return values[1];
        }

        /// <summary>
        /// The APD write is not joined to the baseband test by else. When IsApd, the value goes to
        /// the APD store and also to BB or RF, whichever the baseband test picks. Example: IsApd
        /// true with baseband inactive writes both APD and RF.
        /// </summary>
        private void SetDoubleForActiveInput(string parameterName, double value)
        {
            if (IsApd)
                m_ApdVariables[parameterName].Value = value;
            if (ActiveInput.BasebandIsActive)
            {
                m_BbVariables[parameterName].Value = value;
            }
            else
                m_RfVariables[parameterName].Value = value;
        }

        /// <summary>
        /// This uses the same branching as SetDoubleForActiveInput. On baseband only element 0 of
        /// the BB array is replaced, while APD and RF receive the scalar.
        /// </summary>
        private void SetDoubleForActiveInputChA(string parameterName, double value)
        {
            if (IsApd)
                m_ApdVariables[parameterName].Value = value;
            if (ActiveInput.BasebandIsActive)
            {
                // The array is edited in place, so channel B's element keeps its value before the
                // array is assigned back.
                double[] valuesArr = (double[])m_BbVariables[parameterName].Value;
                valuesArr[0] = value;
                m_BbVariables[parameterName].Value = valuesArr;
            }
            else
                m_RfVariables[parameterName].Value = value;
        }

        /// <summary>
        /// The same scalar is written to BB and RF under one name; APD is not touched.
        /// </summary>
        private void SetDoubleForBothRfAndBb(string parameterName, double value)
        {
            m_BbVariables[parameterName].Value = value;
            m_RfVariables[parameterName].Value = value;
        }

        /// <summary>
        /// BB gets element 0 of its array replaced and RF gets the scalar, so both stores end up
        /// with the same channel-A value and BB's element 1 is kept.
        /// </summary>
        private void SetDoubleForBothRfAndBbChA(string parameterName, double value)
        {
            double[] valuesArr = (double[])m_BbVariables[parameterName].Value;
            valuesArr[0] = value;
            m_BbVariables[parameterName].Value = valuesArr;

            m_RfVariables[parameterName].Value = value;
        }

        /// <summary>
        /// Only element 0 is replaced. The entry must already be a double[] with at least one
        /// element.
        /// </summary>
        private void SetDoubleForBbChA(string parameterName, double value)
        {
            double[] valuesArr = (double[])m_BbVariables[parameterName].Value;
            valuesArr[0] = value;
            m_BbVariables[parameterName].Value = valuesArr;
        }

        /// <summary>
        /// Only element 1 is replaced, so the array must have at least two elements.
        /// </summary>
        private void SetDoubleForBbChB(string parameterName, double value)
        {
            double[] valuesArr = (double[])m_BbVariables[parameterName].Value;
            valuesArr[1] = value;
            m_BbVariables[parameterName].Value = valuesArr;
        }

        /// <summary>
        /// This is the int form of the shared lookup rule; the selected entry must be a boxed int.
        /// </summary>
        private int GetIntForActiveInput(string parameterName)
        {
            if (IsApd)
                return (int)m_ApdVariables[parameterName].Value;
            if (ActiveInput.BasebandIsActive)
                return (int)m_BbVariables[parameterName].Value;
            return (int)m_RfVariables[parameterName].Value;
        }

        /// <summary>
        /// On baseband the BB entry is an int array and element 0 is returned; APD and RF are read
        /// as scalar ints.
        /// </summary>
        private int GetIntForActiveInputChA(string parameterName)
        {
            if (IsApd)
                return (int)m_ApdVariables[parameterName].Value;
            if (ActiveInput.BasebandIsActive)
            {
                int[] values = (int[])m_BbVariables[parameterName].Value;
                return values[0];
            }
            return (int)m_RfVariables[parameterName].Value;
        }

        /// <summary>
        /// There is no path check; this reads element 0 of the BB int array.
        /// </summary>
        private int GetIntForBbChA(string parameterName)
        {
            int[] values = (int[])m_BbVariables[parameterName].Value;
            return values[0];
        }

        /// <summary>
        /// This reads element 1, so the BB int array needs at least two elements.
        /// </summary>
        private int GetIntForBbChB(string parameterName)
        {
            int[] values = (int[])m_BbVariables[parameterName].Value;
            return values[1];
        }

        /// <summary>
        /// As in SetDoubleForActiveInput, the APD test stands apart from the baseband test, so with
        /// IsApd the int also reaches BB or RF.
        /// </summary>
        private void SetIntForActiveInput(string parameterName, int value)
        {
            if (IsApd)
                m_ApdVariables[parameterName].Value = value;
            if (ActiveInput.BasebandIsActive)
            {
                m_BbVariables[parameterName].Value = value;
            }
            else
                m_RfVariables[parameterName].Value = value;
        }
        #endregion
    }
}
