using System.Collections.Generic;
using Agilent.SA.GPSA;
using Agilent.SA.Physics.Hardware;
using System.Collections;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Settings and results for the spectrum emission mask measurement. The offset result arrays
    /// are indexed per offset, in the same order as OffsetParametersTable.
    /// </summary>
    public interface ISemVariables
    {
        /// <summary>
        /// Method. 
        /// </summary>
        #region ..
        /// <summary>
        /// ifGainAuto
        /// </summary>
        bool IfGainAuto { get; set; }

        /// <summary>
        /// Selects high IF gain. It is overridden when IfGainAuto is true.
        /// </summary>
        bool IfHighGain { get; set; }

        /// <summary>
        /// average number
        /// </summary>
        int AverageNumber { get; set; }

        /// <summary>
        /// average percentage
        /// </summary>
        double AveragePercentage { get; set; }

        /// <summary>
        /// average type user selection
        /// </summary>
        Sem.AverageTypeSelection AverageTypeSelect { get; set; }

        /// <summary>
        /// what detector for channel power
        /// </summary>
        DetectorMode ChannelDetector { get; set; }

        /// <summary>
        /// what detector for off-set power
        /// </summary>
        DetectorMode OffsetDetector { get; set; }

        /// <summary>
        /// AverageType type
        /// </summary>
        AverageType VbwAvgType { get; set; }

        /// <summary>
        /// flag for average type in each measurement is automatically set
        /// </summary>
        bool VbwAvgTypeAuto { get; set; }

        /// <summary>
        /// measurement type
        /// </summary>
        Sem.RefType MeasType { get; set; }

        /// <summary>
        /// pass fail status
        /// </summary>
        MiscEnums.OnOff PassFail { get; set; }

        /// <summary>
        /// RRC filter alpha
        /// </summary>
        double RrcFilterAlpha { get; set; }

        /// <summary>
        /// RRC filter state
        /// </summary>
        bool RrcFilterState { get; set; }

        /// <summary>
        /// offset parameters table all in one
        /// </summary>
        List<Sem.OffsetParameter> OffsetParametersTable { get; set; }

        /// <summary>
        /// reference Carriers table
        /// </summary>
        List<Sem.RefCarrier> RefCarriers { get; set; }

        /// <summary>
        /// gap center frequency
        /// </summary>
        double GapCenterFrequency { get; set; }

        /// <summary>
        /// cumulate mask enable or not
        /// </summary>
        bool CumulateMaskEnable { get; set; } 

        /// <summary>
        /// cumulate mask off frequency lower
        /// </summary>
        double CumulateMaskOffFreqLower { get; set; }

        /// <summary>
        /// cumulate mask off frequency upper
        /// </summary>
        double CumulateMaskOffFreqUpper { get; set; }

        /// <summary>
        /// result copy pair
        /// </summary>
        List<KeyValuePair<int, int>> ResultCopyPair { get; set; }

        /// <summary>
        /// merged trace start freq
        /// </summary>
        double MergedTraceStartFreq { get; set; }
        
        /// <summary>
        /// The stop frequency of the merged trace. It pairs with MergedTraceStartFreq.
        /// </summary>
        double MergedTraceStopFreq { get; set; }

        /// <summary>
        /// scaled trace star freq
        /// </summary>
        double ScaledTraceStartFreq { get; set; }

        /// <summary>
        /// scaled trace stop freq
        /// </summary>
        double ScaledTraceStopFreq { get; set; }

        /// <summary>
        /// compensated gate delay
        /// </summary>
        double CompensatedGateDelay { get; set; }

        /// <summary>
        /// When true, the sweeps are combined into one rather than run per offset.
        /// </summary>
        bool UseCombinedSweep { get; set; }
              
        #endregion

        
        /// <summary>
        /// Resutls. 
        /// </summary>
        #region ..
        /// <summary>
        /// Contians Margin achieved for each Offset.
        /// </summary>
        double[] OffsetMinMargin { get; set; }

        /// <summary>
        /// Contians Margin achieved for each Offset.
        /// </summary>
        double[] OffsetMinMarginLevel { get; set; }

        /// <summary>
        /// Contians Margin achieved for each Offset.
        /// </summary>
        double[] OffsetMinMarginFrequency { get; set; }

        /// <summary>
        /// Contians integrated power for each Offset.
        /// </summary>
        double[] OffsetIntegLevel { get; set; }

        /// <summary>
        /// Contians power spectrum density for each Offset.
        /// </summary>
        double[] OffsetPSD { get; set; }

        /// <summary>
        /// Status bits produced by the measurement.
        /// </summary>
        Hashtable StatusBits { get; set; }
        #endregion

        /// <summary>
        /// When true, the regions listed in SuppressRegions are suppressed.
        /// </summary>
        bool SuppressRegionsState { get; set; }
        /// <summary>
        /// Each array describes one region to suppress.
        /// </summary>
        List<double[]> SuppressRegions { get; set; }

        /// <summary>
        /// Read-only. Per the inline note, it must not be given a setter.
        /// </summary>
        IVariables Variables { get; } //shouldn't have setter in IVariables
    }
}
