// Stands in for Gamelogic Grids: the hex grid, its neighbours and A* paths, and the grid scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gamelogic.Grids
{
	/// <summary>
	/// A set of flat hex points, each of which can hold a cell. Reading a point outside the grid
	/// gives no cell; storing at one throws.
	/// </summary>
	public class FlatHexGrid<TCell> : IGrid<TCell, FlatHexPoint>
	{
		readonly List<FlatHexPoint> points = new List<FlatHexPoint> ();
		readonly HashSet<FlatHexPoint> shape = new HashSet<FlatHexPoint> ();
		readonly Dictionary<FlatHexPoint, TCell> cells = new Dictionary<FlatHexPoint, TCell> ();

		FlatHexGrid (IEnumerable<FlatHexPoint> points)
		{
			foreach (FlatHexPoint p in points) if (shape.Add (p)) this.points.Add (p);
		}

		/// <summary>
		/// width columns from X = 0, each holding the points whose centres lie within height cells
		/// from the bottom of column 0; the columns that stand half a cell off hold one point more.
		/// </summary>
		public static FlatHexGrid<TCell> FatRectangle (int width, int height)
		{
			var list = new List<FlatHexPoint> ();
			for (int x = 0; x < width; x++) {
				for (int y = -(x + 1) / 2; 2 * y + x <= 2 * height - 1; y++) list.Add (new FlatHexPoint (x, y));
			}
			return new FlatHexGrid<TCell> (list);
		}

		public bool Contains (FlatHexPoint point)
		{
			return shape.Contains (point);
		}

		public TCell this [FlatHexPoint point]
		{
			get {
				TCell cell;
				cells.TryGetValue (point, out cell);
				return cell;
			}
			set {
				if (!Contains (point)) throw new ArgumentOutOfRangeException ("point", point + " is not in the grid");
				cells [point] = value;
			}
		}

		object IGrid<FlatHexPoint>.this [FlatHexPoint point]
		{
			get { return this [point]; }
			set { this [point] = (TCell)value; }
		}

		/// <summary>The six neighbours, in the grid or not.</summary>
		public IEnumerable<FlatHexPoint> GetAllNeighbors (FlatHexPoint point)
		{
			return FlatHexPoint.Directions.Select (d => new FlatHexPoint (point.X + d.X, point.Y + d.Y));
		}

		public IGrid<TNewCell, FlatHexPoint> CloneStructure<TNewCell> ()
		{
			return new FlatHexGrid<TNewCell> (points);
		}

		/// <summary>The points within n steps of the origin.</summary>
		public IEnumerable<FlatHexPoint> GetLargeSet (int n)
		{
			var origin = new FlatHexPoint (0, 0);
			for (int x = -n; x <= n; x++) {
				for (int y = -n; y <= n; y++) {
					var p = new FlatHexPoint (x, y);
					if (p.DistanceFrom (origin) <= n) yield return p;
				}
			}
		}

		public IEnumerable<FlatHexPoint> GetStoragePoints ()
		{
			return points;
		}

		public IEnumerable<TCell> Values
		{
			get { return points.Select (p => this [p]); }
		}

		IEnumerable IGrid<FlatHexPoint>.Values
		{
			get { return Values; }
		}

		public IEnumerator<FlatHexPoint> GetEnumerator ()
		{
			return points.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}

	public static class GridExtensions
	{
		/// <summary>The neighbours that are in the grid.</summary>
		public static IEnumerable<TPoint> GetNeighbors<TPoint> (this IGrid<TPoint> grid, TPoint point)
			where TPoint : IGridPoint<TPoint>
		{
			return grid.GetAllNeighbors (point).Where (grid.Contains);
		}
	}

	public static class Algorithms
	{
		/// <summary>
		/// The cheapest path from start to goal, both included, through neighbours whose cells are
		/// accessible (the start's cell is not asked); null when there is none.
		/// </summary>
		public static IEnumerable<TPoint> AStar<TCell, TPoint> (this IGrid<TCell, TPoint> grid, TPoint start, TPoint goal,
			Func<TPoint, TPoint, float> heuristicCostEstimate, Func<TCell, bool> isAccessible, Func<TPoint, TPoint, float> neighborToNeighborCost)
			where TPoint : IGridPoint<TPoint>
		{
			var closed = new HashSet<TPoint> ();
			var open = new List<TPoint> { start };
			var cameFrom = new Dictionary<TPoint, TPoint> ();
			var g = new Dictionary<TPoint, float> { { start, 0f } };
			var f = new Dictionary<TPoint, float> { { start, heuristicCostEstimate (start, goal) } };
			while (open.Count > 0) {
				TPoint current = open [0];
				foreach (TPoint p in open) if (f [p] < f [current]) current = p;
				if (current.Equals (goal)) {
					var path = new List<TPoint> { current };
					while (cameFrom.TryGetValue (current, out current)) path.Insert (0, current);
					return path;
				}
				open.Remove (current);
				closed.Add (current);
				foreach (TPoint next in grid.GetNeighbors (current)) {
					if (closed.Contains (next) || !isAccessible (grid [next])) continue;
					float cost = g [current] + neighborToNeighborCost (current, next);
					float known;
					if (g.TryGetValue (next, out known) && cost >= known) continue;
					cameFrom [next] = current;
					g [next] = cost;
					f [next] = cost + heuristicCostEstimate (next, goal);
					if (!open.Contains (next)) open.Add (next);
				}
			}
			return null;
		}
	}

	/// <summary>A script on a grid that a grid builder has laid out: its cells and where they stand.</summary>
	public class GridBehaviour<TPoint> : GLMonoBehaviour
		where TPoint : IGridPoint<TPoint>
	{
		public IGrid<MonoBehaviour, TPoint> Grid { get; set; }

		public IMap3D<TPoint> Map { get; set; }
	}

	/// <summary>A script that gives a grid builder the map to lay its cells out by.</summary>
	public abstract class CustomMapBuilder : GLMonoBehaviour
	{
		public abstract WindowedMap<TPoint> CreateWindowedMap<TPoint> ()
			where TPoint : IGridPoint<TPoint>;
	}
}
