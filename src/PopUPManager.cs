/*
 * Drives the viewer's settings popup and the screenshot-to-SNS flow. PushPopUPButton builds the
 * popup from a prefab unless an animation is playing, stops camera input, draws the toggle states,
 * wires the buttons, and starts LoadBgImages. LoadBgImages downloads one thumbnail per background
 * entry, lays them out in a row, then hooks FieldSelect to the carousel and centers on the last
 * used field. Each toggle flips a flag on the camera or view controller and redraws all knobs
 * through UpdateButton. PushBackButton restores input and destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Evmelio.Common;
using Evmelio.Manager;
using Evmelio.Controller.Common;

public class PopUPManager : MonoBehaviour {

	/// <summary>
	/// Null until PushPopUPButton creates it. Most handlers below read it without a check, so they
	/// assume the popup is open.
	/// </summary>
	SettingPopupModeAnimation settingPopup;
	ShutterDialog shutterDialog;
	[SerializeField] SettingPopupModeAnimation settingPopupPrefab;
	[SerializeField] ShutterDialog shutterDialogPrefab;
	[SerializeField] MSViewCameraController cameraManager;
	[SerializeField] MSViewCameraController playerCameraManager;
	[SerializeField] GameObject controlField;
	[SerializeField] GameObject closeButton;
	[SerializeField] UIButton CaptureButton;
	[SerializeField] UIButton OptionButton;
	[SerializeField] MSViewLoadingController loadingController;
	[SerializeField] MSViewController msViewController;

	public GameObject moveHandleObject;

	public GameObject modeBtn;
	[SerializeField] UISprite playBackBtn;
	[SerializeField] UISprite animPauseBtn;
	[SerializeField] UISprite modeChangeBtn;
	[SerializeField] UISprite optionGrayScaleBtn;
 
	public bool isCreatedSNSController = false;
	[SerializeField] UISprite PlayBackGrayEffect;
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
	// Methods
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	

	private IEnumerator LoadBgImages() {
		// Captured locally so that the callback and the loop test the instance this coroutine
		// started with. A destroyed Unity object compares equal to null, which ends the work once
		// the popup is closed.
		SettingPopupModeAnimation popup = settingPopup;
		
		// When the server's paths differ from the stored available list, the stored list is
		// overwritten with the current paths.
		if (ModelBackgroundList.IsDifference()) {
			SaveBgData.SetAvailableField();
		}
		
		// Shared with every callback and advanced only after a thumbnail is placed. Example: with
		// three entries where the second fails, the two placed thumbnails sit at x = 0 and x =
		// 300.
		float Xpos = 0;
		foreach (var bgData in ModelBackgroundList.bgList) {

		// Each load is yielded before the next entry starts, so BgThumbnailList is filled in
		// bgList order. Left and right navigation relies on that order.
		yield return AssetManager.LoadCacheOrDownLoadObject( bgData.thumbnailLoadingPass, 
			                         AssetManager.AssetBundleNameToVersion(bgData.thumbnailLoadingPass), 
			                         typeof(Texture), 
				(downloadObject, info) => {
					//----ロード完了時のコールバック----
					if (popup == null) {
						return;
					}
					if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK) {
						Debug.LogError ("---------- LoadMetaData_CallBack error ----------");
						Debug.LogError ("    statusCode:" + info.statusCode);
						Debug.LogError ("    infoText:" + info.infoText);
						return;
					}
				
				
				
				            		Texture thumbnail = downloadObject as Texture;
			            		Background bgThumbnail = Instantiate<Background>(popup.BgThumbnail);
			            		bgThumbnail.name = bgData.name;
			            		bgThumbnail.thumbnailLoadingPass =  bgData.thumbnailLoadingPass;
			            		bgThumbnail.backgroundLoadingPass = bgData.backgroundLoadingPass;
			            		bgThumbnail.gameObject.GetComponent<UITexture>().mainTexture = thumbnail;
			            		bgThumbnail.transform.parent = popup.FieldWrap.transform;
			            		bgThumbnail.transform.localScale = new Vector3(1f,1f,1f);
			            		bgThumbnail.transform.localPosition = new Vector3(Xpos,0,0);
			            		// The NEW badge shows only for fields whose loading path is not
			            		// yet in UsedFieldList.
			            		if (SaveBgData.GetUsedFieldList().Contains(bgThumbnail.backgroundLoadingPass)) {
			            			bgThumbnail.NewPop.SetActive(false);
			            		} else {
			            			bgThumbnail.NewPop.SetActive(true);
			            		}
			            		popup.BgThumbnailList.Add(bgThumbnail);
			            		Xpos += 300;
						},
				null,
				null,
				"Dummy/Battle/texture_dummy"
			);
			if (popup == null) {
				yield break;
			}
		
		}
		// Assigned only after all thumbnails exist, so centering during loading does not call
		// FieldSelect.
		popup.FieldCenterOnChild.onCenter = FieldSelect;
		//----最後に見たFieldを指定する----
		Transform firstField = GetFirstField(popup.BgThumbnailList,PlayerPrefs.GetString("LastFieldName"));
		if (firstField != null) {
			popup.FieldCenterOnChild.CenterOn(firstField);
		}
	}
	
	private void PushLeftFiledSelectButton() {
		
		//----ロード中なら処理を通さない----
		if (loadingController.CheckLoadingData()) {
			return;
		}
		
		
		// The step is taken from the stored last field rather than from the thumbnail currently
		// centered.
		Transform target = GetLeftTranceform(settingPopup.BgThumbnailList,SaveBgData.GetLastField());
		if (target != null) {
			settingPopup.FieldCenterOnChild.CenterOn(target);
		}
	}
	
	private void PushRightFiledSelectButton() {
		//----ロード中なら処理を通さない----
		if (loadingController.CheckLoadingData()) {
			return;
		}
		
		Transform target = GetRightTranceform(settingPopup.BgThumbnailList,SaveBgData.GetLastField());
		if (target != null) {
			settingPopup.FieldCenterOnChild.CenterOn(target);
		}
	}
	
	/// <summary>
	/// Clamps at the ends: on the last item it returns that same item. Returns null if no item matches
	/// name.
	/// </summary>
	public Transform GetRightTranceform(List<Background> bgList, string name) {
		
		Background returnBG = null;
		
		// The loop does not stop at the first match, so with duplicate paths the last match
		// decides.
		for (int i=0; i < bgList.Count; i++) {
			if (bgList[i].backgroundLoadingPass == name) {
				if (i != bgList.Count-1) {
					returnBG = bgList[i+1];
				}else {
					returnBG = bgList[i];
				}
			}
		}
		if (returnBG == null) {
			return null;
		}
			

		return returnBG.gameObject.transform;
	}

	/// <summary>
	/// Mirror of GetRightTranceform that clamps at the start. Example: with [space, city, desert],
	/// "city" gives space and "space" gives space. An unknown name gives null.
	/// </summary>
	public Transform GetLeftTranceform(List<Background> bgList, string name) {
		
		Background returnBG = null;

		for (int i=0; i < bgList.Count; i++) {
			if (bgList[i].backgroundLoadingPass == name) {
				if (i != 0) {
					returnBG = bgList[i-1];
				}else {
					returnBG = bgList[i];
				}
			}
		}
		if (returnBG == null) {
			return null;
		}
		
		return returnBG.gameObject.transform;
	}
	
	/// <summary>
	/// If several entries share the path the last one wins; returns null when none match, e.g. an
	/// empty LastFieldName.
	/// </summary>
	private Transform GetFirstField(List<Background> bgList, string name) {
		
		Background returnBG = null;
		
		foreach (var bg in bgList) {
			if (bg.backgroundLoadingPass == name) {
				returnBG = bg;
			}
		}
		
		if (returnBG == null) {
			return null;
		}
		// Also sets the popup's name label to the matched entry as a side effect.
		settingPopup.FieldName.text = returnBG.name;
		return returnBG.gameObject.transform;
	}
	
	public void PushRightButton()
	{

	}

	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	// Open / Close
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/
	public void PushPopUPButton()
	{
		// While an animation plays or only movement runs, the popup is not opened at all.
		if (msViewController.animState == MSViewController.AnimState.play || msViewController.animState == MSViewController.AnimState.moveOnly) {
			return;
		}
		//----再生以外ならダイアログを開く----

		OptionButton.isEnabled = false;
		//----Prefabを使って設定Popに関係するものを作る----
		settingPopup = Instantiate<SettingPopupModeAnimation>(settingPopupPrefab);
		// Parented under this object with unit scale and zero position, so it appears at this
		// object's origin.
		settingPopup.gameObject.transform.parent = transform;
		settingPopup.gameObject.transform.localScale = new Vector3(1f,1f,1f);
		settingPopup.gameObject.transform.localPosition = new Vector3(0,0,0);
		
		//----Popupが開いたときカメラの入力を止める----
		cameraManager.InputReceiveFlag = false;

		//----設定項目のオン・オフ切り替え----
		UpdateButton(0.0f);
		
		//----押した時のイベント登録、クリック処理----

		EventDelegate.Add(settingPopup.CloseButton.onClick, PushBackButton);
		EventDelegate.Add(settingPopup.AntialiasButton.onClick, PushAntialiasButton);
		EventDelegate.Add(settingPopup.SsaoButton.onClick, PushSSAOButton);
		EventDelegate.Add(settingPopup.DofButton.onClick, PushDOFButton);
		EventDelegate.Add(settingPopup.RightFiledSelectButton.onClick, PushRightFiledSelectButton);
		EventDelegate.Add(settingPopup.LeftFiledSelectButton.onClick, PushLeftFiledSelectButton);
		EventDelegate.Add(settingPopup.CancelButton.onClick, PushBackButton);
		// The effect and speed toggles are wired only in animation mode. Otherwise they are hidden
		// and the frame is shrunk to 0.85 of its height.
		if (msViewController.mode == MSViewController.Mode.animation) { 
			EventDelegate.Add(settingPopup.EffectViewButton.onClick, EffectViewButton);
			EventDelegate.Add(settingPopup.MoveSpeedButton.onClick, MoveSpeedButton);
		}else {
			settingPopup.EffectViewObjects.gameObject.SetActive(false);
			settingPopup.MoveSpeedObjects.gameObject.SetActive(false);
			//----残り枠の縮尺----
			settingPopup.BackGround.transform.localScale = new Vector3(1.0f,0.85f,1.0f);
		}
		
		StartCoroutine(LoadBgImages());

	}

	/// <summary>
	/// Called by the carousel with the centered thumbnail. A map change starts only when its path
	/// differs from the stored last field, so re-centering the current field reloads nothing.
	/// </summary>
	public void FieldSelect(GameObject obj) {
		
		Background selectedBG = obj.GetComponent<Background>();
		//----BGLoadingPassが同じなら変えない----
		if (selectedBG.backgroundLoadingPass != SaveBgData.GetLastField()) {
			StartCoroutine(loadingController.ChangeMSViewMapData(selectedBG.backgroundLoadingPass, null));
			settingPopup.FieldName.text = selectedBG.name;

		}
		
		
		// The badge is hidden here only if the path is already recorded as used. It is never shown
		// again from this method.
		if (SaveBgData.GetUsedFieldList().Contains(selectedBG.backgroundLoadingPass)) {
			selectedBG.NewPop.SetActive(false);
		} 

	}

	public void PushBackButton()
	{
		//----OptionButtonを押せるように変更----
		OptionButton.isEnabled = true;
		cameraManager.InputReceiveFlag = true;

		// The settingPopup field still holds the destroyed object afterwards, so its null-style
		// check becomes true.
		Destroy(settingPopup.gameObject);
	}
	
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	// Push
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	public void PushAntialiasButton()
	{
		// Flips the camera's flag, then redraws every toggle, not only this one.
		cameraManager.AntialiasingPostEffectEnabled = !cameraManager.AntialiasingPostEffectEnabled;
		
		UpdateButton(0.0f);
	}
	
	public void PushSSAOButton()
	{
		cameraManager.SSAOEffectEnabled = !cameraManager.SSAOEffectEnabled;
		
		UpdateButton(0.0f);
	}
	
	public void PushDOFButton()
	{
		cameraManager.DepthOfFieldDeprecatedEnabled = !cameraManager.DepthOfFieldDeprecatedEnabled;
		
		UpdateButton(0.0f);
	}

	public void EffectViewButton()
	{
		msViewController.isOffEffect = !msViewController.isOffEffect;

		UpdateButton(0.0f);
	}

	public void MoveSpeedButton() 
	{
		msViewController.isCommonSpeed = !msViewController.isCommonSpeed;

		UpdateButton(0.0f);
	}
	
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	// Update
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	public void UpdateButton(float time)
	{
		AntialiasButtonChange(time, cameraManager.AntialiasingPostEffectEnabled);
		
		SSAOButtonChange(time, cameraManager.SSAOEffectEnabled);
		
		DOFButtonChange(time, cameraManager.DepthOfFieldDeprecatedEnabled);

		EffectButtonChange(time, msViewController.isOffEffect);

		SpeedButtonChange(time, msViewController.isCommonSpeed);
	}
	
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	// Change
	//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/	
	private void AntialiasButtonChange(float time, bool flag)
	{
		if (flag) {
			MoveOn(settingPopup.AntialiasKnob.transform, time);
			
			settingPopup.AntialiasON.SetActive(true);
			settingPopup.AntialiasOFF.SetActive(false);

		} else {
			MoveOff(settingPopup.AntialiasKnob.transform, time);
			
			settingPopup.AntialiasON.SetActive(false);
			settingPopup.AntialiasOFF.SetActive(true);
		}
	}
	
	private void SSAOButtonChange(float time, bool flag)
	{
		if (flag) {
			MoveOn(settingPopup.SsaoKnob.transform, time);
			
			settingPopup.SsaoON.SetActive(true);
			settingPopup.SsaoOFF.SetActive(false);
		} else {
			MoveOff(settingPopup.SsaoKnob.transform, time);
			
			settingPopup.SsaoON.SetActive(false);
			settingPopup.SsaoOFF.SetActive(true);
		}
	}
	
	private void DOFButtonChange(float time, bool flag)
	{
		if (flag) {
			MoveOn(settingPopup.DofKnob.transform, time);	
			
			settingPopup.DofON.SetActive(true);
			settingPopup.DofOFF.SetActive(false);
		} else {
			MoveOff(settingPopup.DofKnob.transform, time);	
			
			settingPopup.DofON.SetActive(false);
			settingPopup.DofOFF.SetActive(true);
		}

}

	private void EffectButtonChange(float time, bool flag) 
	{
		if (flag) {
			MoveOn(settingPopup.EffectViewKnob.transform, time);
			
			settingPopup.EffectViewON.SetActive(true);
			settingPopup.EffectViewOFF.SetActive(false);

		} else {
			MoveOff(settingPopup.EffectViewKnob.transform, time);

			settingPopup.EffectViewON.SetActive(false);
			settingPopup.EffectViewOFF.SetActive(true);
		}
	}

	private void SpeedButtonChange(float time, bool flag) 
	{
		if (flag) {
			MoveOn(settingPopup.MoveSpeedKnob.transform, time);
			
			settingPopup.MoveSpeedON.SetActive(true);
			settingPopup.MoveSpeedOFF.SetActive(false);
			
		} else {
			MoveOff(settingPopup.MoveSpeedKnob.transform, time);
			
			settingPopup.MoveSpeedON.SetActive(false);
			settingPopup.MoveSpeedOFF.SetActive(true);
		}
	}

	/// <summary>
	/// Tweens the knob's localPosition to x = 50 with EaseInCirc over time. MoveOff uses x = -50,
	/// so the two positions mark on and off.
	/// </summary>
	private void MoveOn(Transform Knob, float time){	
		HOTween.To(Knob,time,
		           new TweenParms().Ease(EaseType.EaseInCirc).Prop("localPosition",new Vector3(50f,0,0)));
	}
	
	private void MoveOff(Transform Knob, float time){	
		HOTween.To(Knob,time,
		           new TweenParms().Ease(EaseType.EaseInCirc).Prop("localPosition",new Vector3(-50f,0,0)));
	}


	public void pushPostTweetButton() {
		
		// Hides the controls and stops camera input before the photo is taken. EndPopupDelegate,
		// passed to the SNS controller, undoes this.
		CaptureButton.isEnabled = false;
		cameraManager.InputReceiveFlag = false;
		controlField.SetActive(false);
		closeButton.SetActive(false);
		modeBtn.SetActive(false);
		moveHandleObject.SetActive(false);
		SNSController.InitWithPrefab();
		SNSController.Instance.InitSet(this);
		SNSController.Instance.PhotoPostToSNS(EndPopupDelegate);
		isCreatedSNSController = true;

	}

	private void EndPopupDelegate(string name) {
		
		CaptureButton.isEnabled = true;
		cameraManager.InputReceiveFlag = true;
		
		controlField.SetActive(true);
		closeButton.SetActive(true);
		// The mode button returns only if the last server response reported move actions. The move
		// handle returns only in animation mode.
		modeBtn.SetActive(ModelBackgroundList.isHaveMoveAction);
		if (msViewController.mode == MSViewController.Mode.animation) {
			moveHandleObject.SetActive(true);
		}
	}

	//----Viewer動きあるやつ限定----
	public void SetModeBtnActive(bool isAct) {
		modeBtn.SetActive(isAct);

	}

	//----モデルビューワーのアニメーションとViewerを切り替える----
	public void ViewModeChange() {
		
		msViewController.ViewModeChange();
	}

	//----モデルの動き一旦止める----
	public void ViewModePlayBack() {

		msViewController.PlayBack();

	}

	//----モデルのアニメーションをリセットする----
	public void ViewModeAnimationReset() {

		msViewController.AnimationReset();
		
	}
	
	//----一時停止・再生のボタンを切り替える----
	public void ViewChangePlayPause(bool isViewPlay) {

		// Shows either the play button or the pause button. The gray play overlay is hidden in
		// both cases.
		if (isViewPlay) {
			playBackBtn.gameObject.SetActive(true);
			PlayBackGrayEffect.gameObject.SetActive(false);
			animPauseBtn.gameObject.SetActive(false);

		} else {
			playBackBtn.gameObject.SetActive(false);
			PlayBackGrayEffect.gameObject.SetActive(false);	
			animPauseBtn.gameObject.SetActive(true);
			
		}

	}

	//----艦船自体の動きとViewer専用の動きで再生ボタンを変えたい----
	public void SetPlayBackButtonViewActive(bool isPlayBackAct) {
		// The gray overlay replaces the play button when playback is not available.
		if (isPlayBackAct) {
			playBackBtn.gameObject.SetActive(true);
			PlayBackGrayEffect.gameObject.SetActive(false);
		}else if (!isPlayBackAct) {
			playBackBtn.gameObject.SetActive(false);
			PlayBackGrayEffect.gameObject.SetActive(true);
		}

	}

	//----アニメーションとビュアーを切り替えた時の画像切り替え----
	public void ViewChangeButtonSprite(bool isModeAnimation) {

		if (isModeAnimation) {
			// Sprite names are picked by mode: btn_motion for animation mode, btn_viewer
			// otherwise.
			modeChangeBtn.spriteName = "btn_motion";
		} else {
			modeChangeBtn.spriteName = "btn_viewer";

		}

	}
	
	public void OptionGrayBtnView(bool isAct) {

		optionGrayScaleBtn.gameObject.SetActive(isAct);

	}

	public void ChangePhotoSystem(bool isFlg) {

		playerCameraManager.photoSystemOpen = isFlg;

	}

}
