// Stands in for Gamelogic Grids: maps between grid points and world points, computed for real.
using System;
using System.Linq;
using UnityEngine;

namespace Gamelogic.Grids
{
	public interface IMap<TPoint> : IGridToWorldMap<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
		/// <summary>The point whose cell holds this world point.</summary>
		TPoint this [Vector2 point] { get; }

		/// <summary>World x and y become x and y in 3D.</summary>
		IMap3D<TPoint> To3DXY ();

		/// <summary>World x and y become x and z in 3D.</summary>
		IMap3D<TPoint> To3DXZ ();
	}

	public abstract class AbstractMap<TPoint> : IMap<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
		public abstract Vector2 this [TPoint point] { get; }

		public abstract TPoint this [Vector2 point] { get; }

		public IMap3D<TPoint> To3DXY ()
		{
			return new Map3D<TPoint> (this, MapPlane.XY);
		}

		public IMap3D<TPoint> To3DXZ ()
		{
			return new Map3D<TPoint> (this, MapPlane.XZ);
		}

		public WindowedMap<TPoint> WithWindow (Rect window)
		{
			return new WindowedMap<TPoint> (this, window);
		}

		/// <summary>Moves the world points by animation (point, Time.time); inverse must undo it.</summary>
		public AbstractMap<TPoint> Animate (Func<Vector2, float, Vector2> animation, Func<Vector2, float, Vector2> inverse)
		{
			return new FunctionMap<TPoint> (p => animation (this [p], Time.time), v => this [inverse (v, Time.time)]);
		}

		/// <summary>
		/// Rounds fractional axial hex coordinates to the nearest hex: the cube coordinate that
		/// rounding moved most is set from the other two.
		/// </summary>
		internal static void RoundHex (float fx, float fy, out int x, out int y)
		{
			float fz = -fx - fy;
			x = (int)Math.Round (fx);
			y = (int)Math.Round (fy);
			int z = (int)Math.Round (fz);
			float dx = Math.Abs (x - fx);
			float dy = Math.Abs (y - fy);
			float dz = Math.Abs (z - fz);
			if (dx > dy && dx > dz) x = -y - z;
			else if (dy > dz) y = -x - z;
		}
	}

	internal class FunctionMap<TPoint> : AbstractMap<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
		readonly Func<TPoint, Vector2> toWorld;
		readonly Func<Vector2, TPoint> toGrid;

		internal FunctionMap (Func<TPoint, Vector2> toWorld, Func<Vector2, TPoint> toGrid)
		{
			this.toWorld = toWorld;
			this.toGrid = toGrid;
		}

		public override Vector2 this [TPoint point] { get { return toWorld (point); } }

		public override TPoint this [Vector2 point] { get { return toGrid (point); } }
	}

	/// <summary>A map and the window, in world points, that a grid is laid out in.</summary>
	public class WindowedMap<TPoint> : AbstractMap<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
		readonly AbstractMap<TPoint> map;
		readonly Rect window;

		internal WindowedMap (AbstractMap<TPoint> map, Rect window)
		{
			this.map = map;
			this.window = window;
		}

		public override Vector2 this [TPoint point] { get { return map [point]; } }

		public override TPoint this [Vector2 point] { get { return map [point]; } }

		/// <summary>Shifts the map so that the middle of the grid's cell centres is the middle of the window.</summary>
		public IMap<TPoint> AlignMiddleCenter (IGridSpace<TPoint> grid)
		{
			Vector2[] centres = grid.Select (p => map [p]).ToArray ();
			var middle = new Vector2 ((centres.Min (c => c.x) + centres.Max (c => c.x)) / 2f, (centres.Min (c => c.y) + centres.Max (c => c.y)) / 2f);
			var offset = new Vector2 (window.x + window.width / 2f - middle.x, window.y + window.height / 2f - middle.y);
			return new FunctionMap<TPoint> (p => map [p] + offset, v => map [v - offset]);
		}
	}

	/// <summary>Flat-topped hexes of the given width and height: columns stand 3/4 of a width apart.</summary>
	public class FlatHexMap : AbstractMap<FlatHexPoint>
	{
		readonly Vector2 cellDimensions;

		public FlatHexMap (Vector2 cellDimensions)
		{
			this.cellDimensions = cellDimensions;
		}

		public override Vector2 this [FlatHexPoint point]
		{
			get { return new Vector2 (point.X * cellDimensions.x * 0.75f, (point.Y + point.X / 2f) * cellDimensions.y); }
		}

		public override FlatHexPoint this [Vector2 point]
		{
			get {
				float fx = point.x / (cellDimensions.x * 0.75f);
				int x, y;
				RoundHex (fx, point.y / cellDimensions.y - fx / 2f, out x, out y);
				return new FlatHexPoint (x, y);
			}
		}
	}

	/// <summary>Pointy-topped hexes of the given width and height: rows stand 3/4 of a height apart.</summary>
	public class PointyHexMap : AbstractMap<PointyHexPoint>
	{
		readonly Vector2 cellDimensions;

		public PointyHexMap (Vector2 cellDimensions)
		{
			this.cellDimensions = cellDimensions;
		}

		public override Vector2 this [PointyHexPoint point]
		{
			get { return new Vector2 ((point.X + point.Y / 2f) * cellDimensions.x, point.Y * cellDimensions.y * 0.75f); }
		}

		public override PointyHexPoint this [Vector2 point]
		{
			get {
				float fy = point.y / (cellDimensions.y * 0.75f);
				int x, y;
				RoundHex (point.x / cellDimensions.x - fy / 2f, fy, out x, out y);
				return new PointyHexPoint (x, y);
			}
		}
	}

	internal class Map3D<TPoint> : IMap3D<TPoint>
		where TPoint : IGridPoint<TPoint>
	{
		readonly IMap<TPoint> map;
		readonly MapPlane plane;

		internal Map3D (IMap<TPoint> map, MapPlane plane)
		{
			this.map = map;
			this.plane = plane;
		}

		public Vector3 this [TPoint point]
		{
			get {
				Vector2 v = map [point];
				return plane == MapPlane.XY ? new Vector3 (v.x, v.y, 0f) : new Vector3 (v.x, 0f, v.y);
			}
		}

		public TPoint this [Vector3 point]
		{
			get { return map [plane == MapPlane.XY ? new Vector2 (point.x, point.y) : new Vector2 (point.x, point.z)]; }
		}

		public IMap<TPoint> To2D ()
		{
			return map;
		}
	}

	public static class VectorExtensions
	{
		/// <summary>Turns the vector anticlockwise by angle degrees.</summary>
		public static Vector2 Rotate (this Vector2 vector, float angle)
		{
			double rad = angle * Math.PI / 180;
			float cos = (float)Math.Cos (rad);
			float sin = (float)Math.Sin (rad);
			return new Vector2 (vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
		}
	}

	public static class ExampleUtils
	{
		/// <summary>The screen in world points, centred on the origin.</summary>
		public static Rect ScreenRect
		{
			get { return new Rect (-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); }
		}
	}
}
