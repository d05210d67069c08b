/*
 * Interfaces and enums for a generic grid library. A grid is an enumerable space of points that
 * can test membership and also stores one cell per point, through both an untyped and a typed
 * indexer, with neighbor and point-set queries. Maps turn points into 2D or 3D world positions,
 * point wrappers map one point to another, and shapes test membership the way spaces do. Vector
 * grids use spliced points built on a base point type and give neighbor directions per cell index.
 * The enums choose the map plane, which rectangle neighbors count, and when presentation updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gamelogic.Grids
{
    public interface IColorableCell : ICell
    {
        Color Color { get; set; }
    }

    public interface IEdge<TPoint>
    {
        IEnumerable<TPoint> GetEdgeFaces();
    }

    /// <summary>
    /// Adds principle neighbor directions on top of the per-cell-index directions inherited from
    /// IVectorGrid.
    /// </summary>
    public interface IEvenGrid<TCell, TPoint, TBasePoint> : IVectorGrid<TCell, TPoint, TBasePoint>
        where TPoint : ISplicedVectorPoint<TPoint, TBasePoint>, IGridPoint<TPoint>
        where TBasePoint : IVectorPoint<TBasePoint>, IGridPoint<TBasePoint>
    {
        IEnumerable<TPoint> GetPrincipleNeighborDirections();
    }

    public interface IGLScriptableObject
    {
        /// <summary>
        /// ITileGrid declares the same __UpdatePresentation signature, so one public method on a
        /// class implementing both satisfies both interfaces.
        /// </summary>
        void __UpdatePresentation(bool forceUpdate);
    }

    /// <summary>
    /// Has the same members as IShape but is a separate type; IGrid extends IGridSpace, not IShape.
    /// </summary>
    public interface IGridSpace<TPoint> : IEnumerable<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        bool Contains(TPoint point);
    }

    public interface IGridToWorldMap<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        Vector2 this[TPoint point] { get; }
    }

    public interface IGrid<TPoint> : IGridSpace<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        /// <summary>
        /// Untyped cell access; IGrid&lt;TCell, TPoint&gt; hides it with a typed indexer.
        /// </summary>
        object this[TPoint point] { get; set; }
        IEnumerable<TPoint> GetAllNeighbors(TPoint point);
        IGrid<TNewCell, TPoint> CloneStructure<TNewCell>();
        IEnumerable<TPoint> GetLargeSet(int n);
        IEnumerable<TPoint> GetStoragePoints();
        IEnumerable Values { get; }
    }

    public interface IGrid<TCell, TPoint> : IGrid<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        /// <summary>
        /// new hides the object indexer and Values of IGrid&lt;TPoint&gt;, so an implementing class
        /// must supply both the typed and untyped versions, implementing at least one of them
        /// explicitly because they differ only in return type.
        /// </summary>
        new TCell this[TPoint point] { get; set; }
        new IEnumerable<TCell> Values { get; }
    }

    public interface IMap3D<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        Vector3 this[TPoint point] { get; }
        /// <summary>
        /// Reverse lookup from a 3D world position to a grid point, next to the forward Vector3
        /// mapping above.
        /// </summary>
        TPoint this[Vector3 point] { get; }
        IMap<TPoint> To2D();
    }

    public interface IPointWrapper<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        TPoint Wrap(TPoint point);
    }

    public interface IShape<TPoint> : IEnumerable<TPoint>
        where TPoint : IGridPoint<TPoint>
    {
        bool Contains(TPoint point);
    }

    public interface ISupportsEdges<TVertexPoint>
    {
        IEnumerable<TVertexPoint> GetEdges();
    }

    public interface ISupportsVertices<TVertexPoint>
    {
        IEnumerable<TVertexPoint> GetVertices();
    }

    public interface ITileGrid<TPoint> : IGridBuilderBase
    {
        void __UpdatePresentation(bool forceUpdate);
    }

    public interface IVectorGrid<TCell, TPoint, TBasePoint> : IGrid<TCell, TPoint>
        where TPoint : ISplicedVectorPoint<TPoint, TBasePoint>, IGridPoint<TPoint>
        where TBasePoint : IVectorPoint<TBasePoint>, IGridPoint<TBasePoint>
    {
        IEnumerable<TPoint> GetNeighborDirections(int cellIndex);
    }

    public interface IVertex<TPoint>
    {
        IEnumerable<TPoint> GetVertexFaces();
    }

    [Serializable]
    public enum MapPlane
    {
        XY = 0,
        XZ = 1,
    }

    /// <summary>
    /// Which neighbors a rectangular grid counts: main directions, diagonals, or both.
    /// </summary>
    public enum RectNeighborType
    {
        Main = 0,
        Diagonals = 1,
        MainAndDiagonals = 2,
    }

    [Serializable]
    public enum UpdateType
    {
        EditorAuto = 0,
        EditorManual = 1,
        GameStart = 2,
    }
}
