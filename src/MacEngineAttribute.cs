using System;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// MacAttributes are defined and placed before classes that about to be implemented and registered in the platform
    /// to tell the platform the name and version of this measurement engine.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MacEngineAttribute : System.Attribute
    {
        /// <summary>
        /// The platform reads these values to name the measurement engine and place it in a
        /// category.
        /// </summary>
        public readonly string Name;
        public readonly string Category;

        public MacEngineAttribute(string name, string category)
        {
            this.Category = category;
            Name = name;
        }
    }
}
