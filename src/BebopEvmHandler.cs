/*
 * Wraps an external "Bebop" EVM measurement as a handler whose settings and results all live in
 * the shared m_Variables table. ConstructVariables seeds that table once, and the type of each
 * default fixes the cast its property uses. The parameter properties read and write entries that
 * the launch code copies into the engine's parameter table. The read-only result properties expose
 * entries that are overwritten after each run. The Enabled setter prepares or releases engine
 * resources under the same lock that guards those updates.
 */
using System;
using System.ComponentModel;

using Agilent.SA.Instrument;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics;

using Agilent.SA.GpsaTypes;
using Agilent.SA.Types;

using Agilent.Common.MemoryManager;

using Agilent.SA.MAC;

//---------------------------------------------------------------------------------
namespace Agilent.SA.MAC
{
    //---------------------------------------------------------------------------------
    public partial class BebopEvmHandler : BebopHandlerBase
    {
        //NameStrings subclass contains the string constants for the elements of the m_Variables hashtable
        public class NameStrings
        {
            public const string Alpha = "Alpha";
            public const string CodeWordLength = "CodeWordLength";
            public const string FlexModulationFormat = "FlexModulationFormat";
            public const string MeasFilterType = "MeasFilterType";
            public const string RefFilterType = "RefFilterType";
            public const string ResultLengthInSymbol = "ResultLengthInSymbol";
            public const string SamplingFrequency = "SamplingFrequency";
            public const string SamplesPerSymbol = "SamplesPerSymbol";
            public const string SpectralInversionFlag = "SpectralInversionFlag";
            public const string StandardSetup = "StandardSetup";
            public const string SymbolRate = "SymbolRate";
            public const string SyncMode = "SyncMode";
            public const string IqVectorRatio = "iqVectorRatio";
            public const string Data = "Data";
            public const string DecisionPoints = "DecisionPoints";
            public const string CompensatedMeasured = "CompensatedMeasured";
            public const string MagnitudeErrors = "MagnitudeErrors";
            public const string PhaseErrors = "PhaseErrors";
            public const string SymbolEvms = "SymbolEvms";
            public const string PeakEvm = "PeakEvm";
            public const string RmsEvm = "RmsEvm";
            public const string RmsMagError = "RmsMagError";
            public const string RmsPhaseError = "RmsPhaseError";
            public const string RmsFreqError = "RmsFreqError";
            public const string IQOffset = "IQOffset";
            public const string QPSKEvmResultIQOffset = "QPSKEvmResultIQOffset";
            public const string AcquisitionPoints = "AcquisitionPoints";
        }

        /// <summary>
        /// Every default added here decides the boxed type of its entry, so the type must match the
        /// property's cast: Alpha is stored as 0.22f, so (float) unboxing works, whereas storing
        /// 0.22 (a double) would make the Alpha getter throw InvalidCastException.
        /// </summary>
        protected override void ConstructVariables()
        {
            //Give the m_Variables hashtable the labels for the items that can be read from or written to for this block.
            //The parameter check mechanism uses the individual dataValue elements to determine whether an anticipated type
            //  for an element can be setwith the item in the hashtable.  We will put the default value in each dataValue element
            //  of each dataValueList element of the input table. This method is only called in the block constructor.
            float[] tempArrF = { 0.0f };
            // A one-element float array backs the placeholder segment handed out below.
            ArrayManager<float> arrManagerF = new ArrayManager<float>(tempArrF);

            // Allocates a segment of length 1 from that array into initArraySegF.
            arrManagerF.AllocSegment(initArraySegF, tempArrF.Length);

            // The five array results and Data all hold the same placeholder segment object until
            // they are replaced, so a write through one is visible through all of them.
            m_Variables.Add(NameStrings.DecisionPoints, initArraySegF);
            m_Variables.Add(NameStrings.CompensatedMeasured, initArraySegF);
            m_Variables.Add(NameStrings.SymbolEvms, initArraySegF);
            m_Variables.Add(NameStrings.MagnitudeErrors, initArraySegF);
            m_Variables.Add(NameStrings.PhaseErrors, initArraySegF);
            // Scalar results start as boxed doubles to match the (double) casts in the result
            // getters.
            m_Variables.Add(NameStrings.RmsEvm, 0.0);
            m_Variables.Add(NameStrings.PeakEvm, 0.0);
            m_Variables.Add(NameStrings.RmsMagError, 0.0);
            m_Variables.Add(NameStrings.RmsPhaseError, 0.0);
            m_Variables.Add(NameStrings.RmsFreqError, 0.0);
            m_Variables.Add(NameStrings.IQOffset, 0.0);
            // With 0 acquisition points, Apply would pass an input length of 0 * 2 = 0 floats
            // until this is set.
            m_Variables.Add(NameStrings.AcquisitionPoints, 0);
            m_Variables.Add(NameStrings.FlexModulationFormat, "QPSK");
            m_Variables.Add(NameStrings.CodeWordLength, 2);
            m_Variables.Add(NameStrings.MeasFilterType, "ROOT_RAISED_COSINE");
            m_Variables.Add(NameStrings.RefFilterType, "RAISED_COSINE");
            m_Variables.Add(NameStrings.StandardSetup, "NONSTANDARD");
            m_Variables.Add(NameStrings.Alpha, 0.22f);
            m_Variables.Add(NameStrings.SymbolRate, 3.84e6f);
            m_Variables.Add(NameStrings.ResultLengthInSymbol, 512);
            m_Variables.Add(NameStrings.SyncMode, 0);
            m_Variables.Add(NameStrings.SamplingFrequency, 7.5e6f);
            // Stored as the enum; Apply later unboxes it as int and sends it as a bool.
            m_Variables.Add(NameStrings.SpectralInversionFlag, QpskEvmEnum.SpectralInversionType.Normal);
            m_Variables.Add(NameStrings.SamplesPerSymbol, 1);
            m_Variables.Add(NameStrings.IqVectorRatio, 0.0f);
            // Apply sends the negation of this flag as compensateIQOffset, so the default true
            // sends false.
            m_Variables.Add(NameStrings.QPSKEvmResultIQOffset, true);
            m_Variables.Add(NameStrings.Data, initArraySegF);
        }

        #region --- public parameters ---
        /// <summary>
        /// Each parameter setter boxes the new value into its entry, and Apply copies it into the
        /// engine's parameter table on the next call.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public float Alpha
        {
            get { return (float)m_Variables[NameStrings.Alpha].Value; }
            set { m_Variables[NameStrings.Alpha].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int CodeWordLength
        {
            get { return (int)m_Variables[NameStrings.CodeWordLength].Value; }
            set { m_Variables[NameStrings.CodeWordLength].Value = value; }
        }

        /// <summary>
        /// Apply hands this segment to the engine as a complex input starting at index 0, two
        /// floats per acquisition point.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public ArraySegmentEx<float> Data
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.Data].Value; }
            set { m_Variables[NameStrings.Data].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public string FlexModulationFormat
        {
            get { return (string)m_Variables[NameStrings.FlexModulationFormat].Value; }
            set { m_Variables[NameStrings.FlexModulationFormat].Value = value; }
        }

        /// <summary>
        /// Sent under the key "iqVectorRatio"; the getter unboxes it as float, so it must stay a
        /// float.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public float IqVectorRatio
        {
            get { return (float)m_Variables[NameStrings.IqVectorRatio].Value; }
            set { m_Variables[NameStrings.IqVectorRatio].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public string MeasFilterType
        {
            get { return (string)m_Variables[NameStrings.MeasFilterType].Value; }
            set { m_Variables[NameStrings.MeasFilterType].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public string RefFilterType
        {
            get { return (string)m_Variables[NameStrings.RefFilterType].Value; }
            set { m_Variables[NameStrings.RefFilterType].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int ResultLengthInSymbol
        {
            get { return (int)m_Variables[NameStrings.ResultLengthInSymbol].Value; }
            set { m_Variables[NameStrings.ResultLengthInSymbol].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int SamplesPerSymbol
        {
            get { return (int)m_Variables[NameStrings.SamplesPerSymbol].Value; }
            set { m_Variables[NameStrings.SamplesPerSymbol].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float SamplingFrequency
        {
            get { return (float)m_Variables[NameStrings.SamplingFrequency].Value; }
            set { m_Variables[NameStrings.SamplingFrequency].Value = value; }
        }

        /// <summary>
        /// Apply converts this with Convert.ToBoolean on its integer value, so any nonzero member
        /// becomes true and zero becomes false.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public QpskEvmEnum.SpectralInversionType SpectralInversionFlag
        {
            get { return (QpskEvmEnum.SpectralInversionType)m_Variables[NameStrings.SpectralInversionFlag].Value; }
            set { m_Variables[NameStrings.SpectralInversionFlag].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public string StandardSetup
        {
            get { return (string)m_Variables[NameStrings.StandardSetup].Value; }
            set { m_Variables[NameStrings.StandardSetup].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public float SymbolRate
        {
            get { return (float)m_Variables[NameStrings.SymbolRate].Value; }
            set { m_Variables[NameStrings.SymbolRate].Value = value; }
        }

        [CategoryAttribute("Evm Handler Parameters")]
        public int SyncMode
        {
            get { return (int)m_Variables[NameStrings.SyncMode].Value; }
            set { m_Variables[NameStrings.SyncMode].Value = value; }
        }

        /// <summary>
        /// Inverted when sent: true means the engine receives compensateIQOffset = false.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public bool QPSKEvmResultIQOffset
        {
            get { return (bool)m_Variables[NameStrings.QPSKEvmResultIQOffset].Value; }
            set { m_Variables[NameStrings.QPSKEvmResultIQOffset].Value = value; }
        }

        /// <summary>
        /// Count of complex points in Data; Apply sets the input length to twice this, for example
        /// 4096 points become 8192 floats.
        /// </summary>
        [CategoryAttribute("Evm Handler Parameters")]
        public int AcquisitionPoints
        {
            get { return (int)m_Variables[NameStrings.AcquisitionPoints].Value; }
            set { m_Variables[NameStrings.AcquisitionPoints].Value = value; }
        }

        #endregion
        #region --- public results ---
        /// <summary>
        /// Result properties have no setters; ExecuteTask replaces their entries after a run that
        /// was not aborted, and ReleaseResources points them back at the handler's own segments.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public ArraySegmentEx<float> DecisionPoints
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.DecisionPoints].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public ArraySegmentEx<float> CompensatedMeasured  // The measured IQ following decision points: synchronized, compensated, decimated and group-delayed
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.CompensatedMeasured].Value; }
        }

        /// <summary>
        /// Unboxed as double; the value is the object copied from the output table, which
        /// AddElementsOutputData seeds with doubles.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public double IQOffset
        {
            get { return (double)m_Variables[NameStrings.IQOffset].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public ArraySegmentEx<float> MagnitudeErrors
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.MagnitudeErrors].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double PeakEvm
        {
            get { return (double)m_Variables[NameStrings.PeakEvm].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public ArraySegmentEx<float> PhaseErrors
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.PhaseErrors].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double RmsEvm
        {
            get { return (double)m_Variables[NameStrings.RmsEvm].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double RmsFreqError
        {
            get { return (double)m_Variables[NameStrings.RmsFreqError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double RmsMagError
        {
            get { return (double)m_Variables[NameStrings.RmsMagError].Value; }
        }

        [CategoryAttribute("Evm Handler Results")]
        public double RmsPhaseError
        {
            get { return (double)m_Variables[NameStrings.RmsPhaseError].Value; }
        }

        /// <summary>
        /// One float per symbol, so its capacity is half that of DecisionPoints.
        /// </summary>
        [CategoryAttribute("Evm Handler Results")]
        public ArraySegmentEx<float> SymbolEvms
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.SymbolEvms].Value; }
        }

        #endregion
        /// <summary>
        /// Guards m_Variables updates in Apply and ExecuteTask, the abort reset in Setup, and
        /// resource preparation and release in Enabled.
        /// </summary>
        private object m_lock = new Object();
        /// <summary>
        /// m_Enabled changes only after PrepareResources or ReleaseResources returns, so Setup and
        /// Execute, which test m_Enabled, treat the handler as enabled only once its resources are
        /// prepared.
        /// </summary>
        public override bool Enabled { get { return m_Enabled; } set { base.Enabled = value; lock (m_lock) { if (value) PrepareResources(); else ReleaseResources(); } m_Enabled = value; } }
    }
}
