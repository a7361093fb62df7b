// Stand-in for the analyzer platform's instrument-reset registry (Agilent.SA.InstInterfaces):
// classes register a static reset method; ResetAll calls them in registration order.
using System;
using System.Collections.Generic;

namespace Agilent.SA.InstInterfaces
{
    public delegate void StaticResetDelegate();

    public static class StaticResetHandler
    {
        private static readonly List<KeyValuePair<Type, StaticResetDelegate>> s_handlers =
            new List<KeyValuePair<Type, StaticResetDelegate>>();

        /// <summary>
        /// Registers the reset method of a type; a second registration of the same type replaces the first.
        /// </summary>
        public static void Register(Type type, StaticResetDelegate reset)
        {
            lock (s_handlers)
            {
                s_handlers.RemoveAll(p => p.Key == type);
                s_handlers.Add(new KeyValuePair<Type, StaticResetDelegate>(type, reset));
            }
        }

        /// <summary>
        /// Calls every registered reset method (what the analyzer does on an instrument reset).
        /// </summary>
        public static void ResetAll()
        {
            KeyValuePair<Type, StaticResetDelegate>[] handlers;
            lock (s_handlers)
                handlers = s_handlers.ToArray();
            foreach (var h in handlers)
                h.Value();
        }
    }
}
