/*
 * Holds one vertex as public X and Y fields, with three orderings: CompareTo sorts by ascending Y,
 * SortByY by descending Y, and SortByX by ascending X; the Valid flag is not set by either
 * constructor.
 */
using System;
using System.Collections;

namespace Agilent.SA.Measurements.DigitalVideo
{
	/// <summary>
	/// X and Y of a vertex.
	/// </summary>
	public class XYPair : IComparable
	{
		public double X, Y;
		public bool Valid;

		public XYPair()
		{
		}
		public XYPair(double x, double y)
		{
			X = x;
			Y = y;
		}

		public int CompareTo(object obj)
		{
			XYPair other = (XYPair)obj;
			// Pairs with equal Y compare as 0 whatever their X.
			return Y.CompareTo(other.Y);
		}

		public class SortByY : IComparer
		{
			public int Compare(object a, object b)
			{

				if (a != null && b != null)
				{
					XYPair l = (XYPair)a;
					XYPair r = (XYPair)b;
					// Negating reverses the order, so a pair with Y 5 sorts before one with Y 3; a
					// null argument compares as equal.
					return -l.Y.CompareTo((object)r.Y);
				}
				else return 0;
			}
		}

		public class SortByX : IComparer
		{
			public int Compare(object a, object b)
			{
				XYPair l = (XYPair)a;
				XYPair r = (XYPair)b;
				return l.X.CompareTo((object)r.X);
			}
		}

	}
}
