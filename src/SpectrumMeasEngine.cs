/*
 * Measures a plain spectrum: it keeps one result trace at the sweep's resolution bandwidth and
 * copies that trace, point by point, into the float array of the SpectrumMeasurementDescriptor it
 * is given. A single shared instance is handed out by CreateInstance.
 */
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC
{
    internal class SpectrumMeasEngine : VariableRBWSpectralMeasEngineBase
    {
        private IArraySegmentExWrapper<float> m_TraceDataArraySegmentFloat;
        /// <summary>
        /// Private, so CreateInstance is the only way to build one.
        /// </summary>
        private SpectrumMeasEngine(string name, Hashtable platformConfig)
            : base(name, platformConfig)
        {
        }

        private static SpectrumMeasEngine m_SpectrumMeasEngineInstance = null;
        private static object m_SpectrumMeasEngineObject = new object();
        public static SpectrumMeasEngine CreateInstance(string name, Hashtable platformConfig)
        {
            lock (m_SpectrumMeasEngineObject)
            {
                // The first call creates the instance under the lock; later calls return it and
                // ignore their name and platformConfig arguments.
                if (m_SpectrumMeasEngineInstance == null)
                {
                    m_SpectrumMeasEngineInstance = new SpectrumMeasEngine(name, platformConfig);
                }
                return m_SpectrumMeasEngineInstance;
            }
        }

        protected override void DoMeasSpecificCalculations(MeasurementDescriptorBase measDescriptor)
        {
            // The descriptor must be a SpectrumMeasurementDescriptor; any other type throws
            // InvalidCastException.
            SpectrumMeasurementDescriptor specMeasDesc = (SpectrumMeasurementDescriptor)measDescriptor;

            m_TraceDataArraySegmentFloat = GetResultTrace(mSweepParams.ResolutionBW);

            int traceLength = m_TraceDataArraySegmentFloat.Length;

            float[] spectrumTrace = specMeasDesc.SpectrumTrace;

            // SpectrumTrace must hold at least as many points as the result trace, or indexing
            // throws; points beyond the trace length are left unchanged.
            for (int i = 0; i < traceLength; i++)
            {
                spectrumTrace[i] = (float)m_TraceDataArraySegmentFloat[i];
            }
        }

        protected override void ConfigureRbw()
        {
            //remove any unused traces
            mResultTraces.Clear();
            // Exactly one result trace remains, added at the sweep RBW, the same value
            // DoMeasSpecificCalculations passes to GetResultTrace.
            AddResultTrace(this.mSweepParams.ResolutionBW);
        }
    }
}
