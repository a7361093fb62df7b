// Stand-in for the analyzer platform's small shared types (Agilent.SA.Types, Agilent.Common.Types, Keysight.SA.Data,
// Agilent.SA.GpsaTypes.Logging): value holders and constants with the members src uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.Types
{
    /// <summary>A trace point: frequency (X), level (Y), trace index, and whether it is valid.</summary>
    public class XYPair
    {
        public XYPair()
        {
        }

        public XYPair(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public int Index { get; set; }

        public bool Valid { get; set; }

        /// <summary>Orders by Y, highest first.</summary>
        public class SortByY : IComparer<XYPair>, IComparer
        {
            public int Compare(XYPair a, XYPair b)
            {
                if (a == null || b == null)
                {
                    return 0;
                }
                return -a.Y.CompareTo(b.Y);
            }

            int IComparer.Compare(object a, object b)
            {
                return Compare(a as XYPair, b as XYPair);
            }
        }
    }

    /// <summary>Values the VSA engine reports when a result is not available.</summary>
    public static class BebopMeasConstants
    {
        // static readonly, not const: callers convert it to int at run time ((int)NOT_AVAILABLE_DOUBLE).
        public static readonly double NOT_AVAILABLE_DOUBLE = 9.91e37;
        public const float NOT_AVAILABLE_FLOAT = 9.91e37f;
        public const int NOT_AVAILABLE_INT32 = int.MinValue;
    }

    /// <summary>Offset sides of the ORFS time-domain (DTD) measurement.</summary>
    public static class VcoDtdPosInfo
    {
        // The side value (0 negative, 1 positive) after which the positive offset is measured.
        public const int PositiveOffset = 0;
    }

    /// <summary>TD-SCDMA measurement types.</summary>
    public static class TdMacTypes
    {
        public enum TdScdmaTimeSlotSelect
        {
            TS0 = 0,
            Sync = 7,
        }
    }

    /// <summary>Every ordering of k items drawn from a list (k-permutations), each as a list.</summary>
    public class Permutations<T> : IEnumerable<IList<T>>
    {
        private readonly IList<T> m_items;
        private readonly int m_k;

        public Permutations(IList<T> items, int k)
        {
            m_items = items;
            m_k = k;
        }

        public IEnumerator<IList<T>> GetEnumerator()
        {
            if (m_k < 0 || m_k > m_items.Count)
            {
                yield break;
            }
            if (m_k == 0)
            {
                yield return new List<T>();
                yield break;
            }
            int[] pick = new int[m_k];
            bool[] used = new bool[m_items.Count];
            int depth = 0;
            pick[0] = -1;
            while (depth >= 0)
            {
                int i = pick[depth] + 1;
                if (pick[depth] >= 0)
                {
                    used[pick[depth]] = false;
                }
                while (i < m_items.Count && used[i])
                {
                    i++;
                }
                if (i >= m_items.Count)
                {
                    depth--;
                    continue;
                }
                pick[depth] = i;
                used[i] = true;
                if (depth == m_k - 1)
                {
                    List<T> result = new List<T>(m_k);
                    for (int j = 0; j < m_k; j++)
                    {
                        result.Add(m_items[pick[j]]);
                    }
                    yield return result;
                }
                else
                {
                    depth++;
                    pick[depth] = -1;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>An integer setting that may be unset.</summary>
    public class NullableInt
    {
        public bool HasValue { get; set; }

        public int Value { get; set; }
    }

    /// <summary>A named resource setting that may be unset.</summary>
    public class NullableResource
    {
        public bool HasValue { get; set; }

        public string Value { get; set; }
    }
}

namespace Agilent.Common.Types
{
    /// <summary>A complex number in single precision.</summary>
    public struct Complex32
    {
        public Complex32(float real, float imag)
        {
            Real = real;
            Imag = imag;
        }

        public float Real;

        public float Imag;
    }
}

namespace Keysight.SA.Data
{
    public enum OnOffValue
    {
        Off = 0,
        On = 1,
        ON = On,
    }

    /// <summary>Shared data store of the platform; src only locks on its root.</summary>
    public static class DataObject
    {
        public static readonly object SyncRoot = new object();
    }
}

namespace Agilent.SA.GpsaTypes.Logging
{
    /// <summary>Metric logger of the platform; src only names it.</summary>
    public static class Metric
    {
    }
}
