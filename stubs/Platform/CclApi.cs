// Stand-in for the instrument UI library's SCPI and GUI naming (Keysight.Ccl.Api.UI attributes) and its SCPI
// status numbers (Keysight.Ccl.Api.ScpiStatusNumber, Keysight.Ccl.Api.UI.Scpi.ScpiErrors).
using System;

namespace Keysight.Ccl.Api
{
    /// <summary>SCPI error/event numbers posted to the instrument's message service.</summary>
    public static class ScpiStatusNumber
    {
        public const int MissingParameter = -109;
        public const int E_settings_conflict = -221;
        public const int DiskError = -250;
        public const int GENERAL_FILE_READ_ERROR = -250;
        public const int FileNameNotFound = -256;
        public const int FILE_NAME_NOT_FOUND = -256;
        public const int MME_FILE_NOT_FOUND = -256;
        public const int CANNOT_OPEN_FILE = -257;
    }
}

namespace Keysight.Ccl.Api.UI
{
    /// <summary>The SCPI mnemonic of an enum member or setting.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class ScpiNameAttribute : Attribute
    {
        public ScpiNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>The name shown in the GUI for an enum member or setting.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class GuiNameAttribute : Attribute
    {
        public GuiNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace Keysight.Ccl.Api.UI.Scpi
{
    /// <summary>Instrument-specific SCPI error numbers.</summary>
    public static class ScpiErrors
    {
        public const int E14_ExcessiveWaveformLengthExceedsInstrumentMemoryCapacity = -225;
    }
}
