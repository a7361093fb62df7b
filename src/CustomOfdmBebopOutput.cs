/*
 * Gives typed, read-only views over one carrier's result Hashtable, casting each entry by key when
 * it is read. The table is held by reference, so values filled into it later appear through these
 * properties without copying. A missing key reads as null for the array and string properties,
 * while the two double properties throw NullReferenceException when unboxing null. An entry of
 * another type throws InvalidCastException.
 */
using Agilent.Common.MemoryManager;
using System.Collections;
using System.ComponentModel;

namespace Agilent.SA.MAC
{
    public class CustomOfdmBebopOutput
    {
        /// <summary>
        /// The same instance CustomOfdm keeps in its output list; nothing in this class writes to
        /// it.
        /// </summary>
        private Hashtable _outputData;

        /// <summary>
        /// Category groups these properties under one heading in a property grid.
        /// </summary>
        [Category("Custom Ofdm Bebop Outputs")]
        public ArraySegmentEx<float> FOfdmMeasV { get { return (ArraySegmentEx<float>)_outputData["fofdmMeasV"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public ArraySegmentEx<float> FOfdmReferenceV { get { return (ArraySegmentEx<float>)_outputData["fofdmRefV"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmBurstInfoV { get { return (float[])_outputData["flexOfdmBurstInfoV"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmEvmV { get { return (float[])_outputData["fofdmEVM"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmPeakEvmV { get { return (float[])_outputData["fofdmEVMPk"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmPilotEvmV { get { return (float[])_outputData["fofdmPilotEVM"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmDataEvmV { get { return (float[])_outputData["fofdmDataEVM"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmPmblEvmV { get { return (float[])_outputData["flexofdmPmblEVM"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public double FOfdmFreqError { get { return (double)_outputData["fofdmFreqErr"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmSymClkError { get { return (float[])_outputData["fofdmSymClkErr"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmCpe { get { return (float[])_outputData["fofdmCPE"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public double FOfdmSyncCorrection { get { return (double)_outputData["fofdmSyncCorr"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmIqOffset { get { return (float[])_outputData["fofdmIQOffset"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmIqQuadError { get { return (float[])_outputData["fofdmIQQuadErr"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmIqGainImb { get { return (float[])_outputData["fofdmIQGainImb"]; } }
        [Category("Custom Ofdm Bebop Outputs")]
        public float[] FOfdmIqTimeSkew { get { return (float[])_outputData["fofdmIQTimingSkew"]; } }
        /// <summary>
        /// Not an engine output: CustomOfdm copies it in from the demod setting after each
        /// analysis.
        /// </summary>
        [Category("Custom Ofdm Bebop Outputs")]
        public string Users { get { return (string)_outputData["Users"]; } }

        /// <summary>
        /// The table must not be null, or every getter throws on its first read.
        /// </summary>
        public CustomOfdmBebopOutput(Hashtable outputData)
        {
            _outputData = outputData;
        }
    }
}
