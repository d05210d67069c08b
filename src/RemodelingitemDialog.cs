/*
 * Represents one remodeling item row. Init fills the name, description and owned-count labels and
 * starts loading the item icon; MSInit also keeps the unit data and the full parts array. Tapping
 * the row creates a RemodelingDialog, passes the kept values into its InitMS when a unit is held,
 * and loads the same icon into the dialog's texture.
 */
using UnityEngine;
/// <summary>
/// 改造時の素材ダイアログ
/// </summary>
public class RemodelingItemDialog : MonoBehaviour {

	#region パネル部
	/// <summary>
	/// 名前
	/// </summary>
	[SerializeField]
	private UILabel nameLabel;
	/// <summary>
	/// 説明
	/// </summary>
	[SerializeField]
	private UILabel detailLabel;
	/// <summary>
	/// 所持数
	/// </summary>
	[SerializeField]
	private UILabel maxCountLabel;
	/// <summary>
	/// 所持アイテム数
	/// </summary>
	private int maxCount;
	/// <summary>
	/// 経験値量
	/// </summary>
	public int upvalue;
	/// <summary>
	/// 改造画像表２枚画面
	/// </summary>
	[SerializeField]
	private GameObject frontObject;
	/// <summary>
	/// 改造アイテムダイアログ
	/// </summary>
	[SerializeField]
	private RemodelingDialog remodelingDialog;
	/// <summary>
	/// 改造ユニットデータ
	/// </summary>
	Evmelio.Api.Remodeling.unit_data memoryUnit;
	/// <summary>
	/// 改造リスト
	/// </summary>
	Evmelio.Api.Remodeling.remodeling_parts[] parts;
	/// <summary>
	/// 改造アイテムタイプ
	/// </summary>
	private int type;
	/// <summary>
	/// 改造アイテムID
	/// </summary>
	private int thisItemId;
	/// <summary>
	/// アイテムIcon
	/// </summary>
	[SerializeField]
	UITexture iconTexture;
	#endregion

	void Start () {			
	}

	/// <summary>
	/// 初期化（MS改造）
	/// </summary>
	public void MSInit(int _type,int _itemId, string name, int _maxCount,string text,Evmelio.Api.Remodeling.unit_data _memryUnit,Evmelio.Api.Remodeling.remodeling_parts[] _parts)
	{		
		memoryUnit = _memryUnit;
		// The whole parts array is kept, not just this row's part, because RemodelingDialog.InitMS
		// searches it by item ID and type.
		parts = _parts;
		Init (_type,_itemId,name,text,_maxCount);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int _type, int itemId, string name, string text, int _maxCount)
	{
		type = _type;
		thisItemId = itemId;
		nameLabel.text		= name;
		detailLabel.text	= text;
		maxCountLabel.text	= _maxCount.ToString();
		maxCount			= _maxCount;
		// The icon is assigned in the load callback, not here.
		ItemSetAssetData (thisItemId, iconTexture);
	}

	/// <summary>
	/// アイテムボタンが押された時
	/// </summary>
	public void ItemUsageConfirmation()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		RemodelingDialog dialog = Instantiate(remodelingDialog) as RemodelingDialog;
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;

		// With no unit, the dialog is still created but InitMS is skipped, so its labels and
		// status stay unfilled.
		if (memoryUnit != null) {
			dialog.InitMS (type,thisItemId,nameLabel.text,detailLabel.text,maxCount,upvalue,memoryUnit,parts);
		}

		ItemSetAssetData(thisItemId, dialog.iconTexture);
	}

	/// <summary>
	/// 画像のセット
	/// </summary>
	void ItemSetAssetData (int itemId, UITexture targetTexture)
	{
		UnityEngine.Events.UnityAction<object, ConnectResponceInfo> action = (object downloadObject, ConnectResponceInfo info) => {
			// A null result, or one that is not a Texture, leaves the target texture and its
			// active state unchanged.
			if (downloadObject == null) {return;}
			Texture t = downloadObject as Texture;
			if (t != null) {
				targetTexture.mainTexture = t;
				targetTexture.gameObject.SetActive (true);
			}
			return;
		};
		
		// IDs are zero-padded to four digits: item 42 loads item_0042.png, while 12345 gives
		// item_12345.png.
		string fileName = string.Format ("item_{0:0000}.png", itemId);
		
		AssetManager.LoadCacheOrDownLoadObject (fileName, 
		                                        AssetManager.AssetBundleNameToVersion (fileName),
		                                        typeof (Texture), 
		                                        action, 
		                                        null,
		                                        "Image/card/" + "item",
		                                        null);
	}
}
