using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スクロールダイアログ
/// </summary>
namespace Evmelio.Dialog
{
	/// <summary>
	/// 通常のMessageダイアログ
	/// Message : 本文
	/// Ok      : OKボタン
	/// </summary>
	public class DialogScrollable : DialogBase
	{
		/// <summary>
		/// スクロールビュー
		/// </summary>
		[SerializeField] protected UIScrollView _scrollView;

		/// <summary>
		/// ダイアログタイトル
		/// </summary>
		[SerializeField] protected UILabel _uiTitle;

		/// <summary>
		/// コンテンツ
		/// </summary>
		[SerializeField] protected UIGrid _grid;

		[SerializeField] protected UIButton uiButton;

		/// <summary>
		/// 子供のリスト
		/// </summary>
		private List<Transform> _childList = new List<Transform>();

		/// <summary>
		/// OKボタン押した時のコールバック
		/// </summary>
		public OnOkCallback onOk;

		public string title
		{
			get { return _uiTitle.text; }
			set { _uiTitle.text = value; }
		}

		/// <summary>
		/// OKボタン押した時のイベント
		/// </summary>
		public void OnOk()
		{
			if (this.onOk != null)
			{
				this.onOk(this);
			}
			Close();
		}

		public override void Open()
		{
			this.gameObject.SetActive(true);
		}

		public override void Close()
		{
			// Clearing the list first keeps UpdateScrollItems from touching children that are
			// about to be destroyed.
			_childList.Clear();

			this.gameObject.SetActive(false);

			// コンテンツを削除する
			foreach (Transform child in _grid.transform)
			{
				// Destroy is deferred to frame end, so the grid still holds these children until
				// then.
				GameObject.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// 要素の追加
		/// </summary>
		/// <returns></returns>
		public GameObject AddObject(GameObject prefab_)
		{
			// The new item takes the grid's layer so the grid's camera renders it.
			GameObject go = NGUITools.AddChild(_grid.gameObject, prefab_);
			NGUITools.SetLayer(go, _grid.gameObject.layer);
			// Only items added here are positioned by UpdateScrollItems.
			_childList.Add(go.transform);
			return go;
		}

		/// <summary>
		/// スクロールビューを一番上に
		/// </summary>
		public void UpdateScrollViewToTop()
		{
			// Scroll bar value 0 is the top of the vertical range.
			_scrollView.verticalScrollBar.value = 0f;
		}

		/// <summary>
		/// スクロールアイテムを更新
		/// </summary>
		public void UpdateScrollItems()
		{
			float posY = 0f;

			foreach (var child in _childList)
			{
				var size = NGUIMath.CalculateRelativeWidgetBounds(child);
				
				// なぜか、Yだけ間が開くので調整
				child.localPosition = new Vector2(0f, posY);
				
				// Each item is stacked below the previous one by its bounds; e.g. extents.y 50 and
				// center.y -50 move the next item down by 100.
				posY += (-size.extents.y + size.center.y);
			}
		}

		public delegate void OnOkCallback(DialogBase dialogBase);
	}
}
