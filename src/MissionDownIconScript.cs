/*
 * Handles one unit icon in the party screen and tells a short tap from a long press. ChkPress
 * starts a timer that Update advances each frame. After 0.4 s, if dragging is enabled and neither
 * scroll view is being dragged, a normal icon spawns a draggable clone through MakeCloneIcon,
 * while an "AtkIcon" is lifted out of its slot through SetDragModeToUpperIcon. ChkRelease undoes
 * either action when no drag started. A release under 0.4 s counts as a click: it invokes
 * onClickEvent when a DockUnitIcon is assigned, and otherwise OnpressedIcon opens a detail popup.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Evmelio.Event;

/* 下部ドロップアイコン
* クリックされて詳細ポップアップ表示
*/
public class MissionDownIconScript : MonoBehaviour {

	// 他のプレハブなどで使用する
	// pilotSelectLevel は ms_detail.prefab から受け渡し用     
	public String pilotSelectLevel;
	
	// api_nameを複数のオブジェクトやダウンロード時に分岐使用するための変数     
	[NonSerialized]
	public string apiChange;

	[NonSerialized]
	public GameObject msPilotDetailedPrefab;
	[NonSerialized]
	public GameObject leaderChgPopPrefab;
	[NonSerialized]
	public GameObject cloneIconGameObject;
	[NonSerialized]
	public Transform parentPartySlot;

	[SerializeField]
	protected DockUnitIcon _dockUnitIcon;

	/// <summary>
	/// Seconds since ChkPress, compared against 0.4 in both Update and ChkRelease.
	/// </summary>
	float   mTime;
    // プレス中のフラグ
    bool    press = false;
	/// <summary>
	/// True while an "AtkIcon" sits under the drag root; ChkRelease uses it together with
	/// parentPartySlot to put the icon back.
	/// </summary>
	bool upperIconPressed = false;

	protected bool _dragEnabled = true;
	public bool dragEnabled{
		get{return _dragEnabled;}
		set{ _dragEnabled = value;}
	}

	public bool UpperIconPressed{
		get{return upperIconPressed;}
		set{upperIconPressed = value;}
	}

	private GameObject _blockGameObject;
	
	public UnityEvent<DockUnitIcon> onClickEvent = new OnClickEvent<DockUnitIcon>();
	
	MissionPartyManager _missionPartyManager;

	private void Awake(){
		_blockGameObject = transform.Find("Block").gameObject;
		_missionPartyManager = GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>();
	}

	private void Update(){
		if(press){
			MissionPartyManager mpManager = _missionPartyManager;
			// Scrolling either view cancels the press, so a scroll gesture never turns into a long
			// press or a click.
			if(mpManager.upperScrollView.isDragging || mpManager.bottomScrollView.isDragging){
				press = false;
				return;
			}
			
			mTime += Time.deltaTime;
			if(mTime > 0.4f && _dragEnabled){
				// press is cleared once the threshold is passed, so this branch runs only once per
				// press, and ChkRelease then fires no click.
				press = false;
				if(_blockGameObject.activeInHierarchy){
					return;
				}

				// A normal icon makes at most one clone per hold, because a non-null
				// cloneIconGameObject blocks a second one.
				if(!transform.tag.Equals("AtkIcon") && cloneIconGameObject== null){
					cloneIconGameObject = MakeCloneIcon();
				}
				else if(transform.tag.Equals("AtkIcon")){
					if(UICamera.currentTouch != null && UICamera.currentTouch.dragStarted){
						return;
					}
					SetDragModeToUpperIcon();
				}

			}
		}
	}

	public void SetPress(bool isItPress){
		press = isItPress;
	}

	public void ChkPress(){
		press = true;
		mTime = 0;
	}

	public void ChkRelease(){
		// A clone that was never dragged is thrown away on release. The original's Lock is
		// cleared here as well.
		if(cloneIconGameObject != null){
				// A clone that was dragged is kept, and only the reference to it is dropped.
				if(!UICamera.currentTouch.dragStarted){
					transform.Find("Lock").transform.gameObject.SetActive(false);
					NGUITools.Destroy(cloneIconGameObject);
				}
			cloneIconGameObject = null;
		}
		else if(upperIconPressed && transform.tag.Equals("AtkIcon")){
			upperIconPressed = false;
			if(!UICamera.currentTouch.dragStarted){
				// This undoes the +10, +10 offset from SetDragModeToUpperIcon and returns the icon
				// to the slot saved there.
				transform.localPosition = new Vector3(transform.localPosition.x-10, transform.localPosition.y -10, 0);
				transform.SetParent(parentPartySlot);
				parentPartySlot = null;
			}
		}

		if(!press){
			return;
		}
			
		press = false;
		if(mTime < 0.4){ 
			if(_dockUnitIcon != null){
				onClickEvent.Invoke(_dockUnitIcon);
			}else{
				OnpressedIcon ();
			}
		}	
	}

	public GameObject MakeCloneIcon(){
		UIDragDropRoot drdRoot = NGUITools.FindInParents<UIDragDropRoot>(transform.parent);
		UIDragDropRoot.root = drdRoot.transform;
		// The copy is placed under the same parent first, then moved under the drag root. Its +10,
		// +10 offset matches the -10 that ChkRelease applies, and the original icon's Lock child
		// is shown while the clone exists.
		GameObject obj = NGUITools.AddChild(transform.parent.gameObject, base.gameObject);
		MissionPartyManager mpManager = GameObject.Find("MissionPartyManager").GetComponent<MissionPartyManager>();
		mpManager.origin_icon = this.gameObject;
		mpManager.origin_icon.transform.Find("Lock").transform.gameObject.SetActive(true);
		obj.transform.localPosition = new Vector3(transform.localPosition.x+10, transform.localPosition.y+10, 0);
		obj.transform.localRotation = transform.localRotation;
		obj.transform.localScale = transform.localScale;
		DockUnitIcon dockClick = obj.GetComponent<DockUnitIcon>();
		dockClick.userUnitId = obj.GetComponent<DockIconUnitData>().userUnitId.ToString();
		UIButtonColor btnColor = obj.GetComponent<UIButtonColor>();
		
		if(btnColor != null){
			btnColor.defaultColor = GetComponent<UIButtonColor>().defaultColor;
		}
		
		if(UIDragDropRoot.root != null){
			obj.transform.parent = UIDragDropRoot.root;
		}
		// Whatever happened with UIDragDropRoot.root above, the clone ends up under drdRoot.
		obj.transform.parent = drdRoot.transform;
		return obj;
	}

	public void SetDragModeToUpperIcon(){
		// The slot is saved here so that ChkRelease can put the icon back when no drag starts.
		parentPartySlot = this.transform.parent;
		UIDragDropRoot dragRoot = NGUITools.FindInParents<UIDragDropRoot>(MissionPartyManager.Instance.upperScrollView.transform.parent);
		UIDragDropRoot.root = dragRoot.transform;
		this.transform.SetParent(UIDragDropRoot.root);
		upperIconPressed = true;
		this.transform.localPosition = new Vector3(transform.localPosition.x+10, transform.localPosition.y+10, 0);
	}

	// 押された時に機体詳細ポップアップを表示
	public void OnpressedIcon() {

		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_MENU_BUTTON.GetSoundName(), AudioClipLoader.Instance);
		
		var userUnitIdStr = transform.Find("user_unit_id").GetComponent<UILabel>().text;
		// Stores the id read from the child label under the key that MSSkillDelPopScript reads
		// back.
		PlayerPrefs.SetString ("dock_user_unit_id", userUnitIdStr);

		GameObject obj = null;
		// The "AtkIcon" and "AtkIcon_Set" tags open the leader-change popup; any other tag opens
		// the unit-and-pilot detail popup.
		if (tag == "AtkIcon" || tag == "AtkIcon_Set") {
			obj = (GameObject)Instantiate (leaderChgPopPrefab);
		}else{
			obj = (GameObject)Instantiate (msPilotDetailedPrefab);
		}
		var msPilotDelPanel_Top = obj.GetComponentInChildren<DockDetailPopupScript>();
		if (msPilotDelPanel_Top != null && !string.IsNullOrEmpty(pilotSelectLevel)) {
			msPilotDelPanel_Top.pilotSelectLevel = pilotSelectLevel;
		}
	}
}
