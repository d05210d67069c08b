/*
 * Displays one table row as a clickable button. UpdateView writes the row's string cells into the
 * text and colours the row by selection. A click raises onSelect with the row's index;
 * ScrollViewVertical pools these views and rewires their listeners on every refresh.
 */
using Momo.Events;
using Momo.View.SQLite;
using UnityEngine;
using UnityEngine.UI;

namespace Momo.View.SQLite
{
    public class RowView : BaseView
    {
        public RectTransform rectT;
        [SerializeField] public Text _uiText;
        [SerializeField] protected Image _uiImage;
        [SerializeField] protected Button _uiButton;
        [SerializeField] protected Color _highlightClr;
        
        // === public === //
        public RowSelectEvent onSelect = new RowSelectEvent();

        // === private === //
        private object[] _cacheModel = null;
        /// <summary>
        /// With _cacheModel, these decide whether UpdateView can skip a redraw.
        /// </summary>
        private int _index = 0;
        private int _selectedRowIndex = 0;

        // === methods === //
        public void RemoveAllListeners()
        {
            onSelect.RemoveAllListeners();
        }

        public void RemoveListener(UnityEngine.Events.UnityAction<int> callback_)
        {
            onSelect.RemoveListener(callback_);
        }

        public void AddListener(UnityEngine.Events.UnityAction<int> callback_)
        {
            onSelect.AddListener(callback_);
        }

        public void OnClick()
        {
            // Raises the index from the last UpdateView.
            onSelect.Invoke(_index);
        }

        /// <summary>
        /// The row is redrawn only when a different array instance, index or selection is passed.
        /// If the same array comes back with the same index and selection, nothing changes.
        /// </summary>
        public void UpdateView(int index_, object[] row_, int count_ = 0, int selectedRowIndex_ = 0)
        {
            // A null row leaves the view unchanged.
            if (row_ == null)
            {
                return;
            }
            if (row_ == _cacheModel && index_ == _index && selectedRowIndex_ == _selectedRowIndex)
            {
                return;
            }
            _index = index_;
            _cacheModel = row_;
            _selectedRowIndex = selectedRowIndex_;

            string s = string.Empty;
            // Only the first count_ cells are read, non-string cells are skipped, and each string
            // is followed by a space. Example: cells {"A", 3, "B"} with count_ 3 give "A B ";
            // count_ 0 gives empty text.
            for (int i = 0; i < count_; i++)
            {
                if (_cacheModel[i] is string)
                {
                    s += _cacheModel[i] + " ";
                }
            }

            _uiText.text = s;

            // The selected row gets the highlight colour with white text; other rows get the
            // button's normal colour with black text.
            if (index_ == selectedRowIndex_)
            {
                _uiImage.color = _highlightClr;
                _uiText.color = Color.white;
            }
            else
            {
                _uiImage.color = _uiButton.colors.normalColor;
                _uiText.color = Color.black;
            }
        }

        public void SetActive(bool flg)
        {
            gameObject.SetActive(flg);
        }

        void Start()
        {
            // The button is hooked once here; the onSelect listeners are what the owner replaces.
            _uiButton.onClick.AddListener(OnClick);
        }
    }
}
