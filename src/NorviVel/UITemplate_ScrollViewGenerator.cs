using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace NorviVel
{
    /// <summary>
    /// Fills a scroll view with one cell per value: each cell is made from a prefab under the
    /// grid, given its value, and the grid is laid out again.
    /// </summary>
    public class UITemplate_ScrollViewGenerator : MonoBehaviour
    {
        /// <summary>
        /// Inspector上でセット。
        /// </summary>
        [SerializeField]
        private UIGrid _grid;

        private readonly ScrollCellGenerator _scrollCellGenerator = new ScrollCellGenerator();

        public ScrollCellGenerator ScrollCellGenerator { get { return _scrollCellGenerator; } }

        /// <summary>
        /// The cells of an earlier SetUp are destroyed first.
        /// </summary>
        public void SetUp<T>(GameObject cellPrefab, IEnumerable<T> values)
        {
            _scrollCellGenerator.Generate(cellPrefab, values, _grid.transform);
            _grid.Reposition();
        }
    }

    /// <summary>
    /// Makes and keeps the cells of a scroll view.
    /// </summary>
    public class ScrollCellGenerator
    {
        private readonly List<IScrollableCell> _cellList = new List<IScrollableCell>();

        public ReadOnlyCollection<IScrollableCell> CellList { get { return _cellList.AsReadOnly(); } }

        public void Generate<T>(GameObject cellPrefab, IEnumerable<T> values, Transform parent)
        {
            foreach (var cell in _cellList)
            {
                Object.Destroy(((Component)cell).gameObject);
            }
            _cellList.Clear();

            foreach (var value in values)
            {
                var cellObject = GameObjectGenerator.Generate(cellPrefab, parent);
                cellObject.GetComponent<IScrollableCell<T>>().SetValue(value);
                _cellList.Add(cellObject.GetComponent<IScrollableCell>());
            }
        }
    }
}
