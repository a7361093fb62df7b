// Stand-in for the analyzer platform's registry helper (Agilent.SA.Types.RegHelper): the stand-in instrument
// has no registry settings, so every read answers "not found" with the caller's default.
namespace Agilent.SA.Types
{
    public static class RegHelper
    {
        /// <summary>Reads a value under the given key; false (and defaultValue) when it is not set.</summary>
        public static bool TryGetKeyValue<T>(RegistryKeys key, string name, out T value, T defaultValue)
        {
            value = defaultValue;
            return false;
        }
    }
}
