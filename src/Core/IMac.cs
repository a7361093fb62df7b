using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// What every MAC engine, measurement and calculation engine offers: set up, run (completing or
    /// aborting through the events), abort, and be switched on or off.
    /// </summary>
    public interface IMac
    {
        /// <summary>Raised when an execution has completed.</summary>
        event EventHandler Completed;

        /// <summary>Raised when an execution has been aborted.</summary>
        event EventHandler Aborted;

        /// <summary>Prepares the next execution from the current settings.</summary>
        void Setup();

        /// <summary>Starts an execution; its end is reported through Completed or Aborted.</summary>
        void Execute();

        /// <summary>Stops the running execution.</summary>
        void Abort();

        /// <summary>A disabled engine ignores Setup and Execute.</summary>
        bool Enabled { get; set; }
    }

    /// <summary>
    /// A component with a unique identifier and a display name.
    /// </summary>
    public interface INamedComponent
    {
        int ID { get; set; }
        string Name { get; set; }
    }

    /// <summary>Reads the current value of a variable from its owner.</summary>
    public delegate object GetValueHandler();

    /// <summary>Gives the owner of a variable a new value; the owner returns the value to keep.</summary>
    public delegate object SetValueHandler(object value);

    /// <summary>
    /// One variable: a key, a value, optional getter/setter hooks and a change notice.
    /// </summary>
    public interface IValObject
    {
        object Key { get; }

        /// <summary>The value; read through the Getter and written through the Setter when they are hooked.</summary>
        object Value { get; set; }

        event GetValueHandler Getter;
        event SetValueHandler Setter;

        /// <summary>Raised after every write of Value.</summary>
        event EventHandler Changed;

        /// <summary>Raises Changed.</summary>
        void Notify(EventArgs args);

        /// <summary>Handler for another IValObject's Changed event: copies that object's value here.</summary>
        void ChangeCallback(object sender, EventArgs args);
    }

    /// <summary>
    /// The variables table of an engine: a dictionary of key to IValObject, read by name.
    /// </summary>
    public interface IVariables : IDictionary
    {
        /// <summary>The variable stored under a name.</summary>
        IValObject this[string key] { get; set; }

        /// <summary>Adds a variable holding val under key.</summary>
        void Add(string key, object val);

        /// <summary>A copy holding the current values (get); updates or adds the given values (set).</summary>
        Hashtable Table { get; set; }

        /// <summary>The value under key as a T, or the "natural null" of T when it is missing or can't be converted.</summary>
        T SafeGetValue<T>(object key);

        /// <summary>Raised after the table as a whole has changed.</summary>
        event EventHandler Changed;

        /// <summary>Raises Changed.</summary>
        void Notify(EventArgs args);
    }

    /// <summary>
    /// A named variables group of a measurement, built once (variables, then relations between them).
    /// </summary>
    public interface IMacMeasVariables : IVariables, INamedComponent
    {
        bool ConstructVariablesDone { get; }
        bool ConstructRelationsDone { get; }
        void ConstructVariables();
        void ConstructRelations();
    }

    /// <summary>
    /// A named collection of variables groups, each under its own key.
    /// </summary>
    public interface IMeasVariablesCollection : IDictionary<string, IMacMeasVariables>, INamedComponent
    {
        /// <summary>The item under itemKey in the group under variablesKey.</summary>
        IValObject this[string variablesKey, object itemKey] { get; set; }

        T SafeGetItemValue<T>(string variablesKey, object itemKey);

        T SafeGetVariables<T>(string key) where T : class, IMacMeasVariables;

        /// <summary>Writes value to the item under itemKey in every group holding it.</summary>
        void SetAllValues(object itemKey, object value);
    }

    /// <summary>
    /// Helpers on IVariables.
    /// </summary>
    public static class VariablesExtensions
    {
        /// <summary>
        /// The list-sequencer mode interface stored in the variables under its mode name, or null.
        /// </summary>
        public static T GetModeInterfaceByName<T>(this IVariables variables, string modeName) where T : class
        {
            return variables.SafeGetValue<T>(modeName);
        }
    }
}
