/*
 * Gives typed access to the measurement's settings and results kept in an IVariables store. Each
 * property reads or writes the Value of the entry under its own string key and casts it. The store
 * holds all the state, so any other holder of the same IVariables sees every change. Each key
 * string must match an entry in the store, and each stored value must have the type its property
 * casts to.
 */
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.GPSA;
using MiscEnums = Agilent.SA.MAC.MiscEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// This class is used to define a variable set
    /// for the SEM measurement.
    /// </summary>
    public class SemVariables : ISemVariables
    {
        /// <summary>
        /// Value-type getters unbox directly: a stored value of another type throws
        /// InvalidCastException, and a null stored value throws NullReferenceException.
        /// </summary>
        public bool IfGainAuto
        {
            get { return (bool) this.Variables["IfGainAuto"].Value; }
            set { this.Variables["IfGainAuto"].Value = value; }
        }

        public bool IfHighGain
        {
            get { return (bool) this.Variables["IfHighGain"].Value; }
            set { this.Variables["IfHighGain"].Value = value; }
        }

        /// <summary>
        /// The setter stores a boxed int, and unboxing needs that exact type, so the entry cannot
        /// later be read back as another numeric type.
        /// </summary>
        public int AverageNumber
        {
            get { return (int) this.Variables["AverageNumber"].Value; }
            set { this.Variables["AverageNumber"].Value = value; }
        }

        public double AveragePercentage
        {
            get { return (double) this.Variables["AveragePercentage"].Value; }
            set { this.Variables["AveragePercentage"].Value = value; }
        }

        /// <summary>
        /// Unboxing also accepts a boxed value of the enum's underlying type, so either form stored
        /// under this key reads back as the enum.
        /// </summary>
        public Sem.AverageTypeSelection AverageTypeSelect
        {
            get { return (Sem.AverageTypeSelection)this.Variables["AverageTypeSelect"].Value; }
            set { this.Variables["AverageTypeSelect"].Value = value; }
        }

        public PhysicsEnums.DetectorMode ChannelDetector
        {
            get { return (PhysicsEnums.DetectorMode)this.Variables["ChannelDetector"].Value; }
            set { this.Variables["ChannelDetector"].Value = value; }
        }

        public PhysicsEnums.DetectorMode OffsetDetector
        {
            get { return (PhysicsEnums.DetectorMode)this.Variables["OffsetDetector"].Value; }
            set { this.Variables["OffsetDetector"].Value = value; }
        }

        public AverageType VbwAvgType
        {
            get { return (AverageType)this.Variables["VbwAvgType"].Value; }
            set { this.Variables["VbwAvgType"].Value = value; }
        }
        
        public bool VbwAvgTypeAuto
        {
            get { return (bool)this.Variables["VbwAvgTypeAuto"].Value; }
            set { this.Variables["VbwAvgTypeAuto"].Value = value; }
        }

        public Sem.RefType MeasType
        {
            get { return (Sem.RefType)this.Variables["MeasType"].Value; }
            set { this.Variables["MeasType"].Value = value; }
        }

        /// <summary>
        /// Casts through the namespace alias, so the stored value must be of the type that alias
        /// names.
        /// </summary>
        public MiscEnums.OnOff PassFail
        {
            get { return (MiscEnums.OnOff) (this.Variables["PassFail"].Value); }
            set { this.Variables["PassFail"].Value = value; }
        }

        public double RrcFilterAlpha
        {
            get { return (double) (this.Variables["RrcFilterAlpha"].Value); }
            set { this.Variables["RrcFilterAlpha"].Value = value; }
        }

        public bool RrcFilterState
        {
            get { return (bool)(this.Variables["RrcFilterState"].Value); }
            set { this.Variables["RrcFilterState"].Value = value; }
        }
        
        /// <summary>
        /// Reference-type getters return the stored object without copying it, so changing the
        /// returned list changes the stored setting. A null stored value comes back as null.
        /// </summary>
        public List<Sem.OffsetParameter> OffsetParametersTable
        {
            get { return (List<Sem.OffsetParameter>)(this.Variables["OffsetParametersTable"].Value); }
            set { this.Variables["OffsetParametersTable"].Value = value; }
        }

        public List<Sem.RefCarrier> RefCarriers
        {
            get { return (List<Sem.RefCarrier>)(this.Variables["RefCarriers"].Value); }
            set { this.Variables["RefCarriers"].Value = value; }
        }
        
        public double GapCenterFrequency
        {
            get { return (double)this.Variables["GapCenterFrequency"].Value; }
            set { this.Variables["GapCenterFrequency"].Value = value; }
        }

        public bool CumulateMaskEnable
        {
            get { return (bool)this.Variables["CumulateMaskEnable"].Value; }
            set { this.Variables["CumulateMaskEnable"].Value = value; }
        }

        public double CumulateMaskOffFreqLower
        {
            get { return (double)this.Variables["CumulateMaskOffFreqLower"].Value; }
            set { this.Variables["CumulateMaskOffFreqLower"].Value = value; }
        }

        public double CumulateMaskOffFreqUpper
        {
            get { return (double)this.Variables["CumulateMaskOffFreqUpper"].Value; }
            set { this.Variables["CumulateMaskOffFreqUpper"].Value = value; }
        }
        
        /// <summary>
        /// The getter hands out the stored list of integer pairs itself, so edits made through it
        /// go straight into the store.
        /// </summary>
        public List<KeyValuePair<int, int>> ResultCopyPair
        {
            get { return (List<KeyValuePair<int, int>>)this.Variables["ResultCopyPair"].Value; }
            set { this.Variables["ResultCopyPair"].Value = value; }
        }

        public double MergedTraceStartFreq
        {
            get { return (double)this.Variables["MergedTraceStartFreq"].Value; }
            set { this.Variables["MergedTraceStartFreq"].Value = value; }
        }

        public double MergedTraceStopFreq
        {
            get { return (double)this.Variables["MergedTraceStopFreq"].Value; }
            set { this.Variables["MergedTraceStopFreq"].Value = value; }
        }

        public double ScaledTraceStartFreq
        {
            get { return (double)this.Variables["ScaledTraceStartFreq"].Value; }
            set { this.Variables["ScaledTraceStartFreq"].Value = value; }
        }

        public double ScaledTraceStopFreq
        {
            get { return (double)this.Variables["ScaledTraceStopFreq"].Value; }
            set { this.Variables["ScaledTraceStopFreq"].Value = value; }
        }

        public double CompensatedGateDelay
        {
            get { return (double)this.Variables["CompensatedGateDelay"].Value; }
            set { this.Variables["CompensatedGateDelay"].Value = value; }
        }

        public bool UseCombinedSweep
        {
            get { return (bool)this.Variables["UseCombinedSweep"].Value; }
            set { this.Variables["UseCombinedSweep"].Value = value; }
        }

        /// <summary>
        /// Each per-offset array is returned as stored; writing an element changes the value that
        /// every reader of the store sees.
        /// </summary>
        public double[] OffsetMinMargin
        {
            get { return (double[])(this.Variables["OffsetMinMargin"].Value); }
            set { this.Variables["OffsetMinMargin"].Value = value; }
        }

        public double[] OffsetMinMarginLevel
        {
            get { return (double[])(this.Variables["OffsetMinMarginLevel"].Value); }
            set { this.Variables["OffsetMinMarginLevel"].Value = value; }
        }

        public double[] OffsetMinMarginFrequency
        {
            get { return (double[])(this.Variables["OffsetMinMarginFrequency"].Value); }
            set { this.Variables["OffsetMinMarginFrequency"].Value = value; }
        }

        public double[] OffsetIntegLevel
        {
            get { return (double[])this.Variables["OffsetIntegLevel"].Value; }
            set { this.Variables["OffsetIntegLevel"].Value = value; }
        }

        public double[] OffsetPSD
        {
            get { return (double[])this.Variables["OffsetPSD"].Value; }
            set { this.Variables["OffsetPSD"].Value = value; }
        }

        /// <summary>
        /// A non-generic Hashtable, so callers get keys and values back as object and must cast
        /// them.
        /// </summary>
        public Hashtable StatusBits
        {
            get { return (Hashtable)this.Variables["StatusBits"].Value; }
            set { this.Variables["StatusBits"].Value = value; }
        }

        public bool SuppressRegionsState
        {
            get { return (bool) this.Variables["SuppressRegionsState"].Value; }
            set { this.Variables["SuppressRegionsState"].Value = value; }
        }

        /// <summary>
        /// Each entry is a double array; nothing here checks their lengths or order.
        /// </summary>
        public List<double[]> SuppressRegions
        {
            get { return (List<double[]>)this.Variables["SuppressRegions"].Value; }
            set { this.Variables["SuppressRegions"].Value = value; }
        }

        /// <summary>
        /// The reference is kept as given; with a null store, every property throws on first
        /// access.
        /// </summary>
        public SemVariables(IVariables variables)
        {
            this.Variables = variables;
        }

        /// <summary>
        /// Only the constructor assigns it, so an instance always works on the same store.
        /// </summary>
        public IVariables Variables { get; private set; }
    }
}
