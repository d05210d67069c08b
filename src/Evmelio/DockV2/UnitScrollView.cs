/*
 * Shows units in a scrolling grid that recycles a fixed pool of icon views. Start creates two rows
 * more than fit on screen and lays them out. Each vertical scrollbar change turns the bar value
 * into top and bottom row indices, and for every row crossed it sets _rowIndex and fires an
 * internal culled event. That event's handler moves one row of icons to the other end of the grid
 * and rebinds them to the matching units. Icon input events are relayed through one UnityEvent per
 * UnitScrollViewEventState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Evmelio;
using Evmelio.View;
using Evmelio.Api.Unit;
using Evmelio.Api.Common;
using Evmelio.Event.UnitScrollView;

namespace Evmelio.DockV2
{
	public class UnitScrollView : Evmelio.View.BaseNGUIView
	{
		/// <summary>
		/// When set, Start replaces any bound data with unitCount generated units.
		/// </summary>
		[SerializeField] public bool useMockData = false;
		[SerializeField, HideInInspector] public UIScrollView uiScrollView;
		[SerializeField, HideInInspector] public UIWidget uiBackgroundWidget;
		[SerializeField, HideInInspector] public GameObject pfUnitIconView;
		[SerializeField] protected Transform _gridT;
		/// <summary>
		/// Also sets the scroll length in Start, apart from the bound array's length.
		/// </summary>
		public int unitCount = 100;
		public UIWidget.Pivot layoutType = UIWidget.Pivot.Center;
		public Vector2 itemSize = new Vector2(100f, 100f);
		public int numOfViewInRow = 5;
		/// <summary>
		/// Overwritten in Start from height, spaceY and numOfViewInRow.
		/// </summary>
		public int maxVisibleCount = 30;
		public Vector4 margin = Vector4.zero;
		public int spaceX = 100;
		public int spaceY = 100;
		public bool destroyClone = true;

		/// <summary>
		/// Rows in the icon pool; numOfVisibleRows is the rows that fit, always two fewer.
		/// </summary>
		private int numOfRows;
		private int numOfVisibleRows;
		/// <summary>
		/// Row handed from OnScrollValueChanged to the culled handlers, set just before each event
		/// fires.
		/// </summary>
		private int _rowIndex;
		private int _lastTopIndex;
		private int _lastBottomIndex;
		private int _topIndex;
		private int _bottomIndex;
		private int _colomnCount;
		private int _maxScrollY;
		/// <summary>
		/// Rows the top can travel across the scroll range; the bar value 0..1 times this gives the
		/// top row.
		/// </summary>
		private float _scrollRateY;
		private float _lastScrollValue;
		/// <summary>
		/// Set at the end of Start, so OnEnable adds the scrollbar listener only on later enables,
		/// Start having added it the first time.
		/// </summary>
		private bool _started;
		private Unit[] _unitDatas;

		// Events
		protected Dictionary<UnitScrollViewEventState, UnitScrollViewEvent> _eventDic;

		// ドラッグ＆ドロップ機能が有効かどうか
		public bool dragDropEnabled;

		public override float width
		{
			get { return uiScrollView.panel.width; }
			// The clip offset is read before SetRect and written back after it, the scroll view
			// returns to the origin, and the background widget takes the new width.
			set
			{
				var cor = uiScrollView.panel.clipOffset;
				var w = uiScrollView.panel.width;
				var h = uiScrollView.panel.height;
				uiScrollView.panel.SetRect(0, 0, value, h);
				uiScrollView.panel.clipOffset = cor;
				uiScrollView.transform.localPosition = Vector3.zero;
				uiBackgroundWidget.width = (int)value;
			}
		}
		public override float height
		{
			get { return uiScrollView.panel.height; }
			set
			{
				var cor = uiScrollView.panel.clipOffset;
				var w = uiScrollView.panel.width;
				var h = uiScrollView.panel.height;
				uiScrollView.panel.SetRect(cor.x, cor.y, w, value);
				uiScrollView.panel.clipOffset = cor;
				uiScrollView.transform.localPosition = Vector3.zero;
				uiBackgroundWidget.height = (int)value;
			}
		}

		public UIScrollView.Movement movement
		{
			get { return uiScrollView.movement; }
			set { uiScrollView.movement = value; }
		}

		protected void Awake()
		{
			// One event per enum value is created up front, so the relay handlers below can index
			// _eventDic directly.
			_eventDic = new Dictionary<UnitScrollViewEventState, UnitScrollViewEvent>();
			foreach(var state in Enum.GetValues(typeof(UnitScrollViewEventState)))
			{
				_eventDic.Add((UnitScrollViewEventState)state, new UnitScrollViewEvent());
			}
		}

		protected void OnEnable()
		{
			AddEventListener(UnitScrollViewEventState.OnScrollLeastItemCulled, OnScrollLeastItemCulled);
			AddEventListener(UnitScrollViewEventState.OnScrollMostItemCulled, OnScrollMostItemCulled);
			if (_started)
			{
				EventDelegate.Add(uiScrollView.verticalScrollBar.onChange, OnScrollValueChanged);
			}
		}

		protected void OnDisable()
		{
			EventDelegate.Remove(uiScrollView.verticalScrollBar.onChange, OnScrollValueChanged);
			RemoveEventListener(UnitScrollViewEventState.OnScrollLeastItemCulled, OnScrollLeastItemCulled);
			RemoveEventListener(UnitScrollViewEventState.OnScrollMostItemCulled, OnScrollMostItemCulled);
		}

		public void BindData(ref Unit[] data_)
		{
			// Keeps the caller's array itself, not a copy, so icons read its current elements
			// whenever a row is rebound; it must be set before Start, which reads its Length.
			_unitDatas = data_;
		}

		// 擬似的にデータを作る
		private Unit[] MockBuildUnitData(int unitCount_)
		{
			// Also stores the array in _unitDatas; ids start at 3000, level equals the index, and
			// the other stats come from Random.Range with an exclusive upper bound.
			_unitDatas = new Unit[unitCount_];
			for (int i = 0; i < unitCount_; i++)
			{
				Unit unit_ = new Unit();
				unit_.unit_id		= i + 3000;
				unit_.attack		= UnityEngine.Random.Range(1, 100000);
				unit_.rarity		= UnityEngine.Random.Range(0, 13);
				unit_.rank			= UnityEngine.Random.Range(0, 9999);
				unit_.ms_type		= UnityEngine.Random.Range(0, 8);
				unit_.level			= i;
				_unitDatas[i]		= unit_;
			}
			return _unitDatas;
		}

		protected void Start()
		{
			if (useMockData)
			{
				_unitDatas = this.MockBuildUnitData(unitCount);
			}

			float contentWidth = width - margin.x - margin.z;
			float contentHeight = height - margin.y - margin.w;
			float x = margin.x;
			float y = -margin.y;
			// Example: height 600, spaceY 100 and 5 per row give maxVisibleCount 30, numOfRows (30
			// + 10) / 5 = 8 and numOfVisibleRows 6, so the pool holds 40 icons.
			maxVisibleCount = Mathf.FloorToInt(height/spaceY * numOfViewInRow);
			numOfRows = (maxVisibleCount + numOfViewInRow*2)/numOfViewInRow;
			numOfVisibleRows = maxVisibleCount / numOfViewInRow;
			// Icons are placed row by row from (margin.x, -margin.y), moving spaceX right per
			// column and spaceY down per row; their names are 1-based.
			for (int row = 0; row < numOfRows; row++)
			{
				for (int col = 0; col < numOfViewInRow; col++)
				{
					var g = NGUITools.AddChild(_gridT.gameObject, pfUnitIconView);
					var uiWidget = g.GetComponent<UIWidget>();
					var unitIconView = g.GetComponent<Evmelio.View.NGUIUnitIconView>();
					var id = numOfViewInRow * row + col;
					uiWidget.width = (int)itemSize.x;
					uiWidget.height = (int)itemSize.y;
					g.transform.localPosition = new Vector3(x, y, 0f);
					g.name = string.Format("NGUIUnitIconView_{0}", numOfViewInRow * row + col + 1);
					unitIconView.UpdateView((id >= _unitDatas.Length) ? null : _unitDatas[id]);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.LongPress, OnLongPressItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Press, OnPressItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Release, OnReleaseItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Select, OnSelectItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Deselect, OnDeselectItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.DragOver, OnDragOverItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.DragOut, OnDragOutItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Tap, OnTapItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.DoubleTap, OnDoubleTapItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.DragStart, OnDragStartItem);
					unitIconView.AddEventListener(Evmelio.Event.UnitIconViewClickEventState.Drop, OnDropItem);

					// ドラッグ＆ドロップを設定
					unitIconView.dragDropEnabled = dragDropEnabled;
					unitIconView.destroyClone = destroyClone;

					// ドラッグ＆ドロップ
					// DragStart and Drop are already registered above for every icon.
					x += spaceX;
				}
				x = margin.x;
				y -= spaceY;
			}

			// センター表示
			var region = uiScrollView.panel.baseClipRegion;
			// The clip region is reset to the origin and offset by half the width, and the scroll
			// view is placed at the negative of that offset, so the grid's left edge at local x 0
			// lines up with the panel's left edge.
			region.x = 0f;
			region.y = 0f;
			uiScrollView.panel.baseClipRegion = region;
			uiScrollView.panel.clipOffset = new Vector2(width*0.5f, 0f);
			uiScrollView.SetDragAmount(0, 0, true);
			uiScrollView.panel.SetDirty();
			uiScrollView.transform.localPosition = new Vector3(-uiScrollView.panel.clipOffset.x, -uiScrollView.panel.clipOffset.y, 0f);

			// Example: unitCount 100 at 5 per row gives 20 rows; with zero margins and itemSize.y
			// 100, maxLimitY is 2000 - 50 - 50 = 1900, and at height 600 _scrollRateY is (1900 -
			// 600) / 100 = 13.
			_colomnCount = Mathf.CeilToInt((float)unitCount / (float)numOfViewInRow);
			var maxLimitY = _colomnCount * spaceY + (margin.y - itemSize.y*0.5f) + (margin.w - itemSize.y*0.5f);
			_maxScrollY = Mathf.Max((int)height, (int)maxLimitY);
			_scrollRateY = (_maxScrollY - height) / spaceY;
			// Matches the bar at value 0, where the bottom row is numOfVisibleRows.
			_lastBottomIndex = Mathf.FloorToInt(_scrollRateY * 0f) + numOfVisibleRows;
			uiBackgroundWidget.width = (int)width;
			uiBackgroundWidget.height = _maxScrollY;

			// イベントを登録.
			EventDelegate.Add(uiScrollView.verticalScrollBar.onChange, OnScrollValueChanged);
			_started = true;
		}

		public override void UpdateView(object model_)
		{
		}

		// スクロールバーの値が変わる度に呼ばれる
		private void OnScrollValueChanged()
		{
			UnitScrollViewEventState state;
			var value = uiScrollView.verticalScrollBar.value; // .0 ~ 1.0
			// Example with _scrollRateY 13 and numOfVisibleRows 6: at value 0.1 the top row is
			// floor(1.3) = 1 and the bottom row 7.
			_topIndex = Mathf.FloorToInt(_scrollRateY * value);
			_bottomIndex = Mathf.FloorToInt(_scrollRateY * value) + numOfVisibleRows;
			// Equal values take the upward branch, where nothing fires because the bottom row
			// cannot have dropped.
			if (value > _lastScrollValue)
			{
				// scroll bar down direction.
				state = UnitScrollViewEventState.OnScrollLeastItemCulled;
				if (_topIndex > _lastTopIndex)
				{
					// Fires once for each row newly passed at the top, in order; from value 0 to
					// 0.1 that is one event with _rowIndex 1.
					for (int i=_lastTopIndex+1; i<_topIndex+1; i++)
					{
						_rowIndex = i;
						_eventDic[state].Invoke(null);
					}
				}
				_lastTopIndex = _topIndex;
				_lastBottomIndex = _bottomIndex;
			}
			else
			{
				// scroll bar up direction.
				state = UnitScrollViewEventState.OnScrollMostItemCulled;
				if (_bottomIndex < _lastBottomIndex)
				{
					// Fires once for each row newly exposed at the top, nearest first; from 0.1
					// back to 0 the bottom goes from 7 to 6, so i is 6 and _rowIndex 0.
					for (int i=_lastBottomIndex-1; i>_bottomIndex-1; i--)
					{
						_rowIndex = i-numOfVisibleRows;
						_eventDic[state].Invoke(null);
					}
				}
				_lastTopIndex = _topIndex;
				_lastBottomIndex = _bottomIndex;
			}
			_lastScrollValue = value;
		}

		/// <summary>
		/// Handles downward scrolling: the first numOfViewInRow children, the topmost pool row,
		/// move to the end and are placed numOfRows - 1 rows below _rowIndex; with _rowIndex 1 and
		/// 8 pool rows that is row 8, showing units 40 to 44 at 5 per row.
		/// </summary>
		protected void OnScrollLeastItemCulled(NGUIUnitIconView view_)
		{
			float x = margin.x;
			float y = -(spaceY * (_rowIndex + numOfRows - 1) + margin.y);
			int tmpIndex = (_rowIndex + numOfRows - 1) * numOfViewInRow;
			for (int i=0; i<numOfViewInRow; i++)
			{
				var t = _gridT.GetChild(0);
				var u = t.GetComponent<NGUIUnitIconView>();
				// Icons past the end of the data are hidden rather than rebound.
				var show = tmpIndex + i < _unitDatas.Length;
				t.SetAsLastSibling();
				t.localPosition = new Vector3(x, y, 0f);
				t.gameObject.name = string.Format("NGUIUnitIconView_{0}", numOfViewInRow* _rowIndex + i + 1);
				if (show)
				{
					u.UpdateView(_unitDatas[tmpIndex + i]);
				}
				t.gameObject.SetActive(show);
				x += spaceX;
			}
		}

		/// <summary>
		/// Handles upward scrolling: the last child is taken numOfViewInRow times, moved to the
		/// front at row _rowIndex, rebound to the units from numOfViewInRow * _rowIndex onward and
		/// shown again.
		/// </summary>
		protected void OnScrollMostItemCulled(NGUIUnitIconView view_)
		{
			float x = margin.x;
			float y = -(spaceY * _rowIndex + margin.y);
			int index = _gridT.childCount-1;
			for (int i=0; i<numOfViewInRow; i++)
			{
				var t = _gridT.GetChild(index);
				var u = t.GetComponent<NGUIUnitIconView>();
				t.SetAsFirstSibling();
				t.localPosition = new Vector3(x, y, 0f);
				t.gameObject.name = string.Format("NGUIUnitIconView_{0}", numOfViewInRow* _rowIndex + i + 1);
				u.UpdateView(_unitDatas[numOfViewInRow*_rowIndex + i]);
				t.gameObject.SetActive(true);
				x += spaceX;
			}
		}

		// Pressed.
		protected void OnPressItem(NGUIUnitIconView view_)
		{
			// Each relay forwards the icon to the event of the matching state, which Awake
			// created.
			_eventDic[UnitScrollViewEventState.Press].Invoke(view_);
		}

		// Released.
		protected void OnReleaseItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.Release].Invoke(view_);
		}

		// Selected.
		protected void OnSelectItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.Select].Invoke(view_);
		}

		// Deselected.
		protected void OnDeselectItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.Deselect].Invoke(view_);
		}
		
		// DragOver.
		protected void OnDragOverItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.DragOver].Invoke(view_);
		}
		
		// DragOut.
		protected void OnDragOutItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.DragOut].Invoke(view_);
		}

		// LondPressed.
		protected void OnLongPressItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.LongPress].Invoke(view_);
		}

		// Tap
		protected void OnTapItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.Tap].Invoke(view_);
		}

		// DoubleTap
		protected void OnDoubleTapItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.DoubleTap].Invoke(view_);
		}

		// DragStart
		protected void OnDragStartItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.DragStart].Invoke(view_);
		}

		// Drop
		protected void OnDropItem(NGUIUnitIconView view_)
		{
			_eventDic[UnitScrollViewEventState.Drop].Invoke(view_);
		}

		protected override void OnDestroy()
		{
			for (int i=0; i<uiScrollView.transform.childCount; i++)
			{
				Destroy(uiScrollView.transform.GetChild(0));
			}
			foreach(var e in _eventDic)
			{
				// Drops every subscriber of every event before the map is emptied.
				e.Value.RemoveAllListeners();
			}
			_eventDic.Clear();
		}

		public void AddEventListener(UnitScrollViewEventState state_, UnityAction<NGUIUnitIconView> action_)
		{
			// Creates the event on demand, so subscribing works even for a state the map lacks.
			if (! _eventDic.ContainsKey(state_))
			{
				_eventDic[state_] = new UnitScrollViewEvent();
			}
			_eventDic[state_].AddListener(action_);
		}

		public void RemoveEventListener(UnitScrollViewEventState state_, UnityAction<NGUIUnitIconView> action_)
		{
			// Removing from a state with no entry does nothing.
			if (_eventDic.ContainsKey(state_))
			{
				_eventDic[state_].RemoveListener(action_);
			}
		}

		public void ChangeState()
		{
		}

		public void SetSize(Vector2 vec2_)
		{
		}

		public void SetWidth(float width_)
		{
		}

		public void SetHeight(float height_)
		{
		}

		public void SetEnabled(bool enabled_)
		{
		}
	}
}
