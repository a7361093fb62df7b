/*
 * Turns one power-versus-time acquisition from PVTMeasEngine into limit-mask traces, per-burst
 * reference powers, pass/fail results and margins for GMSK/EDGE bursts. GetMacResults copies the
 * burst descriptions from the engine and maps each found burst's ordinal to its slot. DoAverage
 * fills the magnitude-squared and dBm buffers. DoLimitChecking then runs the calculation steps in
 * a fixed order: burst time references, first-burst metrics, reference powers (which also load the
 * standard region tables), per-sample region layout, mask levels, time-offset powers and finally
 * region margins. Each step reads fields that earlier steps wrote, so the call order matters, and
 * callers read the results back through the properties.
 */
using Agilent.SA.Dsp;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using System;
using System.Collections;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC.Sequencer.MeasurementEngines {
/// <summary>
/// All working state lives in instance fields shared by the calculation methods. The
/// per-measurement arrays are replaced or resized on each run rather than kept at a fixed size.
/// </summary>
public class PVTResultsGenerator : ArrayManagementBase {
    // Constants

    private const double IFGAIN_AUTORANGE_LEVEL    = -40.0; // dBm 

    /// <summary>
    /// The constructor's maxTracePoints argument replaces this value, so the initializer only holds
    /// before construction finishes.
    /// </summary>
    private int m_MaxTracePoints = 1048576;

    /// <summary>
    /// PrepareResources gives this array twelve entries in GMSK/EDGE mode, one per engine time
    /// offset. CalcGsmTimeOffsetsPower writes indices 0 to 11 directly, so an array supplied
    /// through the setter must hold at least twelve entries.
    /// </summary>
    public double[] TimeOffsetsPowerdBm {
        get { return m_TimeOffsetsPowerdBm; }
        set { m_TimeOffsetsPowerdBm = value; }
    }
    /// <summary>
    /// Reference power of the first found burst. Each TimeOffsetsPowerdB entry is the matching dBm
    /// value minus a burst's own reference power.
    /// </summary>
    public double TimeOffsetsPowerRef {
        get { return m_TimeOffsetsPowerRef; }
    }
    public double[] TimeOffsetsPowerdB {
        get { return m_TimeOffsetsPowerdB; }
        set { m_TimeOffsetsPowerdB = value; }
    }

    /// <summary>
    /// Smallest distance in dB to either mask limit, positive while the trace stays inside the
    /// mask. CalcRegionPower sets it. It is NaN in GMSK/EDGE mode when the limit test is off, and
    /// 999 if no sample fell inside a region.
    /// </summary>
    public double MinLimitMargin {
        get { return m_MinLimitMargin; }
        set { m_MinLimitMargin = value; }
    }
    /// <summary>
    /// Lowest upper margin found while scanning the trace, and the time (sample index times sample
    /// interval) at which it was first reached. The InUseful variants change only for samples
    /// between the selected burst's start and stop samples.
    /// </summary>
    public double WorstUpperMargin {
        get { return m_WorstUpperMargin; }
        set { m_WorstUpperMargin = value; }
    }
    public double WorstUpperMarginTime {
        get { return m_WorstUpperMarginTime; }
        set { m_WorstUpperMarginTime = value; }
    }
    public double WorstLowerMargin {
        get { return m_WorstLowerMargin; }
        set { m_WorstLowerMargin = value; }
    }
    public double WorstLowerMarginTime {
        get { return m_WorstLowerMarginTime; }
        set { m_WorstLowerMarginTime = value; }
    }
    public double WorstUpperMarginInUseful {
        get { return m_WorstUpperMarginInUseful; }
        set { m_WorstUpperMarginInUseful = value; }
    }
    public double WorstUpperMarginTimeInUseful {
        get { return m_WorstUpperMarginTimeInUseful; }
        set { m_WorstUpperMarginTimeInUseful = value; }
    }
    public double WorstLowerMarginInUseful {
        get { return m_WorstLowerMarginInUseful; }
        set { m_WorstLowerMarginInUseful = value; }
    }
    public double WorstLowerMarginTimeInUseful {
        get { return m_WorstLowerMarginTimeInUseful; }
        set { m_WorstLowerMarginTimeInUseful = value; }
    }

    /// <summary>
    /// Power control level used for the standard masks. It is looked up from the selected burst's
    /// averaged power when autorange is on; otherwise it is the configured level. For custom masks
    /// without autorange it is NaN.
    /// </summary>
    public double PCL {
        get { return m_PCL; }
        set { m_PCL = value; }
    }
    // Description of the private data members

    private PVTMeasEngine m_MacMeas;

    /// <summary>
    /// Fixed at construction. GMSK and EDGE take the burst-aware paths; any other mode skips them.
    /// </summary>
    private GmskEdgePvT.MeasModeEnum m_MeasMode;    
   
    // Configurations taken back from MACMeas.
    private bool m_LimitTestOnOff;
    /// <summary>
    /// These configuration values are copied from the engine at the start of DoLimitChecking. Other
    /// methods read whatever the most recent DoLimitChecking call stored.
    /// </summary>
    private bool m_TscStateAutoDet;
    private bool m_TimeSlotStateOn;
    private int m_TimeSlot;
    private int m_PowerCtrlLvl;        // MS power control level
    private bool m_PowerCtrlLvlState;

    private RadioDevice m_RadioDevice;
    private GsmRadioBand m_RadioBand;
    private GsmBurstType m_BurstType;
    private GsmModSchemeType m_ModScheme;
    private GsmHsrModSchemeType m_ModSchemeHsr;
    private bool m_ModSchemeAuto;
    private bool m_ModSchemeHsrAuto;
    private LimitMaskType m_LimitMaskType;

    private PvT.BurstSyncType m_BurstSyncType;

    private bool m_ContMode;      // flag to differentiate Continuous or Single mode
    private bool m_LastValidBurstFound; //flag to indicate burst found
     
    /// <summary>
    /// Count of found bursts from the engine, or 0 when GetMacResults finds no valid burst. Every
    /// per-burst loop in the limit calculations runs to this count, and the per-burst arrays are
    /// sized by it.
    /// </summary>
    private int m_NumOfBurstsFound;          //  Number of bursts found by block/SW.
    /// <summary>
    /// Region count per burst from the constructor. It bounds the region loops and sets the stride
    /// of the flattened burst/region index in CalcRegionPower.
    /// </summary>
    private readonly int m_NumOfRegionsInBurst;

    // how many regions in each measured bursts
    private int[] m_NumOfRegions;
    /// <summary>
    /// Per-sample maps filled by CalcLimitMaskTime. They hold the found-burst ordinal that owns
    /// each sample and the region drawn there. Consumers treat a negative region index as no
    /// region.
    /// </summary>
    private int[] m_BurstIndexOfEachPointArray;
    private int[] m_RegionOfEachPointArray;

    // description of the bursts in the trace
    private double[] m_BurstStartTimeArray;     // The start time of the bursts where reference point = triggerSecond.
    private double[] m_BurstWidthTimeArray;     // The on-time of the bursts.

    // description of gsm burst point information
    private int[] m_GsmBurstStartPointArray;
    private int[] m_GsmBurstStopPointArray;
    private double m_Gsm1stBurstWidthTime;

    // time reference of each burst
    private double[] m_BurstTimeRefTimeArray;
    private double m_LatestDisplayStartTime;
    private double m_TriggerInterpolation;
        
    // description of trigger time information of spectrum measurement 
    private double[] m_BurstThresholdResultArray;

    // limit mask region parameters
    private ArrayList m_RegionParameterList;
    /// <summary>
    /// RegionParameters tables indexed by region number. The generic list serves custom masks and
    /// non-symbol sync. The per-modulation lists serve standard masks under symbol sync, and
    /// CalcGsmRefPower passes them to CopyStandardLimitMask before CalcLimitMaskTime reads them.
    /// </summary>
    private ArrayList m_RegionParameterListForGmsk;
    private ArrayList m_RegionParameterListForEdge;
    private ArrayList m_RegionParameterListForQpsk;
    private ArrayList m_RegionParameterListForCustom;
    private ArrayList m_RegionParameterListForQam16Normal;
    private ArrayList m_RegionParameterListForQam32Normal;
    private ArrayList m_RegionParameterListForQam16Hsr;
    private ArrayList m_RegionParameterListForQam32Hsr;
    private ArrayList m_RegionParameterListForUnknown;

    //  description of limit mask
    private double[] m_UpperAbsLimitMaskArrayInDbm;
    /// <summary>
    /// Per-sample limit lines before reference scaling: absolute values in dBm, relative values in
    /// dB. CalcLimitMaskTime interpolates them linearly across each region.
    /// </summary>
    private double[] m_UpperRelLimitMaskArrayInDb;
    private double[] m_LowerAbsLimitMaskArrayInDbm;
    private double[] m_LowerRelLimitMaskArrayInDb;

    // description of measured parameters, used to display in result
    private bool[] m_AbsPwrInReferenceRegionValidArray;
    /// <summary>
    /// Indexed by found-burst ordinal. They hold the full-slot, midamble, estimated-carrier and
    /// tail-bit powers in dBm, plus the sample count behind the full-slot value. CalcGsmRefPower
    /// zeroes and refills them on each run.
    /// </summary>
    private double[] m_AbsPwrInReferenceRegionArray;
    private double[] m_AbsMidamblePwrInReferenceRegionArray;
    private double[] m_EstiCarrierPwrInReferenceRegionArray;
    private double[] m_AbsTailBitsPwrInReferenceRegionArray;
    /// <summary>
    /// Filled by CalcGsmLimitMaskLevel with the power that each burst's relative limits are offset
    /// from. CalcGsmTimeOffsetsPower later subtracts it.
    /// </summary>
    private double[] m_AbsRefPowerArray;        // power referenced in limit masks test
    private int[] m_NumOfPointsInReferenceRegionArray;

    // description of measured parameters, used to display in result
    private int[] m_BurstIndexArray;
    /// <summary>
    /// Flattened per (burst, region) results: the burst/region pair each entry stands for, point
    /// counts, the highest level relative to the upper limit and the lowest level relative to the
    /// lower limit.
    /// </summary>
    private int[] m_RegionIndexArray;
    private int[] m_calc_numOfPointsInRegions;
    private double[] m_calc_relToUpperLimit;
    private double[] m_calc_relToLowerLimit;
    /// <summary>
    /// GetMacResults sets this equal to m_NumOfRegionsInBurst. It sizes the flattened region
    /// arrays.
    /// </summary>
    private int m_NumOfRegionsInTrace;

    /// <summary>
    /// Start sample, stop sample, width and threshold of the burst picked by
    /// CalcGsmFirstBurstMetrics. All four are -999 when no burst was found.
    /// </summary>
    private int m_1stBurstStartPoint;
    private int m_1stBurstStopPoint;
    private double m_1stBurstWidthTime;
    private double m_1stBurstThresholdLvl;

    /// <summary>
    /// Highest and lowest value of the dBm trace over all samples, computed by CalcRegionPower.
    /// </summary>
    private double m_MaxPointOfLogTrace;
    private double m_MinPointOfLogTrace;

    /// <summary>
    /// First sample that broke a limit and its time in seconds. Both are -999 when no sample did,
    /// or when the limit test is off.
    /// </summary>
    private int m_1stErrorPoint;
    private double m_1stErrorTime;

    /// <summary>
    /// Mean power of the selected burst, taken from the engine's raw magnitude-squared trace
    /// without AmpCorr.
    /// </summary>
    private double m_CurrentRefPwr;
    private double m_AveragedPwr;
    /// <summary>
    /// Set when the first limit violation is logged. ClimitsFail turns it into 0 or 1 only while
    /// the limit test is on.
    /// </summary>
    private bool m_ClimitsFail;
    /// <summary>
    /// Trace length and seconds per sample, read in GetMacResults. Every time-to-sample conversion
    /// divides by m_SampleInterval.
    /// </summary>
    private int m_AcqPoints;
    private double m_SampleInterval;
    private int m_PowerRef;

    /// <summary>
    /// m_SelectedBurstIndex is an ordinal among found bursts, with -1 meaning none.
    /// m_SelectedSlotIndex is the slot that ordinal maps to. Arrays indexed by slot use the slot
    /// index.
    /// </summary>
    private int m_SelectedBurstIndex;
    private int m_SelectedSlotIndex;

    /// <summary>
    /// Stays -999 unless the mask reference type is ESTIMATED. In that case it holds the selected
    /// burst's estimated carrier power in dBm.
    /// </summary>
    private double m_EstimatedCarrierPwr;
    private bool m_GsmIsLastSlotValid;

    private double[] m_EstimatedCarrierPwrAvgArray;

    //IQ or mag sq traces from MAC average.
    private ArraySegmentEx<float> m_IQ_MagSqr_Avg;    

   //IQ traces in dBm with on the carrier for display 
    private ArraySegmentEx<float> m_IQ_dBm;
    private ArraySegmentEx<float> m_IQ_dBm_Avg;

    // Mask traces.  
    private ArraySegmentEx<double> m_UpperLimitMaskArray;
    private ArraySegmentEx<double> m_LowerLimitMaskArray;

    private ArraySegmentEx<float> m_iqSamples;
    /// <summary>
    /// Maps a found-burst ordinal to its slot index and is rebuilt on each GetMacResults call. A
    /// missing key returns null, and unboxing null into int throws, so only ordinals below the
    /// found count may be looked up.
    /// </summary>
    private Hashtable m_BurstFoundIndexMap = new Hashtable();

    /// <summary>
    /// Per-slot flags from the engine telling which slots hold a found burst. The map above is
    /// built from them.
    /// </summary>
    private bool[] m_BurstFoundArray;
    private double[] m_BurstMagSqArray;
    private double[] m_BurstAveragePower;

    private double[] m_EstimatedMagSqArray;
    private double[] m_EstimatedMagSqAvgArray;
    /// <summary>
    /// Burst modes as GsmBurstMode values, compared both exactly and bitwise. Indexed by slot, not
    /// by found ordinal, so code translates an ordinal through m_BurstFoundIndexMap first.
    /// </summary>
    private int[] m_BurstModeArray;
    private int[] m_PowerRefArray;

    /// <summary>
    /// Sample range of the selected slot from the engine. UpdateLimitMaskTraces checks it against
    /// the length of the mask traces.
    /// </summary>
    private int m_GsmSelectedSlotStartPoint;
    private int m_GsmSelectedSlotStopPoint;

    private double[] m_TimeOffsetsPowerdBm;
    private double m_TimeOffsetsPowerRef;
    private double[] m_TimeOffsetsPowerdB;

    // Definition of data fro Define Limit Mask dialog
    private double m_MinLimitMargin;
    private double m_WorstUpperMargin;
    private double m_WorstUpperMarginTime;
    private double m_WorstLowerMargin;
    private double m_WorstLowerMarginTime;
    private double m_WorstUpperMarginInUseful;
    private double m_WorstUpperMarginTimeInUseful;
    private double m_WorstLowerMarginInUseful;
    private double m_WorstLowerMarginTimeInUseful;
    private double m_PCL;

    // Properties for all of the ArrayList types
    public ArrayList RegionParameterList         { set { m_RegionParameterList = value; }}
    /// <summary>
    /// Write-only setters. When the standard mask is active, CalcGsmRefPower hands these same lists
    /// to GsmLimitMask.CopyStandardLimitMask.
    /// </summary>
    public ArrayList RegionParameterListForGmsk  { set { m_RegionParameterListForGmsk = value; }}
    public ArrayList RegionParameterListForEdge  { set { m_RegionParameterListForEdge = value; }}
    public ArrayList RegionParameterListForQpsk  { set { m_RegionParameterListForQpsk = value; }}
    public ArrayList RegionParameterListForCustom  { set { m_RegionParameterListForCustom = value; }}

    public ArrayList RegionParameterListForQam16Normal  { set { m_RegionParameterListForQam16Normal = value; }}
    public ArrayList RegionParameterListForQam32Normal  { set { m_RegionParameterListForQam32Normal = value; }}
    public ArrayList RegionParameterListForQam16Hsr     { set { m_RegionParameterListForQam16Hsr = value; }}
    public ArrayList RegionParameterListForQam32Hsr     { set { m_RegionParameterListForQam32Hsr = value; }}
   
    public ArrayList RegionParameterListForUnknown  { set { m_RegionParameterListForUnknown = value; }}


    // Property for ContMode
    public bool ContMode  { set { m_ContMode = value; } }

    /// <summary>
    /// True after GetMacResults only in GMSK/EDGE mode, when burst sync did not fail and, for
    /// symbol or RF amplitude sync, the engine reported a selected burst.
    /// </summary>
    public bool LastValidBurstFound => m_LastValidBurstFound;

    // Property for returned data
    public double CurrentRefPwr => m_CurrentRefPwr;
    /// <summary>
    /// Returns -1 when the limit test is off, 0 for pass and 1 for fail, as a double.
    /// </summary>
    public double ClimitsFail       {
        get {
            if (m_LimitTestOnOff) {
                if (!m_ClimitsFail) { return 0; }
                return 1;            
            }
            return -1;
        }   
    }
    public int FirstErrorPoint => m_1stErrorPoint;

    public double FirstErrorTime => m_1stErrorTime;

    public double EstimatedCarrierPwr => m_EstimatedCarrierPwr;
    public double FirstBurstThresholdLvl => m_1stBurstThresholdLvl;

    public double MaxPointOfLogTrace => m_MaxPointOfLogTrace;
    public double MinPointOfLogTrace => m_MinPointOfLogTrace;

    public double AveragedPwr => m_AveragedPwr;
    #region Constructor

    /// given a mac measurement access interface, instantiate object to compute, using MAC data
    internal PVTResultsGenerator(PVTMeasEngine macMeas, int maxNumOfRegions, GmskEdgePvT.MeasModeEnum measMode, int maxTracePoints)
    {		
        // Keeps the engine that every later call reads from. The region count passed here fixes
        // the stride of the flattened region results for the object's lifetime.
        m_MacMeas = macMeas;
        m_MeasMode = measMode;
        m_NumOfRegionsInBurst = maxNumOfRegions;
        m_LastValidBurstFound = false;

        m_MaxTracePoints = maxTracePoints; 

        // Creates the five segment buffers empty. InitializeArrays, DoAverage and
        // CalcGsmLimitMaskLevel size them later.
        Initialize();
    }

    private void Initialize()
    {
        // memory manager stuff
        m_IQ_MagSqr_Avg = new ArraySegmentEx<float>();
        m_IQ_dBm        = new ArraySegmentEx<float>();        
        m_IQ_dBm_Avg    = new ArraySegmentEx<float>();
        m_UpperLimitMaskArray = new ArraySegmentEx<double>();
        m_LowerLimitMaskArray = new ArraySegmentEx<double>();
    }


    #endregion

    /// <summary>
    /// Sizes all five segments to the engine's current AcqPts through the base class AllocSegment.
    /// Call it once the engine reports the new acquisition length.
    /// </summary>
    public void InitializeArrays()
    {
        // memory management
        // size these arrays to the # of points from this last measurement 
        AllocSegment(m_IQ_MagSqr_Avg, m_MacMeas.AcqPts);
        AllocSegment(m_IQ_dBm, m_MacMeas.AcqPts);
        AllocSegment(m_IQ_dBm_Avg, m_MacMeas.AcqPts);
        AllocSegment(m_UpperLimitMaskArray, m_MacMeas.AcqPts);
        AllocSegment(m_LowerLimitMaskArray, m_MacMeas.AcqPts);
    }

    #region Arrays

    /// <summary>
    /// Puts every per-measurement array into a non-null, zero-length state before a run. The
    /// GMSK/EDGE-only arrays, and the twelve-entry time-offset results that CalcGsmTimeOffsetsPower
    /// indexes directly, are created only in those modes. Later steps replace the empty arrays with
    /// correctly sized ones.
    /// </summary>
    public void PrepareResources() {
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE: {
    		m_BurstFoundArray = new bool[0];
            m_BurstModeArray = new int[0]; 
    		m_BurstMagSqArray = new double[0];
    		m_BurstAveragePower = new double[0];                

    		m_EstimatedMagSqArray = new double[0];
    		m_EstimatedMagSqAvgArray = new double[0];
    		m_GsmBurstStartPointArray = new int[0];
    		m_GsmBurstStopPointArray = new int[0]; 
    		
            // Twelve entries, one for each of the fixed twelve offsets that
            // CalcGsmTimeOffsetsPower computes.
            m_TimeOffsetsPowerdBm = new double[12];
            m_TimeOffsetsPowerdB = new double[12];

            break;
        }
        }    

		m_BurstStartTimeArray = new double[0];
		m_BurstWidthTimeArray =  new double[0];
		m_BurstTimeRefTimeArray = new double[0];

		m_BurstIndexOfEachPointArray = new int[0];
		m_RegionOfEachPointArray = new int[0];

		m_UpperAbsLimitMaskArrayInDbm = new double[0];
		m_UpperRelLimitMaskArrayInDb = new double[0];
		m_LowerAbsLimitMaskArrayInDbm = new double[0];
		m_LowerRelLimitMaskArrayInDb = new double[0];

		m_AbsPwrInReferenceRegionValidArray = new bool[0];
		m_AbsPwrInReferenceRegionArray = new double[0];
		m_AbsMidamblePwrInReferenceRegionArray = new double[0];
		m_EstiCarrierPwrInReferenceRegionArray = new double[0];
		m_AbsTailBitsPwrInReferenceRegionArray = new double[0];
		m_NumOfPointsInReferenceRegionArray = new int[0];
		m_EstimatedCarrierPwrAvgArray = new double[0];  

		m_AbsRefPowerArray = new double[0];

		m_BurstIndexArray = new int[0];
		m_RegionIndexArray = new int[0];
		m_calc_numOfPointsInRegions = new int[0];
		m_calc_relToUpperLimit = new double[0];
		m_calc_relToLowerLimit = new double[0];
	}

    /// <summary>
    /// Drops the references set by PrepareResources so the arrays can be collected. The time-offset
    /// arrays, m_BurstThresholdResultArray and the segment buffers keep theirs. GetMacResultArray
    /// treats a null target by cloning the engine array.
    /// </summary>
    public void ReleaseResources() {
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE: {
    		m_BurstFoundArray = null;
    		m_BurstModeArray = null;
    		m_BurstMagSqArray = null;
    		m_BurstAveragePower = null;
                
    		m_EstimatedMagSqArray = null;
    		m_EstimatedMagSqAvgArray = null;
    		m_GsmBurstStartPointArray = null;
    		m_GsmBurstStopPointArray = null; 
            break;
        }
        default:
            break;
        };     

		m_BurstStartTimeArray = null;
		m_BurstWidthTimeArray =  null;
		m_BurstTimeRefTimeArray = null;

		m_BurstIndexOfEachPointArray = null;
		m_RegionOfEachPointArray = null;

		m_UpperAbsLimitMaskArrayInDbm = null;
		m_UpperRelLimitMaskArrayInDb = null;
		m_LowerAbsLimitMaskArrayInDbm = null;
		m_LowerRelLimitMaskArrayInDb = null;

		m_AbsPwrInReferenceRegionValidArray = null;
		m_AbsPwrInReferenceRegionArray = null;
		m_AbsMidamblePwrInReferenceRegionArray = null;
		m_EstiCarrierPwrInReferenceRegionArray = null;    
		m_AbsTailBitsPwrInReferenceRegionArray = null;
		m_NumOfPointsInReferenceRegionArray = null;
		m_EstimatedCarrierPwrAvgArray = null;   

		m_AbsRefPowerArray = null;

		m_BurstIndexArray = null;
		m_RegionIndexArray = null;
		m_calc_numOfPointsInRegions = null;
		m_calc_relToUpperLimit = null;
		m_calc_relToLowerLimit = null;
	}

	/// <summary>
	/// Takes a snapshot of the engine's results. It copies the per-slot arrays, rebuilds the
	/// ordinal-to-slot map, and decides whether a usable burst exists and which slot is selected.
	/// Timing data is copied only when a usable burst exists. It must run before DoAverage and
	/// DoLimitChecking, which read m_AcqPoints, m_SampleInterval and the copied arrays.
	/// </summary>
	public void GetMacResults () {
        // Assume that MAC returns all objects of the class valid.
        //  The block (MAC) controls everything so this assumption is reasonable.  
        //  We need to draw results in Power vs. Time 
        // read arrays in case of GMSK or EDGE
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE: {
            m_iqSamples = m_MacMeas.IqSamples;
            // read data from the MAC engine method which generates results...  
            GetMacResultArray(m_MacMeas.BurstFoundArray, ref m_BurstFoundArray);

            // Map the index of each found burst to its slot index
            m_BurstFoundIndexMap.Clear();
            // Example: found flags {false, true, false, true} give map entries 0 to 1 and 1 to 3,
            // so found burst 1 lives in slot 3.
            int calcBurstFound = 0;
            for (int i = 0; i < m_BurstFoundArray.Length; i++) {
                if (m_BurstFoundArray[i]) {
                    m_BurstFoundIndexMap.Add(calcBurstFound++, i);
                }
            }

            GetMacResultArray(m_MacMeas.BurstModeArray, ref m_BurstModeArray);
            GetMacResultArray(m_MacMeas.BurstMaqSqArray, ref m_BurstMagSqArray);

            GetMacResultArray(m_MacMeas.EstimatedMagSqArray, ref m_EstimatedMagSqArray);

            GetMacResultArray(m_MacMeas.GsmBurstStartPointArray, ref m_GsmBurstStartPointArray);        // start point index of the bursts
            GetMacResultArray(m_MacMeas.GsmBurstStopPointArray, ref m_GsmBurstStopPointArray);          // stop point index of the bursts

            // read additional data from the MAC engine.
            m_Gsm1stBurstWidthTime = m_MacMeas.Gsm1stBurstWidthTime;
            m_GsmSelectedSlotStartPoint = m_MacMeas.GsmSelectedSlotStartPoint;
            m_GsmSelectedSlotStopPoint = m_MacMeas.GsmSelectedSlotStopPoint;

            m_BurstSyncType = m_MacMeas.BurstSync;

            // On a sync failure, found stays false and the selected slot keeps its previous value.
            bool found = !m_MacMeas.SyncFailDetected;
            if (found) {
                m_SelectedSlotIndex = 0;
                // With symbol or RF amplitude sync, the engine picks the burst. Its index is an
                // ordinal among found bursts and is translated to a slot through the map. With no
                // sync, the configured time slot is used when slot selection is on; otherwise the
                // slot is 0.
                if (m_BurstSyncType == PvT.BurstSyncType.Symbol || m_BurstSyncType == PvT.BurstSyncType.RFAmptd) {
                    m_SelectedBurstIndex = m_MacMeas.GsmSelectedBurstIndex;
                    if (m_SelectedBurstIndex == -1) {
                        found = false; // Not found                      
                    }  
                    else {
                        m_SelectedSlotIndex = (int)m_BurstFoundIndexMap[m_SelectedBurstIndex];
                    }
                }
                else if (m_MacMeas.BurstSync == PvT.BurstSyncType.None) {
                    if (m_TimeSlotStateOn) {
                        m_SelectedSlotIndex = m_TimeSlot;
                    }
                }
            }

            // Read back through LastValidBurstFound. DoLimitChecking returns at once while this is
            // false.
            m_LastValidBurstFound = found;
            m_GsmIsLastSlotValid = m_MacMeas.IsLastSlotValid;

            break;  // m_MeasMode
        }
        default:  // Custom, QPSK Custom mode
            break;
        }     

        // read additional data from the MAC engine method which generates results common to all modes
        m_SampleInterval = m_MacMeas.SampleInterval;
        // Read for every mode, so DoAverage and the limit steps see the current length and spacing
        // even when no burst was found.
        m_AcqPoints = m_MacMeas.AcqPts;        
        
        // read from array reference or from manual def.
        m_NumOfRegionsInTrace = m_NumOfRegionsInBurst;

        // the data list for the PointsOfRegion and IndexOfRegion have been allocated previously
        if (m_LastValidBurstFound) {
            // Timing arrays are refreshed only when a burst was found. Otherwise the count is
            // zeroed, and DoLimitChecking returns before any per-burst step runs.
            m_NumOfBurstsFound = m_MacMeas.NumOfBurstsFound;

            GetMacResultArray(m_MacMeas.BurstStartTime, ref m_BurstStartTimeArray);
            GetMacResultArray(m_MacMeas.BurstWidthTime, ref m_BurstWidthTimeArray);

            GetMacResultArray(m_MacMeas.BurstThresholdResult, ref m_BurstThresholdResultArray);
            m_LatestDisplayStartTime = m_MacMeas.LatestDisplayStartTime;
            m_TriggerInterpolation = m_MacMeas.TriggerInterpolatorTime;
        }
        else {
            m_NumOfBurstsFound = 0;  // Nt
        }
    }
    #endregion

    #region Call these as need

    /// <summary>
    /// Fills the buffers that the limit steps read. The dBm buffers get converted values of the
    /// engine's magnitude-squared trace, and the Avg buffers receive straight copies of the current
    /// acquisition; nothing accumulates across calls here. Needs m_AcqPoints from GetMacResults and
    /// must run before DoLimitChecking.
    /// </summary>
    public void DoAverage() {
        // m_IQ_MagSqr_Avg is replaced by a new segment on every call, so an earlier reference to
        // it keeps the old data. The dBm buffers are resized in place instead.
        m_IQ_MagSqr_Avg = new ArraySegmentEx<float>();
        AllocSegment(m_IQ_MagSqr_Avg, m_AcqPoints);
        
        m_IQ_dBm.Resize(m_AcqPoints);
        m_IQ_dBm_Avg.Resize(m_AcqPoints);
        
        // ConvertWattToDBm resizes m_IQ_dBm to the length of the engine trace, which can differ
        // from the size set just above.
        ConvertWattToDBm(m_MacMeas.IQ_Data_MagSqr, m_IQ_dBm);
        m_MacMeas.IQ_Data_MagSqr.CopyTo(m_IQ_MagSqr_Avg, 0, 0, m_AcqPoints);
        m_IQ_dBm.CopyTo(m_IQ_dBm_Avg, 0, 0, m_AcqPoints);
    }

    /// <summary>
    /// Runs the whole limit evaluation for the current acquisition. It loads configuration from the
    /// engine, then calls the calculation steps in an order where each step uses the outputs of
    /// earlier ones. If GetMacResults found no usable burst, it returns at once and all previous
    /// results stay in place.
    /// </summary>
    public void DoLimitChecking () {
        if (m_LastValidBurstFound == false) return;

        // variables setup
        m_RadioDevice = m_MacMeas.GsmAppRadioDevice;

        // map the list sequencer band to the GSM band
        switch (m_MacMeas.GsmAppRadioBand) {
        // A band with no case here leaves m_RadioBand at its value from an earlier call, or at the
        // enum default on the first call.
        case ListSequencerRadioBand.DCS1800:
            m_RadioBand = GsmRadioBand.DCS1800;
            break;
        case ListSequencerRadioBand.DCS1900:
            m_RadioBand = GsmRadioBand.DCS1900;
            break;
        case ListSequencerRadioBand.E_GSM900:
            m_RadioBand = GsmRadioBand.E_GSM900;
            break;
        case ListSequencerRadioBand.GSM450:
            m_RadioBand = GsmRadioBand.GSM450;
            break;
        case ListSequencerRadioBand.GSM480:
            m_RadioBand = GsmRadioBand.GSM480;
            break;
        case ListSequencerRadioBand.PCS1900:
            m_RadioBand = GsmRadioBand.PCS1900;
            break;
        case ListSequencerRadioBand.PGSM900:
            m_RadioBand = GsmRadioBand.PGSM900;
            break;
        case ListSequencerRadioBand.GSM700:
            m_RadioBand = GsmRadioBand.GSM700;
            break;
        case ListSequencerRadioBand.GSM850:
            m_RadioBand = GsmRadioBand.GSM850;
            break;
        case ListSequencerRadioBand.GSM750:
            m_RadioBand = GsmRadioBand.GSM750;
            break;
        }

        m_LimitMaskType = m_MacMeas.LimitMaskType;

        m_ModScheme = m_MacMeas.ModScheme;
        m_ModSchemeHsr = m_MacMeas.ModSchemeHsr;
        m_ModSchemeAuto = m_MacMeas.ModSchemeAuto;
        m_ModSchemeHsrAuto = m_MacMeas.ModSchemeHsrAuto;

        m_BurstType = m_MacMeas.BurstType;
        m_PowerCtrlLvl = m_MacMeas.PwrCtrlLvl;      // MS power control level
        // When this autorange flag is set, CalcGsmRefPower derives the power control level from
        // measured power instead of using m_PowerCtrlLvl.
        m_PowerCtrlLvlState = m_MacMeas.PwrCtrlLvlStateAutorange;

        m_TimeSlot = m_MacMeas.TimeSlot;
        m_TimeSlotStateOn = m_MacMeas.TimeSlotStateOn;

        m_TscStateAutoDet = m_MacMeas.TscStateAutoDet;

        m_LimitTestOnOff = m_MacMeas.LimitTestOnOff;

        // Task limit test
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:        // limit test
        case GmskEdgePvT.MeasModeEnum.EDGE:        // limit test
            // Burst centre times must exist before CalcLimitMaskTime positions the regions and
            // CalcGsmTimeOffsetsPower locates the offsets.
            CalcTimeRefPoint();
            break;   
        default:
            break;
        }  
 
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:     
        case GmskEdgePvT.MeasModeEnum.EDGE:     
            // CalcGsmRefPower fills the burst powers and loads the standard region tables that
            // CalcLimitMaskTime and CalcGsmLimitMaskLevel read. CalcGsmLimitMaskLevel then fills
            // m_AbsRefPowerArray, which CalcGsmTimeOffsetsPower subtracts.
            CalcGsmFirstBurstMetrics();
            CalcGsmRefPower();
            CalcLimitMaskTime();
            CalcGsmLimitMaskLevel();
            CalcGsmTimeOffsetsPower();

            break;
        default:
            break;
        }  
        
        // Runs in every mode and compares the dBm buffers with the mask traces built above.
        CalcRegionPower();

        // Push Limit Mask Traces to the screen
        UpdateLimitMaskTraces();
    }

    public void SetInvalidSelectedLimitMaskTrace() {

    }
    #endregion   
    #region UI Methods

    /// <summary>
    /// Gives each found burst a reference time in seconds, from which the region start and stop
    /// times are offset. refType is fixed to BurstCenter, so each value is the burst start plus
    /// half its width. Example: start 100 µs and width 542.8 µs give 371.4 µs. The slot duration
    /// and the display margin are used only by the Trigger case.
    /// </summary>
    private void CalcTimeRefPoint() {
        // Sized by the found-burst count and indexed by ordinal.
        Utilities.AllocateArray(ref m_BurstTimeRefTimeArray, m_NumOfBurstsFound);

        // user specified parameters
        double displayMarginTime = m_MacMeas.DisplayMarginTime;         // seconds, start point to left margin
        double preBurstToFirstBurstTime = 0;

        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:        // fall-through, need to use the same time for up, dn trigger margin
        case GmskEdgePvT.MeasModeEnum.EDGE:
            preBurstToFirstBurstTime = 0.000576923076923077;   // one GSM timeslot, seconds
            break;
        default:
            break;
        }

        PvT.TimeRefType refType = PvT.TimeRefType.BurstCenter;

        for (int i = 0; i < m_NumOfBurstsFound; ++i)
        {
            // reference time point refresh time (RRTP)
            double refTimeRefreshTime = 0;
            switch (refType)
            {
            case PvT.TimeRefType.BurstRising:
                refTimeRefreshTime = m_BurstStartTimeArray[i];
                break;
            case PvT.TimeRefType.BurstCenter:
                refTimeRefreshTime = m_BurstStartTimeArray[i] + m_BurstWidthTimeArray[i] / 2;
                break;
            case PvT.TimeRefType.Trigger:
                refTimeRefreshTime = displayMarginTime + i * preBurstToFirstBurstTime;
                break;
            default:
                // An unknown reference type only raises a debug assertion and stores 0 for that
                // burst.
                AssertUtil.DebugAssert("MacMeasEngineLibrary", false, "TimeRef out of range");
                break;
            }

            m_BurstTimeRefTimeArray[i] = refTimeRefreshTime;
        }
    }

    /// <summary>
    /// Lays the region masks onto the sample grid. The trace is split between found bursts at the
    /// midpoint of consecutive burst centres, and every sample is tagged with its burst ordinal.
    /// Each enabled region of that burst is drawn from its start time to its stop time around the
    /// burst reference, clipped to the burst's share. Where regions overlap, including a shared
    /// edge sample, the region drawn later overwrites the earlier one.
    /// </summary>
    private void CalcLimitMaskTime()
    {
        Utilities.AllocateArray(ref m_BurstIndexOfEachPointArray, m_AcqPoints);
        Utilities.AllocateArray(ref m_RegionOfEachPointArray, m_AcqPoints);

        Utilities.AllocateArray(ref m_UpperAbsLimitMaskArrayInDbm, m_AcqPoints);
        Utilities.AllocateArray(ref m_UpperRelLimitMaskArrayInDb, m_AcqPoints);
        Utilities.AllocateArray(ref m_LowerAbsLimitMaskArrayInDbm, m_AcqPoints);
        Utilities.AllocateArray(ref m_LowerRelLimitMaskArrayInDb, m_AcqPoints);

        int prevStop = 0;       // stop point of the previous burst
        for (int fsmIndex = 0; fsmIndex < m_NumOfBurstsFound; ++fsmIndex)
        {
            int mIndex = 0;
            switch (m_MeasMode) {
            case GmskEdgePvT.MeasModeEnum.GMSK:
            case GmskEdgePvT.MeasModeEnum.EDGE:
                mIndex = (int) m_BurstFoundIndexMap[fsmIndex];
                break;
            default:
                break;
            }

            // for burst indexes, find region in between bursts
            int start = 0;
            // The first burst's share starts at sample 0. Each later share starts right after the
            // previous one ends, so the shares cover the trace without gaps.
            if (fsmIndex == 0)
            {
                start = 0;
            }
            else
            {
                start = prevStop + 1;
            }

            int stop = 0;
            // The last burst's share runs to the final sample. For the others, the boundary is the
            // midpoint of the two centres in samples minus one, rounded by Convert.ToInt32 with
            // halves going to the even integer. Example: centres 300 µs and 877 µs at 1 µs per
            // sample give 588.5 minus 1, or 587.5, which rounds to 588.
            if (fsmIndex == m_NumOfBurstsFound - 1)
            {
                stop = m_AcqPoints - 1;
            }
            else
            {
                double thisBurstCenterInSecond = m_BurstStartTimeArray[fsmIndex] + m_BurstWidthTimeArray[fsmIndex] / 2;
                double nextBurstCenterInSecond = m_BurstStartTimeArray[fsmIndex + 1] + m_BurstWidthTimeArray[fsmIndex + 1] / 2;
                double centerBetweenBurstsInSecond = (thisBurstCenterInSecond + nextBurstCenterInSecond) / 2;
                stop = Convert.ToInt32(centerBetweenBurstsInSecond / m_SampleInterval - 1);
            }

	        // Clamping to the range 0 to m_AcqPoints minus 1 stops a boundary computed from a time
	        // outside the trace from indexing past either end.
	        switch (m_MeasMode) {
            case GmskEdgePvT.MeasModeEnum.GMSK:
            case GmskEdgePvT.MeasModeEnum.EDGE:
		        {
			        // fill in whole region first for inactive region between bursts
			        int s = Math.Max(start, 0);
			        int e = Math.Min(stop, m_AcqPoints - 1);
			        // Every sample in the share gets this burst's ordinal, including samples that
			        // no region covers.
			        for (int p = s; p <= e; ++p) {
				        m_BurstIndexOfEachPointArray[p] = fsmIndex;
			        }
		        }
                break;
            default:
                break;
            }
		    
            // Region tables are indexed by region number, so each list in use must hold at least
            // m_NumOfRegionsInBurst entries.
            for (int rIndex = 0; rIndex < m_NumOfRegionsInBurst; ++rIndex)
            {
                // get settings for region
                RegionParameters regionParameters = null;
                switch (m_MeasMode)
                {
                case GmskEdgePvT.MeasModeEnum.GMSK:
                case GmskEdgePvT.MeasModeEnum.EDGE:
                    // Per-burst tables apply only to standard masks under symbol sync, where each
                    // burst's detected mode picks its table. ACCESS and PACKET_GMSK use the
                    // generic list, and any mode without its own table uses the Unknown list.
                    // Otherwise one table serves all bursts.
                    if (m_LimitMaskType == LimitMaskType.STANDARD &&
                        m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                        if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.EDGE) {
                            regionParameters = (RegionParameters)m_RegionParameterListForEdge[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.QAM_16_NORMAL ||
                                 m_BurstModeArray[mIndex] == (int) GsmBurstMode.QAM_16_NORMAL_AS) {
                            regionParameters = (RegionParameters)m_RegionParameterListForQam16Normal[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.QAM_32_NORMAL) {
                            regionParameters = (RegionParameters)m_RegionParameterListForQam32Normal[rIndex];            
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.QPSK) {
                            regionParameters = (RegionParameters)m_RegionParameterListForQpsk[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.GMSK) {
                            regionParameters = (RegionParameters)m_RegionParameterListForGmsk[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.ACCESS ||
                                 m_BurstModeArray[mIndex] == (int) GsmBurstMode.PACKET_GMSK) {
                            regionParameters = (RegionParameters)m_RegionParameterList[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.QAM_16_HSR) {
                            regionParameters = (RegionParameters)m_RegionParameterListForQam16Hsr[rIndex];
                        }
                        else if (m_BurstModeArray[mIndex] == (int) GsmBurstMode.QAM_32_HSR) {
                            regionParameters = (RegionParameters)m_RegionParameterListForQam32Hsr[rIndex];
                        }
                        else {
                            regionParameters = (RegionParameters)m_RegionParameterListForUnknown[rIndex];
                        }    
                    }
                    else {
                        regionParameters = (RegionParameters)m_RegionParameterList[rIndex];
                    }
                    break; // m_MeasMode
                default:
                    regionParameters = (RegionParameters)m_RegionParameterList[rIndex];
                    break;
                }

                // region is enabled
                if (!regionParameters.IsEnable) continue;

                // fill limit test maks in time
                // can not use stopValue - startValue to calc slope, since inner region may be excluded
                int iIndex =
                    Convert.ToInt32(((m_BurstTimeRefTimeArray[fsmIndex] + regionParameters.StartTime) / m_SampleInterval));
                // Region edges in samples are the burst reference time plus the region's start or
                // stop offset, divided by the sample interval and rounded. Example: reference 300
                // µs with offsets of -10 µs and +10 µs at 1 µs per sample gives 290 and 310. A
                // region whose stop index is not above its start index is skipped, which also
                // keeps the divisor in CalcLimitMaskSlope positive.
                int jIndex =
                    Convert.ToInt32(((m_BurstTimeRefTimeArray[fsmIndex] + regionParameters.StopTime) / m_SampleInterval));
                if (jIndex - iIndex <= 0) continue;

                // start values pointer
                double Y_a1= regionParameters.UpperAbsLimitStart;
                double Y_r1= regionParameters.UpperRelLimitStart;
                double Y_a2= regionParameters.LowerAbsLimitStart;
                double Y_r2= regionParameters.LowerRelLimitStart;

                // slopes
                double m_a1 = CalcLimitMaskSlope(iIndex, jIndex, regionParameters.UpperAbsLimitStart, regionParameters.IsUpperAbsLimitStopSame, regionParameters.UpperAbsLimitStop);
                // Slopes are per sample across the whole region. Example: an upper absolute limit
                // rising from -30 dBm to -10 dBm over samples 290 to 310 changes by 1 dB per
                // sample.
                double m_r1 = CalcLimitMaskSlope(iIndex, jIndex, regionParameters.UpperRelLimitStart, regionParameters.IsUpperRelLimitStopSame, regionParameters.UpperRelLimitStop);
                double m_a2 = CalcLimitMaskSlope(iIndex, jIndex, regionParameters.LowerAbsLimitStart, regionParameters.IsLowerAbsLimitStopSame, regionParameters.LowerAbsLimitStop);
                double m_r2 = CalcLimitMaskSlope(iIndex, jIndex, regionParameters.LowerRelLimitStart, regionParameters.IsLowerRelLimitStopSame, regionParameters.LowerRelLimitStop);

                // Clipping to this burst's share keeps a region from spilling into a neighbouring
                // burst's samples. An overlap of one sample or none is skipped.
                int startLoop = Math.Max(iIndex, start);
                int stopLoop = Math.Min(jIndex, stop);
                if (stopLoop - startLoop <= 0) continue;
                switch (m_MeasMode)
                {
                case GmskEdgePvT.MeasModeEnum.GMSK:
                case GmskEdgePvT.MeasModeEnum.EDGE:
                        {
                            int s = Math.Max(startLoop, 0);
                            int e = Math.Min(stopLoop, m_AcqPoints - 1);
                            for (int p = s; p <= e; ++p) {
                                m_RegionOfEachPointArray[p] = rIndex;

                                // The offset is measured from iIndex, not from the clipped start,
                                // so a clipped region keeps its original line. In the example
                                // above, sample 300 gets -20 dBm.
                                int idelta = p - iIndex;
                                m_UpperAbsLimitMaskArrayInDbm[p] = Y_a1 + m_a1 * idelta;
                                m_UpperRelLimitMaskArrayInDb[p] = Y_r1 + m_r1 * idelta;
                                m_LowerAbsLimitMaskArrayInDbm[p] = Y_a2 + m_a2 * idelta;
                                m_LowerRelLimitMaskArrayInDb[p] = Y_r2 + m_r2 * idelta;
                            } 
                        }
                        break;
                    default:
                        break;
                }
            }

            // to remember in last round
            prevStop = stop;
        }
    }

    /// <summary>
    /// Measures the power figures that the limit masks are scaled against, and loads the standard
    /// mask tables. It first picks the power-reference region index and computes the selected
    /// burst's raw mean power. Then, for each found burst, it computes the full-slot, estimated,
    /// tail-bit and midamble powers from m_IQ_MagSqr_Avg. For standard masks it finally sets the
    /// power control level and asks GsmLimitMask to fill the region tables that CalcLimitMaskTime
    /// reads next.
    /// </summary>
    private void CalcGsmRefPower() {
        // Allocate Arrays
        Utilities.AllocateArray(ref m_AbsPwrInReferenceRegionValidArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_AbsPwrInReferenceRegionArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_AbsMidamblePwrInReferenceRegionArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_NumOfPointsInReferenceRegionArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_AbsTailBitsPwrInReferenceRegionArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_EstiCarrierPwrInReferenceRegionArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_EstimatedCarrierPwrAvgArray, m_NumOfBurstsFound);
        Utilities.AllocateArray(ref m_AbsRefPowerArray, m_NumOfBurstsFound);
       
        // variables setup
        RadioDevice radioDevice = m_RadioDevice;
        GsmRadioBand radioBand = m_RadioBand;
        GsmBurstType burstType = m_BurstType;
        GsmModSchemeType modScheme = m_ModScheme;
        GsmHsrModSchemeType modSchemeHsr = m_ModSchemeHsr;
        LimitMaskType limitMaskType = m_LimitMaskType;        
        GsmHsrPulseShapeFilter pulseShape = (GsmHsrPulseShapeFilter) m_MacMeas.HsrPulseShapeFilter;

        // get power reference type
        GsmMaskRefPowerType refPowerType = m_MacMeas.MaskRefPowerType;
 
        // data for limit mask
        double m_usefulPartRelLimitMaskForNbQam16 = m_MacMeas.UsefulPartRelLimitMaskForNbQam16;
        // Useful-part relative limits for the four QAM table variants, passed unchanged to
        // CopyStandardLimitMask.
        double m_usefulPartRelLimitMaskForNbQam32 = m_MacMeas.UsefulPartRelLimitMaskForNbQam32;
        double m_usefulPartRelLimitMaskForHbQam16 = m_MacMeas.UsefulPartRelLimitMaskForHbQam16;
        double m_usefulPartRelLimitMaskForHbQam32 = m_MacMeas.UsefulPartRelLimitMaskForHbQam32;

        // initial estimated power
        m_EstimatedCarrierPwr = -999;

        // Standard masks derive the power-reference index from burst mode and band. Custom masks
        // take GsmLimitMask.PowerRefIndexForCustomMask, clamped to 0 when it is negative.
        if (limitMaskType == LimitMaskType.STANDARD) {
            // determine power reference index of standard LMs
            if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                if (m_BurstModeArray != null) {
                    // Under symbol sync, each slot's detected mode gets its own index. The tests
                    // run in order and the first match wins: EDGE is matched by exact value before
                    // the bitwise GMSK, ACCESS, QAM and QPSK tests. A mode that matches none gets
                    // the GMSK reference.
                    m_PowerRefArray = new int[m_BurstModeArray.Length];
                    for (int i = 0; i < m_BurstModeArray.Length; i++) {
                        if (m_BurstModeArray[i] == (int)GsmBurstMode.EDGE) {
                            m_PowerRefArray[i] = GsmLimitMask.GetEdgePowerRefRegion(radioBand, radioDevice);
                            }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.MOD_GMSK) == (int)GsmBurstMode.MOD_GMSK ||
                                 (m_BurstModeArray[i] & (int)GsmBurstMode.PACKET_GMSK) == (int)GsmBurstMode.PACKET_GMSK)
                        {
                            m_PowerRefArray[i] = GsmLimitMask.GetGmskPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.ACCESS) == (int)GsmBurstMode.ACCESS)
                        {
                            m_PowerRefArray[i] = GsmLimitMask.GetAccessPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.QAM_16_NORMAL) == (int)GsmBurstMode.QAM_16_NORMAL ||
                                 (m_BurstModeArray[i] & (int)GsmBurstMode.QAM_16_NORMAL_AS) == (int)GsmBurstMode.QAM_16_NORMAL_AS)
                        {
                            m_PowerRefArray[i] = GsmLimitMask.GetQam16NormalPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.QAM_32_NORMAL) == (int)GsmBurstMode.QAM_32_NORMAL)
                        {
                            m_PowerRefArray[i] = GsmLimitMask.GetQam32NormalPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.QPSK) == (int)GsmBurstMode.QPSK)
                        {
                            m_PowerRefArray[i] = GsmLimitMask.GetQpskPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.QAM_16_HSR) == (int)GsmBurstMode.QAM_16_HSR) {
                            m_PowerRefArray[i] = GsmLimitMask.GetQam16HsrPowerRefRegion(radioBand, radioDevice);
                        }
                        else if ((m_BurstModeArray[i] & (int)GsmBurstMode.QAM_32_HSR) == (int)GsmBurstMode.QAM_32_HSR) {
                            m_PowerRefArray[i] = GsmLimitMask.GetQam32HsrPowerRefRegion(radioBand, radioDevice);
                        }
                        else {
                            m_PowerRefArray[i] = GsmLimitMask.GetGmskPowerRefRegion(radioBand, radioDevice);  // Actually unknown = GMSK
                        }
                    }
                }
            }
            else {
                // Without symbol sync, one mode is built from the configured burst type and
                // modulation schemes. In GMSK mode, a mode with neither GMSK nor ACCESS bits
                // leaves m_PowerRef unchanged. In EDGE mode, unmatched modes get the EDGE
                // reference.
                GsmBurstMode burstMode = GsmLimitMask.GetBurstMode(burstType, modScheme, modSchemeHsr);
                switch (m_MeasMode) {
                case GmskEdgePvT.MeasModeEnum.GMSK:
                    if (((int) burstMode & (int) GsmBurstMode.MOD_GMSK) == (int) GsmBurstMode.MOD_GMSK ||
                        ((int) burstMode & (int) GsmBurstMode.PACKET_GMSK) == (int) GsmBurstMode.PACKET_GMSK) {
                        m_PowerRef = GsmLimitMask.GetGmskPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.ACCESS) == (int) GsmBurstMode.ACCESS) {
                        m_PowerRef = GsmLimitMask.GetAccessPowerRefRegion(radioBand, radioDevice);
                    }
                    break;
                case GmskEdgePvT.MeasModeEnum.EDGE:
                    if (burstMode == GsmBurstMode.EDGE)	{		
                        m_PowerRef = GsmLimitMask.GetEdgePowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.MOD_GMSK) == (int) GsmBurstMode.MOD_GMSK ||
                             ((int) burstMode & (int) GsmBurstMode.PACKET_GMSK) == (int) GsmBurstMode.PACKET_GMSK) {
                        m_PowerRef = GsmLimitMask.GetGmskPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.ACCESS) == (int) GsmBurstMode.ACCESS) {
                        m_PowerRef = GsmLimitMask.GetAccessPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.QAM_16_NORMAL) == (int) GsmBurstMode.QAM_16_NORMAL ||
                             ((int) burstMode & (int) GsmBurstMode.QAM_16_NORMAL_AS) == (int) GsmBurstMode.QAM_16_NORMAL_AS) {
                        m_PowerRef = GsmLimitMask.GetQam16NormalPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.QAM_32_NORMAL) == (int) GsmBurstMode.QAM_32_NORMAL) {
                        m_PowerRef = GsmLimitMask.GetQam32NormalPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.QPSK) == (int) GsmBurstMode.QPSK) {
                        m_PowerRef = GsmLimitMask.GetQpskPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.QAM_16_HSR) == (int) GsmBurstMode.QAM_16_HSR) {
                        m_PowerRef = GsmLimitMask.GetQam16HsrPowerRefRegion(radioBand, radioDevice);
                    }
                    else if (((int) burstMode & (int) GsmBurstMode.QAM_32_HSR) == (int) GsmBurstMode.QAM_32_HSR) {
                        m_PowerRef = GsmLimitMask.GetQam32HsrPowerRefRegion(radioBand, radioDevice);
                    }
                    else {
                        m_PowerRef = GsmLimitMask.GetEdgePowerRefRegion(radioBand, radioDevice); // Actually unknown = EDGE
                    }
                    break;
                default:
                    break;
                }
            }
        }
        else {
            int index = GsmLimitMask.PowerRefIndexForCustomMask;
            if (index < 0) index = 0;
            m_PowerRef = index;
        }

        // calc power of full timeslot
        double rVal = 0.0;
        // Clears every per-burst result, so a burst that a branch below skips reads 0 instead of a
        // value from a previous run.
        for (int iStep = 0; iStep < m_NumOfBurstsFound; iStep++ ) {
            m_AbsPwrInReferenceRegionValidArray[iStep] = false;
            m_AbsPwrInReferenceRegionArray[iStep] = 0;
            m_AbsMidamblePwrInReferenceRegionArray[iStep] = 0;
            m_NumOfPointsInReferenceRegionArray[iStep] = 0;
            m_EstiCarrierPwrInReferenceRegionArray[iStep] = 0;
            m_AbsTailBitsPwrInReferenceRegionArray[iStep] = 0;
            m_EstimatedCarrierPwrAvgArray[iStep] = 0;
            m_AbsRefPowerArray[iStep] = 0;
        }

        // Burst used for m_CurrentRefPwr and m_AveragedPwr. It is ordinal 0 unless sync is active
        // and either slot selection picked a later burst or symbol sync runs with any auto
        // detection off; then the engine's selected ordinal is used. CalcRegionPower applies the
        // same rule.
        int selectedBurstIndex = 0;

        if (m_MacMeas.BurstSync != PvT.BurstSyncType.None) {
            if ((m_TimeSlotStateOn && m_SelectedBurstIndex > 0) ||
                (m_MacMeas.BurstSync == PvT.BurstSyncType.Symbol &&                
                      (!m_ModSchemeAuto || !m_ModSchemeHsrAuto || !m_TscStateAutoDet))) { 
                selectedBurstIndex = m_SelectedBurstIndex; 
            }                
        }

        // The start and stop arrays hold found bursts only, so they are indexed by ordinal.
        int startPoint = m_GsmBurstStartPointArray[selectedBurstIndex];
        int stopPoint = m_GsmBurstStopPointArray[selectedBurstIndex];

        int pointCounter = 0;
        // Mean over the inclusive start-to-stop range of the engine's raw trace. Example: a mean
        // of 1e-4 gives -40 dB plus the volts-squared-to-dBm offset. AmpCorr is not added here,
        // unlike the per-burst powers below. If stop comes before start, the count is 0 and the
        // result is NaN.
        for (int iStep = startPoint; iStep <= stopPoint; iStep ++)  {
            rVal += m_MacMeas.IQ_Data_MagSqr[iStep];
            pointCounter++;
        }

        double offset = ActiveInput.GetVoltsSqToDbm();
        m_CurrentRefPwr = 10 * Math.Log10(rVal / pointCounter ) + offset; 

        for (int nBurstIndex = 0; nBurstIndex < m_NumOfBurstsFound; nBurstIndex++) {
            // it's Burst Mode directly in TS mode
            GsmBurstMode burstMode;
            // With symbol sync, the detected mode of the burst's slot is used. Otherwise every
            // burst gets the configured mode.
            if (m_BurstSyncType == PvT.BurstSyncType.Symbol && m_BurstModeArray != null) {
                int i = (int) m_BurstFoundIndexMap[nBurstIndex];
                burstMode = (GsmBurstMode) m_BurstModeArray[i];
            }
            else {
                burstMode = GsmLimitMask.GetBurstMode(burstType, modScheme, modSchemeHsr);
            }

            startPoint = m_GsmBurstStartPointArray[nBurstIndex];
            stopPoint = m_GsmBurstStopPointArray[nBurstIndex];

            //calc power of full timeslot
            int pointsInFullTimeSlot = 0;
            // Full-slot power over the burst's inclusive sample range, stopping at the end of the
            // buffer. A burst with no samples gets -999 and is marked invalid, and
            // CalcGsmLimitMaskLevel then gives it out-of-reach relative limits.
            for (int iStep = startPoint; iStep <= stopPoint && iStep < m_IQ_MagSqr_Avg.Length; iStep ++ ) 
            {
                m_AbsPwrInReferenceRegionArray[nBurstIndex] += m_IQ_MagSqr_Avg[iStep];
                pointsInFullTimeSlot ++;
            }
            m_NumOfPointsInReferenceRegionArray[nBurstIndex] = pointsInFullTimeSlot;

            if (m_NumOfPointsInReferenceRegionArray[nBurstIndex] > 0)
            {            
                // Example: a sum of 0.02 over 100 samples averages to 2e-4, about -37 dB, before
                // the offset and AmpCorr are added.
                double averagedPwrLyr1 = m_AbsPwrInReferenceRegionArray[nBurstIndex] / m_NumOfPointsInReferenceRegionArray[nBurstIndex];
                m_AbsPwrInReferenceRegionArray[nBurstIndex] = 10 * Math.Log10( averagedPwrLyr1 ) + offset + m_MacMeas.AmpCorr;
                m_AbsPwrInReferenceRegionValidArray[nBurstIndex] = true;
            }
            else
            {
                m_AbsPwrInReferenceRegionArray[nBurstIndex] = -999;  // Max negative level
                m_AbsPwrInReferenceRegionValidArray[nBurstIndex] = false;
            }

            // The estimate is read by slot index from the engine's per-slot values. Only the
            // selected burst's result is published as m_EstimatedCarrierPwr.
            if (refPowerType == GsmMaskRefPowerType.ESTIMATED) { 
                int i = (int) m_BurstFoundIndexMap[nBurstIndex];
                m_EstimatedCarrierPwrAvgArray[i] = m_EstimatedMagSqArray[i];
                m_EstiCarrierPwrInReferenceRegionArray[nBurstIndex] = 10 * Math.Log10(m_EstimatedCarrierPwrAvgArray[i]) + offset + m_MacMeas.AmpCorr;
                if (nBurstIndex == selectedBurstIndex) {
                    m_EstimatedCarrierPwr = m_EstiCarrierPwrInReferenceRegionArray[nBurstIndex];
                }
            }

            // calc power of tailbits
            if (refPowerType == GsmMaskRefPowerType.TAIL_BITS) {
                double averagedPwr = 0.0;
                // Tail-bit power averages span samples forward from the burst start and span
                // samples backward from the stop. Example: span 3, start 100 and stop 200 use
                // samples 100 to 102 and 198 to 200, six points in all. A span of zero writes
                // nothing, so the entry stays 0.
                double rTailBitsTimeSpan = GsmDefs.GetTailbitsTimeFromBurstMode(burstMode);
                int rTailBitsPointSpan = Convert.ToInt32(rTailBitsTimeSpan / m_SampleInterval);

                int m = 0;
                for (int p = 0; p < rTailBitsPointSpan; p ++)
                { 
                    averagedPwr += m_IQ_MagSqr_Avg[startPoint + p];
                    m ++;
                }
                int n = 0;
                for (int p = 0; p < rTailBitsPointSpan; p ++)
                { 
                    averagedPwr += m_IQ_MagSqr_Avg[stopPoint - p];
                    n ++;
                }

                int tailBitPointsInReferenceRegion = m + n;
                if (tailBitPointsInReferenceRegion > 0) {                
                    double averagedPwrLyr1 = averagedPwr / tailBitPointsInReferenceRegion;
                    m_AbsTailBitsPwrInReferenceRegionArray[nBurstIndex] = 10 * Math.Log10(averagedPwrLyr1) + offset + m_MacMeas.AmpCorr;
                }
            }

            // calc power of midamble

            if (((int)burstMode & (int)GsmBurstMode.MOD_8PSK) == (int)GsmBurstMode.MOD_8PSK ||
                ((int)burstMode & (int)GsmBurstMode.MOD_QPSK) == (int)GsmBurstMode.MOD_QPSK ||
                ((int)burstMode & (int)GsmBurstMode.MOD_QAM16) == (int)GsmBurstMode.MOD_QAM16 ||
                ((int)burstMode & (int)GsmBurstMode.MOD_QAM32) == (int)GsmBurstMode.MOD_QAM32 ||
                ((int)burstMode & (int)GsmBurstMode.MOD_QAM16_AS) == (int)GsmBurstMode.MOD_QAM16_AS)  {
                // Computed only for modes with 8PSK, QPSK or QAM modulation bits. The window
                // extends half the midamble time on each side of the burst's middle sample and is
                // clamped to the buffer. Example: start 100, stop 200 and a 20 µs midamble at 1 µs
                // per sample use samples 140 to 160, 21 points. AmpCorr is not added here.
                double averagedPwr = 0.0;
                int midamblePos = (startPoint + stopPoint) / 2;
                double midamblePeriod = GsmDefs.GetMidambleTimeFromBurstMode(burstMode);
                int midamblePointSpan = Convert.ToInt32(midamblePeriod / 2 / m_SampleInterval); // 1/2 of the Midamble window 
                int midStart = midamblePos - midamblePointSpan;
                if (midStart < 0) midStart = 0; 
                int midStop = midamblePos + midamblePointSpan;
                if (midStop >= m_IQ_MagSqr_Avg.Length) midStop = m_IQ_MagSqr_Avg.Length - 1;
                int midamblePointsInReferenceRegion = 0;
                for (int p = midStart; p <= midStop; p ++)
                { 
                    averagedPwr += m_IQ_MagSqr_Avg[p];
                    midamblePointsInReferenceRegion++;
                }
                if (midamblePointsInReferenceRegion > 0) {
                    double averagedPwrLyr1 = averagedPwr / midamblePointsInReferenceRegion;
                    m_AbsMidamblePwrInReferenceRegionArray[nBurstIndex] = 10 * Math.Log10(averagedPwrLyr1) + offset;
                }
            }   
        }

        // The selected burst's full-slot power, which also drives the PCL lookup below.
        m_AveragedPwr = m_AbsPwrInReferenceRegionArray[selectedBurstIndex];

        if (limitMaskType == LimitMaskType.STANDARD) {
            int pcl;
            if (m_PowerCtrlLvlState) 
            {
                // Example: DCS1800 with an averaged power of 20 dBm gives PCL 5.
                pcl = GetPclFromPower(m_RadioBand, m_AveragedPwr);
            }
            else 
            {
                pcl = m_PowerCtrlLvl;
            }
            m_PCL = pcl;
            // Indexed by slot, not by ordinal, because m_BurstModeArray is per slot.
            GsmBurstMode burstMode = (GsmBurstMode) m_BurstModeArray[m_SelectedSlotIndex];
            GsmLimitMask.CopyStandardLimitMask(m_RegionParameterList, m_MeasMode, m_RadioBand, burstMode, m_RadioDevice, pulseShape, 
                pcl, m_NumOfRegionsInBurst, m_usefulPartRelLimitMaskForNbQam16, m_usefulPartRelLimitMaskForNbQam32, m_usefulPartRelLimitMaskForHbQam16, m_usefulPartRelLimitMaskForHbQam32);

            if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                // The lowest three bits of the selected mode are kept and combined with the GMSK
                // or 8PSK modulation bit to build the modes for the GMSK and EDGE tables. The
                // remaining tables use fixed modes.
                int burstType1 = ((int) burstMode) & 0x0007; 
                int burstType2 = burstType1 | (int) GsmBurstMode.MOD_GMSK;  // for Gmsk LM
                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForGmsk, 
                    GmskEdgePvT.MeasModeEnum.GMSK,
                    m_RadioBand, 
                    (GsmBurstMode)burstType2, 
                    m_RadioDevice, 
                    pulseShape,
                    pcl, 
                    m_NumOfRegionsInBurst); 

                int burstType3 = burstType1 | (int) GsmBurstMode.MOD_8PSK;     // for EDGE LM
                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForEdge, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    (GsmBurstMode) burstType3, 
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst);   

                // Only the QAM tables receive the four useful-part relative levels. The GMSK,
                // EDGE, QPSK and Unknown calls omit them.
                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForQam16Normal, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.QAM_16_NORMAL, 
                    m_RadioDevice, 
                    pulseShape,
                    pcl, 
                    m_NumOfRegionsInBurst, 
                    m_usefulPartRelLimitMaskForNbQam16, m_usefulPartRelLimitMaskForNbQam32, 
                    m_usefulPartRelLimitMaskForHbQam16, m_usefulPartRelLimitMaskForHbQam32);   

                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForQam32Normal, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.QAM_32_NORMAL,
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst, 
                    m_usefulPartRelLimitMaskForNbQam16, m_usefulPartRelLimitMaskForNbQam32, 
                    m_usefulPartRelLimitMaskForHbQam16, m_usefulPartRelLimitMaskForHbQam32);   

                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForQpsk, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.QPSK, 
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst); 

                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForQam16Hsr, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.QAM_16_HSR, 
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst, 
                    m_usefulPartRelLimitMaskForNbQam16, m_usefulPartRelLimitMaskForNbQam32, 
                    m_usefulPartRelLimitMaskForHbQam16, m_usefulPartRelLimitMaskForHbQam32);  

                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForQam32Hsr, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.QAM_32_HSR, 
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst, 
                    m_usefulPartRelLimitMaskForNbQam16, m_usefulPartRelLimitMaskForNbQam32, 
                    m_usefulPartRelLimitMaskForHbQam16, m_usefulPartRelLimitMaskForHbQam32);   

                GsmLimitMask.CopyStandardLimitMask(
                    m_RegionParameterListForUnknown, 
                    GmskEdgePvT.MeasModeEnum.EDGE, 
                    m_RadioBand, 
                    GsmBurstMode.UNKNOWN, 
                    m_RadioDevice, 
                    pulseShape, 
                    pcl, 
                    m_NumOfRegionsInBurst); 

            }
        }
        else  {
            // Custom masks get a PCL only when autorange is on; otherwise it is NaN.
            if (m_PowerCtrlLvlState) {
                m_PCL = GetPclFromPower(m_RadioBand, m_AveragedPwr);
            }
            else {
                m_PCL = double.NaN;
            }
        }
    }

    /// <summary>
    /// Chooses the burst whose start, stop, width and threshold are reported as first-burst
    /// metrics. That is the burst in the configured slot when slot selection is on, the engine's
    /// selected burst under symbol sync with any auto detection off, and otherwise the first found
    /// burst. The width always comes from the engine's first-burst width.
    /// </summary>
    private void CalcGsmFirstBurstMetrics() {
        //First, first burst metrics

        if (m_LastValidBurstFound) {
            if (m_TimeSlotStateOn) {

                // m_GsmBurstStartPointArray contains found bursts only, so the
                // index of the current slot among the found bursts is needed

                int bfIndex=-1;
                // Converts the slot number to an ordinal by counting the found slots before it.
                // Example: found flags {true, false, true, true} and slot 2 give ordinal 1. If the
                // slot holds no found burst, the earlier metrics stay unchanged.
                for (int i = 0, j= 0; i < m_BurstFoundArray.Length; i++) {
                  if (m_BurstFoundArray[i]) {
                      if (i == m_TimeSlot) {
                        bfIndex = j;
                        break;
                      }
                      j++;
                  }
                }
                if (bfIndex != -1) {
                    m_1stBurstStartPoint = m_GsmBurstStartPointArray[bfIndex];
                    m_1stBurstStopPoint = m_GsmBurstStopPointArray[bfIndex];
                    m_1stBurstWidthTime = m_Gsm1stBurstWidthTime;
                    m_1stBurstThresholdLvl = m_BurstThresholdResultArray[bfIndex];
                }

            }
            else {
                if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                    if (!m_ModSchemeAuto || !m_ModSchemeHsrAuto || !m_TscStateAutoDet) {
                        // -1 means the engine selected no burst, so the metrics keep their earlier
                        // values.
                        if (m_SelectedBurstIndex == -1) {
                            return;
                        }

                        m_1stBurstStartPoint = m_GsmBurstStartPointArray[m_SelectedBurstIndex];
                        m_1stBurstStopPoint = m_GsmBurstStopPointArray[m_SelectedBurstIndex];
                        m_1stBurstWidthTime = m_Gsm1stBurstWidthTime;
                        m_1stBurstThresholdLvl = m_BurstThresholdResultArray[m_SelectedBurstIndex];

                        return;
                    }
                }

                m_1stBurstStartPoint = m_GsmBurstStartPointArray[0];
                m_1stBurstStopPoint = m_GsmBurstStopPointArray[0];
                m_1stBurstWidthTime = m_Gsm1stBurstWidthTime;
                m_1stBurstThresholdLvl = m_BurstThresholdResultArray[0];
            }
        }
        else {
            // -999 marks every metric as unavailable.
            m_1stBurstStartPoint = -999;
            m_1stBurstStopPoint = -999;
            m_1stBurstWidthTime = -999;
            m_1stBurstThresholdLvl = -999;
        }
    }

    /// <summary>
    /// Turns the per-sample absolute and relative limit lines into the final upper and lower mask
    /// traces in dBm. It first works out neighbour flags, the highest relative start level among
    /// each burst's enabled regions, each burst's reference power, and stretched levels between
    /// adjacent bursts. Then, for every sample inside a region, it combines the absolute and
    /// relative limits according to the region's fail condition. Samples outside every region keep
    /// whatever values the segments already hold.
    /// </summary>
    private void CalcGsmLimitMaskLevel() {
        m_UpperLimitMaskArray.Resize(m_AcqPoints);
        m_LowerLimitMaskArray.Resize(m_AcqPoints);

        // get neighbor flags to check useful part limit loosen range
        int numBurstFound = 1;
        // numBurstFound is fixed at 1, so each neighbour array holds a single flag.
        bool[] hasNextBurstArray = new bool[numBurstFound];
        bool[] hasPrevBurstArray = new bool[numBurstFound];
        for (int i = 0; i < numBurstFound; i++) {
            hasNextBurstArray[i] = false;
            hasPrevBurstArray[i] = false;
        }

        int counter = 0;
        // For each found slot, records whether the next and the previous slots also hold found
        // bursts. With a one-slot found array, both neighbours wrap to slot 0 itself. For slot 0
        // of a longer array, the previous-slot test is skipped.
        for (int i = 0; i < m_BurstFoundArray.Length; ++i ) {
            if (m_BurstFoundArray[i] == true) {
                int nextBurstIndex;
                if (i == m_BurstFoundArray.Length - 1 && i == numBurstFound - 1) {
                    nextBurstIndex = 0; //wrap around
                }
                else {
                    nextBurstIndex = i + 1;
                }
                if (nextBurstIndex < m_BurstFoundArray.Length && m_BurstFoundArray[nextBurstIndex] == true) {
                    hasNextBurstArray[counter] = true;
                }

                int prevBurstIndex;
                if (i == 0) {
	                if (m_BurstFoundArray.Length != numBurstFound)	{  
		                counter ++;
		                continue;
	                }
                    else {
                        prevBurstIndex = numBurstFound-1;
                    }
                }
                else {
                    prevBurstIndex = i - 1;
                }

                if (m_BurstFoundArray[prevBurstIndex] == true) {
                    hasPrevBurstArray[counter] = true;
                }

                counter ++;
            }
        }

        // find max relative level region has
        m_NumOfRegions = new int[m_NumOfBurstsFound];
        // For each found burst, counts the enabled regions in its table and finds their highest
        // UpperRelLimitStart, starting from -999. CalcRegionPower uses the count to find the last
        // two regions. The maximum sets the level at which relative limits are stretched between
        // bursts.
        double[] m_MaxRegionOfBurst = new double[m_NumOfBurstsFound]; 

        for (int bIndex = 0; bIndex < m_NumOfBurstsFound; ++bIndex) {
            m_NumOfRegions[bIndex] = 0;
            m_MaxRegionOfBurst[bIndex] = -999;
            ArrayList regionParameters;

            if (m_LimitMaskType == LimitMaskType.STANDARD &&
                m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                // The ordinal is mapped to a slot because the burst mode array is per slot.
                int i = (int) m_BurstFoundIndexMap[bIndex];
                if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.GMSK) {
                    regionParameters = m_RegionParameterListForGmsk;
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.EDGE) {
                    regionParameters = m_RegionParameterListForEdge;
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_NORMAL ||
                    m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_NORMAL_AS) {
                    regionParameters = m_RegionParameterListForQam16Normal;
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QAM_32_NORMAL) {
                    regionParameters = m_RegionParameterListForQam32Normal;                    
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QPSK) {
                    regionParameters = m_RegionParameterListForQpsk;                    
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.ACCESS ||
                         m_BurstModeArray[i] == (int) GsmBurstMode.PACKET_GMSK) {
                    regionParameters = m_RegionParameterList; 
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_HSR) {
                    regionParameters = m_RegionParameterListForQam16Hsr;                    
                }
                else if (m_BurstModeArray != null && m_BurstModeArray[i] == (int) GsmBurstMode.QAM_32_HSR) {
                    regionParameters = m_RegionParameterListForQam32Hsr;                    
                }
                else {
                    regionParameters = m_RegionParameterListForUnknown;
                }
            }
            else {
                regionParameters = m_RegionParameterList;
            }

            // A null table leaves the burst with zero regions and a highest level of -999.
            if (regionParameters != null) {
                for (int k = 0; k < regionParameters.Count; ++k) {
                    RegionParameters regionParameter = regionParameters[k] as RegionParameters;
                    if (regionParameter != null && regionParameter.IsEnable) {
                        m_NumOfRegions[bIndex]++;
                        if (m_MaxRegionOfBurst[bIndex] < regionParameter.UpperRelLimitStart) {
                            m_MaxRegionOfBurst[bIndex] = regionParameter.UpperRelLimitStart;                
                        }
                    }
                }
            }
        }

        // variable setup
        bool m_LimitMaskAutoScaling = m_MacMeas.MaskRefPowerAuto;
        // With auto scaling on, each burst's reference is its own measured power plus
        // MaskRefOffset. Otherwise MaskRefPower applies to every burst.
        GsmMaskRefPowerType m_MaskRefPowerType = m_MacMeas.MaskRefPowerType;  
        double m_MaskRefPower = m_MacMeas.MaskRefPower;
        double m_MaskRefOffset = m_MacMeas.MaskRefOffset;
    
        // caution!! assuming this data is valid when LastValidBurstFound is true ...
        double[] offsetForEachBurst = null;
        double[] strechedRelLimitRefPointForBothWingVar = null;
        double[] strechedRelLimitRefPointForFwingVar = null; 

        if (m_NumOfBurstsFound >= 1) {
            offsetForEachBurst = new double[m_NumOfBurstsFound];
            strechedRelLimitRefPointForFwingVar = new double[m_NumOfBurstsFound];
            strechedRelLimitRefPointForBothWingVar = new double[m_NumOfBurstsFound];

            for (int bIndex = 0; bIndex < m_NumOfBurstsFound; ++bIndex) {
                double refPower;
                
                // GMSK, ACCESS and PACKET_GMSK bursts always use full-slot power. Other modes use
                // the configured reference type and fall back to full-slot power. Example:
                // full-slot power of -10 dBm with offset 0 and a highest relative start of +1 dB
                // gives an offset level of -9 dBm.
                if (m_LimitMaskAutoScaling == true) {
                    int i = (int) m_BurstFoundIndexMap[bIndex];
                    if (m_BurstModeArray[i] == (int) GsmBurstMode.GMSK ||
                        (m_BurstModeArray[i] & (int) GsmBurstMode.ACCESS) == (int) GsmBurstMode.ACCESS ||
                        (m_BurstModeArray[i] & (int) GsmBurstMode.PACKET_GMSK) == (int) GsmBurstMode.PACKET_GMSK)
                    {
                        refPower =  m_AbsPwrInReferenceRegionArray[bIndex] + m_MaskRefOffset;
                    }
                    else {
                        if (m_MaskRefPowerType == GsmMaskRefPowerType.MIDAMBLE) {
                            refPower = m_AbsMidamblePwrInReferenceRegionArray[bIndex] + m_MaskRefOffset;
                        }
                        else if (m_MaskRefPowerType == GsmMaskRefPowerType.ESTIMATED) {
                            refPower = m_EstiCarrierPwrInReferenceRegionArray[bIndex] + m_MaskRefOffset;
                        }
                        else if (m_MaskRefPowerType == GsmMaskRefPowerType.TAIL_BITS) {
                            refPower = m_AbsTailBitsPwrInReferenceRegionArray[bIndex] + m_MaskRefOffset;
                        }
                        else {
                            refPower = m_AbsPwrInReferenceRegionArray[bIndex] + m_MaskRefOffset;
                        }
                    }
                }            
                else  {
                    refPower = m_MaskRefPower;
                }

                // m_AbsRefPowerArray keeps the plain reference for CalcGsmTimeOffsetsPower, while
                // the offset level also adds the burst's highest relative start.
                offsetForEachBurst[bIndex] = refPower + m_MaxRegionOfBurst[bIndex];
                m_AbsRefPowerArray[bIndex] = refPower;
            }

            // The stretched level between neighbours takes the larger offset level. Example:
            // offsets of -9 and -5 dBm give -5 for the FwingVar entry of burst 0 and for the
            // BothWingVar entry of burst 1. The last burst gets no FwingVar value and the first no
            // BothWingVar value, so those entries stay 0.
            for (int bIndex = 0; bIndex < m_NumOfBurstsFound; ++bIndex)
            {
                if (bIndex != m_NumOfBurstsFound - 1)  {
                    strechedRelLimitRefPointForFwingVar[bIndex] = Math.Max(
                        offsetForEachBurst[bIndex], offsetForEachBurst[bIndex+1]);     
                }

                if (bIndex != 0) {
                    strechedRelLimitRefPointForBothWingVar[bIndex] = Math.Max(
                        offsetForEachBurst[bIndex], offsetForEachBurst[bIndex-1]);
                }
            }
        }

        // calc limit mask for each point
        GsmBurstMode burstMode;
        // Mode used for the default useful-part indices. It comes from the selected slot under
        // symbol sync and is built from the configuration otherwise.
        if (m_BurstSyncType == PvT.BurstSyncType.Symbol && m_BurstModeArray != null) {
            burstMode = (GsmBurstMode) m_BurstModeArray[m_SelectedSlotIndex];         
        }
        else {
            burstMode = GsmLimitMask.GetBurstMode(m_BurstType, m_ModScheme, m_ModSchemeHsr);
        }

        int[] m_ListOfUsefulStart = null;
        int[] m_ListOfUsefulStartSym = null;
        int[] m_ListOfUsefulStartRbt = null;
        int[] m_ListOfUsefulStartFbt = null;
        int[] m_ListOfUsefulStartQam16 = null;
        int[] m_ListOfUsefulStartQam32 = null;
        int[] m_ListOfUsefulStartQam16Hsr = null;
        int[] m_ListOfUsefulStartQam32Hsr = null;

        // Under symbol sync, the useful-part start and stop region indices are computed in advance
        // for each slot and each table, so the per-sample loop only looks them up.
        if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
            m_ListOfUsefulStartSym = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartSym[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForGmsk, (GsmBurstMode) m_BurstModeArray[i]);
            }
            m_ListOfUsefulStartRbt = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartRbt[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForEdge, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulStartFbt = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartFbt[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForQpsk, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulStartQam16 = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartQam16[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam16Normal, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulStartQam32 = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartQam32[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam32Normal, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulStartQam16Hsr = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartQam16Hsr[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam16Hsr, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulStartQam32Hsr = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStartQam32Hsr[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam32Hsr, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulStart = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulStart[i] = GsmLimitMask.GetStartRegionIndexOfUsefulPart(
                    m_RegionParameterList, (GsmBurstMode)m_BurstModeArray[i]);             
            }
        }

        int[] m_ListOfUsefulEndSym = null;
        int[] m_ListOfUsefulEndRbt = null;
        int[] m_ListOfUsefulEndFbt = null;
        int[] m_ListOfUsefulEndQam16 = null;
        int[] m_ListOfUsefulEndQam32 = null;
        int[] m_ListOfUsefulEndQam16Hsr = null;
        int[] m_ListOfUsefulEndQam32Hsr = null;
        int[] m_ListOfUsefulEnd = null;

        if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
            m_ListOfUsefulEndSym = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndSym[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForGmsk, (GsmBurstMode) m_BurstModeArray[i]);
            }
            m_ListOfUsefulEndRbt = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndRbt[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForEdge, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulEndFbt = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndFbt[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForQpsk, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulEndQam16 = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndQam16[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam16Normal, (GsmBurstMode)m_BurstModeArray[i]);
            }
            m_ListOfUsefulEndQam32 = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndQam32[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam32Normal, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulEndQam16Hsr = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndQam16Hsr[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam16Hsr, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulEndQam32Hsr = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEndQam32Hsr[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterListForQam32Hsr, (GsmBurstMode)m_BurstModeArray[i]);             
            }
            m_ListOfUsefulEnd = new int[m_BurstModeArray.Length];
            for (int i = 0; i < m_BurstModeArray.Length; i++) {
                m_ListOfUsefulEnd[i] = GsmLimitMask.GetStopRegionIndexOfUsefulPart(
                    m_RegionParameterList, (GsmBurstMode) m_BurstModeArray[i]);             
            }
        }

        double asfv = 0.0;
        double absf= 0.0;
        // Defaults taken from the generic table and the selected mode. Under symbol sync, the
        // per-sample loop replaces them for burst modes that have their own table.
        int usefulStartIndex = GsmLimitMask.GetStartRegionIndexOfUsefulPart(m_RegionParameterList, burstMode);
        int usefulStopIndex = GsmLimitMask.GetStopRegionIndexOfUsefulPart(m_RegionParameterList, burstMode);  
           
        if (m_LimitMaskType == LimitMaskType.STANDARD) {
            // Each sample's burst ordinal is translated to a slot before its region is checked, so
            // every sample must carry a valid ordinal.
            for (int jIndex = 0; jIndex < m_AcqPoints; ++jIndex)  {
                int burstIndex = m_BurstIndexOfEachPointArray[jIndex];

                int i = (int) m_BurstFoundIndexMap[burstIndex];
                int regionIndex = m_RegionOfEachPointArray[jIndex];
                if (regionIndex >= 0) {
                    AssertUtil.DebugAssert("MacMeasEngineLibrary", burstIndex >= 0);
                    RegionParameters regionParametersVar;                    
                    if (m_BurstSyncType == PvT.BurstSyncType.Symbol) {
                        if (m_BurstModeArray[i] == (int) GsmBurstMode.EDGE) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForEdge[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartRbt[i];
                            usefulStopIndex  = m_ListOfUsefulEndRbt[i];
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_NORMAL ||
                                 m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_NORMAL_AS) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForQam16Normal[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartQam16[i];
                            usefulStopIndex  = m_ListOfUsefulEndQam16[i];
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.QAM_32_NORMAL) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForQam32Normal[regionIndex];            
                            usefulStartIndex = m_ListOfUsefulStartQam32[i];
                            usefulStopIndex  = m_ListOfUsefulEndQam32[i];                        
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.QPSK) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForQpsk[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartFbt[i];
                            usefulStopIndex  = m_ListOfUsefulEndFbt[i];
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.QAM_16_HSR) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForQam16Hsr[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartQam16Hsr[i];
                            usefulStopIndex  = m_ListOfUsefulEndQam16Hsr[i];
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.QAM_32_HSR) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForQam32Hsr[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartQam32Hsr[i];
                            usefulStopIndex  = m_ListOfUsefulEndQam32Hsr[i];                                                
                        }
                        else if (m_BurstModeArray[i] == (int) GsmBurstMode.GMSK) {
                            regionParametersVar = (RegionParameters)m_RegionParameterListForGmsk[regionIndex];
                            usefulStartIndex = m_ListOfUsefulStartSym[i];
                            usefulStopIndex = m_ListOfUsefulEndSym[i];
                        }
                        else {
                            regionParametersVar = (RegionParameters)m_RegionParameterList[regionIndex];
                            // Fix for uninitialized array
                            if (m_ListOfUsefulStart != null && m_ListOfUsefulEnd != null) {
                                usefulStartIndex = m_ListOfUsefulStart[i];
                                usefulStopIndex = m_ListOfUsefulEnd[i];
                            }  
                        }
                    }
                    else  {
                        regionParametersVar = (RegionParameters)m_RegionParameterList[regionIndex];
                    }
                    // The relative limits start at plus and minus 200 dB, so for a burst without a
                    // valid reference power the relative part never trips.
                    double upperAbsLimitInDbm = m_UpperAbsLimitMaskArrayInDbm[jIndex];
                    double lowerAbsLimitInDbm = m_LowerAbsLimitMaskArrayInDbm[jIndex];
                    double upperRelLimitInDb = 200.0; // Unrechable limits if loose range fails
                    double lowerRelLimitInDb = -200.0;

                    if (burstIndex < m_AbsPwrInReferenceRegionValidArray.Length  &&
                        m_AbsPwrInReferenceRegionValidArray[burstIndex] == true)
                    {
                        double refPowerVar;

                        if (m_LimitMaskAutoScaling == true) {
                            if (m_BurstModeArray[i] == (int) GsmBurstMode.GMSK ||
                                (m_BurstModeArray[i] & (int) GsmBurstMode.ACCESS) == (int) GsmBurstMode.ACCESS ||
                                (m_BurstModeArray[i] & (int) GsmBurstMode.PACKET_GMSK) == (int) GsmBurstMode.PACKET_GMSK) {
                                refPowerVar =  m_AbsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                            }
                            else {
                                if (m_MaskRefPowerType == GsmMaskRefPowerType.MIDAMBLE) {
                                    refPowerVar = m_AbsMidamblePwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else if (m_MaskRefPowerType == GsmMaskRefPowerType.ESTIMATED) {
                                    refPowerVar = m_EstiCarrierPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else if (m_MaskRefPowerType == GsmMaskRefPowerType.TAIL_BITS) {
                                    refPowerVar = m_AbsTailBitsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else {
                                    refPowerVar = m_AbsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                            }
                        }            
                        else {
                            refPowerVar = m_MaskRefPower;
                        }

                        // Outside the useful part, a burst that has a found neighbour on that side
                        // uses the stretched level as its upper limit instead of its own relative
                        // line. After the useful part the FwingVar level applies; before it, the
                        // BothWingVar level applies. The lower limit always stays the burst's own
                        // relative line. Example: a -9 dBm burst followed by a -5 dBm neighbour
                        // gets -5 dBm as its upper limit after its useful part.
                        if (burstIndex != m_NumOfBurstsFound - 1 &&
                            hasNextBurstArray[burstIndex] == true &&
                            regionIndex > usefulStopIndex)
                        {
                            upperRelLimitInDb = strechedRelLimitRefPointForFwingVar[burstIndex] ;
                            lowerRelLimitInDb = refPowerVar + m_LowerRelLimitMaskArrayInDb[jIndex];
                        }
                        else if (burstIndex != 0 &&
                            hasPrevBurstArray[burstIndex] == true &&
                            regionIndex < usefulStartIndex)
                        {
                            upperRelLimitInDb = strechedRelLimitRefPointForBothWingVar[burstIndex] ;
                            lowerRelLimitInDb = refPowerVar + m_LowerRelLimitMaskArrayInDb[jIndex];
                        }
                        else
                        {
                            upperRelLimitInDb = refPowerVar + m_UpperRelLimitMaskArrayInDb[jIndex];
                            lowerRelLimitInDb = refPowerVar + m_LowerRelLimitMaskArrayInDb[jIndex];
                        }
                    }

                    // The fail condition decides how the limits combine: AND uses only the
                    // absolute line, OR only the relative one, AND_INDEP the higher of the two and
                    // OR_INDEP the lower. Example: absolute -20 dBm and relative -15 dBm give an
                    // upper limit of -15 with AND_INDEP and -20 with OR_INDEP. An unknown
                    // condition raises a debug assertion and reuses the previous sample's value.
                    switch (regionParametersVar.UpperLimitFailCondition)
                    {
                    case AbsRelAndOrType.AND:
                        asfv = upperAbsLimitInDbm;
                        break;
                    case AbsRelAndOrType.OR:
                        asfv = upperRelLimitInDb;
                        break;
                    case AbsRelAndOrType.AND_INDEP:
                        asfv = Math.Max(upperAbsLimitInDbm, upperRelLimitInDb);
                        break;
                    case AbsRelAndOrType.OR_INDEP:
                        asfv = Math.Min(upperAbsLimitInDbm, upperRelLimitInDb);
                        break;
                    default:
                        AssertUtil.DebugAssert("MacMeasEngineLibrary", false, "UpperLimitFailCondition out of range");
                        break;
                    }

                    switch (regionParametersVar.LowerLimitFailCondition)
                    {
                    case AbsRelAndOrType.AND:
                        absf = lowerAbsLimitInDbm;
                        break;
                    case AbsRelAndOrType.OR:
                        absf = lowerRelLimitInDb;
                        break;
                    case AbsRelAndOrType.AND_INDEP:
                        absf = Math.Max(lowerAbsLimitInDbm, lowerRelLimitInDb);
                        break;
                    case AbsRelAndOrType.OR_INDEP:
                        absf = Math.Min(lowerAbsLimitInDbm, lowerRelLimitInDb);
                        break;
                    default:
                        AssertUtil.DebugAssert("MacMeasEngineLibrary", false, "LowerLimitFailCondition out of range");
                        break;
                    }

                    m_UpperLimitMaskArray[jIndex] = asfv;
                    m_LowerLimitMaskArray[jIndex] = absf;
                }
            }
        }
        else { // Custom mask, no dynamic scale or symbol alignment is active
            // Custom masks use the generic table and each burst's own relative line, with no
            // neighbour stretching and no per-mode useful-part handling. Otherwise this loop
            // matches the standard one.
            for (int jIndex = 0; jIndex < m_AcqPoints; ++jIndex) {
                int burstIndex = m_BurstIndexOfEachPointArray[jIndex];
                int i = (int) m_BurstFoundIndexMap[burstIndex];
                int regionIndex = m_RegionOfEachPointArray[jIndex];
                if (regionIndex >= 0) {
                    AssertUtil.DebugAssert("MacMeasEngineLibrary", burstIndex >= 0);

                    double upperAbsLimitInDbm = m_UpperAbsLimitMaskArrayInDbm[jIndex];
                    double lowerAbsLimitInDbm = m_LowerAbsLimitMaskArrayInDbm[jIndex];
                    double upperRelLimitInDb = 200.0; // Unrechable limits if loose range fails
                    double lowerRelLimitInDb = -200.0;

                    if (burstIndex < m_AbsPwrInReferenceRegionValidArray.Length  &&
                        m_AbsPwrInReferenceRegionValidArray[burstIndex] == true)
                    {
                        double refPowerVar;
                        if (m_LimitMaskAutoScaling == true) {
                            if (m_BurstModeArray[i] == (int) GsmBurstMode.GMSK ||
                                (m_BurstModeArray[i] & (int) GsmBurstMode.ACCESS) == (int) GsmBurstMode.ACCESS ||
                                (m_BurstModeArray[i] & (int) GsmBurstMode.PACKET_GMSK) == (int) GsmBurstMode.PACKET_GMSK) {
                                refPowerVar =  m_AbsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                            }
                            else {
                                if (m_MaskRefPowerType == GsmMaskRefPowerType.MIDAMBLE) {
                                    refPowerVar = m_AbsMidamblePwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else if (m_MaskRefPowerType == GsmMaskRefPowerType.ESTIMATED) {
                                    refPowerVar = m_EstiCarrierPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else if (m_MaskRefPowerType == GsmMaskRefPowerType.TAIL_BITS) {
                                    refPowerVar = m_AbsTailBitsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                                else {
                                    refPowerVar = m_AbsPwrInReferenceRegionArray[burstIndex] + m_MaskRefOffset;
                                }
                            }
                        }            
                        else {
                            refPowerVar = m_MaskRefPower;
                        }
                        upperRelLimitInDb = refPowerVar + m_UpperRelLimitMaskArrayInDb[jIndex];
                        lowerRelLimitInDb = refPowerVar + m_LowerRelLimitMaskArrayInDb[jIndex];
                    }

                    RegionParameters regionParameters = (RegionParameters)m_RegionParameterList[regionIndex];

                    switch (regionParameters.UpperLimitFailCondition)
                    {
                    case AbsRelAndOrType.AND:
                        asfv = upperAbsLimitInDbm;
                        break;
                    case AbsRelAndOrType.OR:
                        asfv = upperRelLimitInDb;
                        break;

                    case AbsRelAndOrType.AND_INDEP:
                        asfv = Math.Max(upperAbsLimitInDbm, upperRelLimitInDb);
                        break;

                    case AbsRelAndOrType.OR_INDEP:
                        asfv = Math.Min(upperAbsLimitInDbm, upperRelLimitInDb);
                        break;

                    default:
                        AssertUtil.DebugAssert("MacMeasEngineLibrary", false, "UpperLimitFailCondition out of range");
                        break;
                     }

                    switch (regionParameters.LowerLimitFailCondition)
                    {
                    case AbsRelAndOrType.AND:
                        absf = lowerAbsLimitInDbm;
                        break;
                    case AbsRelAndOrType.OR:
                        absf = lowerRelLimitInDb;
                        break;

                    case AbsRelAndOrType.AND_INDEP:
                        absf = Math.Max(lowerAbsLimitInDbm, lowerRelLimitInDb);
                        break;

                    case AbsRelAndOrType.OR_INDEP:
                        absf = Math.Min(lowerAbsLimitInDbm, lowerRelLimitInDb);
                        break;
                    default:
                        AssertUtil.DebugAssert("MacMeasEngineLibrary", false, "LowerLimitFailCondition out of range");
                        break;
                    }

                    m_UpperLimitMaskArray[jIndex] = asfv;
                    m_LowerLimitMaskArray[jIndex] = absf;
                }
            }
        }
    }

    /// <summary>
    /// Returns how much a limit changes per sample across a region, or 0 when the stop value is
    /// marked the same as the start. Example: -30 to -10 over samples 290 to 310 gives 1.0. Callers
    /// skip regions whose stopPoint is not above startPoint, so the divisor is positive.
    /// </summary>
    private double CalcLimitMaskSlope(int startPoint, int stopPoint, double startValue, bool isStopValueSame, double stopValue) {
        AssertUtil.DebugAssert("MacMeasEngineLibrary", stopPoint > startPoint, 
            string.Format("stopPoint({0}) must be larger than startPoint({1})", stopPoint, startPoint));

        double arv;

        if (isStopValueSame)
        {
            arv = 0;
        }
        else
        {
            arv= (stopValue - startValue) / (stopPoint - startPoint);
        }

        return arv;
    }

    /// <summary>
    /// Walks every sample and compares the dBm traces with the mask traces. It keeps per-(burst,
    /// region) extremes, the first violation and the running worst margins, and records the trace's
    /// maximum and minimum. The averaged dBm buffer is what gets compared; the plain dBm buffer
    /// only feeds the maximum and minimum. Flattened results are indexed as burst ordinal times
    /// m_NumOfRegionsInBurst plus region.
    /// </summary>
    private void CalcRegionPower() {
        // Previous code determined burst time reference
        AssertUtil.DebugAssert("MacMeasEngineLibrary", m_BurstIndexOfEachPointArray != null);
        AssertUtil.DebugAssert("MacMeasEngineLibrary", m_RegionOfEachPointArray != null);
        AssertUtil.DebugAssert("MacMeasEngineLibrary", m_UpperLimitMaskArray != null);
        AssertUtil.DebugAssert("MacMeasEngineLibrary", m_LowerLimitMaskArray != null);

        // The flattened arrays hold m_NumOfRegionsInTrace entries, which GetMacResults sets equal
        // to m_NumOfRegionsInBurst.
        Utilities.AllocateArray(ref m_BurstIndexArray, m_NumOfRegionsInTrace);
        Utilities.AllocateArray(ref m_RegionIndexArray, m_NumOfRegionsInTrace);

        Utilities.AllocateArray(ref m_calc_numOfPointsInRegions, m_NumOfRegionsInTrace);
        Utilities.AllocateArray(ref m_calc_relToUpperLimit, m_NumOfRegionsInTrace);
        Utilities.AllocateArray(ref m_calc_relToLowerLimit, m_NumOfRegionsInTrace);

        for (int iStep = 0; iStep < m_NumOfRegionsInTrace; iStep ++)
        {
            m_calc_numOfPointsInRegions[iStep] = 0;
        }

        // Same selected-burst rule as in CalcGsmRefPower. The burst's sample range bounds the
        // useful-part margins and the lower-limit check for standard masks.
        int selectedBurstIndex = 0;
        if (m_MacMeas.BurstSync != PvT.BurstSyncType.None) {
            if ((m_TimeSlotStateOn && m_SelectedBurstIndex > 0) ||
                (m_MacMeas.BurstSync == PvT.BurstSyncType.Symbol &&                
                   (!m_ModSchemeAuto || !m_ModSchemeHsrAuto || !m_TscStateAutoDet)))  { 
              selectedBurstIndex = m_SelectedBurstIndex;   
          }
        }

        int startPoint = m_GsmBurstStartPointArray[selectedBurstIndex];
        int stopPoint = m_GsmBurstStopPointArray[selectedBurstIndex];

        // Margins start at 999 and the violation markers at -999, so the first real value replaces
        // them. The running extremes start at -999 for the upper excess and at 999 for the lower
        // distance.
        m_ClimitsFail = false;
        m_1stErrorPoint = -999;
        m_1stErrorTime = -999;
        m_MinLimitMargin = 999;
        double minUpperRelLimitLevel = -999;
        double minLowerRelLimitLevel = 999;
        m_WorstUpperMargin = 999;
        m_WorstUpperMarginTime = 0;
        m_WorstLowerMargin = 999;
        m_WorstLowerMarginTime = 0;
        m_WorstUpperMarginInUseful = 999; 
        m_WorstUpperMarginTimeInUseful = 0; 
        m_WorstLowerMarginInUseful = 999;  
        m_WorstLowerMarginTimeInUseful = 0;
        double maxLogPowerVar = 0;
        double minLogPowerVar = 0;

        bool isRegCountValidInGmsk = false;
        bool isRegCountValidInEdge = false;

        for (int iStep = 0; iStep < m_AcqPoints; ++iStep)
        {
            double dBm_mag = m_IQ_dBm[iStep];
            double dBm_mag_avg = m_IQ_dBm_Avg[iStep];
 
            double upperLimit = m_UpperLimitMaskArray[iStep];
            double lowerLimit = m_LowerLimitMaskArray[iStep];

            //log
            if (iStep == 0)
            {
                // The maximum and minimum are taken over the plain dBm trace, including samples
                // outside any region.
                maxLogPowerVar = dBm_mag;
                minLogPowerVar = dBm_mag;
            }
            else
            {
                if (maxLogPowerVar < dBm_mag) maxLogPowerVar = dBm_mag;
                if (minLogPowerVar > dBm_mag) minLogPowerVar = dBm_mag;
            }            

            int burstIndex = m_BurstIndexOfEachPointArray[iStep];
            int regionIndex = m_RegionOfEachPointArray[iStep];
            if (regionIndex >= 0) {
                AssertUtil.DebugAssert("MacMeasEngineLibrary", burstIndex >= 0);

                // Example: with 6 regions per burst, burst 0 region 4 uses entry 4.
                int indexToCount = burstIndex * m_NumOfRegionsInBurst + regionIndex;

                // The first sample of a region sets both values. Later samples keep the largest
                // level relative to the upper limit and the smallest level relative to the lower
                // limit. Example: -12 dBm against limits of -10 and -40 gives -2 and 28, that is 2
                // dB under the upper limit and 28 dB above the lower one.
                if (m_calc_numOfPointsInRegions[indexToCount] == 0) {
                    m_calc_relToUpperLimit[indexToCount] = dBm_mag_avg - upperLimit;
                    m_calc_relToLowerLimit[indexToCount] = dBm_mag_avg - lowerLimit;
                }
                else {
                    if (m_calc_relToUpperLimit[indexToCount] < dBm_mag_avg - upperLimit) {
                        m_calc_relToUpperLimit[indexToCount] = dBm_mag_avg - upperLimit;
                    }
                    if (m_calc_relToLowerLimit[indexToCount] > dBm_mag_avg - lowerLimit) {
                        m_calc_relToLowerLimit[indexToCount] = dBm_mag_avg - lowerLimit;
                    }
                }

                switch (m_MeasMode) {
                case GmskEdgePvT.MeasModeEnum.GMSK:
                case GmskEdgePvT.MeasModeEnum.EDGE:
                    if (m_LimitTestOnOff)   // limit test off don't need to count
                    {
                        LimitMaskType limitMaskType = m_LimitMaskType;
                        // With slot selection and burst sync on, samples of other bursts are only
                        // counted, and the rest of this iteration, margins included, is skipped. A
                        // selected index of -1 marks the test failed once, with no error point. In
                        // the selected burst, samples are also counted and skipped in region 1, in
                        // regions whose index equals the enabled-region count minus one or minus
                        // two, and in region 0 for standard masks.
                        if (m_TimeSlotStateOn && m_MacMeas.BurstSync != PvT.BurstSyncType.None) {
                            int selectedIndex = m_SelectedBurstIndex;
                            if (burstIndex != selectedIndex)  {
                                if (selectedIndex == -1 && m_ClimitsFail == false) { // log the first error only
                                    m_ClimitsFail = true;
                                    m_1stErrorPoint = -999;
                                    m_1stErrorTime = -999;
                                }

                                m_calc_numOfPointsInRegions[indexToCount]++;

                                // Region counting disabled for other time slots
                                continue;
                            }
                            if ((limitMaskType == LimitMaskType.STANDARD && regionIndex == 0) ||
                                regionIndex == 1 || regionIndex == m_NumOfRegions[selectedIndex]-1 || regionIndex == m_NumOfRegions[selectedIndex]-2) {
                                m_calc_numOfPointsInRegions[indexToCount]++;
                                continue;
                            }
                        }

                        bool canCountingRegion = false;
                        // Both flags are false here, so a region counts as failing once its
                        // running upper value is above 0 or its lower value below 0. For standard
                        // masks, a lower-limit failure outside the selected burst's samples is
                        // ignored.
                        if (isRegCountValidInGmsk == false && isRegCountValidInEdge == false )
                        {
                            if (m_calc_relToUpperLimit[indexToCount] > 0 || m_calc_relToLowerLimit[indexToCount] < 0)
                            {
                                if (m_calc_relToLowerLimit[indexToCount] < 0 && 
                                    limitMaskType == LimitMaskType.STANDARD && 
                                    (iStep < startPoint || iStep > stopPoint)) {
                                    canCountingRegion = false;
                                }
                                else {
                                    canCountingRegion = true;
                                }
                            }
                        }

                        // Only the first violating sample is recorded; its time is the sample
                        // index times the sample interval.
                        if (canCountingRegion && m_ClimitsFail == false)  { // log the first error
                            m_ClimitsFail = true;
                            m_1stErrorPoint = iStep;
                            m_1stErrorTime = iStep * m_SampleInterval;
                        }
                    }
                    break; // m_MeasMode
                default:
                    break;
                }

                // These hold, over all regions so far, the largest excess over an upper limit and
                // the smallest distance above a lower limit. Neither value ever moves back.
                m_calc_numOfPointsInRegions[indexToCount] ++;
                    minUpperRelLimitLevel   = Math.Max(minUpperRelLimitLevel, m_calc_relToUpperLimit[indexToCount]);
                    minLowerRelLimitLevel   = Math.Min(minLowerRelLimitLevel, m_calc_relToLowerLimit[indexToCount]);
            }

            // Example: an upper excess of -2 and a lower distance of 28 give a minimum margin of 2
            // dB. Before the first region sample the values are -999 and 999, which gives 999.
            m_MinLimitMargin    = Math.Min(0 - minUpperRelLimitLevel, minLowerRelLimitLevel);

            {
                // Margins only shrink, so the recorded time is when the worst value was first
                // reached. The useful-part copies update only for samples between the selected
                // burst's start and stop.
                if (m_WorstUpperMargin > 0 - minUpperRelLimitLevel) {
                    m_WorstUpperMargin  = 0 - minUpperRelLimitLevel;
                    m_WorstUpperMarginTime  = iStep * m_SampleInterval;
                    if (iStep >= startPoint && iStep <= stopPoint) {
                        m_WorstUpperMarginInUseful      = m_WorstUpperMargin;
                        m_WorstUpperMarginTimeInUseful  = m_WorstUpperMarginTime;
                    }
                }
                if (m_WorstLowerMargin > minLowerRelLimitLevel) {
                    m_WorstLowerMargin  = minLowerRelLimitLevel;
                    m_WorstLowerMarginTime  = iStep * m_SampleInterval;
                    if (iStep >= startPoint && iStep <= stopPoint) {
                        m_WorstLowerMarginInUseful      = m_WorstLowerMargin;
                        m_WorstLowerMarginTimeInUseful  = m_WorstLowerMarginTime;
                    }
                }
            }
        }

        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE:
             // With the limit test off, every margin becomes NaN and the error point -999.
             // ClimitsFail then reports -1, whatever flag is set here.
             if (m_LimitTestOnOff == false) { // don't care
                    m_1stErrorPoint = -999;
                    m_1stErrorTime = -999;
                    m_ClimitsFail = true;
                    m_MinLimitMargin    = double.NaN;
                    m_WorstUpperMargin  = double.NaN;
                    m_WorstUpperMarginTime  = double.NaN;
                    m_WorstLowerMargin  = double.NaN;
                    m_WorstLowerMarginTime  = double.NaN;
                    m_WorstUpperMarginInUseful      = double.NaN;
                    m_WorstUpperMarginTimeInUseful  = double.NaN;
                    m_WorstLowerMarginInUseful      = double.NaN;
                    m_WorstLowerMarginTimeInUseful  = double.NaN;
                }
            break;
        default:
            break;
        }

        // Stored after the loop, so runs with the limit test off still report the span of the
        // trace.
        m_MaxPointOfLogTrace = maxLogPowerVar;
        m_MinPointOfLogTrace = minLogPowerVar;

        // last step : split the combined index into burst index and region index for UI display.
        for (int index = 0; index < m_NumOfRegionsInTrace; ++index)
        {
            // Integer division already truncates, so Floor leaves the value unchanged. Example: 6
            // regions per burst and index 7 give burst 1, region 1.
            int b = (int) Math.Floor((double)(index / m_NumOfRegionsInBurst));
            int r = index % m_NumOfRegionsInBurst;
    
            m_BurstIndexArray[index] = b;
            m_RegionIndexArray[index] = r; 
        }
    }

    /// <summary>
    /// Checks that the selected slot's sample range is not empty, starts at 0 or later, ends inside
    /// the mask traces, and that both mask traces have the same length. If any check fails, it
    /// calls SetInvalidSelectedLimitMaskTrace and returns. Example: start 100 and stop 99 give zero
    /// points and count as invalid.
    /// </summary>
    private void UpdateLimitMaskTraces() {
        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE:
            {
                int numSelectedSlotPoints = m_GsmSelectedSlotStopPoint - m_GsmSelectedSlotStartPoint + 1;
                if (numSelectedSlotPoints <= 0 	||
                    m_GsmSelectedSlotStartPoint < 0 ||
                    m_GsmSelectedSlotStopPoint >= m_UpperLimitMaskArray.Count ||
                    m_LowerLimitMaskArray.Count != m_UpperLimitMaskArray.Count) {
                    SetInvalidSelectedLimitMaskTrace();
                    return;
                }
            }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Measures power at twelve times given by the engine's TimeOffsets, counted from each burst's
    /// useful-part start (reference time minus half the useful duration). Each result is given in
    /// dBm and relative to the burst's reference power. Every burst writes the same twelve entries,
    /// so after the loop they hold the last found burst's values. Needs m_BurstTimeRefTimeArray
    /// from CalcTimeRefPoint and m_AbsRefPowerArray from CalcGsmLimitMaskLevel.
    /// </summary>
    private void CalcGsmTimeOffsetsPower() {
        double[] actualOffsetTimes = new double[12];
        int[] offsetStartPoints = new int[12];

        switch (m_MeasMode) {
        case GmskEdgePvT.MeasModeEnum.GMSK:
        case GmskEdgePvT.MeasModeEnum.EDGE: {
            // adjSampleRate is the sample rate times the decimation factor. With refPoint at 0,
            // offset times are used unchanged.
            double sampleRate = (1 / m_MacMeas.SampleInterval);
            double adjSampleRate = sampleRate * m_MacMeas.decimationFactor;
            double refPoint = 0 / adjSampleRate; // no need for offset for Rise/Fall             
            double offset = ActiveInput.GetVoltsSqToDbm();

            // Use interpolation method for timing offsets to better handle decimated cases
            if (m_MacMeas.TOffsetsRefilter == true && m_MacMeas.DecimateState == true &&
                Math.Abs(adjSampleRate - 5000000) < 6000 &&
                m_MacMeas.FilterShape == PhysicsEnums.RBWType.Gaussian ) {
                // Refiltering applies only when it is enabled, decimation is on, the adjusted rate
                // is within 6 kHz of 5 MHz and the filter is Gaussian. Each offset time becomes
                // sample round(t times adjSampleRate plus 1), and the 13 FILTER_COEF taps are
                // applied to the interleaved I/Q samples starting there. Example: 100 µs at 5 MHz
                // gives sample 501, which reads interleaved positions 1002 to 1027.
                for (int t = 0; t < m_NumOfBurstsFound; ++t) {
                    double refPos = m_BurstTimeRefTimeArray[t];
                    double burstStart = refPos - (GsmDefs.GetUsefulTimeFromBurstType(m_BurstType) / 2);
                    // Reset here, but CalcRegionPower runs afterwards and sets it again.
                    m_MinLimitMargin = 999;
                    for (int offsetstep = 0; offsetstep < 12; offsetstep ++) {
                        // Offsets are in seconds from the useful-part start, and the engine must
                        // supply at least twelve of them.
                        actualOffsetTimes[offsetstep] = burstStart + m_MacMeas.TimeOffsets[offsetstep];
                        double absoluteOffsetTime = refPoint + actualOffsetTimes[offsetstep];
                        // Use FIR filter to get new IQs 
                        offsetStartPoints[offsetstep] = (int)(Math.Round(absoluteOffsetTime * (adjSampleRate) + 1)); //Point
                        float istemp = 0;
                        float qstemp = 0;
                        // 13-tap filter
                        for (int i = 0; i < 13; i++) { 
                            istemp += m_iqSamples[2* (offsetStartPoints[offsetstep] + i)] * m_MacMeas.FILTER_COEF[i];
                            qstemp += m_iqSamples[2* (offsetStartPoints[offsetstep] + i) + 1] * m_MacMeas.FILTER_COEF[i];
                            }             
                        m_TimeOffsetsPowerdBm[offsetstep] = (10 * Math.Log10(istemp * istemp + qstemp * qstemp) + offset + m_MacMeas.AmpCorr);
                        m_TimeOffsetsPowerdB[offsetstep] = m_TimeOffsetsPowerdBm[offsetstep] - m_AbsRefPowerArray[t];
                    }
                }
            }
            else {
                for (int t = 0; t < m_NumOfBurstsFound; ++t) {
                    double refPos = m_BurstTimeRefTimeArray[t];
                    double burstStart = refPos - (GsmDefs.GetUsefulTimeFromBurstType(m_BurstType) / 2);
                    m_MinLimitMargin = 999;
                    for (int offsetstep = 0; offsetstep < 12; offsetstep ++) {
                        actualOffsetTimes[offsetstep] = burstStart + m_MacMeas.TimeOffsets[offsetstep];
                        // use linear interpolation
                        int hiptindex = (int)Math.Floor(actualOffsetTimes[offsetstep]/ m_SampleInterval);
                        int loptindex = hiptindex + 1;
                        double aveSlope = (m_IQ_MagSqr_Avg[loptindex] - m_IQ_MagSqr_Avg[hiptindex])/m_SampleInterval;
                        double powerdB = m_IQ_MagSqr_Avg[hiptindex] + (actualOffsetTimes[offsetstep] - (hiptindex)*m_SampleInterval) * aveSlope;
                        m_TimeOffsetsPowerdBm[offsetstep] = (10 * Math.Log10(powerdB) + offset + m_MacMeas.AmpCorr);
                        m_TimeOffsetsPowerdB[offsetstep] = m_TimeOffsetsPowerdBm[offsetstep] - m_AbsRefPowerArray[t];
                    }
                }

            }
            // The reported reference is the first burst's, while each dB value uses its own
            // burst's reference.
            m_TimeOffsetsPowerRef = m_AbsRefPowerArray[0];
            break;       
        }     
        default:
            break;
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Copies an engine array into a local one. When the local is null or has a different length it
    /// clones; otherwise it copies in place. With equal lengths the same local array object is
    /// reused, so anyone already holding it sees the new values.
    /// </summary>
    private void GetMacResultArray(double[] arrayFromMac, ref double[] arrayLocal) {
        if (arrayLocal == null || arrayLocal.Length != arrayFromMac.Length)	{
            arrayLocal = (double[]) arrayFromMac.Clone();
        }
        else {
            Array.Copy(arrayFromMac, arrayLocal, arrayFromMac.Length);
        }
    }

    /// <summary>
    /// Same rule for int arrays.
    /// </summary>
    private void GetMacResultArray(int[] arrayFromMac, ref int[] arrayLocal) {
        if (arrayLocal == null || arrayLocal.Length != arrayFromMac.Length)	{
            arrayLocal = (int[])arrayFromMac.Clone();
        }
        else {
            Array.Copy(arrayFromMac, arrayLocal, arrayFromMac.Length);
        }
    }

    /// <summary>
    /// Same rule for bool arrays.
    /// </summary>
    private void GetMacResultArray(bool[] arrayFromMac, ref bool[] arrayLocal) {
        if (arrayLocal == null || arrayLocal.Length != arrayFromMac.Length)	{
            arrayLocal = (bool[]) arrayFromMac.Clone();
        }
        else {
            Array.Copy(arrayFromMac, arrayLocal, arrayFromMac.Length);
        }
    }

    /// <summary>
    /// Returns the index of the first largest value. Ties keep the earlier index, and an empty
    /// array gives 0. Example: {1, 3, 3} gives 1.
    /// </summary>
    private int FindPeakIndex(double[] input) {
        int size = input.Length;
        double maxPower = double.MinValue;
        int peakIndex = 0;

        for (int i = 0; i < size; ++i)
        {
            if (input[i] > maxPower)
            {
                maxPower = input[i];
                peakIndex = i;
            }
        }

        return peakIndex;
    }

    /// <summary>
    /// Converts magnitude-squared samples to dBm: 10 log10(x) plus the input's volts-squared-to-dBm
    /// offset plus the engine's AmpCorr. Example: 1e-3 gives -30 plus both corrections. A zero
    /// sample gives negative infinity.
    /// </summary>
    private void ConvertWattToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output) {
        int length = input.Length;
    
        output.Resize(length);

        double offset = ActiveInput.GetVoltsSqToDbm();
        for (int p = 0; p < length; p++) {
            output[p] = (float) (10 * Math.Log10(input[p]) + offset + m_MacMeas.AmpCorr);
        }
    }

    /// <summary>
    /// Squares each voltage first, then converts as ConvertWattToDBm does but without AmpCorr.
    /// </summary>
    private void ConvertVoltToDBm(ArraySegmentEx<float> input, ArraySegmentEx<float> output) {
        int length = input.Length;

        output.Resize(length);

        // SetVoltsSqToDbm (calibration-based offset)          	
        double offset = ActiveInput.GetVoltsSqToDbm();                  
        for (int p = 0; p < length; p ++) {
            double offVal = (input[p] * input[p]);
            output[p] = (float) (10 * Math.Log10(offVal) + offset);
        }
    }

    /// <summary>
    /// Reverses the volts-squared-to-dBm step without AmpCorr: 10 to the power (x minus offset) /
    /// 10. Example: a value 10 dB above the offset gives 10.
    /// </summary>
    private void ConvertDbmToWatt(ArraySegmentEx<float> input, ArraySegmentEx<float> output) {
        int length = input.Length;

        output.Resize(length);
        // SetVoltsSqToDbm (calibration-based offset)          	
        double offset = ActiveInput.GetVoltsSqToDbm();              
        for (int p = 0; p < length; p ++) {
            output[p] = (float) Math.Pow(10.0, (input[p] - offset) / 10);
        }
    }

    /// <summary>
    /// Takes the square root of each element; negative inputs give NaN.
    /// </summary>
    private void ConvertToSqrRoot(ArraySegmentEx<float> input, ArraySegmentEx<float> output) {
        int length = input.Length;

        output.Resize(length);
        for (int p = 0; p < length; p ++) {
            output[p] = (float) Math.Sqrt(input[p]);
        }
    }

    /// <summary>
    /// Maps a measured power in dBm to a power control level using a band-specific table. Each step
    /// covers a range that includes its lower edge, so exactly 21.0 dBm on DCS1800 falls in the
    /// below-23 step and gives 4. Higher power gives lower levels; on DCS1800 and PCS1900 the top
    /// steps wrap to 31, 30 and 29, while the default table stops at 2.
    /// </summary>
    public static int GetPclFromPower(GsmRadioBand radioBand, double power) {
        int pcl = 0;
        switch (radioBand) {
        // Example: 20 dBm gives 5, 32 dBm gives 31, and 35 dBm or more gives 29.
        case GsmRadioBand.DCS1800:     // DCS lookup table
            if (power < 1.0) {
                pcl = 15;
            }
            else if (power < 3.0) {
                pcl = 14;
            }
            else if (power < 5.0) {
                pcl = 13;
            }
            else if (power < 7.0) {
                pcl = 12;
            }
            else if (power < 9.0) {
                pcl = 11;
            }
            else if (power < 11.0) {
                pcl = 10;
            }
            else if (power < 13.0) {
                pcl = 9;
            }
            else if (power < 15.0) {
                pcl = 8;
            }
            else if (power < 17.0) {
                pcl = 7;
            }
            else if (power < 19.0) {
                pcl = 6;
            }
            else if (power < 21.0) {
                pcl = 5;
            }
            else if (power < 23.0) {
                pcl = 4;
            }
            else if (power < 25.0) {
                pcl = 3;
            }
            else if (power < 27.0) {
                pcl = 2;
            }
            else if (power < 29.0) {
                pcl = 1;
            }
            else if (power < 31.0) {
                pcl = 0;
            }
            else if (power < 33.0) {
                pcl = 31;
            }
            else if (power < 35.0) {
                pcl = 30;
            }
            else {
                pcl = 29;
            }
            break;
        case GsmRadioBand.PCS1900:     // PCS lookup table
            // PCS adds level 16 below -1 dBm and narrows the top steps to end at 32.5 and 33.5
            // dBm.
            if (power < -1.0) {
                pcl = 16;
            }
            else if (power < 1.0) {
                pcl = 15;
            }
            else if (power < 3.0) {
                pcl = 14;
            }
            else if (power < 5.0) {
                pcl = 13;
            }
            else if (power < 7.0) {
                pcl = 12;
            }
            else if (power < 9.0) {
                pcl = 11;
            }
            else if (power < 11.0) {
                pcl = 10;
            }
            else if (power < 13.0) {
                pcl = 9;
            }
            else if (power < 15.0) {
                pcl = 8;
            }
            else if (power < 17.0) {
                pcl = 7;
            }
            else if (power < 19.0) {
                pcl = 6;
            }
            else if (power < 21.0) {
                pcl = 5;
            }
            else if (power < 23.0) {
                pcl = 4;
            }
            else if (power < 25.0) {
                pcl = 3;
            }
            else if (power < 27.0) {
                pcl = 2;
            }
            else if (power < 29.0) {
                pcl = 1;
            }
            else if (power < 31.0) {
                pcl = 0;
            }
            else if (power < 32.5) {
                pcl = 31;
            }
            else if (power < 33.5) {
                pcl = 30;
            }
            else {
                pcl = 29;
            }
            break;
        // DCS1900, like every band other than DCS1800 and PCS1900, uses this table. Example: 33
        // dBm gives 5, and anything below 6 dBm gives 19.
        default:     // Same lookup table for all GSM bands
            if (power < 6.0) {
                pcl = 19;
            }
            else if (power < 8.0) {
                pcl = 18;
            }
            else if (power < 10.0) {
                pcl = 17;
            }
            else if (power < 12.0) {
                pcl = 16;
            }
            else if (power < 14.0) {
                pcl = 15;
            }
            else if (power < 16.0) {
                pcl = 14;
            }
            else if (power < 18.0) {
                pcl = 13;
            }
            else if (power < 20.0) {
                pcl = 12;
            }
            else if (power < 22.0) {
                pcl = 11;
            }
            else if (power < 24.0) {
                pcl = 10;
            }
            else if (power < 26.0) {
                pcl = 9;
            }
            else if (power < 28.0) {
                pcl = 8;
            }
            else if (power < 30.0) {
                pcl = 7;
            }
            else if (power < 32.0) {
                pcl = 6;
            }
            else if (power < 34.0) {
                pcl = 5;
            }
            else if (power < 36.0) {
                pcl = 4;
            }
            else if (power < 38.0) {
                pcl = 3;
            }
            else {
                pcl = 2;
            }
            break;
        }
        return pcl;
    }

#endregion
}
}
