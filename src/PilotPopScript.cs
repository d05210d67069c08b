/*
 * Handles a pilot icon on the pilot select screen. A short press opens the pilot selection popup,
 * and a hold over 0.4 s opens the detail popup from Update. Start takes the base unit ID from
 * whichever of two managers sits on DockPilotSelectSceneScript, and subclasses may override Start.
 */
using UnityEngine;
using Evmelio.Common;

public class PilotPopScript : MonoBehaviour
{
	public GameObject msPilotDetailedPrefab;
	public GameObject pilotSelectPopPrefab;

	protected UILabel unitIDLabel;
	protected float mTime = 0;
	protected bool press = false;

	protected string base_pilot_id;

	virtual protected void Start()
	{
		var MSPilotSelect = GameObject.Find("DockPilotSelectSceneScript");
		// If the object or both managers are missing, base_pilot_id stays null.
		if (MSPilotSelect != null) {
			var ms_select_mng = MSPilotSelect.GetComponent<DockMSSelectSceneManager> ();
			var ms_pilot_select_mng = MSPilotSelect.GetComponent<DockPilotSelectSceneManager> ();
			if(ms_select_mng != null){
				base_pilot_id = ms_select_mng.user_unit_id;
			}else if(ms_pilot_select_mng != null){
				base_pilot_id = ms_pilot_select_mng.user_unit_id;
			}
		}

		unitIDLabel = this.gameObject.transform.FindChild("user_unit_id").GetComponent<UILabel>();
	}

	protected void Update()
	{
		if(this.press==true){
			UIScrollView sv = this.transform.parent.GetComponent<UIScrollView>();
			// スクロール中は長押しをキャンセル
			if (sv.isDragging){
				this.press = false;
				return;
			}
		
			mTime+= Time.deltaTime;
			// The hold fires here. ChkRelease then returns early because press has been cleared.
			if(mTime>0.4f){
				this.press=false;//多重でメソッド呼ばないように
				this.OnPressedIconButton();
			}
		}
	}

	//パイロット選択ポップアップ
	public void SelectPilotIcon()
	{
		PlayerPrefs.SetString("dock_pilot_user_unit_id", unitIDLabel.text);
		PlayerPrefs.SetString("dock_user_unit_id", base_pilot_id);

		Instantiate(pilotSelectPopPrefab);

		var tutorialPilotSelect = GameObject.Find ("MSPilotTutorialRoot(Clone)");
		if (tutorialPilotSelect != null) {
			// Advances the tutorial step only while the tutorial root clone exists in the scene.
			MSPilotTutorial.currentStep++;
		}
	}

	public void OnPressedIconButton(){
		SoundManagerScript.Instance.PlaySEonPushMSPilotIcon();

		PlayerPrefs.SetString("dock_user_unit_id", unitIDLabel.text);

		Instantiate(msPilotDetailedPrefab);
	}

	public void ChkPress(){
			this.press=true;
			mTime  =0;
	}
	
	public void ChkRelease(){
			if(this.press==false)return;
			this.press=false;
			if(mTime>0.4f){
			}else{
					SelectPilotIcon();
			}
	}
}
