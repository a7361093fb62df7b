/*
 * Exposes the handler's measurement inputs and results as typed properties over one shared table,
 * m_Variables, which is keyed by name. Each property looks up an entry by its key string and casts
 * the stored object to the property's type. Input properties also write back to the same entry,
 * and result properties can only be read, so their values come from whatever other code has
 * written into the table. A few members, LteMeas, HwSetupData and Error, use fields instead of the
 * table. The nested BebopError class names the integer status codes.
 */
using System;
using System.Collections;

using Agilent.Common.MemoryManager;


using Agilent.SA.MAC.Common;
using Agilent.SAPhysics.Common;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Delares and implements the functionality required for interacting with the FOFDM Bebop Measurements.
    /// This class interacts with the Bebop DLL (BebopNet.dll) 
    /// </summary>

    public partial class BebopLteHandler : BebopHandlerBase, IDisposable
    {
        /// <summary>
        /// Groups status codes as named integer constants so a returned status can be compared
        /// against a name rather than a bare number; BEBOP_NO_ERROR is zero. Because they are
        /// const, their values are compiled into every caller, so changing one means rebuilding the
        /// code that uses it.
        /// </summary>
        public class BebopError
        {
            public const int BEBOP_NO_ERROR = 0;
            public const int BEBOP_ERROR_NO_SYNC_CODE_FOUND = 17;
            public const int BEBOP_ERROR_PARM = 18;
            public const int BEBOP_ERROR_NOT_IMPLEMENTED = 25;
            public const int BEBOP_ERROR_DURING_G0_EXCEPTION_CAUGHT = 109;
        };

        /// <summary>
        /// Unlike most properties here, this one goes straight to the m_currentMeas field and
        /// bypasses the m_Variables table, so it keeps no table entry in step with the value.
        /// </summary>
        internal BebopLteHandler.LteMeasType LteMeas
        {
            get { return m_currentMeas; }
            set { m_currentMeas = value; }
        }

        #region Public Properties

        /// <summary>
        /// The four eMTC properties read and write table entries through their key strings. The
        /// key, not the property name, is what links the value to other code, so keys such as
        /// "lteMPDCCHDMRSScramblingSeqInitV" must stay exactly as spelled even where they differ
        /// from the property name.
        /// </summary>
        [System.ComponentModel.Category("eMTC Parameters")]
        public float[] LteMpdcchRbAssignmentV {
            get 
            {
                // This is a reference cast. A null entry value returns null, and an entry that
                // holds another array type, such as double[], throws InvalidCastException.
                return (float[])m_Variables["lteMPDCCHRBAssignmentV"].Value; 
            }
            set 
            {
                m_Variables["lteMPDCCHRBAssignmentV"].Value = value; 
            }
        }
        [System.ComponentModel.Category("eMTC Parameters")]
        public float[] LteMpdcchRsScramblingSeqInitV {
            get
            {
                return (float[])m_Variables["lteMPDCCHDMRSScramblingSeqInitV"].Value;
            }
            set
            {
                m_Variables["lteMPDCCHDMRSScramblingSeqInitV"].Value = value;
            }
        }
        [System.ComponentModel.Category("eMTC Parameters")]
        public int LteMpdcchAntennaPortNumber {
            get
            {
                // Unboxing to int needs the stored object to be a boxed int exactly. A boxed long
                // or double throws InvalidCastException, and a null value throws
                // NullReferenceException.
                return (int)m_Variables["lteMPDCCHAntennaPortNumber"].Value;
            }
            set
            {
                m_Variables["lteMPDCCHAntennaPortNumber"].Value = value;
            }
        }
        [System.ComponentModel.Category("eMTC Parameters")]
        public bool LtePbchRepetitionActive {
            get
            {
                // This is an unboxing cast like the int case: the entry must hold a boxed bool,
                // and a null or any other boxed type makes the getter throw.
                return (bool)m_Variables["ltePBCHRepetitionActive"].Value;
            }
            set
            {
                m_Variables["ltePBCHRepetitionActive"].Value = value;
            }
        }

        /// <summary>
        /// Result properties start here and have getters only. Each returns the current content of
        /// its table entry, so a read before that entry holds a value of the matching type fails at
        /// the cast.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmMeasIntOut
        {
            get
            {
                return (int)m_Variables["fofdmMeasIntOut"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmFreqErr
        {
            get
            {
                // The unboxing requires a boxed double. A float stored under this key would not
                // convert implicitly during unboxing and would throw InvalidCastException, so
                // whatever writes the entry must store a double.
                return (double)m_Variables["fofdmFreqErr"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQOffset
        {
            get
            {
                return (double)m_Variables["fofdmIQOffset"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIOffset
        {
            get
            {
                return (double)m_Variables["fofdmIOffset"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmQOffset
        {
            get
            {
                return (double)m_Variables["fofdmQOffset"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmSyncCorr
        {
            get
            {
                return (double)m_Variables["fofdmSyncCorr"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmCPE
        {
            get
            {
                return (double)m_Variables["fofdmCPE"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmSymClkErr
        {
            get
            {
                return (double)m_Variables["fofdmSymClkErr"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQGainImb
        {
            get
            {
                return (double)m_Variables["fofdmIQGainImb"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQQuadErr
        {
            get
            {
                return (double)m_Variables["fofdmIQQuadErr"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmIQTimingSkew
        {
            get
            {
                return (double)m_Variables["fofdmIQTimingSkew"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmEVM
        {
            get
            {
                return (double)m_Variables["fofdmEVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmEVMPk
        {
            get
            {
                return (double)m_Variables["fofdmEVMPk"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmEVMPkIdx
        {
            get
            {
                // Index results such as this one are read as int, while the neighbouring EVM
                // values are read as double. The type stored under each key has to match the cast
                // in its getter.
                return (int)m_Variables["fofdmEVMPkIdx"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int FofdmEVMSubcarPkIdx
        {
            get
            {
                return (int)m_Variables["fofdmEVMSubcarPkIdx"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmDataEVM
        {
            get
            {
                return (double)m_Variables["fofdmDataEVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmPilotEVM
        {
            get
            {
                return (double)m_Variables["fofdmPilotEVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQpskEVM
        {
            get
            {
                // The four Lte3gppPxsch*EVM properties follow the same pattern, each reading its
                // own key. Adding another one means adding both the property and a table entry of
                // type double under the new key.
                return (double)m_Variables["lte3gppPxschQpskEVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQam16EVM
        {
            get
            {
                return (double)m_Variables["lte3gppPxschQam16EVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQam64EVM
        {
            get
            {
                return (double)m_Variables["lte3gppPxschQam64EVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double Lte3gppPxschQam256EVM
        {
            get
            {
                return (double)m_Variables["lte3gppPxschQam256EVM"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCpLengthMode
        {
            get
            {
                // These detection results are unboxed as int. A stored value of any other numeric
                // type makes the read throw rather than convert.
                return (int)m_Variables["lteDetCpLengthMode"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteReportedEvmSymTimeAdj
        {
            get
            {
                return (int)m_Variables["lteReportedEvmSymTimeAdj"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteAnalysisStartSlotIdx
        {
            get
            {
                return (int)m_Variables["lteAnalysisStartSlotIdx"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellIdSector
        {
            get
            {
                return (int)m_Variables["lteDetCellIdSector"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellIdGroup
        {
            get
            {
                return (int)m_Variables["lteDetCellIdGroup"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetCellId
        {
            get
            {
                return (int)m_Variables["lteDetCellId"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteDetResLenInSlots
        {
            get
            {
                return (int)m_Variables["lteDetResLenInSlots"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSTP
        {
            get
            {
                return (double)m_Variables["lteRSTP"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteOSTP
        {
            get
            {
                return (double)m_Variables["lteOSTP"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSRP
        {
            get
            {
                return (double)m_Variables["lteRSRP"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSRQ
        {
            get
            {
                return (double)m_Variables["lteRSRQ"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LteRSSI
        {
            get
            {
                return (double)m_Variables["lteRSSI"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double LtePowerInTimeDomain
        {
            get
            {
                return (double)m_Variables["ltePowerInTimeDomain"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int LteNextAnalysisStartIndex
        {
            get
            {
                // This is read as an int like the other index results, and it throws if the entry
                // holds a non-int value.
                return (int)m_Variables["lteNextAnalysisStartIndex"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double FofdmPreDemodStart
        {
            get
            {
                return (double)m_Variables["fofdmPreDemodStart"].Value;
            }
        }

        /// <summary>
        /// Parameters resume here and have both getter and setter. The setter boxes the bool into
        /// the entry, and the getter unboxes it again.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool HardbopEnable
        {
            get { return (bool) m_Variables["HardbopEnable"].Value; }
            set { m_Variables["HardbopEnable"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public Hashtable HwSetupData
        {
            // Returns the m_hwSetupData Hashtable itself, not a copy, so changes a caller makes to
            // it are seen by the handler. The non-generic Hashtable returns object values and null
            // for keys it lacks.
            get { return m_hwSetupData; }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public BebopLteHandler.LteHwAccModeType LteHwAccMode
        {
            get
            {
                // The setter stores the enum value boxed as LteHwAccModeType, while the getter
                // unboxes as int and then converts. This round trip works only because the runtime
                // lets a boxed enum be unboxed as its underlying type, so it depends on that
                // underlying type being int; a boxed plain int stored by other code also reads
                // back correctly.
                return (LteHwAccModeType) (int) m_Variables["lteHwAccMode"].Value;
            }
            set
            {
                m_Variables["lteHwAccMode"].Value = value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Parameters")]
        public bool IsFofdmMeasVEnable
        {
            // This is an ordinary read-write bool entry. The getter throws if the key holds null
            // or a non-bool value.
            get { return (bool)m_Variables["IsFofdmMeasVEnable"].Value; }
            set { m_Variables["IsFofdmMeasVEnable"].Value = value; }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> FofdmMeasV
        {
            get
            {
                // The getter hands back whatever the entry holds, cast to ArraySegmentEx<float>.
                // The stored object must be of exactly that type; a plain float[] does not satisfy
                // the cast.
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["fofdmMeasV"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public bool[] LteDecodedSymCW0BV
        {
            get
            {
                // This is a reference cast to bool[], so a null entry comes back as null rather
                // than throwing.
                return (bool[])m_Variables["lteDecodedSymCW0BV"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LteDecodedSymSoftCW0V
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["lteDecodedSymSoftCW0V"].Value;
            }
        }

        /// <summary>
        /// The leading underscore in the property name is kept as it stands. The key it reads,
        /// "lteEqFreqPerSlotV2D", has no underscore, so searching for the property name will not
        /// find the key.
        /// </summary>
        [System.ComponentModel.Category("Bebop LTE Results")]
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> _LteEqFreqPerSlotV2D
        {
            get
            {
                return (Agilent.Common.MemoryManager.ArraySegmentEx<float>)m_Variables["lteEqFreqPerSlotV2D"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int InBandEmissionPassFail
        {
            get
            {
                // The four InBandEmission results are read separately from four keys. The
                // pass/fail value is an int, not a bool, so callers compare it numerically.
                return (int)m_Variables["InBandEmissionPassFail"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double InBandEmissionMargin
        {
            get
            {
                return (double)m_Variables["InBandEmissionMargin"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int InBandEmissionSlot
        {
            get
            {
                return (int)m_Variables["InBandEmissionSlot"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int InBandEmissionRB
        {
            get
            {
                return (int)m_Variables["InBandEmissionRB"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int SpectralFlatnessPassFail
        {
            get
            {
                // The SpectralFlatness results mirror the InBandEmission group: an int pass/fail,
                // a double margin and int locators, each unboxed from its own key.
                return (int)m_Variables["SpectralFlatnessPassFail"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public double SpectralFlatnessMargin
        {
            get
            {
                return (double)m_Variables["SpectralFlatnessMargin"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int SpectralFlatnessSlot
        {
            get
            {
                return (int)m_Variables["SpectralFlatnessSlot"].Value;
            }
        }

        [System.ComponentModel.Category("Bebop LTE Results")]
        public int SpectralFlatnessSC
        {
            get
            {
                return (int)m_Variables["SpectralFlatnessSC"].Value;
            }
        }

        /// <summary>
        /// This category differs from the rest of the file. The getter returns the m_error field
        /// rather than a table entry, so it is unaffected by the contents of m_Variables.
        /// </summary>
        [System.ComponentModel.Category("Bebop Pfer Handler Results")]
        public int Error
        {
            get
            {
                return m_error;
            }
        }

        #endregion
    }
}
