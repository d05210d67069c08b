// Stands in for Gamelogic Grids: grid points, with real hex coordinates and distances.
using System;
using UnityEngine;

namespace Gamelogic
{
	public class GLMonoBehaviour : MonoBehaviour
	{
	}
}

namespace Gamelogic.Grids
{
	public interface ICell
	{
	}

	public interface IGridBuilderBase
	{
	}

	public interface IGridPoint<TPoint> : IEquatable<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
	}

	public interface IVectorPoint<TPoint>
	{
	}

	public interface ISplicedVectorPoint<TPoint, TBasePoint>
	{
	}

	/// <summary>
	/// A cell of a grid of flat-topped hexagons. X counts columns; Y counts up a column, and each
	/// column stands half a cell higher than the one to its left. Z is -X - Y, the third cube
	/// coordinate.
	/// </summary>
	[Serializable]
	public struct FlatHexPoint : IGridPoint<FlatHexPoint>
	{
		[SerializeField] int x;
		[SerializeField] int y;

		/// <summary>The six neighbours are this point plus one of these.</summary>
		internal static readonly FlatHexPoint[] Directions = {
			new FlatHexPoint (1, 0), new FlatHexPoint (1, -1), new FlatHexPoint (0, -1),
			new FlatHexPoint (-1, 0), new FlatHexPoint (-1, 1), new FlatHexPoint (0, 1),
		};

		public FlatHexPoint (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X { get { return x; } }

		public int Y { get { return y; } }

		public int Z { get { return -x - y; } }

		/// <summary>The number of steps from cell to neighbouring cell.</summary>
		public int DistanceFrom (FlatHexPoint other)
		{
			int dx = x - other.x;
			int dy = y - other.y;
			return (Math.Abs (dx) + Math.Abs (dy) + Math.Abs (dx + dy)) / 2;
		}

		public bool Equals (FlatHexPoint other)
		{
			return x == other.x && y == other.y;
		}

		public override bool Equals (object other)
		{
			return other is FlatHexPoint && Equals ((FlatHexPoint)other);
		}

		public override int GetHashCode ()
		{
			return x * 397 ^ y;
		}

		public static bool operator == (FlatHexPoint a, FlatHexPoint b)
		{
			return a.Equals (b);
		}

		public static bool operator != (FlatHexPoint a, FlatHexPoint b)
		{
			return !a.Equals (b);
		}

		public override string ToString ()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	/// <summary>
	/// A cell of a grid of pointy-topped hexagons. Y counts rows; X counts along a row, and each
	/// row stands half a cell to the right of the one below.
	/// </summary>
	[Serializable]
	public struct PointyHexPoint : IGridPoint<PointyHexPoint>
	{
		[SerializeField] int x;
		[SerializeField] int y;

		public PointyHexPoint (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public int X { get { return x; } }

		public int Y { get { return y; } }

		public bool Equals (PointyHexPoint other)
		{
			return x == other.x && y == other.y;
		}

		public override bool Equals (object other)
		{
			return other is PointyHexPoint && Equals ((PointyHexPoint)other);
		}

		public override int GetHashCode ()
		{
			return x * 397 ^ y;
		}
	}
}
