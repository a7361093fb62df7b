using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC.Sequencer
{
    /* Interface holds meas setup data
     */
    public class GsmEdgeOrfsInterface:GsmCommonMeasInterface // We can use GsmCommonMeasInterface
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GsmEdgeOrfsInterface() : base(ListSequencerMeasBitMap.Orfs)
        {
        }

/// <summary>
/// Measurement type, switching only or modulation and switching
/// </summary>
public Orfs.MeasType MeasTypeSelection
        {
            // The key string must match the one registered in DoConstructVariables exactly, and
            // the cast must match the registered type, or the getter fails at run time.
            get { return (Orfs.MeasType)this["MeasTypeSelection"].Value; }
            set { this["MeasTypeSelection"].Value = value; }
        }

/// <summary>
/// Whether takes burst power measurement as phase and frequency error average
/// </summary>
public bool FastAverage
        {
            get { return (bool)this["FastAverage"].Value; }
            set { this["FastAverage"].Value = value; }
        }

/// <summary>
/// Whether takes burst power log average or power average
/// </summary>
public Orfs.ModAverage ModAverageMethod
        {
            get { return (Orfs.ModAverage)this["ModulationAverageMethod"].Value; }
            set { this["ModulationAverageMethod"].Value = value; }
        }

/// <summary>
/// Burst threshold
/// </summary>
public double BurstThresholdInDB
        {
            // The key starts with a lower-case letter, unlike the other settings; it must be
            // spelled the same here and in DoConstructVariables.
            get { return (double)this["burstThresholdInDB"].Value; }
            set { this["burstThresholdInDB"].Value = value; }
        }

/// <summary>
/// Enable Modulation offset state
/// </summary>
public bool[] ModulationOffsetState
        {
            // The per-offset arrays for a spectrum are only meaningful together: index i of state,
            // frequency, RBW, limit deltas and apply-limit-delta all describe the same offset, so
            // they should be assigned with equal lengths.
            get { return (bool[])this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetState].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetState].Value = value; }
        }

/// <summary>
/// Modulation offset frequency
/// </summary>
public double[] ModulationOffsetFrequency
        {
            get { return (double[])this["ModulationOffsetFrequency"].Value; }
            set { this["ModulationOffsetFrequency"].Value = value; }
        }

/// <summary>
/// Modulation offset RBW
/// </summary>
public double[] ModulationOffsetRbw
{
            get { return (double[])this["ModulationOffsetRbw"].Value; }
            set { this["ModulationOffsetRbw"].Value = value; }
        }

/// <summary>
/// Modulation offset absolution power limit offset delta
/// </summary>
public double[] ModulationOffsetAbsLimitDelta
       {
            get { return (double[])this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetAbsLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetAbsLimitDelta].Value = value; }
        }

/// <summary>
/// Modulation offset relative power limit offset delta
/// </summary>
public double[] ModulationOffsetRelLimitDelta
        {
            get { return (double[])this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetRelLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetRelLimitDelta].Value = value; }
        }

/// <summary>
/// Whether the defined limit delta should be applied for each offset locally
/// </summary>
public ApplyLimitDelta[] ModulationOffsetApplyLimitDelta
        {
            get { return (ApplyLimitDelta[])this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetApplyLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.ModulationOffsetApplyLimitDelta].Value = value; }
        }

/// <summary>
/// Enable Switching offset state
/// </summary>
public bool[] SwitchingOffsetState
        {
            // Indexed in step with the other switching offset arrays, as with the modulation
            // arrays.
            get { return (bool[])this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetState].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetState].Value = value; }
        }

/// <summary>
/// switching offset frequency
/// </summary>
public double[] SwitchingOffsetFrequency
        {
            get { return (double[])this["SwitchingOffsetFrequency"].Value; }
            set { this["SwitchingOffsetFrequency"].Value = value; }
        }

/// <summary>
/// switching offset power RBW
/// </summary>
public double[] SwitchingOffsetRbw
        {
            get { return (double[])this["SwitchingOffsetRbw"].Value; }
            set { this["SwitchingOffsetRbw"].Value = value; }
        }

/// <summary>
/// switching offset absolution limit delta 
/// </summary>
public double[] SwitchingOffsetAbsLimitDelta
        {
            get { return (double[])this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetAbsLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetAbsLimitDelta].Value = value; }
        }

/// <summary>
/// switching offset relative limit delta 
/// </summary>
public double[] SwitchingOffsetRelLimitDelta
        {
            get { return (double[])this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetRelLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetRelLimitDelta].Value = value; }
        }

/// <summary>
/// whether the defined limit delta should be applied for each offset locally
/// </summary>
public ApplyLimitDelta[] SwitchingOffsetApplyLimitDelta
        {
            get { return (ApplyLimitDelta[])this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetApplyLimitDelta].Value; }
            set { this[ListSequencerMac.NameStrings.EORFS.SwitchingOffsetApplyLimitDelta].Value = value; }
        }

/// <summary>
/// Whether do switching spectrum power RMS average 
/// </summary>
public bool GsmOrfsSwRMSAvg
{
            // This key contains spaces and is used as-is in three places; changing it in one place
            // only breaks the lookup.
            get { return (bool)this["Advanced Gsm ORFS Switching RMS Avg"].Value; }
            set { this["Advanced Gsm ORFS Switching RMS Avg"].Value = value; }
}

/// <summary>
/// Modulation spectrum average among multi bursts, only works for ENH mod avg
/// </summary>
public Orfs.ModAverage GsmOrfsModAvgAmgBursts
{
            // Registered with PowerAverage by default, while ModAverageMethod defaults to
            // LogPowerAverage; the two settings are stored separately.
            get { return (Orfs.ModAverage)this["Advanced Gsm ORFS Modulation Avg Among Bursts"].Value; }
            set { this["Advanced Gsm ORFS Modulation Avg Among Bursts"].Value = value; }
}


/// <summary>
/// Modulation spectrum measurement FFT average algorithm, default is fast average
/// </summary>
public bool GsmOrfsFastAlgorithm
        {
            // Defaults to false in DoConstructVariables, even though the summary above names fast
            // average as the default.
            get { return (bool)this["Advanced Gsm ORFS Fast Algorithm"].Value; }
            set { this["Advanced Gsm ORFS Fast Algorithm"].Value = value; }
        }
        
/// <summary>
/// Construct all variables
/// </summary>
protected override void DoConstructVariables()
        {
            // The same empty array instance is registered as the default for every double[]
            // setting below, so writing into its elements instead of assigning a new array through
            // a setter would change all of them at once.
            double[] doubleOffsetArray = new double[0];
            // Shared by both offset state settings; the same single-instance rule holds.
            bool[] boolStateArray = new bool[0];
            // Shared by both apply-limit-delta settings; the same single-instance rule holds.
            ApplyLimitDelta[] applyLimitDeltaArray = new ApplyLimitDelta[0];

            // Measurement type, switching only or modulation and switching
            this.Add<Orfs.MeasType>("MeasTypeSelection", Orfs.MeasType.ModAndSwitch);
            // Defaults to false, so burst power is not averaged with phase and frequency error
            // unless set.
            this.Add<bool>("FastAverage", false);
            this.Add<Orfs.ModAverage>("ModulationAverageMethod", Orfs.ModAverage.LogPowerAverage);

            // Advanced settings
            this.Add<double>("burstThresholdInDB", -30d);

            // Modulation offset settings
            this.Add<bool[]>(ListSequencerMac.NameStrings.EORFS.ModulationOffsetState, boolStateArray);
            // Offsets start empty, so consumers must handle zero-length arrays until a full set of
            // offsets is assigned.
            this.Add<double[]>("ModulationOffsetFrequency", doubleOffsetArray);
            this.Add<double[]>("ModulationOffsetRbw", doubleOffsetArray);
            this.Add<double[]>(ListSequencerMac.NameStrings.EORFS.ModulationOffsetAbsLimitDelta, doubleOffsetArray);
            this.Add<double[]>(ListSequencerMac.NameStrings.EORFS.ModulationOffsetRelLimitDelta, doubleOffsetArray);
            this.Add<ApplyLimitDelta[]>(ListSequencerMac.NameStrings.EORFS.ModulationOffsetApplyLimitDelta, applyLimitDeltaArray);

            // Switching offset settings
            this.Add<bool[]>(ListSequencerMac.NameStrings.EORFS.SwitchingOffsetState, boolStateArray);
            // Registered with the same empty default as the modulation offsets.
            this.Add<double[]>("SwitchingOffsetFrequency", doubleOffsetArray);
            this.Add<double[]>("SwitchingOffsetRbw", doubleOffsetArray);
            this.Add<double[]>(ListSequencerMac.NameStrings.EORFS.SwitchingOffsetAbsLimitDelta, doubleOffsetArray);
            this.Add<double[]>(ListSequencerMac.NameStrings.EORFS.SwitchingOffsetRelLimitDelta, doubleOffsetArray);
            this.Add<ApplyLimitDelta[]>(ListSequencerMac.NameStrings.EORFS.SwitchingOffsetApplyLimitDelta, applyLimitDeltaArray);

            // Do switching spectrum RMS average
            this.Add<bool>("Advanced Gsm ORFS Switching RMS Avg", false);

            // Modulation spectrum average among multi bursts
            this.Add<Orfs.ModAverage>("Advanced Gsm ORFS Modulation Avg Among Bursts", Orfs.ModAverage.PowerAverage);

            // Fast average
            this.Add<bool>("Advanced Gsm ORFS Fast Algorithm", false);
        }

} // class GsmEdgeOrfsInterface.
} // namespace Agilent.SA.MAC.Sequencer.
