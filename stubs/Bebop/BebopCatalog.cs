// Stand-in for the VSA engine's declared tables: the entries a mediator's parameter, output and hardware-setup
// tables hold before anything is measured (the names and types the callers read; values zero or empty).
using System.Collections;
using System.Collections.Generic;

namespace Bebop
{
    internal static class BebopCatalog
    {
        private sealed class Declared
        {
            public readonly Hashtable Parameters = new Hashtable();
            public readonly Hashtable Outputs = new Hashtable();
            public readonly Hashtable HWSetup = new Hashtable();
        }

        private static readonly Dictionary<string, Declared> Mediators = Build();

        private static Dictionary<string, Declared> Build()
        {
            Dictionary<string, Declared> mediators = new Dictionary<string, Declared>();

            // Analog demodulation: scalar results of the AM/FM/PM measurement.
            Declared gelato = new Declared();
            foreach (string name in new[] { "amDepth", "analogCarrierPower", "analogModulationDistortion",
                "analogModulationRate", "analogModulationTHD", "analogSINAD", "analogSNR", "fmpmDeviation",
                "fmpmFreqOffset", "negPeakLevel", "negPeakLevelHold", "posPeakLevel", "posPeakLevelHold",
                "requiredDataLen", "rmsLevel" })
            {
                gelato.Outputs[name] = 0.0f;
            }
            gelato.Outputs["spanFilterSamplingRate"] = 0.0;
            mediators.Add("GelatoDemod", gelato);

            // Pulse analysis: settling samples the engine asks for ahead of the data.
            Declared pulse = new Declared();
            pulse.HWSetup["hwsettlingLengthInSample"] = 0;
            mediators.Add("Pulse", pulse);

            // Flexible digital demodulation: user filter and custom APSK vectors.
            Declared flex = new Declared();
            foreach (string name in new[] { "udMeasFilterV", "udRefFilterV", "customAPSKRelRingMagnitudesV",
                "customAPSKinitialPhasePerRingV", "customAPSKnumStatesPerRingV" })
            {
                flex.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            mediators.Add("FlexDemod", flex);

            // GSM burst demodulation: the traces of the phase and frequency error measurement.
            Declared gsm = new Declared();
            foreach (string name in new[] { "phaseErrorV", "phaseErrorWithFrequencyV", "IQConstellationV",
                "demodDataBitsV" })
            {
                gsm.Outputs[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            foreach (string name in new[] { "rmsPhase", "peakPhase", "peakPhasePosition", "frequencyError", "iqOffset",
                "GSMT0" })
            {
                gsm.Outputs[name] = 0.0f;
            }
            foreach (string name in new[] { "midambleOffset", "midambleLength", "TSC", "usedBurstOffsetInSamples",
                "usedBurstWidthInSamples" })
            {
                gsm.Outputs[name] = 0;
            }
            mediators.Add("GSM", gsm);

            // TD-SCDMA code domain: the per-channel and per-user entry vectors the caller fills.
            Declared tdscdma = new Declared();
            foreach (string name in new[] { "activeFlagUserEntryV", "eUCCHLengthV", "midambleShiftsCodeChannelEntryV",
                "midambleShiftsUserEntryV", "modFormatUserEntryV", "phaseRotateCodeChannelEntryV" })
            {
                tdscdma.Parameters[name] = new ManagedVector { Data = new float[0], Length = 0, Type = "Real" };
            }
            mediators.Add("TDSCDMA", tdscdma);

            return mediators;
        }

        /// <summary>Puts the mediator's declared entries into fresh tables (vectors are new copies).</summary>
        public static void Fill(string mediator, Hashtable parameters, Hashtable outputs, Hashtable hwSetup)
        {
            Declared declared;
            if (mediator == null || !Mediators.TryGetValue(mediator, out declared))
            {
                return;
            }
            Copy(declared.Parameters, parameters);
            Copy(declared.Outputs, outputs);
            Copy(declared.HWSetup, hwSetup);
        }

        private static void Copy(Hashtable source, Hashtable target)
        {
            foreach (DictionaryEntry entry in source)
            {
                ManagedVector vector = entry.Value as ManagedVector;
                target[entry.Key] = vector == null ? entry.Value
                    : new ManagedVector { Data = new float[0], Length = 0, Type = vector.Type };
            }
        }
    }
}
