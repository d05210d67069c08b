/*
 * Shows a DataTable as a vertical scrolling list and builds row views only around the visible
 * range. Start measures the viewport and the row prefab and creates a RowView pool. UpdateView
 * stores the rows, sizes the content and draws from the top, and scrolling works out the first
 * visible row and redraws from there. Every Refresh despawns all current rows and spawns a fresh
 * set. Row clicks come back through OnRowSelected, which updates the highlight and passes the
 * index on through onSelect.
 */
using System.Collections.Generic;
using Momo.Dialog;
using Momo.Events;
using Momo.Util;
using UnityEngine;
using UnityEngine.UI;
using Momo.View.SQLite;

namespace Momo.View
{
    public class ScrollViewVertical : BaseView
    {
        [SerializeField] protected ScrollRect uiScrollRect;
        [SerializeField] protected GameObject content;
        [SerializeField] protected RowView pfRowView;
        [SerializeField] protected Canvas _canvas;
        protected RectOffset _padding;
        protected float _spacing;
        
        protected RectTransform _contentRT;
        protected int _visibleRowCount;
        protected int _poolSize;
        protected Vector2 _rowSize;
        protected float _scrollSize;

        private PoolManager _poolManager;
        private List<RowView> _rowViewPool = null;
        private string[] _keyNames;
        private int _colCount;
        private object[][] _rows;
        private int _rowCount;
        private float _lastRowPos;
        private int _rowIndex;
        private Scrollbar _scrollBar;
        private int _poolKey;
        private int _selectedRowIndex = 0;

        public RowSelectEvent onSelect = new RowSelectEvent();

        #region UnityMethod
        void Start()
        {
            // sizeDeltaというのが、なんか画像サイズみたいなの
            RectTransform rt = GetComponent<RectTransform>();
            // PixelAdjustでキャンバス領域のrectTransformの初期値として入力する
            Rect r = RectTransformUtility.PixelAdjustRect(rt, _canvas);
            // Scroll領域のy高さの実数値を取得
            _scrollSize = r.height;
            // スクロールのcontentのサイズ(contentが中に何を持っているか)
            _contentRT = content.GetComponent<RectTransform>();

            // 行プレハブのサイズの取得(Vector2 sizeDelta)
            rt = pfRowView.GetComponent<RectTransform>();
            _rowSize = rt.sizeDelta;

            // One row more than fits, rounded up. Example: a 500 high viewport with 40 high rows
            // gives ceil(12.5)+1 = 14 visible rows and a pool of 24.
            _visibleRowCount = Mathf.CeilToInt(_scrollSize / _rowSize.y) + 1;
            _poolSize = _visibleRowCount + 10;
            // リストを用意
            _rowViewPool = new List<RowView>();
            _poolManager = SingletonMonobehaviourWithPrefab<PoolManager>.Instance;
            // rowViewのオブジェクトをpool_manager.の中のどこかにくっつけ先だけ決めるイベント
            _poolKey = _poolManager.InitPool<RowView>(pfRowView, _poolSize);

            // Padding is set here, so UpdateView and Refresh must run after Start; only
            // padding.vertical, top plus bottom, here 2, is used, as the gap between rows.
            _padding = new RectOffset(1, 1, 1, 1);
            _spacing = 0;

            _scrollBar = uiScrollRect.verticalScrollbar;
        }

        void OnEnable()
        {
            uiScrollRect.onValueChanged.AddListener(OnValueChanged);
        }

        void OnDisable()
        {
            uiScrollRect.onValueChanged.RemoveListener(OnValueChanged);
        }
        #endregion

        #region mainMethod
        /// <summary>
        /// Returns every spawned row to the pool and empties the list.
        /// </summary>
        private void ClearRows()
        {
            int count = _rowViewPool.Count;
            for (int i = 0; i < count; i++)
            {
                _poolManager.Despawn(_rowViewPool[i]);
            }
            _rowViewPool.Clear();
        }

        /// <summary>
        /// Redraws from the current scroll start so the highlight moves to the new row.
        /// </summary>
        public void SetSelected(int selectedIndex_)
        {
            _selectedRowIndex = selectedIndex_;
            Refresh(_rowIndex);
        }

        public void UpdateView(DataTable dataTable)
        {
            if (dataTable != null)
            {
                _keyNames = dataTable.ColumnNames;
                _colCount = _keyNames.Length;
                _rows = dataTable.Rows;
                _rowCount = _rows.Length;
                // Content height is rows times row height plus a gap of 2 for each row after the
                // first. Example: 100 rows of 40 give 99*40 + 2*99 + 40 = 4198.
                _lastRowPos = (_rowCount - 1) * _rowSize.y + (_padding.vertical * (_rowCount - 1)) + _rowSize.y;
                Refresh(0);
                // A verticalNormalizedPosition of 1 is the top of the scroll area.
                uiScrollRect.verticalNormalizedPosition = 1f;
                _contentRT.sizeDelta = new Vector2(_contentRT.sizeDelta.x, _lastRowPos); // 縦幅だけ変える
            }
        }

        private void Refresh(int start)
        {
            // Draws from one row above the requested start, up to _visibleRowCount+1 rows, capped
            // at _rowCount. Example: start 44 with 14 visible rows and 100 rows draws rows 43 to
            // 57.
            start = Mathf.Max(start - 1, 0);
            int end = Mathf.Min(_rowCount, start + _visibleRowCount + 1);
            RowView rowView;
            RectTransform rectT;
            Transform parent = content.transform;   //poolに渡すParentオブジェクト
            Vector3 vPos = _padding.vertical * Vector3.down;

            ClearRows();
            for (int i = start; i < end; i++)
            {
                rowView = _poolManager.Spawn<RowView>(_poolKey, parent); //Spawnはプール全体で使われるものかと思いきや、なぜか第1引数にKeyを渡すと結果個々のプールに属するのだ
                rectT = rowView.rectT;
                rectT.localScale = Vector3.one;
                rectT.sizeDelta = _rowSize;
                // Row i sits at y = -(i*(rowHeight+gap)); with 40 high rows, row 3 is at -126.
                rectT.localPosition = Vector3.down * (i * _rowSize.y) + vPos * i;
                rowView.UpdateView(i, _rows[i], _colCount, _selectedRowIndex);
                rowView.SetActive(true);
                // Listeners are cleared before adding, so a reused pooled view calls OnRowSelected
                // only once.
                rowView.RemoveAllListeners();
                rowView.AddListener(OnRowSelected);
                _rowViewPool.Add(rowView);
            }
        }

        /// <summary>
        /// Stores the selection, redraws at the current start so the highlight updates, then
        /// forwards the index.
        /// </summary>
        private void OnRowSelected(int selectedIndex_)
        {
            _selectedRowIndex = selectedIndex_;
            Refresh(_rowIndex);
            onSelect.Invoke(selectedIndex_);
        }

        #endregion

        #region coroutine Method
        /// <summary>
        /// Opens a confirm dialog; its OK opens a normal dialog whose OK handler does nothing.
        /// </summary>
        private System.Collections.IEnumerator CoRefreshDoneDialog(int start)
        {
            yield return SingletonMonobehaviourWithPrefab<DialogManager>.Instance.OpenRequest<DialogConfirm>(OnDialogConfirmOpen);
        }
        #endregion

        private void OnDialogConfirmOpen(DialogBase dialog)
        {
            DialogConfirm normalDialog = dialog as DialogConfirm;
            normalDialog.onOk = (d) => 
            {
                SingletonMonobehaviourWithPrefab<DialogManager>.Instance.OpenRequest<DialogNormal>(OnDialogNormalOpen);
            };
        }

        private void OnDialogNormalOpen(DialogBase dialog)
        {
            DialogNormal normalDialog = dialog as DialogNormal;
            normalDialog.onOk = OnDialogNormalOk;
        }
        private void OnDialogNormalOk(DialogBase dialog)
        {
        }

        private void OnValueChanged(Vector2 delta)
        {
            // Maps the scrollbar value to the first visible row, with value 1 at the top. Example:
            // content 4198, viewport 500 and value 0.5 give floor(3698*0.5/42) = 44. Redraws only
            // when the start changes and is not negative.
            float parentH = _lastRowPos - _scrollSize;
            int start = Mathf.FloorToInt(parentH * (1 - _scrollBar.value) / (_rowSize.y + _padding.vertical));

            if (start != _rowIndex && start >= 0)
            {
                Refresh(start);
                _rowIndex = start;
            }
        }
    }
}
