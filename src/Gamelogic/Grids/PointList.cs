using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gamelogic.Grids
{
	/// <summary>
	/// Represents a collection of points.
	/// You can use the <see cref="IEnumerableExtensions.ToPointList{TPoint}"/> extension method to convert any collection 
	/// to a point list, which also allows you to call <see cref="RemoveAll"/>, etc.
	/// </summary>
	public class PointList<TPoint> : IList<TPoint>
	{
		/// <summary>
		/// Every member forwards to this list. Contains, Remove, IndexOf and LastIndexOf compare
		/// with each stored point's own Equals.
		/// </summary>
		private readonly List<TPoint> points;

		/// <summary>
		/// Initializes this list to an empty IEnumerable.
		/// </summary>
		public PointList()
		{
			points = new List<TPoint>();
		}

		/// <summary>
		/// Initializes this list to a collection. Creates a copy.
		/// </summary>
		public PointList(IEnumerable<TPoint> collection)
		{
			points = new List<TPoint>(collection);
		}

		/// <summary>
		/// Initializes this list to an empty collection of the supplied capacity. 
		/// </summary>
		public PointList(int capacity) 
		{
			points = new List<TPoint>(capacity);
		}

		/// <summary>
		/// Returns the enumerator for the collection.
		/// </summary>
		public IEnumerator<TPoint> GetEnumerator()
		{
			return points.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return points.GetEnumerator();
		}

		#region ICollection<TPoint> Members

		/// <summary>
		/// Adds a point to this collection.
		/// </summary>
		public void Add(TPoint point)
		{
			points.Add(point);
		}

		/// <summary>
		/// Removes all the points.
		/// </summary>
		public void Clear()
		{
			points.Clear();
		}

		/// <summary>
		/// Determines whether or not this list contains a point.
		/// </summary>
		public bool Contains(TPoint point)
		{
			// This is a linear scan, so the cost grows with Count.
			return points.Any(x => x.Equals(point));
		}

		/// <summary>
		/// Copies this list to an array.
		/// </summary>
		public void CopyTo(TPoint[] array, int arrayIndex)
		{
			points.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the first entry for a particular point.
		/// </summary>
		public bool Remove(TPoint point)
		{
			// Only the first matching entry is removed; later duplicates stay in the list.
			var index = points.FindIndex(x => x.Equals(point));
			if (index >= 0)
			{
				points.RemoveAt(index);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the number of points in this collection.
		/// </summary>
		public int Count { get { return points.Count; } }

		/// <summary>
		/// Determines if this collection is read only. (Always false).
		/// </summary>
		public bool IsReadOnly { get { return false; } }

		#endregion
		#region IList<TPoint> Members

		/// <summary>
		/// Gets the index of the first occurrence a point, or -1 if 
		/// this collection does not contain the point.
		/// </summary>
		public int IndexOf(TPoint point)
		{
			return points.FindIndex(x => x.Equals(point));
		}

		/// <summary>
		/// Gets the index of the last occurrence a point, or -1 if 
		/// this collection does not contain the point.
		/// </summary>
		public int LastIndexOf(TPoint point)
		{
			return points.FindLastIndex(x => x.Equals(point));
		}

		/// <summary>
		/// Inserts a point at an index.
		/// </summary>
		public void Insert(int index, TPoint point)
		{
			points.Insert(index, point);
		}

		/// <summary>
		/// Removes a point at a particular index.
		/// </summary>
		public void RemoveAt(int index)
		{
			points.RemoveAt(index);
		}

		/// <summary>
		/// Indexer that gets and sets points.
		/// </summary>
		public TPoint this[int index]
		{
			get { return points[index]; }
			set { points[index] = value; }
		}

		#endregion

		/// <summary>
		/// Removes all points, anti-matching the predicate.
		/// </summary>
		public void RemoveAllBut(Predicate<TPoint> match)
		{
			// Keeps exactly the matching points. For example, with 1, 2, 3 and the predicate "is
			// odd", 2 is removed and 1 and 3 stay.
			Predicate<TPoint> antiMatch = point => !match(point);
			points.RemoveAll(antiMatch);
		}

		/// <summary>
		/// Removes all points that match.
		/// </summary>
		public void RemoveAll(Predicate<TPoint> match)
		{
			// Walks backwards so that RemoveAt never shifts an item that has not been visited yet.
			// A forward loop would skip the item after each removal.
			for (int i = points.Count - 1; i >= 0; i--)
			{
				if (!match(points[i]))
					continue;
				points.RemoveAt(i);
			}
		}
	}

	// extension methods
	public static class IEnumerableExtensions
	{
		/// <summary>
		/// Converts and enumerable to a PointList.
		/// </summary>
		public static PointList<TPoint> ToPointList<TPoint>(
		this IEnumerable<TPoint> list) where TPoint : IGridPoint<TPoint>
		{
			// Always copies, so later changes to the source do not reach the returned list.
			return new PointList<TPoint>( list );
		}
	}
}
