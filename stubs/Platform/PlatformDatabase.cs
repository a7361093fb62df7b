// Stand-in for the analyzer platform database's helpers (Agilent.SA.PlatformDatabase: the LO mode mapping kept
// under "LOMapping"; Agilent.SA.Types.ExtensionMethods: safe typed look-ups in the database tables;
// Agilent.SA.InstInterfaces.ISystemDataService: the system data service that hands the database out).
// The stand-in LO picks a phase-noise rule from the span and offsets, and maps rule 1 to the close-in mode,
// rule 2 to the wide-offset mode and rule 3 to the fast-tuning (default) mode, the reverse of
// Utilities.GetPhaseNoiseOption in the MAC.
using System;
using System.Collections;
using Agilent.SA.Types;
using PhysicsLOMode = Agilent.Physics.LOMode;

namespace Agilent.SA.PlatformDatabase
{
    /// <summary>Chooses a phase-noise rule (1 close-in, 2 wide offset, 3 fast tuning) and maps it to an LO mode.</summary>
    public interface ILoMapping
    {
        int AutoRule(double centerFrequency, double span, double rbw);
        int AutoRule(double startFrequency, double stopFrequency);
        int AutoRule_SemFft();
        int AutoRule_SemSwept(double centerFrequency, double span, double rbw);
        int AutoRule_SemSwept(double closestOffset, double farthestOffset);
        int AutoRule_ACP(double closestOffset, double farthestOffset);
        int AutoRule_FMStereo(double channelBandwidth);
        int AutoRule_FixTunedIFBW(double channelBandwidth);
        PhysicsLOMode Mapping(int rule, AcquisitionTech acquisitionTech, double span, double frequency,
            PNOMappingTable table);
    }

    /// <summary>A table from phase-noise rule number to LO mode.</summary>
    public sealed class PNOMappingTable
    {
        private static readonly PNOMappingTable s_sa = new PNOMappingTable(
            PhysicsLOMode.SLN, PhysicsLOMode.DLN, PhysicsLOMode.Default);

        private readonly PhysicsLOMode[] m_modes;

        private PNOMappingTable(params PhysicsLOMode[] modesByRule)
        {
            m_modes = modesByRule;
        }

        /// <summary>The table of the spectrum analyzer mode.</summary>
        public static PNOMappingTable SA
        {
            get { return s_sa; }
        }

        /// <summary>The table the MAC's LO utilities use: the same as SA on the stand-in.</summary>
        public static PNOMappingTable LoMappingTable
        {
            get { return s_sa; }
        }

        /// <summary>The LO mode of a rule; rules out of the table give Default.</summary>
        public PhysicsLOMode this[int rule]
        {
            get { return rule >= 1 && rule <= m_modes.Length ? m_modes[rule - 1] : PhysicsLOMode.Default; }
        }
    }

    /// <summary>The stand-in LO's mapping, stored in the platform database under "LOMapping".</summary>
    [Serializable]
    public sealed class LoMapping : ILoMapping
    {
        /// <summary>Spans up to this use the close-in rule.</summary>
        public const double CloseInMaxSpan = 4.5e6;

        /// <summary>Spans above this use the fast-tuning rule.</summary>
        public const double FastTuningMinSpan = 1e9;

        public int AutoRule(double centerFrequency, double span, double rbw)
        {
            if (span <= CloseInMaxSpan)
            {
                return 1;
            }
            return span > FastTuningMinSpan ? 3 : 2;
        }

        public int AutoRule(double startFrequency, double stopFrequency)
        {
            return AutoRule((startFrequency + stopFrequency) / 2.0, Math.Abs(stopFrequency - startFrequency), double.NaN);
        }

        public int AutoRule_SemFft()
        {
            return 2;
        }

        public int AutoRule_SemSwept(double centerFrequency, double span, double rbw)
        {
            return 2;
        }

        public int AutoRule_SemSwept(double closestOffset, double farthestOffset)
        {
            return 2;
        }

        public int AutoRule_ACP(double closestOffset, double farthestOffset)
        {
            return Math.Abs(closestOffset) <= CloseInMaxSpan / 2.0 ? 1 : 2;
        }

        public int AutoRule_FMStereo(double channelBandwidth)
        {
            return 1;
        }

        public int AutoRule_FixTunedIFBW(double channelBandwidth)
        {
            return channelBandwidth <= CloseInMaxSpan ? 1 : 2;
        }

        public PhysicsLOMode Mapping(int rule, AcquisitionTech acquisitionTech, double span, double frequency,
            PNOMappingTable table)
        {
            return (table ?? PNOMappingTable.SA)[rule];
        }
    }
}

namespace Agilent.SA.Types
{
    /// <summary>The kind of LO the instrument has (platform database entry "LOTechnology").</summary>
    public enum LOTechnology
    {
        Standard = 0,
        FastTuning = 1
    }

    public static class ExtensionMethods
    {
        /// <summary>The entry named key as a T; default(T) when it is absent or of another type.</summary>
        public static T SafeGet<T>(this IDictionary table, string key)
        {
            return SafeGet(table, key, default(T));
        }

        /// <summary>The entry named key as a T; defaultValue when it is absent or of another type.</summary>
        public static T SafeGet<T>(this IDictionary table, string key, T defaultValue)
        {
            if (table == null || key == null || !table.Contains(key))
            {
                return defaultValue;
            }
            object value = table[key];
            return value is T ? (T)value : defaultValue;
        }

        /// <summary>Fills every element of array with a new value from create; returns the array.</summary>
        public static T[] Initialize<T>(this T[] array, Func<T> create)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = create();
            }
            return array;
        }
    }
}

namespace Agilent.SA.InstInterfaces
{
    /// <summary>The instrument's system data: named tables, among them "PlatformDatabase".</summary>
    public interface ISystemDataService
    {
        Hashtable DataDictionary { get; }
    }

    /// <summary>The stand-in instrument's system data; serve it through InstrumentServiceProvider.</summary>
    public sealed class SystemDataService : ISystemDataService
    {
        private readonly Hashtable m_data = new Hashtable
        {
            { "PlatformDatabase", Agilent.SA.Utils.IoUtils.SystemPlatformDatabase },
        };

        public Hashtable DataDictionary
        {
            get { return m_data; }
        }
    }
}
