/*
 * Base for forward-link EV-DO demodulation measurements that keeps every engine setting in the
 * shared m_Variables table, exposed through typed properties. ConstructVariables seeds those
 * entries with typed defaults, and OnAllocateArraySegments reserves the raw IQ segment plus a
 * one-point zero placeholder. A subclass fills CaptureBuffer and calls CopyAndCheckCaptureBuffer
 * to move the samples into the variables. It then runs the engine through
 * RunBebopEngineForCaptureBuffer, but only when that copy returns true. When the capture is too
 * short for the requested slots, the copy step itself fails the result and raises the completed
 * event.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing.Design;
using Agilent.Common.MemoryManager;
using Agilent.SA.BackusDsp;
using Agilent.SA.MAC.EVDO;
using Agilent.Physics;
using Agilent.SA.Dsp;
using Agilent.SA.Instrument;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Base class for CDMA1xEvdo Rho measurement
    /// </summary>
    /// 
    public abstract class FwdDemodMacBase : MacIQMeasBase
    {
        protected EventHandler m_BebopCompletedEventHandler;
        protected string m_RadioLink;
        public object m_Lock = new object();

        #region Measurement Parameters
        /// <summary>
        /// Seeded from the constructor argument and held outside the variables table, unlike the
        /// settings below.
        /// </summary>
        [Category("EvdoDemod Parameters")]
        public string RadioLink
        {
            get
            {
                return m_RadioLink;
            }
            set
            {
                m_RadioLink = value;
            }
        }

        /// <summary>
        /// Each getter unboxes the stored value with a cast, so a setter handed a value of another
        /// type makes later reads throw; the defaults in ConstructVariables fix each type.
        /// </summary>
        [Category("EvdoDemod Parameters")]
        public DemodExecutionMode DemodExecutionMode
        {
            get
            {
                return (DemodExecutionMode)m_Variables["DemodExecutionMode"].Value;
            }
            set
            {
                m_Variables["DemodExecutionMode"].Value = value;
            }
        }
        #endregion

        #region Measurement Input/Output
        /// <summary>
        /// Every read first refreshes the stored entry from the IQ acquisition handler's table, so
        /// callers always get that handler's current table.
        /// </summary>
        [Category("EvdoDemod Input/Output")]
        public Hashtable IqAcquisitionTable
        {
            get
            {
                m_Variables["IQAcquisitionTable"].Value = ((Variables)m_IQAcqHandler.Variables).Table;
                return (Hashtable)m_Variables["IQAcquisitionTable"].Value;
            }
        }
        #endregion

        #region FL Inputs/Outputs
        /// <summary>
        /// After CopyAndCheckCaptureBuffer this holds m_iqRawDataVr with the copied capture
        /// samples.
        /// </summary>
        [Category("Cdma1xev FL Results")]
        public ArraySegmentEx<float> IqRawDataVr
        {
            get
            {
                return (ArraySegmentEx<float>)m_Variables["IqRawDataVr"].Value;
            }
        }

        /// <summary>
        /// Source samples for CopyAndCheckCaptureBuffer; left null, that method returns false
        /// without touching any variable.
        /// </summary>
        [Category("CDMA1xev FL Input/Output")]
        public Keysight.NativeMemory.Arrays.SingleArray CaptureBuffer
        {
            get;
            set;
        }
        #endregion

        #region Bebop Parameters
        /// <summary>
        /// Write-only, like DispCodeOrder below; the stored values are read back only through
        /// m_Variables.
        /// </summary>
        [Category("Bebop Parameters")]
        public int MeasOffset
        {
            set
            {
                m_Variables["MeasOffset"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public CodeOrder DispCodeOrder
        {
            set
            {
                m_Variables["CodeOrder"].Value = value;
            }
        }

        /// <summary>
        /// Together with SignalChipRate and SamplingFrequency this sets how many samples
        /// CopyAndCheckCaptureBuffer demands from the capture.
        /// </summary>
        [Category("Bebop Parameters")]
        public int TotalNumSlots
        {
            get
            {
                return (int)m_Variables["totalNumSlots"].Value;
            }
            set
            {
                m_Variables["totalNumSlots"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public bool SpectralInversion
        {
            get
            {
                return (bool)m_Variables["spectralInversion"].Value;
            }
            set
            {
                m_Variables["spectralInversion"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public float Alpha
        {
            get
            {
                return (float)m_Variables["alpha"].Value;
            }
            set
            {
                m_Variables["alpha"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public bool EvmIncludingIQOffset
        {
            get
            {
                return (bool)m_Variables["evmIncludingIQOffset"].Value;
            }
            set
            {
                m_Variables["evmIncludingIQOffset"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public bool UseMultiChannelEstimator
        {
            get
            {
                return (bool)m_Variables["useMultiChannelEstimator"].Value;
            }
            set
            {
                m_Variables["useMultiChannelEstimator"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public float SignalChipRate
        {
            get
            {
                return (float)m_Variables["signalChipRate"].Value;
            }
            set
            {
                m_Variables["signalChipRate"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int ModFormatIDMode
        {
            get
            {
                return (int)m_Variables["modFormatIDMode"].Value;
            }
            set
            {
                m_Variables["modFormatIDMode"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int EVDODownSubtype
        {
            get
            {
                return (int)m_Variables["EVDODownSubtype"].Value;
            }
            set
            {
                m_Variables["EVDODownSubtype"].Value = value;
            }
        }

        /// <summary>
        /// Stored as a double, while SignalChipRate is a float; both casts must match these types.
        /// </summary>
        [Category("Bebop Parameters")]
        public double SamplingFrequency
        {
            get
            {
                return (double)m_Variables["samplingFrequency"].Value;
            }
            set
            {
                m_Variables["samplingFrequency"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public bool EnableMultiChannelTimingCompensation
        {
            get
            {
                return (bool)m_Variables["enableMultiChannelTimingCompensation"].Value;
            }
            set
            {
                m_Variables["enableMultiChannelTimingCompensation"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int MaximumCodeLevel
        {
            get
            {
                return (int)m_Variables["maximumCodeLevel"].Value;
            }
            set
            {
                m_Variables["maximumCodeLevel"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int AnalysisMode
        {
            get
            {
                return (int)m_Variables["analysisMode"].Value;
            }
            set
            {
                m_Variables["analysisMode"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int PnOffset
        {
            get
            {
                return (int)m_Variables["pnOffset"].Value;
            }
            set
            {
                m_Variables["pnOffset"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public string BurstSelection
        {
            get
            {
                return (string)m_Variables["burstSelection"].Value;
            }
            set
            {
                m_Variables["burstSelection"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public bool EVDOPreambleAutoDetect
        {
            get
            {
                return (bool)m_Variables["EVDOPreambleAutoDetect"].Value;
            }
            set
            {
                m_Variables["EVDOPreambleAutoDetect"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int EVDOPreambleLength
        {
            get
            {
                return (int)m_Variables["EVDOPreambleLength"].Value;
            }
            set
            {
                m_Variables["EVDOPreambleLength"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public float ActiveIDPowerThresholdInDB
        {
            get
            {
                return (float)m_Variables["activeIDPowerThresholdInDB"].Value;
            }
            set
            {
                m_Variables["activeIDPowerThresholdInDB"].Value = value;
            }
        }

        [Category("Bebop Parameters")]
        public int DesiredSlotIndex
        {
            get
            {
                return (int)m_Variables["desiredSlotIndex"].Value;
            }
            set
            {
                m_Variables["desiredSlotIndex"].Value = value;
            }
        }
        #endregion

        #region Member variables
        /// <summary>
        /// Reused across measurements; its capacity is reserved once in OnAllocateArraySegments and
        /// only its length changes per capture.
        /// </summary>
        protected ArraySegmentEx<float> m_iqRawDataVr = new ArraySegmentEx<float>();

        /// <summary>
        /// One zero float, the same shape IsDataInvalid treats as invalid.
        /// </summary>
        protected ArraySegmentEx<float> m_emptyDataVr = new ArraySegmentEx<float>();

        /// <summary>
        /// Shared table handed out as StatusBits and cleared on each copy, so earlier status
        /// entries do not survive.
        /// </summary>
        protected Hashtable m_emptyTable = new Hashtable();
        #endregion

        #region Constructor
        public FwdDemodMacBase(string radioType)
        {
            m_RadioLink = radioType;
        }
        #endregion

        #region Measurement Functions

        /// <summary>
        /// ConstructVariables creates the input an output variables
        /// </summary>
        protected override void ConstructVariables()
        {
            // The base entries are added first; every key below must match the string its property
            // uses, including case such as EVDODownSubtype against evmIncludingIQOffset.
            base.ConstructVariables();
            m_Variables.Add("MeasOffset", 0);

            m_Variables.Add("CodeOrder", Agilent.SA.MAC.EVDO.CodeOrder.Hadmard);
            m_Variables.Add("totalNumSlots", 1);
            m_Variables.Add("spectralInversion", true);
            m_Variables.Add("alpha", 0.15f);
            m_Variables.Add("evmIncludingIQOffset", true);
            m_Variables.Add("useMultiChannelEstimator", false);
            // With the 3.75e6 sampling rate below, one slot of 2048 chips needs 2048 × 3.75e6 /
            // 1.2288e6 = 6250 samples.
            m_Variables.Add("signalChipRate", 1.2288e6f);
            m_Variables.Add("modFormatIDMode", 0);
            m_Variables.Add("EVDODownSubtype", 2);
            m_Variables.Add("samplingFrequency", 3.75e6);
            m_Variables.Add("enableMultiChannelTimingCompensation", false);
            m_Variables.Add("maximumCodeLevel", 7);
            m_Variables.Add("analysisMode", 0);
            m_Variables.Add("pnOffset", 0);
            m_Variables.Add("burstSelection", "Pilot");
            m_Variables.Add("EVDOPreambleAutoDetect", true);
            m_Variables.Add("EVDOPreambleLength", 512);
            m_Variables.Add("activeIDPowerThresholdInDB", -20.0F);
            m_Variables.Add("desiredSlotIndex", 0);
            m_Variables.Add("DemodExecutionMode", DemodExecutionMode.DEMOD_RESTARTING);
        }

        protected override void OnAllocateArraySegments(object sender, EventArgs args)
        {
            base.OnAllocateArraySegments(sender, args);
            double te = 0.08666666666666667;
            // te × 7.5e6 comes to about 650,000, so about 652,000 points; the segment takes twice
            // that many floats, two per point.
            int availPoints = (int)(te * 7.5e6) + 2000;

            // Capacity is reserved at full size but the length starts at 0;
            // CopyAndCheckCaptureBuffer resizes it to the capture length.
            AllocSegment(m_iqRawDataVr, 2 * availPoints).Resize(0);
            // The placeholder is sized and filled once here, so it always reads as a single 0.0f.
            AllocSegment(m_emptyDataVr, 1).Resize(1);
            m_emptyDataVr[0] = 0.0f;
        }

        /// <summary>
        /// Only a float or double array of exactly one element equal to zero counts as invalid;
        /// null, longer arrays, a single non-zero value and any other type all return false.
        /// </summary>
        protected bool IsDataInvalid(object obj)
        {
            if (obj is float[])
            {
                float[] ds = obj as float[];
                if (ds.Length == 1 && ds[0] == 0.0f)
                {
                    return true;
                }
            }
            else if (obj is double[])
            {
                double[] ds = obj as double[];
                if (ds.Length == 1 && ds[0] == 0.0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the capture into the shared IQ segment and publishes it, then checks that enough
        /// samples exist for the requested slots; true means the engine may run.
        /// </summary>
        protected bool CopyAndCheckCaptureBuffer()
        {

            if (CaptureBuffer == null)
            {

               return false ;
            }
            double fs = (double)m_Variables["samplingFrequency"].Value;
            int nSlots = (int)m_Variables["totalNumSlots"].Value;
            float chipRate = (float)m_Variables["signalChipRate"].Value;

            // IQ data point to demodulate after bebop handler saves condition levels
            int nSamplesToProcess = (int)((nSlots * 2048) * fs / chipRate);

            // The resize relies on the capacity reserved in OnAllocateArraySegments being at least
            // the capture length.
            m_iqRawDataVr.Resize(CaptureBuffer.Length);

            for (int i = 0; i < CaptureBuffer.Length; i++)
            {
                m_iqRawDataVr[i] = CaptureBuffer[i];
            }

            // Status bits are reset before each run by pointing at the shared table and emptying
            // it.
            m_Variables["StatusBits"].Value = m_emptyTable;
            ((Hashtable)m_Variables["StatusBits"].Value).Clear();
            m_Variables["IqRawDataVr"].Value = m_iqRawDataVr;
            m_Variables["samplingFrequency"].Value = this.SamplingFrequency;
            // Two floats per point, so a 20000-float capture reports 10000 acquired points.
            m_Variables["ActualAcquisitionPointsSr"].Value = CaptureBuffer.Length / 2;

            // The copy and variable updates above have already happened when this check runs. With
            // the 6250-sample example, a capture of 12000 floats gives 6000 points and takes this
            // path.
            if (nSamplesToProcess > (this.CaptureBuffer.Length / 2))
            {
                //We should never have to do NextAcquisition() since we have measCDMATime more than enough to
                //accumulate for Rho, so "if" condition should never be met - but, just in case if it
                //did happen, we will send an empty result back to measurement.
                if (m_Variables["PassFail"] != null)
                {
                    m_Variables["PassFail"].Value = false;
                }

                // The measurement is completed here with the failing result, so the caller must
                // not run the engine or raise completion again on a false return.
                SafeInvokeCompletedEvent(this, EventArgs.Empty);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Implementations run the engine on the data published by CopyAndCheckCaptureBuffer.
        /// </summary>
        protected abstract void RunBebopEngineForCaptureBuffer();
        #endregion
    }
}
