using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 改造情報
/// </summary>
public class DockRemodelingSaveValue
{
	/// <summary>
	/// 改造ユニットid
	/// </summary>
	public long memory_user_unit_id;
	/// <summary>
	/// アイテムリスト
	/// </summary>
	public List<Dictionary<string, int>> item_list = new List<Dictionary<string, int>>();
	/// <summary>
	/// 現在の値
	/// </summary>
	public List<Dictionary<string, int>> item_list_now = new List<Dictionary<string, int>>();
	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public int item_type;
	/// <summary>
	/// アイテムID
	/// </summary>
	public int item_id;

	/// <summary>
	/// シングルトン
	/// </summary>
	private static DockRemodelingSaveValue _instance;

	/// <summary>
	/// シングルトン実態
	/// </summary>
	public static DockRemodelingSaveValue instance {
		// The getter creates the shared instance lazily, so readers never see null.
		get {
			if (_instance == null) {
				_instance = new DockRemodelingSaveValue();
			}
			
			return _instance;
		}
		set {
			if (_instance == null)
			{
				_instance = new DockRemodelingSaveValue();
			}

			// The assigned value replaces the instance as given; a null assignment makes the next
			// get build a fresh empty one.
			_instance = value;
		}
	}
}
