/*
 * Exposes DSSS analysis settings and WLAN EVM results as typed properties, each backed by an entry
 * in the shared m_Variables store addressed by a string key. Getters unbox or cast the entry's
 * Value to the property type, and setters write the value straight back under the same key, so
 * this class holds no copy of its own. Two pairs of properties share one key, so writing either
 * member of a pair changes what the other returns. The two burst counts read class fields rather
 * than the store. CategoryAttribute values only group the properties in a property grid and do not
 * affect behaviour.
 */
using System.ComponentModel;
using Agilent.SA.GpsaTypes;
using Agilent.SA.Instrument;
using Agilent.SA.Physics;

using Agilent.Common.MemoryManager;



using Agilent.SA.BackusDsp;


using System.ComponentModel.Design;
using System.Resources;
using System.Resources.Tools;
using System.Security.Permissions;
using System.Xml.Serialization;

using Keysight.NativeMemory;
using Agilent.SA.Types;
using Agilent.SA.RathMath;
using Keysight.SA.Data;

using MemoryManager = Agilent.Common.MemoryManager; 
using Keysight.NativeMemory.Arrays; 

using Keysight;
using Agilent;
using Agilent.SA;
using Keysight.Ccl.Api.UI.Scpi;

using System.Design;

using Keysight.SAPhysics;
using Agilent.Common;

namespace Agilent.SA.MAC
{
    public partial class WlanEvmMac : MacIQMeasBase
    {

        #region Mac Parameters
        //Mac Parameters

        
        [CategoryAttribute("Wlan Mac Parameters")]
        public bool SymClkErrComp
        {
            get
            {
                // The store key "SymClkErrCompensate" differs from the property name; the key is
                // what links this property to the stored value, so renaming one does not rename
                // the other. Casting a null Value to bool throws, so the entry must hold a boxed
                // bool before the first read.
                return (bool)m_Variables["SymClkErrCompensate"].Value;
            }
            set
            {
                m_Variables["SymClkErrCompensate"].Value = value;
            }
        }

        #endregion

        #region BebopWlanModAccuracyHandler

        /// <summary>
        /// Every property in this region is a read-write pass-through to m_Variables with no range
        /// check, so any value the setter accepts goes into the store unchanged.
        /// </summary>
        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public double DSSSChipRate
        {
            get
            {
                // Unboxing needs the exact stored type: if the entry held a boxed int 11000000,
                // the cast to double would throw InvalidCastException. Writing 11e6 through the
                // setter below stores a boxed double, so reads then succeed.
                return (double)m_Variables["DsssChipRate"].Value;
            }
            set
            {
                m_Variables["DsssChipRate"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public double DSSSClockAdjust
        {
            get
            {
                return (double)m_Variables["DsssClockAdjust"].Value;
            }
            set
            {
                m_Variables["DsssClockAdjust"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSDataModAuto
        {
            get
            {
                // Holds a bool, unlike DSSSDataModFmtIn below, which holds an int under its own
                // separate key.
                return (bool)m_Variables["DsssDataModAuto"].Value;
            }
            set
            {
                m_Variables["DsssDataModAuto"].Value = value;
            }
        }
        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSDataModFmtIn
        {
            get
            {
                // Stored and returned as a plain int, so this property applies no enum mapping or
                // bounds to the value.
                return (int)m_Variables["DsssDataModFmtIn"].Value;
            }
            set
            {
                m_Variables["DsssDataModFmtIn"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSDescramble
        {
            get
            {
                // Although the name reads like a switch, the entry is unboxed as int, so the
                // stored value must be a boxed int, not a bool.
                return (int)m_Variables["DsssDescramble"].Value;
            }
            set
            {
                m_Variables["DsssDescramble"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSEqFilt
        {
            get
            {
                // The property is named DSSSEqFilt but reads and writes the key "DsssEqFilter".
                return (bool)m_Variables["DsssEqFilter"].Value;
            }
            set
            {
                m_Variables["DsssEqFilter"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSEqFiltLen
        {
            get
            {
                // A separate int entry from the bool DSSSEqFilt flag; setting one does not change
                // the other.
                return (int)m_Variables["DsssEqFiltLen"].Value;
            }
            set
            {
                m_Variables["DsssEqFiltLen"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public double DSSSEqFiltAlpha
        {
            get
            {
                // Read as double; a boxed float or int under this key would make the getter throw.
                return (double)m_Variables["DsssEqFiltAlpha"].Value;
            }
            set
            {
                m_Variables["DsssEqFiltAlpha"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSMeasFilter
        {
            get
            {
                // Another int setting stored without validation; any int, including negative
                // values, passes through the setter unchanged.
                return (int)m_Variables["DsssMeasFilter"].Value;
            }
            set
            {
                m_Variables["DsssMeasFilter"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSMeasInterval
        {
            get
            {
                // Interval and offset are kept as two independent int entries; neither setter
                // reads or adjusts the other.
                return (int)m_Variables["DsssMeasInterval"].Value;
            }
            set
            {
                m_Variables["DsssMeasInterval"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSMeasOffset
        {
            get
            {
                return (int)m_Variables["DsssMeasOffset"].Value;
            }
            set
            {
                m_Variables["DsssMeasOffset"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSMirrorFreq
        {
            get
            {
                // Unboxed as bool; the entry must hold a boxed bool for the getter to succeed.
                return (bool)m_Variables["DsssMirrorFreq"].Value;
            }
            set
            {
                m_Variables["DsssMirrorFreq"].Value = value;
            }
        }
        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSRefFilter
        {
            get
            {
                return (int)m_Variables["DsssRefFilter"].Value;
            }
            set
            {
                m_Variables["DsssRefFilter"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSResLenIn
        {
            get
            {
                // DSSSResLenIn, DSSSResultLengthAuto and DSSSResLenMax use three separate keys,
                // and no accessor here ties them together or clamps the length to the maximum.
                return (int)m_Variables["DsssResLenIn"].Value;
            }
            set
            {
                m_Variables["DsssResLenIn"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSResultLengthAuto
        {
            get
            {
                // The only bool among the three result-length entries; the other two are ints.
                return (bool)m_Variables["DsssResultLengthAuto"].Value;
            }
            set
            {
                m_Variables["DsssResultLengthAuto"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSResLenMax
        {
            get
            {
                return (int)m_Variables["DsssResLenMax"].Value;
            }
            set
            {
                m_Variables["DsssResLenMax"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public double DSSSSmpFreq
        {
            get
            {
                // Stored as double like DSSSChipRate, but under its own key, so changing one never
                // updates the other.
                return (double)m_Variables["DsssSmpFreq"].Value;
            }
            set
            {
                m_Variables["DsssSmpFreq"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSTrkPhase
        {
            get
            {
                // The enable flag and the length in DSSSTrkPhaseLen below are separate entries
                // with separate types.
                return (bool)m_Variables["DsssTrkPhase"].Value;
            }
            set
            {
                m_Variables["DsssTrkPhase"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public int DSSSTrkPhaseLen
        {
            get
            {
                return (int)m_Variables["DsssTrkPhaseLen"].Value;
            }
            set
            {
                m_Variables["DsssTrkPhaseLen"].Value = value;
            }
        }

        [CategoryAttribute("Bebop Wlan ModAccuracy Handler Settings")]
        public bool DSSSIQNormalize
        {
            get
            {
                // Ends the settings group; like the rest of the group, it is a bool pass-through
                // with no side effects in the setter.
                return (bool)m_Variables["DsssIQNormalize"].Value;
            }
            set
            {
                m_Variables["DsssIQNormalize"].Value = value;
            }
        }
        #endregion



        #region WlanEVM Plugin Outputs

/// <summary>
/// The results from here to the two burst counts have getters only, so this class exposes them
/// read-only; their values come from whatever has written the entries into m_Variables.
/// </summary>
[CategoryAttribute("WlanEvm Results")]
public int ActuralOFDMModeFormat
{
    get
    {
        return (int)m_Variables["ActuralOFDMModeFormat"].Value;
    }
}

[CategoryAttribute("WlanEvm Results")]
public int ActuralDSSSModeFormat
{
    get
    {
        return (int)m_Variables["ActuralDSSSModeFormat"].Value;
    }
}
      
[CategoryAttribute("WlanEvm Results")]
public double ActutalGuardInt
{
    get
    {
        // The key "ActutalGuardInt" is spelled exactly as the property name, and the entry is
        // unboxed as double.
        return (double)m_Variables["ActutalGuardInt"].Value;
    }
}

[CategoryAttribute("WlanEvm Results")]
public double SampleRate
{
    get
    {
        // This getter only reads the store; it is separate from the DSSSSmpFreq setting and does
        // not derive anything from it.
        return (double)m_Variables["SampleRate"].Value;
    }
}

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.SubCarStd11n Ofdm11nSubcarStdSIG
  {
   get
    {
     // Unboxing to an enum succeeds when the entry holds that enum or a boxed value of its
     // underlying integer type, so an int result code stored here still reads correctly as
     // SubCarStd11n.
     return (WlanModAccuracyBebopHandler.SubCarStd11n)m_Variables["ofdm11nSubcarStdSIG"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11nHTSIGStat
  {
   get
    {
     // Several header-status properties below, across different standards, share the HdrState11n
     // type, but each reads its own key.
     return(WlanModAccuracyBebopHandler.HdrState11n )m_Variables["OFDM11nHTSIGStat"].Value;
    }
  }
[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11acVHTSIGAStat
  {
   get
    {
     return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11acVhtSigAStat"].Value;
    }
  }
[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11axHESIGAStat
  {
   get
    {
     // The 11ax SIG-A and SIG-B statuses use the keys "Ofdm11axHESigAStat" and
     // "Ofdm11axHESigBStat", whose casing differs from the property names.
     return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11axHESigAStat"].Value;
    }
  }
[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11axHESIGBStat
  {
   get
    {
     return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11axHESigBStat"].Value;
    }
  }
[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11acVHTSIGBStat
  {
   get
    {
     return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11acVhtSigBStat"].Value;
    }
  }
[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n OFDM11nLSIGStat
  {
   get
    {
     return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["OFDM11nLSIGStat"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.Ofdm11nStd OFDM11nStd
  {
   get
    {
     // Key and property share the name "OFDM11nStd"; the value is unboxed as the Ofdm11nStd enum.
     return (WlanModAccuracyBebopHandler.Ofdm11nStd)m_Variables["OFDM11nStd"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
  public int OFDM11nStreamsOut
  {
   get
    {
     // A plain int count with no enum mapping.
     return (int)m_Variables["OFDM11nStreamsOut"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.SubCarStd11ah Ofdm11ahSubcarStdSIG
  {
   get
    {
     // The 11ah subcarrier standard has its own enum type, SubCarStd11ah, distinct from the 11n
     // type above.
     return(WlanModAccuracyBebopHandler.SubCarStd11ah)m_Variables["Ofdm11ahSubcarStdSig"].Value;
    }
  }
      
[CategoryAttribute("WlanEvm Results")]
public WlanModAccuracyBebopHandler.HdrState11n OFDM11ahSIGStat
{
 get
 {
  return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["OFDM11ahSIGStat"].Value;
 }
}

[CategoryAttribute("WlanEvm Results")]
public WlanModAccuracyBebopHandler.HdrState11n OFDM11ahSIGAStat
{
 get
 {
  return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11ahSigAStat"].Value;
 }
}
      
[CategoryAttribute("WlanEvm Results")]
public WlanModAccuracyBebopHandler.HdrState11n OFDM11ahSIGBStat
{
 get
 {
  return(WlanModAccuracyBebopHandler.HdrState11n)m_Variables["Ofdm11ahSigBStat"].Value;
 }
}

[CategoryAttribute("WlanEvm Results")]
public double PEDuration
{
 get
 {
  // Unboxed as double; an integer stored under "PEDuration" would make this getter throw.
  return (double)m_Variables["PEDuration"].Value;
 }
}

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.Ofdm11ahStd OFDM11ahStd
  {
   get
    {
     return (WlanModAccuracyBebopHandler.Ofdm11ahStd)m_Variables["Ofdm11ahStd"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
public int ScalerActuralOFDMModeFormat
{
    get
    {
        // The Scaler results use their own "Scaler..." keys, separate from the entries without
        // that prefix, so both sets can hold values at once.
        return (int)m_Variables["ScalerActuralOfdmModeFormat"].Value;
    }
}  
      
[CategoryAttribute("WlanEvm Results")]
public double ScalerActutalGuardInt
{
    get
    {
        return (double)m_Variables["ScalerActutalGuardInt"].Value;
    }
}

[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.HdrState11n ScalerOFDM11nLSIGStat
  {
   get
    {
     return(WlanModAccuracyBebopHandler.HdrState11n )m_Variables["ScalerOfdm11nLSigStat"].Value;
    }
  }


[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.Ofdm11nStd ScalerOFDM11acStd
  {
   get
    {
     // Reads the key "ScalerOfdm11acStd" but casts to the Ofdm11nStd enum, so the stored value is
     // read through that enum type.
     return (WlanModAccuracyBebopHandler.Ofdm11nStd)m_Variables["ScalerOfdm11acStd"].Value;
    }
  }

[CategoryAttribute("WlanEvm Results")]
  public int ScalerOFDM11nStreamsOut
  {
   get
    {
     return (int)m_Variables["ScalerOfdm11nStreamsOut"].Value;
    }
  }



[CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.SubCarStd11n ScalerOfdm11nSubcarStdSIG
  {
   get
    {
     return(WlanModAccuracyBebopHandler.SubCarStd11n)m_Variables["ScalerOfdm11nSubcarStdSig"].Value;
    }
  }

  [CategoryAttribute("WlanEvm Results")]
  public WlanModAccuracyBebopHandler.StdModeEnum Ofdm11acStdMode
  {
   get
    {
     // The key starts with a lowercase "ofdm", unlike most result keys, and the entry is unboxed
     // as StdModeEnum.
     return(WlanModAccuracyBebopHandler.StdModeEnum)m_Variables["ofdm11acStdMode"].Value;
    }
  }

  public int BurstNumberInOneAcq
  {
   get
    {
     // Returns a class field rather than a store entry, so the value does not follow changes made
     // to m_Variables.
     return m_burstNumberInOneAcq;
    }
  }

        public int BurstNumberInOnAcqSegm2
        {
            get
            {
                // The second-segment count, also read from a field, kept apart from
                // BurstNumberInOneAcq.
                return m_burstNumberInOnAcqSegm2;
            }
        }

        public int BurstIndex
        {
            get
            {
                // Unlike the counts above, the burst index lives in the store and has a setter, so
                // callers can change it through this property.
                return(int)m_Variables["BurstIndex"].Value;
            }
            set
            {
                 m_Variables["BurstIndex"].Value=value;
            }
        }

[CategoryAttribute("Measurement Results")]
 public double MaxRfEnvPower
 {
  get
  {
   // Read-only double result; the entry must hold a boxed double.
   return (double)m_Variables["MaxRfEnvPower"].Value;
  }
 }
  
[CategoryAttribute("Measurement Results")]
 public bool Ofdm11ahTravelPilot
 {
  get
  {
   return (bool)m_Variables["Ofdm11ahTravelPilot"].Value;
  }
 }

[CategoryAttribute("Measurement Results")]
 public double[] ModScalerReslutsTable
 {
  get
  {
   // The reference cast returns whatever array is stored, or null if the entry's Value is null;
   // the getter checks neither length nor contents.
   return (double[])m_Variables["ModScalerReslutsTable"].Value;
  }
set
  {
    m_Variables["ModScalerReslutsTable"].Value = value;
}
 }

[CategoryAttribute("Measurement Results")]
 public double[] ModScalerReslutsTableSegm2
 {
  get
  {
   // The second-segment table, kept under its own key beside ModScalerReslutsTable.
   return (double[])m_Variables["ModScalerReslutsTableSegm2"].Value;
  }
set
  {
    m_Variables["ModScalerReslutsTableSegm2"].Value = value;
}
 }
  
      
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmEvmMeasuredDataV
 {
  get
  {
   // Shares the key "EVMMeasuredDataV" with DsssEvmMeasuredDataV further down, so setting either
   // property replaces the value both of them return.
   return (ArraySegmentEx<float>)m_Variables["EVMMeasuredDataV"].Value;
  }
  set
  {
   m_Variables["EVMMeasuredDataV"].Value = value;  
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmEvmVsCarrierV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["EVMVsCarrierV"].Value;
  }
  set
  {
   m_Variables["EVMVsCarrierV"].Value = value;   
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmEvmVsSymbolV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["EVMVsSymbolV"].Value;
  }
  set
  {
   m_Variables["EVMVsSymbolV"].Value = value;   
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmDemodBitsV
 {
  get
  {
   // Shares the key "DemodBitsV" with DsssDataUnitDemodBitsV further down; the two properties
   // always read and write the same entry.
   return (ArraySegmentEx<float>)m_Variables["DemodBitsV"].Value;  
  }
  set
  {
   m_Variables["DemodBitsV"].Value = value; 
  }
 }   

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11nHtSigBitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OFDM11nHTSigBitV"].Value;  
  }
  set
  {
   m_Variables["OFDM11nHTSigBitV"].Value = value; 
  }
 }   

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11acVhtSigABitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11acVhtSigABitV"].Value;  
  }
  set
  {
   m_Variables["Ofdm11acVhtSigABitV"].Value = value; 
  }
 }  
  
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11axHESigABitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11axHESigABitV"].Value;  
  }
  set
  {
   m_Variables["Ofdm11axHESigABitV"].Value = value; 
  }
 }  
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11axHESigBBitV1
 {
  get
  {
   // The HE SIG-B bits are held as two separate vectors, V1 and V2, each under its own key.
   return (ArraySegmentEx<float>)m_Variables["Ofdm11axHESigBBitV1"].Value;  
  }
  set
  {
   m_Variables["Ofdm11axHESigBBitV1"].Value = value; 
  }
 }  
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11axHESigBBitV2
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11axHESigBBitV2"].Value;  
  }
  set
  {
   m_Variables["Ofdm11axHESigBBitV2"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11acVhtSigBBitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11acVhtSigBBitV"].Value;  
  }
  set
  {
   m_Variables["Ofdm11acVhtSigBBitV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11nLSigBitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OFDM11nLSigBitV"].Value;  
  }
  set
  {
   m_Variables["OFDM11nLSigBitV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> SIGBitsVector
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["SIGBitsVector"].Value;  
  }
  set
  {
   m_Variables["SIGBitsVector"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> MACHEADERVector
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["MACHEADERVector"].Value;  
  }
  set
  {
   m_Variables["MACHEADERVector"].Value = value; 
  }
 }  

 public ArraySegmentEx<float> Ofdm11NBurstInfoV
 {
  // Has no CategoryAttribute, so a property grid lists it under its default category rather than
  // with the other results.
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OFDM11nBurstInfoV"].Value;  
  }
  set
  {
   m_Variables["OFDM11nBurstInfoV"].Value = value; 
  }
 }

 public ArraySegmentEx<float> Ofdm11acUserInfoV
 {
  get
  {
   // Also has no category attribute; its key begins "OFDM11ac" in capitals.
   return (ArraySegmentEx<float>)m_Variables["OFDM11acUserInfoV"].Value;  
  }
  set
  {
   m_Variables["OFDM11acUserInfoV"].Value = value; 
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmPreFreqErrV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OFDMPreFreqErrV"].Value;  
  }
  set
  {
   m_Variables["OFDMPreFreqErrV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmIqGainImbV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OfdmIqGainImbV"].Value;  
  }
  set
  {
   m_Variables["OfdmIqGainImbV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmIqQuarErrorV
 {
  get
  {
   // The key ends in a lowercase "v" ("OfdmIqQuarErrorv"), unlike the property name.
   return (ArraySegmentEx<float>)m_Variables["OfdmIqQuarErrorv"].Value;  
  }
  set
  {
   m_Variables["OfdmIqQuarErrorv"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> OfdmIqTimeSkewV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["OfdmIqTimeSkewV"].Value;  
  }
  set
  {
   m_Variables["OfdmIqTimeSkewV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> DsssEvmV
 {
  get
  {
   // The DSSS EVM, magnitude-error and phase-error vectors each use an uppercase "DSSS" key
   // prefix.
   return (ArraySegmentEx<float>)m_Variables["DSSSEvmV"].Value;  
  }
  set
  {
   m_Variables["DSSSEvmV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> DsssMagErrV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["DSSSMagErrV"].Value;  
  }
  set
  {
   m_Variables["DSSSMagErrV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> DsssPhaseErrV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["DSSSPhaseErrV"].Value;  
  }
  set
  {
   m_Variables["DSSSPhaseErrV"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float>DsssEvmMeasuredDataV
 {
  get
  {
   // Shares the "EVMMeasuredDataV" entry with OfdmEvmMeasuredDataV, so OFDM and DSSS results under
   // this name are the same stored value.
   return (ArraySegmentEx<float>)m_Variables["EVMMeasuredDataV"].Value;  
  }
  set
  {
   m_Variables["EVMMeasuredDataV"].Value = value; 
  }
 }  

 public ArraySegmentEx<float>DsssPreambleDemodBitsV
 {
  get
  {
   // The preamble, header and total demodulated-bit vectors have their own keys and no category
   // attribute.
   return (ArraySegmentEx<float>)m_Variables["DSSSPreambleDemodBitsV"].Value;  
  }
  set
  {
   m_Variables["DSSSPreambleDemodBitsV"].Value = value; 
  }
 }  


 public ArraySegmentEx<float>DsssHeaderDemodBitsV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["DSSSHeaderDemodBitsV"].Value;  
  }
  set
  {
   m_Variables["DSSSHeaderDemodBitsV"].Value = value; 
  }
 }  

 public ArraySegmentEx<float> DsssDataUnitDemodBitsV
 {
  get
  {
   // Shares "DemodBitsV" with OfdmDemodBitsV, so the DSSS data-unit bits and the OFDM demodulated
   // bits are one stored entry.
   return (ArraySegmentEx<float>)m_Variables["DemodBitsV"].Value;  
  }
  set
  {
   m_Variables["DemodBitsV"].Value = value; 
  }
 }   

 public ArraySegmentEx<float> DsssTotalDemodBitsV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["DSSSTotalDemodBitsV"].Value;  
  }
  set
  {
   m_Variables["DSSSTotalDemodBitsV"].Value = value; 
  }
 }   
      
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> IqRawDataVr
 {
  get
  {
   // The raw IQ vector for the first segment; the second segment uses the key "IqRawDataSeg2Vr",
   // which orders "Seg2" and "Vr" the other way round from the property name.
   return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value;  
  }
  set
  {
   m_Variables["IqRawDataVr"].Value = value; 
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> IqRawDataVrSeg2
 {
  get
  {
    return (ArraySegmentEx<float>)m_Variables["IqRawDataSeg2Vr"].Value;  
  }
  set
  {
    m_Variables["IqRawDataSeg2Vr"].Value = value; 
  }
 }     

[CategoryAttribute("Measurement Results")]
public ArraySegmentEx<float> Ofdm11nStatePos
{
 get
 {
  // The property is named Ofdm11nStatePos but reads the key "fofdmStatePosV".
  return (ArraySegmentEx<float>)m_Variables["fofdmStatePosV"].Value;
 }
 set
 {
  m_Variables["fofdmStatePosV"].Value = value;
 }
}

[CategoryAttribute("Measurement Results")]
public ArraySegmentEx<float> Ofdm11ahTravelPilotLocV
{
 get
 {
  return (ArraySegmentEx<float>)m_Variables["Ofdm11ahTravelPilotLocV"].Value;
 }
 set
 {
  m_Variables["Ofdm11ahTravelPilotLocV"].Value = value;
 }
}      

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11acSubcarTypeV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11acSubcarTypeV"].Value;
  }
  set
  {
   m_Variables["Ofdm11acSubcarTypeV"].Value = value;
  }
 }      
      
[CategoryAttribute("Measurement Results")]
 public double Ofdm11acTXBFGain
 {
  get
  {
   // A double result with a setter, so the stored gain can be replaced through this property as
   // well as read.
   return (double)m_Variables["ofdm11acTXBFGain"].Value;  
  }
  set
  {
   m_Variables["ofdm11acTXBFGain"].Value = value; 
  }
 }   

[CategoryAttribute("Measurement Results")]
public ArraySegmentEx<float> Ofdm11acTXBFCalAngleV
{
 get
 {
  // The angle and magnitude vectors, Ofdm11acTXBFCalAngleV here and Ofdm11acTXBFCalMagV below, sit
  // under separate lowercase "ofdm11ac" keys and are not linked by any code here.
  return(ArraySegmentEx<float>)m_Variables["ofdm11acTXBFCalAngleV"].Value;
 }
 set
 {
  m_Variables["ofdm11acTXBFCalAngleV"].Value = value;
 }
}
      
[CategoryAttribute("Measurement Results")]
public ArraySegmentEx<float> Ofdm11acTXBFCalMagV
{
 get
 {
  return(ArraySegmentEx<float>)m_Variables["ofdm11acTXBFCalMagV"].Value;
 }
 set
 {
  m_Variables["ofdm11acTXBFCalMagV"].Value = value;
 }
}      
      
[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11ahSigBitV
 {
  get
  {
   // The 11ah SIG, SIG-A and SIG-B bit vectors each use their own key; only the SIG key starts
   // with "OFDM" in capitals.
   return (ArraySegmentEx<float>)m_Variables["OFDM11ahSigBitV"].Value;
  }
  set
  {
   m_Variables["OFDM11ahSigBitV"].Value = value;
  }
 }   

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11ahSigABitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11ahSigABitV"].Value;
  }
  set
  {
   m_Variables["Ofdm11ahSigABitV"].Value = value;
  }
 }   

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11ahSigBBitV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["Ofdm11ahSigBBitV"].Value;
  }
  set
  {
   m_Variables["Ofdm11ahSigBBitV"].Value = value;
  }
 }   
      
[CategoryAttribute("WlanEvm Results")]
 public int ActiveRuIndex
 {
 get
  {
   // Reads the key "ofdm11axIbemActRuIdx", and unlike the other "WlanEvm Results" entries it has a
   // setter, so the stored value can also be written through this property.
   return (int)m_Variables["ofdm11axIbemActRuIdx"].Value;  
  }
  set
  {
   m_Variables["ofdm11axIbemActRuIdx"].Value = value; 
  }
 }  

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11axInbandEmissionV
 {
  get
  {
   return (ArraySegmentEx<float>)m_Variables["ofdm11axInBandEmissionV"].Value;
  }
  set
  {
   m_Variables["ofdm11axInBandEmissionV"].Value = value;
  }
 }

[CategoryAttribute("Measurement Results")]
 public ArraySegmentEx<float> Ofdm11axUnusedToneErrorV
 {
  get
  {
   // The property name says Error but the key is "ofdm11axUnusedToneEvmV"; the key is what links
   // it to the stored value.
   return (ArraySegmentEx<float>)m_Variables["ofdm11axUnusedToneEvmV"].Value;
  }
  set
  {
   m_Variables["ofdm11axUnusedToneEvmV"].Value = value;
  }
 }

[CategoryAttribute("Measurement Results")]
 public bool FlatnessPassFail
 {
  get
  {
   // A bool result with a setter; casting a null Value to bool throws, so the entry must hold a
   // boxed bool before it is read.
   return (bool)m_Variables["FlatnessPassFail"].Value;  
  }
  set
  {
   m_Variables["FlatnessPassFail"].Value = value; 
  }
 }

#endregion

    }
}
