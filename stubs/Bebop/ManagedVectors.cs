// Stand-in for the VSA engine's managed vector containers (namespace Bebop): plain holders of what they are given.
using System;

namespace Bebop
{
    /// <summary>
    /// A vector handed to or from the engine. Data is whatever array or segment the caller gives
    /// (float[], double[], ArraySegmentEx&lt;float&gt;, NativeArray&lt;float&gt;, ...); callers take it
    /// back as the type they gave, so it is typed dynamic.
    /// </summary>
    [Serializable]
    public class ManagedVector
    {
        public ManagedVector()
        {
            Type = "Real";
        }

        public dynamic Data { get; set; }

        /// <summary>Number of values used (0 means the whole of Data).</summary>
        public int Length { get; set; }

        /// <summary>"Real" or "Complex".</summary>
        public string Type { get; set; }

        public int DataStartIndex { get; set; }
    }

    /// <summary>
    /// A vector of bits (bool[] or ArraySegmentEx&lt;bool&gt;), grouped in code words.
    /// </summary>
    public class ManagedBitVector
    {
        public dynamic Data { get; set; }

        public int Length { get; set; }

        public int CodeWordLength { get; set; }

        public bool IsLSB { get; set; }

        public bool IsPacked { get; set; }
    }

    /// <summary>
    /// A matrix stored row by row in Data.
    /// </summary>
    public class Managed2DVector
    {
        public Managed2DVector()
        {
            Type = "Real";
        }

        public dynamic Data { get; set; }

        public int Length { get; set; }

        public string Type { get; set; }

        public int DataStartIndex { get; set; }

        public int Rows { get; set; }

        public int Cols { get; set; }
    }
}
