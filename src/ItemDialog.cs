/*
 * One row in the item list: Init shows the item's name, explanation and count, stores the value it
 * adds, and loads its icon. MSInit and PilotInit each keep either unit or pilot data and clear the
 * other, so a row holds at most one of them. Pressing the row opens a new ItemLimitBreakDialog,
 * initialised for whichever kind of data is held, and loads the same icon into that dialog's
 * texture.
 */
using UnityEngine;
using Evmelio.Manager;  
using Evmelio.Util;
using Evmelio.Common;



public class ItemDialog : MonoBehaviour {

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel detailLabel;

	[SerializeField]
	private UILabel maxCountLabel;

	private int maxCount;

	public int upvalue;

	[SerializeField]
	private GameObject frontObject;
	// 強化パネル呼び出す専用アイコンオブジェクト.

	[SerializeField]
	private ItemLimitBreakDialog itemLimitBreakDialog;
	// 確認ダイアログのプレハブ.

	private Evmelio.Api.TrainingItem.unit_data memoryUnit;
	private Evmelio.Api.TrainingItem.pilot_data memoryPilot;

	private int thisItemId;

	[SerializeField]
	private UITexture iconTexture;

	void Start () {





	}
	public void MSInit(int _itemId,string name, string text, int _maxCount , int _upValue ,Evmelio.Api.TrainingItem.unit_data _memryUnit){
		// Clearing the pilot data makes ItemUsageConfirmation take the MS path even if this row
		// was set up as a pilot before.
		memoryPilot = null;
		memoryUnit = _memryUnit;
		Init(_itemId , name,text , _maxCount, _upValue);

	}


	public void PilotInit(int _itemId,string name, string text, int _maxCount , int _upValue ,Evmelio.Api.TrainingItem.pilot_data _memryPilot){
		memoryUnit = null;
		memoryPilot = _memryPilot;
		Init(_itemId,name,text , _maxCount, _upValue);

	}

	/// <summary>
	/// When called directly, Init leaves the unit and pilot data as they are; if both are null, a
	/// press opens the dialog without initialising it.
	/// </summary>
	public void Init(int itemId, string name, string text, int _maxCount , int _upValue){

		this.thisItemId = itemId;
		this.nameLabel.text = name;
		this.detailLabel.text = text;
		this.maxCountLabel.text = _maxCount.ToString ();
		this.maxCount = _maxCount;
		this.upvalue = _upValue;

		ItemSetAssetData (thisItemId, iconTexture);
	}

	public void ItemUsageConfirmation() {

		SoundManager.Instance.LoadAndPlayUISE (SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName (), SingletonMonoBehaviour<AudioClipLoader>.Instance);

		// A new dialog is created on every press, at scale one and the local origin.
		ItemLimitBreakDialog obj = Instantiate(this.itemLimitBreakDialog) as ItemLimitBreakDialog;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		if (memoryUnit != null) {
			obj.InitMS(this.thisItemId, this.nameLabel.text, this.detailLabel.text, this.maxCount, this.upvalue, this.memoryUnit);
		} else if (memoryPilot != null) {
			obj.InitPilot(this.thisItemId, this.nameLabel.text, this.detailLabel.text, this.maxCount, this.upvalue, this.memoryPilot);
		}

		ItemSetAssetData (thisItemId, obj.iconTexture);
	}

	/** アイテムアセット情報を設定 */
	private void ItemSetAssetData(int itemId, UITexture targetTexture){
		
		// Only a non-null Texture is applied, and the target is switched on only then; any other
		// result leaves it untouched.
		UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo> completeAction = delegate(System.Object downloadObject , ConnectResponceInfo info) { 
			if( downloadObject == null)return;
			
			Texture texture = downloadObject as Texture;
			if (texture != null)
			{
				targetTexture.mainTexture = texture;
				targetTexture.gameObject.SetActive(true);
			}
		};

		// Item ids are zero-padded to four digits, so id 7 loads item_0007.png from the
		// Image/card/item path.
		string filePath = string.Format("item_{0:0000}.png", itemId);  
		AssetManager.LoadCacheOrDownLoadObject( filePath, 
		                                       AssetManager.AssetBundleNameToVersion (filePath),  
		                                       typeof(Texture), 
		                                       completeAction,
		                                       null,"Image/card/item",null );  
		
	}
}
