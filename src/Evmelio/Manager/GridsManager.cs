/*
 * Builds and holds a flat-topped hex grid of HexCell objects laid out on the XZ plane, and
 * converts between world positions, grid points and cells. Create starts a coroutine that fills
 * the grid over several frames and only then calls the callback. The lookup methods read
 * _flatHexGrid and _iMap3D, which are set by that build or through the properties, so they need
 * one of those to happen first. Path requests run A* from the start point to each neighbour of the
 * target and keep the shortest result. Occupancy getters and setters read and write cell fields
 * that the spawn helpers check to find free cells.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Gamelogic.Grids;
using Evmelio.Common;
using UnityEngine.Events;

namespace Evmelio.Manager{

    public class GridsManager : SingletonMonoBehaviour<GridsManager> {
        /// <summary>
        /// Enemy spawn candidates. GetRandomEnemyCell checks them in the order lower-left,
        /// upper-left, upper-right, then the second lower-left point.
        /// </summary>
        public static FlatHexPoint FHPOINT_UPPERLEFT = new FlatHexPoint(0, 9);
        public static FlatHexPoint FHPOINT_UPPERRIGHT = new FlatHexPoint(9, 5);
        public static FlatHexPoint FHPOINT_LOWERLEFT = new FlatHexPoint(0, 0);
        public static FlatHexPoint FHPOINT_LOWERLEFT2 = new FlatHexPoint(1, 0);
        public static FlatHexPoint FHPOINT_LOWERRIGHT = new FlatHexPoint(9, -5);

        #region ##### PUBLIC extepnal scripts #####

        public FlatHexGrid<HexCell> FlatHexGrid {
            get {
                return _flatHexGrid;
            }
            set {
                _flatHexGrid = value;
            }
        }
        public IMap3D<FlatHexPoint> Map {
            get {
                return _iMap3D;
            }
            set {
                _iMap3D = value;
            }
        }

        #region ##### Converter from world coordinate #####

        /// <summary>
        /// Converts position in vector coordinate to FlatHexPoint.
        /// </summary>
        /// <returns>The to flat hex point.</returns>
        public FlatHexPoint Vector3ToFlatHexPoint(Vector3 pos) {
            // The map works in the grid's local space, so the world position is first moved into
            // this transform's space. Moving or scaling the manager is therefore accounted for.
            var inPos = transform.InverseTransformPoint(pos);
            return _iMap3D[inPos];
        }

        /// <summary>
        /// Converts position in Vector3 coordinate to HexCell.
        /// </summary>
        /// <returns>The to hex cell.</returns>
        public HexCell Vector3ToHexCell(Vector3 pos) {
            return _flatHexGrid[Vector3ToFlatHexPoint(pos)];
        }

        public HexCell FlatHexPointToHexCell(FlatHexPoint point) {
            return _flatHexGrid[point];
        }

        public Vector3 FlatHexPointToVector3(FlatHexPoint point) {
            return _iMap3D[point];
        }

        public Vector3[] FlatHexPointToVector3(FlatHexPoint[] point) {
            var res = new List<Vector3>();
            for (int i = 0; i < point.Length; i++) {
                res.Add(_iMap3D[point[i]]);
            }
            return res.ToArray();
        }

        /// <summary>
        /// Unlike the overload above, this reads each cell's world transform position rather than
        /// the map's local position, so the manager's transform is included in the result.
        /// </summary>
        public Vector3[] FlatHexPointToHexCellsVector3(FlatHexPoint[] point) {
            var res = new List<Vector3>();
            for (int i = 0; i < point.Length; i++) {
                res.Add(_flatHexGrid[point[i]].transform.position);
            }
            return res.ToArray();
        }

        #endregion

        /// <summary>
        /// Create grid.
        /// </summary>
        public static void Create(int sizeX = 10, int sizeZ = 10, System.Action OnCreatedCallback = null) {
            // Returns at once because cells are placed over later frames. Callers should wait for
            // OnCreatedCallback before doing lookups.
            Instance.BuildGrids(sizeX, sizeZ, OnCreatedCallback);
        }

        public static IEnumerable<FlatHexPoint> GetBestApproach(FlatHexPoint fromPoint_, FlatHexPoint toPoint_, bool isUsedCalced) {
            // Gathers a path to every reachable neighbour of the target and returns the one with
            // the fewest points, or null when no neighbour is reachable.
            return instance.GetBestApproach(instance.GetAllApproaches(fromPoint_, toPoint_, isUsedCalced));
        }

        /// <summary>
        /// Writes CalcedOccupant, which is kept apart from Occupant. Whether path finding looks at
        /// it depends on the flag passed through to IsAccessible.
        /// </summary>
        public static void SetCalcedOccupant(FlatHexPoint point_, OCC_TYPE occupant_) {
            instance._flatHexGrid[point_].CalcedOccupant = occupant_;
        }
        public static void SetOccupant(FlatHexPoint point_, OCC_TYPE occupant_) {
            instance._flatHexGrid[point_].Occupant = occupant_;
        }
        public static void SetOutline(FlatHexPoint point_, bool isOutlineOn_) {
        }

        public OCC_TYPE GetOccupant(FlatHexPoint point_) {
            return instance._flatHexGrid[point_].Occupant;
        }

        /// <summary>
        /// Keeps drawing random points until one holds a free cell. Range's integer upper bound is
        /// exclusive, so x runs 5..9 and z runs -5..-4, giving ten candidates. If none of the ten
        /// holds a free cell it returns null, so callers must handle null.
        /// </summary>
        public static HexCell GetRandomPlayerCell() {
            bool isAnyFree = false;
            for (int x = 5; x < 10; x++) {
                for (int z = -5; z < -3; z++) {
                    HexCell cell = instance._flatHexGrid[new FlatHexPoint(x, z)];
                    isAnyFree = isAnyFree || (cell != null && cell.Occupant == OCC_TYPE.NOBODY);
                }
            }
            // The loop runs only when the scan found a free cell, so it ends once a random draw
            // lands on one. For example, with one free cell among the ten, each draw has a 1 in 10
            // chance.
            while (isAnyFree) {
                int randX = UnityEngine.Random.Range(5, 10);
                int randZ = UnityEngine.Random.Range(-5, -3);
                HexCell outCell = instance._flatHexGrid[new FlatHexPoint(randX, randZ)];
                if(outCell != null && outCell.Occupant == OCC_TYPE.NOBODY) {
                    return outCell;
                }
            }
            return null;
        }

        public static HexCell GetRandomEnemyCell() {
            // Returns the first free point in this list order, so later points are used only while
            // the earlier ones are occupied.
            var points = new List<FlatHexPoint>() { FHPOINT_LOWERLEFT, FHPOINT_UPPERLEFT, FHPOINT_UPPERRIGHT, FHPOINT_LOWERLEFT2 };
            for (int i = 0; i < points.Count; i++) {
                if(instance.GetOccupant(points[i]) == OCC_TYPE.NOBODY) {
                    return instance._flatHexGrid[points[i]];
                }
            }
            UnityEngine.Debug.LogError("No available spawning place for the enemy!");
            return null;
        }

        #endregion

        #region ##### PROTECTED variables #####

        [SerializeField]
        protected HexCell _cellPrefab;
        [SerializeField]
        protected HexPathRenderer _pathPrefab;
        [SerializeField]
        protected FlatHexGrid<HexCell> _flatHexGrid;
        /// <summary>
        /// Cell size handed to FlatHexMap, which spaces the cells from it.
        /// </summary>
        protected readonly Vector2 HexDimensions = new Vector2(112f, 112f);


        protected UnityEvent _onTouchDownEvent;
        protected UnityEvent _onTouchUpEvent;
        protected UnityEvent _onTouchLongEvent;
        protected UnityEvent _onTouchSwipeEvent;
        protected UnityEvent _onTouchDragEvent;


        #endregion

        #region ##### Caches #####

        private IMap3D<FlatHexPoint> _iMap3D;
        private Transform _trans;

        #endregion

        #region ##### UNITY overrides #####

        public override void OnEnable() {
            base.OnEnable();
            // Cached so the build loop can parent every cell to this transform.
            _trans = transform;
        }

        private void BuildGrids(int sizeX, int sizeZ, System.Action OnCreatedCallback) {
            StartCoroutine(BuildGridsAsync(sizeX, sizeZ, OnCreatedCallback));
        }
        private IEnumerator BuildGridsAsync(int sizeX, int sizeZ, System.Action OnCreatedCallback) {
            var sw = new Stopwatch();
            sw.Start();
            // Total time budget in milliseconds, spread across all cells.
            int completeTime = 800;

            // Build grids 1st
            _flatHexGrid = FlatHexGrid<HexCell>.FatRectangle(sizeX, sizeZ);
            var pointList = _flatHexGrid.ToPointList();
            int pointCount = pointList.Count;
            // Milliseconds allotted per cell. With 100 points, each one gets 8 ms.
            float pointsPerLoop = completeTime / (float)pointCount;

            // Set up IMap3D
            _iMap3D = new FlatHexMap(HexDimensions)
                .WithWindow(new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height))
                .AlignMiddleCenter(_flatHexGrid)
                .To3DXZ();

            // Draw cells based on grids
            for (int i = 0; i < pointCount; i++) {
                FlatHexPoint curPoint = pointList[i];
                HexCell cell = Instantiate(_cellPrefab);

                Vector3 cellPos = _iMap3D[curPoint];
                Transform cellTrans = cell.transform;
                cellTrans.SetParent(_trans);
                cellTrans.localScale = new Vector3(1f, 1f, 1f);
                cellTrans.localPosition = cellPos;
                cell.SetText(cellPos.ToString());
                cell.coordinates = curPoint;
                cell.PathOutlineOn = false;

                cell.gameObject.name = curPoint.ToString();
                // Stores the instance in the grid so that lookups by point return this cell.
                _flatHexGrid[curPoint] = cell;

                // Yields a frame when the build is ahead of schedule. For example, cell 50 reached
                // at 300 ms is under its 400 ms mark, so it waits. When the build is behind
                // schedule it keeps placing cells without yielding.
                if (sw.ElapsedMilliseconds < i * pointsPerLoop) {
                    yield return new WaitForEndOfFrame();
                }
            }

            // Runs only after every cell has been placed and stored.
            if (OnCreatedCallback != null) {
                OnCreatedCallback();
            }
        }


        /// <summary>
        /// Gets the all approaches.
        /// </summary>
        /// <returns>The all approaches.</returns>
        /// <param name="fromPoint_">From point.</param>
        /// <param name="toPoint_">To point.</param>
        /// <param name="isUseCalced_">If set to true is use the path calculated by preshot action.</param>
        protected IEnumerable<FlatHexPoint>[] GetAllApproaches(FlatHexPoint fromPoint_, FlatHexPoint toPoint_, bool isUseCalced_) {
            List<IEnumerable<FlatHexPoint>> resList = new List<IEnumerable<FlatHexPoint>>();
            // Paths end on cells next to the target, not on the target cell itself.
            IEnumerable<FlatHexPoint> tempPoints = _flatHexGrid.GetNeighbors(toPoint_);
            foreach (var p in tempPoints) {
                // The same hex distance serves as both heuristic and step cost, and cells failing
                // IsAccessible are excluded. A null result means that neighbour is unreachable,
                // and it is dropped.
                IEnumerable<FlatHexPoint> path = Algorithms.AStar(_flatHexGrid, fromPoint_, p, (p1, p2) => p1.DistanceFrom(p2), (x => x.IsAccessible(isUseCalced_)), (p1, p2) => p1.DistanceFrom(p2));
                if (path != null) {
                    resList.Add(path);
                }
            }
            return resList.ToArray();
        }
        protected IEnumerable<FlatHexPoint> GetBestApproach(IEnumerable<FlatHexPoint>[] unsortedApproaches_) {
            int i = 0;
            int j = 0;
            int count = 0;
            // Upper bound on path length, so any path shorter than 9000 points replaces it. If
            // none is shorter, index 0 is returned.
            int min = 9000;

            if (unsortedApproaches_ == null || unsortedApproaches_.Length == 0) {
                return null;
            }

            for (i = 0; i < unsortedApproaches_.Length; i++) {
                j = 0;
                foreach (var p in unsortedApproaches_[i]) {
                    j++;
                }
                // Strict less-than keeps the earliest path on ties, so neighbour order decides
                // between paths of equal length.
                if (j < min) {
                    min = j;
                    count = i;
                }
            }

            return unsortedApproaches_[count];
        }

        #endregion


    }
}
