/*
 * Runs a full-screen 3D viewer for a single loaded unit model, with a static view mode and an
 * animation mode that replays its attack through a camera clip. Init or InitToUnit switches the
 * quality level, then CoInit disables every other camera, loads the model through
 * loadingController, sizes a bounding box and places _cam far enough back to frame it.
 * ViewModeChange, PlayBack and Pause move the viewer between states, and StartAnimation plays the
 * camera clip with one-shot weapon callbacks. LateUpdate turns animation progress into the slider
 * value and spots when playback has finished. CloseCoroutine and OnDestroy restore the quality
 * level, and CloseCoroutine also restores the cameras' enabled states.
 */
#region using
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using Evmelio.Common;
using Evmelio.Controller.Battle;
using Evmelio.Manager.Battle ;
using System;
using System.Collections.Generic;
#endregion using

namespace Evmelio.Controller.Common {

	public class MSViewController : SingletonMonoBehaviour<MSViewController> {
		public int msId;
		
		[SerializeField]
		protected Camera		_cam			= null;
		[SerializeField]
		protected Camera		_uiCam			= null;

		[SerializeField]
		private MSViewLoadingController	loadingController			= null;
		[SerializeField]
		private GameObject	backButton;
		

		[SerializeField]
		private Color32 _gizmoClr = Color.white;
		
		
		/// <summary>
		/// Found under modelPath + "/ViewerFocusObject"; it stays null when the model has no such
		/// child, so getObjectPosition falls back to zero.
		/// </summary>
		private Transform cameraFocusObjectTransform;
		private GameObject cameraFocusObject;
		

		/// <summary>
		/// Set only by the EndDownloadData callback and cleared by CloseCoroutine; the public entry
		/// points rely on isInitEnd so they do not run before it is set.
		/// </summary>
		private MSObject		 _ms				= null;
	
		/// <summary>
		/// Full projected width in pixels, doubled from the distance between the bound's center and
		/// its right-face center on screen.
		/// </summary>
		public float 	msBoundScreenXSize;
		public float 	msBoundScreenYSize;
		public float vCameraAngle;
		public float hCameraAngle;
		/// <summary>
		/// Camera distance minus the bound's z extent, i.e. the gap to the box's near face when the
		/// box is centered at z 0.
		/// </summary>
		public float newDistanceForCamera;

		/// <summary>
		/// Holds the unit data passed to InitToUnit; GetMSData reads values from it.
		/// </summary>
		private System.Collections.IDictionary	_unit			= null;
        public System.Collections.IDictionary unit
        {
			get { return _unit; }
			set { _unit = value; }
        }

		public Vector3 boundExtents {
			get { return _msBound.extents; }
		}

		/// <summary>
		/// Returns the focus object's local position, or the zero vector before CoInit finds one or
		/// when the model lacks it.
		/// </summary>
		public Vector3 getObjectPosition {
			get {  
			    if( cameraFocusObjectTransform == null ){
			        return new Vector3(0,0,0);
			    }
			    return cameraFocusObjectTransform.localPosition; 
			}
		}

		/// <summary>
		/// Rebuilt in each CoInit. Its size comes from a fixed default or from the focus object's
		/// scale, and its center is lifted so the box rests on y 0.
		/// </summary>
		private Bounds			_msBound		= new Bounds( Vector3.zero, Vector3.zero );

		#region unit color config

		/// <summary>
		/// Awake subscribes OnDesiredPositionChanged, so invoking this in CoInit moves _cam; extra
		/// listeners receive the same position.
		/// </summary>
		public UnityAction<Vector3> desiredPositionChanged;
			
		public void UnitMoveSlider(){
		}

		public void UnitMoveSliderCrick(){
			// True while the slider is held down; these two handlers only toggle the flag.
			isUnitMoveSliderOn = true;
		}
		
		public void UnitMoveSliderCrickOut(){
			isUnitMoveSliderOn = false;
		}

		/// <summary>
		/// Chooses which child hierarchy the rest of the class treats as the model. If "viewer"
		/// exists it wins over "act", and if neither exists modelPath keeps its previous value,
		/// "act" by default.
		/// </summary>
		private void SetModelTarget(){
			setViewerModelFlag = false;
			battleModelTransform = _ms.goModel.transform.Find("act");
			if(battleModelTransform != null){
				modelPath = "act";
			}
			viewerModelTransform = _ms.goModel.transform.Find("viewer");
			if(viewerModelTransform != null){
				modelPath = "viewer";
				setViewerModelFlag = true;
			}
		}
	
		/// <summary>
		/// True shows the viewer child and hides the act child. A model with no viewer child keeps
		/// act visible either way: with flag true, act is first deactivated and then reactivated by
		/// the else branch.
		/// </summary>
		public void SetViewerModel(bool flag = false){
			if(battleModelTransform != null){
				battleModelTransform.gameObject.SetActive(!flag);
			}
			
			if(viewerModelTransform != null){
				viewerModelTransform.gameObject.SetActive(flag);
			} else if(battleModelTransform != null){
				battleModelTransform.gameObject.SetActive(true);
			}
		}
		#endregion unit color config

		protected override void Awake()
		{
			base.Awake();
			// Registered once per instance, so every later desiredPositionChanged call repositions
			// _cam.
			desiredPositionChanged += new UnityAction<Vector3>( OnDesiredPositionChanged );
		}

		#region Init

		/// <summary>
		/// Caches the current quality level so that closing or destroying the viewer can restore
		/// it, then switches to the level named "GAW High" if one exists and leaves the level
		/// unchanged otherwise.
		/// </summary>
		public void Init( int msId_ ){

			backButton.SetActive(false);

			// Cancels any load or animation coroutine left over from a previous session before
			// starting a new one.
			StopAllCoroutines();
			_lastQualityLevel = QualitySettings.GetQualityLevel();
			for (int num = 0; num < QualitySettings.names.Length; num++){
				if (QualitySettings.names[num] == "GAW High"){
					QualitySettings.SetQualityLevel(num);
					break;
				}
			}
			// Activated before StartCoroutine, because Unity cannot start a coroutine on an
			// inactive GameObject.
			gameObject.SetActive( true );
			StartCoroutine( CoInit( msId_ ) );
		}

		public void InitToUnit( System.Collections.IDictionary msUnit_ ){
			
			isInitEnd = false;
			backButton.SetActive(false);

			StopAllCoroutines();

			// Expects "unit_id" to be present and numeric; int.Parse throws on text that is not a
			// number.
			int msId_ = int.Parse(msUnit_["unit_id"].ToString());

			_lastQualityLevel = QualitySettings.GetQualityLevel();
			for (int num = 0; num < QualitySettings.names.Length; num++){
				if (QualitySettings.names[num] == "GAW High"){
					QualitySettings.SetQualityLevel(num);
					break;
				}
			}
			gameObject.SetActive( true );
			_unit = msUnit_;
			StartCoroutine( CoInit( msId_ ) );
		}

		/// <summary>
		/// Callback given to InitMSViewData; CoInit reads _ms right after that coroutine returns,
		/// so it depends on this having run by then.
		/// </summary>
		private void EndDownloadData( bool success ){
			_ms		= this.loadingController.getMSObj;
			backButton.SetActive(true);
		}
	
		private IEnumerator CoInit( int msId )
		{
			// Clears slider, mode and weapon timing left over from a previous unit so that each
			// session starts in view mode.
			popUPManager.SetModeBtnActive(false);
			movePart = null;
			unitMoveSlider.value = 0f;
			animState = AnimState.none;
			mode = Mode.view;
			popUPManager.moveHandleObject.SetActive(false);
			weaponEndTime = 0f;

			int numOfCamera = 0;
			// Yielding the assigned array waits one frame. The array is captured before _cam is
			// enabled, so it also includes _cam and _uiCam.
			yield return _lastCameraList = FindObjectsOfType<Camera>();

			// Holds a parallel array of enabled flags, indexed like _lastCameraList, so that
			// CloseCoroutine can restore each camera to exactly the state it had.
			_lastCameraEnabledList = new bool[_lastCameraList.Length];
			foreach(Camera cam in _lastCameraList){
				_lastCameraEnabledList[numOfCamera] = cam.enabled;
				cam.enabled = false;
				numOfCamera++;
			}
			_cam.enabled = true;
			_uiCam.enabled = true;

			// Uses the last saved background field name when one is stored and non-empty, and
			// "space" otherwise.
			if(SaveBgData.HasLastField() && SaveBgData.GetLastField() != string.Empty){
				yield return StartCoroutine( loadingController.InitMSViewData( msId , SaveBgData.GetLastField() , EndDownloadData ) );
			} else {
				yield return StartCoroutine( loadingController.InitMSViewData( msId , "space" , EndDownloadData ) );
			}

			_msBound	= new Bounds( Vector3.zero, Vector3.zero );

			SetModelTarget();
			cameraFocusObjectTransform = _ms.goModel.transform.Find(modelPath+"/ViewerFocusObject");
			if(cameraFocusObjectTransform == null){
				cameraFocusObject = _ms.goModel;
				// Default box when there is no focus object. Center starts at 0 and extents.y is
				// 8.4, so the center becomes (0, 8.4, 0) and the box spans y 0 to 16.8.
				_msBound.size = new Vector3(13.6f,16.8f,15.8f);
                _msBound.center += new Vector3(0,_msBound.extents.y - _msBound.center.y,0);
			} else {
				cameraFocusObject = cameraFocusObjectTransform.gameObject;
				// The focus object's local scale serves as the box size, so the model's author
				// sets the framing by scaling that object.
				_msBound.size = cameraFocusObject.transform.localScale;
                _msBound.center += new Vector3(0,_msBound.extents.y - _msBound.center.y,0);
			}
			_cam.GetComponent<UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated>().objectFocus = cameraFocusObject.transform;
			
			//1.スクリーンサイズと
			//2.キャラクター座標
			//3.キャラクターバウンドの中心座標
			//それぞれ４点間の距離の比較によって、Ｚ軸座標を求める。
            
            float cameraAngle = _cam.fieldOfView;
            float hCameraAngle = GetFieldOfViewHorizontal(_cam);
            vCameraAngle = cameraAngle;
            this.hCameraAngle = hCameraAngle;
			Vector3 desiredPosition	= cameraFocusObject.transform.localPosition;
            
			float newFrustumHeight = _msBound.size.y;
			// Each assignment overwrites the previous one, so only the last reaches
			// desiredPosition: half-diagonal divided by tan of half the vertical FOV. For the
			// default box the extents are (6.8, 8.4, 7.9), giving a magnitude of about 13.39, and
			// at a 60° FOV that yields about 23.2.
			float newDistance = DistanceFrom(_cam.fieldOfView,newFrustumHeight );
            
			newDistance = _msBound.size.x / Mathf.Tan((hCameraAngle * 0.5f)  * Mathf.Deg2Rad);
			newDistance = _msBound.size.y / Mathf.Tan(  ( cameraAngle  * 0.5f )  * Mathf.Deg2Rad);
			newDistance =  _msBound.extents.magnitude / Mathf.Tan((hCameraAngle * 0.5f)  * Mathf.Deg2Rad);
			newDistance =  _msBound.extents.magnitude / Mathf.Tan(  ( cameraAngle  * 0.5f )  * Mathf.Deg2Rad);

			Vector3 rightCenterPoint = _msBound.center;
			Vector3 upCenterPoint = _msBound.center;
			rightCenterPoint.x += _msBound.extents.x;
			upCenterPoint.y += _msBound.extents.y;
			// Projected with _cam's pose as it stands before desiredPositionChanged moves it
			// further down.
			Vector3 screenHorizontalPoint = _cam.WorldToScreenPoint(rightCenterPoint);
			Vector3 screenHorizontalPoint2 = _cam.WorldToScreenPoint(upCenterPoint);
			Vector3 screenCenterPoint = _cam.WorldToScreenPoint(_msBound.center);
			msBoundScreenXSize = (screenHorizontalPoint.x - screenCenterPoint.x) * 2;
			msBoundScreenYSize = (screenHorizontalPoint2.y - screenCenterPoint.y) * 2;
			
			newDistanceForCamera = newDistance - _msBound.extents.z;
			
			float resolutionRate = (float)Screen.width / ((float)Screen.height );
			desiredPosition.x = _msBound.center.x;
			desiredPosition.y = _msBound.center.y;
			// The camera sits level with the box center and is pushed back along +z by the framing
			// distance.
			desiredPosition.z = newDistance + _msBound.center.z;
			
			desiredPositionChanged( desiredPosition );

			_ms.LoadAction( "attack_weapon" );
			
			// Includes inactive children, so animations under a hidden viewer or act hierarchy are
			// also collected.
			Animation[] anims	= this.loadingController.getMSObj.goModel.GetComponentsInChildren<Animation>(true);
			this.animationList.Clear ();

			this.animationList.AddRange (anims);
			
			SetPlayBackButtonViewActive(animationList);

       		SetViewerModel(true);
			
			
			string modelAnimFilePath = "";
			// Index 0 picks the friendly variant of the clip and 1 the other side, matching how
			// StartAnimation later loads the same clip.
			string cameraAnimFilePath = _ms.GetCameraAnimationList(_ms.isFriend  ? 0 : 1);
			// Animation type 1 preloads the model clip only under the Full 3D option, and types 1
			// and 2 both preload the camera clip so that StartAnimation can load it without a
			// delay.
			if(_ms.getAnimationType() == 1){
				modelAnimFilePath = _ms.GetModelAnimationList(_ms.isFriend  ? 0 : 1);
			}
			
			if(_ms.getAnimationType() == 1){
				if( OptionScript.CurrentBattle3dAnimationState == OptionScript.Battle3dAnimationState.Full ){
					AssetManager.AssetBundlePreLoadObject( _ms.GetModelAnimationList(_ms.isFriend  ? 0 : 1 ), AssetManager.AssetBundleNameToVersion(modelAnimFilePath), "Animation", "Dummy/Battle/animation_dummy");
				}
				AssetManager.AssetBundlePreLoadObject( cameraAnimFilePath, AssetManager.AssetBundleNameToVersion(modelAnimFilePath), "Animation", "Dummy/Battle/animation_dummy");
				
			} else if(_ms.getAnimationType() == 2){
				AssetManager.AssetBundlePreLoadObject( cameraAnimFilePath, AssetManager.AssetBundleNameToVersion(modelAnimFilePath), "Animation", "Dummy/Battle/animation_dummy");
			}
			
			// Stops everything, then EndAnimation(true) rewinds every animation to its first frame
			// with no extra hidden frames.
			StopMoveAction(()=>{
				StartCoroutine(EndAnimation(true));
			});

			// Every public entry point checks this flag, so user input is ignored until setup
			// reaches this point.
			isInitEnd = true;
			isPause = false;
			animationSpeed = 1f;
			// These setters refresh the UI: isCommonSpeed calls AnimationSpeedSetting and
			// isOffEffect refreshes the playback button.
			speedValue=10f;
			isCommonSpeed = false;
			isOffEffect = false;
			
			popUPManager.SetModeBtnActive(ModelBackgroundList.isHaveMoveAction);

			isAnimEnd = false;
		}
			
		#endregion Init

		/// <summary>
		/// Resets global time to normal, then in animation mode rewinds through EndAnimation, which
		/// hides the model for two extra frames because isZeroFlame is false.
		/// </summary>
		public void AnimationReset(){
			
			if(!isInitEnd){
				return;
			}
			
			Time.timeScale = 1f;
			if(mode == Mode.animation){
				if(battleModelTransform == null){
					return;
				}

				StopMoveAction(()=>{
					StartCoroutine(EndAnimation());
				});
			}
		}

		private bool setViewerModelFlag;
		/// <summary>
		/// Chooses 1 or 0.3 for the next playback, but applies speed 1 to the current states right
		/// away; the new value takes effect when StartAnimation or WeaponEffect next pass
		/// animationSpeed.
		/// </summary>
		public void AnimationSpeedSetting(){

			animationSpeed = isCommonSpeed == false? 1f : 0.3f;
			Animation[] anims	= this.loadingController.getMSObj.goModel.GetComponentsInChildren<Animation>(true);
			EqualSpeed(1f);
		}
		
		private void OnGUI(){
		}
		
		/// <summary>
		/// Applies one speed to every state of every Animation under the model and of both camera
		/// Animations; PauseAction passes 0 to freeze them.
		/// </summary>
		private void EqualSpeed(float speed){
			Animation[] anims = this.loadingController.getMSObj.goModel.GetComponentsInChildren<Animation>(true);
			foreach(Animation anim in anims){
				foreach( AnimationState state in anim ){
					anim[state.name].speed = speed;
				}
			}

			foreach( AnimationState state in _playerAnimation ){
				_playerAnimation[state.name].speed = speed;
			}

			foreach( AnimationState state in _enemyAnimation ){
				_enemyAnimation[state.name].speed = speed;
			}

		}

		/// <summary>
		/// Rewinds and replays every collected animation at zero scale so that the pose at frame 0
		/// is evaluated, then restores scale, clears trails and stops everything.
		/// </summary>
		private IEnumerator EndAnimation( bool isZeroFlame = false){
			//　アニメーションスピード調整
			yield return null;
			#region　歩行
			foreach (Animation anim in animationList) {
				anim.enabled = true;
				foreach( AnimationState state in anim ){
						anim[state.name].normalizedTime = 0f;
				}
				anim.Play ();
			}
			#endregion

			#region 攻撃
			//マズルフラッシュのためにスケールを徐々に有効化
			_ms.goModel.transform.localScale = Vector3.zero;
			
			yield return null;

			animState = AnimState.end;
			EqualSpeed(1f);
			
			// Without isZeroFlame the model stays hidden for two more frames.
			if(!isZeroFlame){
				yield return null;
				yield return null;
			}
			
			//スケール復活
			_ms.goModel.transform.localScale = Vector3.one;

			//一度、trailをクリアしないと、trailが引き延ばされる
			TrailRenderer[] trailList = _ms.goModel.GetComponentsInChildren<TrailRenderer>();
			foreach(TrailRenderer trails in trailList){
				trails.Clear();
			}

			foreach (Animation anim in animationList) {
				#region step one
				foreach( AnimationState state in anim ){
					// With a known weapon end time, the ratio is recorded only while
					// SecondAnimFlame is still zero; otherwise each state overwrites it with its
					// normalized time.
					if(weaponEndTime != 0f){
					if(SecondAnimFlame == 0f){
						SecondAnimFlame = (anim[state.name].time /weaponEndTime);
					}	
					} else{
											SecondAnimFlame = (anim[state.name].normalizedTime);
					}
					Debug.Log("SecondAnimFlame : " + SecondAnimFlame);
				}
				
				#endregion step one
			}
			
			#region step two
			foreach (Animation anim in animationList) {
				anim.Stop ();
			}
			#endregion step two
			#endregion 攻撃
			
			unitMoveSlider.value = 0f;
			isPause = false;
			animState = AnimState.none;
			
			isAnimEnd = true;
			
		}
		/// <summary>
		/// Returns from animation mode to view mode: rewinds, disables the Animation components,
		/// deactivates particle objects and shows the viewer model.
		/// </summary>
		private System.Collections.IEnumerator EndAnimationMode( bool isZeroFlame = false){
			yield return null;

			animState = AnimState.end; 
			EqualSpeed(1f);
			
			#region　歩行
			foreach (Animation anim in animationList) {
				anim.enabled = true;
				foreach( AnimationState state in anim ){
					anim[state.name].normalizedTime = 0f;
				}
				anim.Play ();
			}
			#endregion
			yield return null;
			
			// animState may have changed during the yielded frame, so the components are stopped
			// only if nothing restarted playback in the meantime.
			if (animState == AnimState.end) {
				foreach (Animation anim in animationList) {
					anim.Stop ();
					anim.enabled  = false;
				}
			}
				
			ParticleSystem[] particleComponents = this.loadingController.getMSObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem child in particleComponents) {
				child.gameObject.SetActive(false);
			}
			
			//Viewerをアクティブに
       		SetViewerModel(true);
			
			unitMoveSlider.value = 0f;
			animState = AnimState.none;
			
			
		}

		/// <summary>
		/// Plays one attack sequence. With effects on, the camera clip drives the playback and its
		/// events trigger the weapon effect and the final pause. With effects off, only the model
		/// animations loop through and the state becomes moveOnly.
		/// </summary>
		private IEnumerator StartAnimation( bool _isOffEffect ){
			
       		StopMoveAction();
			yield return null;
			//Viewerを非アクティブに
       		SetViewerModel(false);
			
			FindTolso();
			
			if(!_isOffEffect){
				//Startでロードはしてしまっているため、重くはない。
				string cameraAnimationFileName = _ms.GetCameraAnimationList(_ms.isFriend  ? 0 : 1);
				object cameraAnimObject = AssetManager.AssetBundleLoad(cameraAnimationFileName);
           	    // modelAnimClip stays null here, so AnimationPlay_Attack skips its model-clip
           	    // branch.
           	    AnimationClip cameraAnimClip = cameraAnimObject as AnimationClip;
           	    AnimationClip modelAnimClip = null;
                bool hasSoundStartEvent = false;
                AnimationEvent[] soundEventList = MobileSuitManager.GetSoundEventList(_ms.hashMetaId, _ms.isFriend);
                if(cameraAnimClip != null)
                {
	                int count = soundEventList.Length;
	                for( int c = 0; c < count; c ++ )
	                {
	                    // Sound events for this unit are attached to the camera clip so that they
	                    // fire in time with it.
	                    cameraAnimClip.AddEvent( soundEventList[c] );
	                }
                    hasSoundStartEvent = count > 0;
                }

                //攻撃開始
                cameraAttackAnimationEvent.onAttack_weapon_start = () =>
                {
                	// Each callback swaps itself for an empty lambda, so it fires at most once per
                	// playback even if the event occurs again.
                	cameraAttackAnimationEvent.onAttack_weapon_start = () => { };
					WeaponEffect(_ms);
                };


                cameraAttackAnimationEvent.onAttack_weapon_end = () =>
                {
                	cameraAttackAnimationEvent.onAttack_weapon_end = () => { };

					// At the weapon end event the model action stops and everything freezes
					// through PauseAction; Time.timeScale is left unchanged.
					_ms.StopAction();
				
					PauseAction();
					
					animState = AnimState.none;
                 	popUPManager.ViewChangePlayPause(true);

                };
				cameraAttackAnimationEvent.onExtendTime = ( float extendTime ) => { cameraAttackAnimationEvent.onExtendTime = ( float a) => { }; };
				
				

				_ms.StopAction();

				yield return null;
				
				foreach( Animation anim in animationList )
	   	        	anim.enabled = true;
	   	        	
	   	        //移動再生
	   	        _ms.PlayCurrentState( animationSpeed);
				
				if(cameraAnimClip != null){
					// Sets weaponEndTime from the clip, so that LateUpdate scales the slider to
					// reach 1 at the weapon end rather than at the end of the clip.
					CheckAnimationEventTime(cameraAnimClip);
				}
				
				AnimationPlay_Attack(_ms,cameraAnimClip,modelAnimClip,SPACE_3D, animationSpeed);
				
				// The model stays at zero scale for one frame while the clips start, so it never
				// shows at its pre-play pose.
				_ms.goModel.transform.localScale = Vector3.zero;
				yield return null;
				animState = AnimState.play;
				yield return null;
				_ms.goModel.transform.localScale = Vector3.one;
			}else{
				// A zero weaponEndTime makes LateUpdate fall back to normalizedTime for the
				// slider.
				weaponEndTime = 0f;

				foreach( Animation anim in animationList ){
	   	        	anim.enabled = true;
	   	        	anim.Play();
	   	        	EqualSpeed(animationSpeed);
	   	        }
				
				_ms.goModel.transform.localScale = Vector3.zero;
				yield return null;
				animState = AnimState.moveOnly;
				yield return null;
				_ms.goModel.transform.localScale = Vector3.one;
			}
			
			//一度、trailをクリアしないと、trailが引き延ばされる
			TrailRenderer[] trailRenderers = _ms.goModel.GetComponentsInChildren<TrailRenderer>(true);
			foreach(TrailRenderer trails in trailRenderers){
       			trails.Clear();
			}

            isPause = false;
		}

		//attack animation
		private void AnimationPlay_Attack(MSObject objMS,AnimationClip cameraClip,AnimationClip modelClip = null, float space = 88f, float speed = 1f){
			UnityEngine.Camera cameraPlayer = _playerAnimation.GetComponent<UnityEngine.Camera>();
			UnityEngine.Camera cameraEnemy = _enemyAnimation.GetComponent<UnityEngine.Camera>();
			
			if( cameraClip != null ){
				// Height over width: 1024/768 ≈ 1.33 takes the first branch, and 1136/640 ≈ 1.78
				// takes the offset branch, where 88/1136 ≈ 0.077 of the viewport is reserved at
				// the bottom (player) or top (enemy).
				float resolutionRate = (float)UnityEngine.Screen.height / (float)UnityEngine.Screen.width;
				
				if(resolutionRate <= 1.5f ){
					//ipad系
					cameraPlayer.rect = new Rect(cameraPlayer.rect.x,0,cameraPlayer.rect.width,cameraPlayer.rect.height);
					cameraEnemy.rect = new Rect(cameraEnemy.rect.x,1 - cameraEnemy.rect.height ,cameraEnemy.rect.width,cameraEnemy.rect.height);
				} else {
					cameraPlayer.rect = new Rect(cameraPlayer.rect.x,space/1136,cameraPlayer.rect.width,cameraPlayer.rect.height);
					cameraEnemy.rect = new Rect(cameraEnemy.rect.x,1 - cameraEnemy.rect.height - (space/1136),cameraEnemy.rect.width,cameraEnemy.rect.height);
				}
				
				if(objMS.isFriend){
					//自分視点
					//自分のカメラ使用
					cameraPlayer.enabled = true;
					//相手のカメラ未使用
					cameraEnemy.enabled = false;
						
					//自分のカメラでアニメーション再生
					if (_playerAnimation.GetClipCount () > 0) {
						// The clip is stored under the fixed name "attack", replacing the previous
						// one, so repeated playbacks do not accumulate clips.
						_playerAnimation.RemoveClip("attack");
					}
					_playerAnimation.AddClip (cameraClip, "attack");

					foreach( AnimationState state in _playerAnimation ){
						// Keeps the last state enumerated, which is the only one once "attack" has
						// replaced the earlier clip.
						_animStateCamera = state;
					}
					_playerAnimation.Play ("attack");
				} else {
					//相手視点
					//自分のカメラ未使用
					cameraPlayer.enabled = false;
					//相手のカメラ使用
					cameraEnemy.enabled = true;
				
					//相手のカメラでアニメーション再生
					if (_enemyAnimation.GetClipCount () > 0) {
						_enemyAnimation.RemoveClip("attack");
					}
					_enemyAnimation.AddClip (cameraClip, "attack");
					
					foreach( AnimationState state in _enemyAnimation ){
						_animStateCamera = state;
						_animStateCamera.time = 0;
					}
					_enemyAnimation.Play ("attack");
				}
			}
			
			Animation _animation = objMS.goModel.GetComponent<Animation>();
			if( _animation == null ){
				// A model without an Animation component gets one, so the model-clip branch always
				// has a component to play on.
				_animation = objMS.goModel.AddComponent<Animation>();
			} 

			if( modelClip != null ){
				if(objMS.isFriend){
					// The model is reparented under the side's model anchor and reset to its local
					// origin before the move clip plays.
					_animation.gameObject.transform.parent= _playerModelObject.transform;
				} else {
					_animation.gameObject.transform.parent= _enemyModelObject.transform;
				}
				
				_animation.gameObject.transform.localPosition = Vector3.zero;
				_animation.gameObject.transform.localScale = Vector3.one;
				

				Debug.Log("modelAnim number is" + _animation.GetClipCount());
				if (_animation.GetClipCount () > 0) {
					_animation.RemoveClip("move");
				}
				
				_animation.AddClip (modelClip, "move");
				_animation.Play ("move");
				
				foreach( AnimationState state in _animation ){
					_animStateModel = state;
					_animStateModel.time = 0;
				}
			}
			
			EqualSpeed(animationSpeed);
		}

		/// <summary>
		/// Queues the "attack_weapon" action on the "act" path, then restarts every particle system
		/// from scratch at the current animation speed by toggling it inactive and active.
		/// </summary>
		private void WeaponEffect(MSObject attackMSObject){
			Queue<string> actionQueue = new Queue<string>();
			actionQueue.Enqueue("attack_weapon");
			attackMSObject.PlayAction("act", actionQueue);
			EqualSpeed(animationSpeed);

			ParticleSystem[] particleComponents = loadingController.getMSObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem child in particleComponents) {
				child.gameObject.SetActive(false);
				child.gameObject.SetActive(true);
				child.playbackSpeed = animationSpeed;
				child.Clear();
				child.Play();
			}
		}

		/// <summary>
		/// Toggles the global time scale, so pausing through here freezes everything that runs on
		/// scaled time, including WaitForSeconds.
		/// </summary>
		private void UnitPause(){
			if(!isPause){
				isPause = true;
				Time.timeScale = 0f;
			} else {
				isPause = false;
				Time.timeScale = 1f;
			}
		}

		/// <summary>
		/// Freezes the animations and particles but leaves Time.timeScale as it is, unlike
		/// UnitPause.
		/// </summary>
		private void PauseAction(){
			EqualSpeed(0f);
			ParticleSystem[] particleComponents = loadingController.getMSObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem child in particleComponents) {
				child.Pause();
			}
		}
		
		//アニメーションスピードの変更
		private float animationSpeed = 1f;
		private float speedValue = 10f;

		#region assign prefab variables
		private string modelPath = "act";
		#endregion assign prefab variables

		#region assign prefab functions
				
		private Mode _mode = Mode.view;
		public enum Mode{
			view = 1,
			animation,
		}
		
		private AnimState _animState = AnimState.none;
		public enum AnimState{
			none = 0,
			play,
			moveOnly,
			slide,
			end,
		};
		/// <summary>
		/// The option buttons are greyed out while play or moveOnly is running, and the backing
		/// field is written afterwards.
		/// </summary>
		public AnimState animState{
			get { return _animState; }
			set {
				if(value == AnimState.play || value == AnimState.moveOnly){
					popUPManager.OptionGrayBtnView(true);
				}else{
					popUPManager.OptionGrayBtnView(false);
				}
				_animState = value;
			}
		}
		
		public Mode mode{
			get { return _mode; }
			set { 
				_mode = value;
			}
		}
		private bool isChangeButtonTap = true;

		/// <summary>
		/// WaitForSeconds runs on scaled time, so while UnitPause holds Time.timeScale at 0 this
		/// cooldown does not elapse.
		/// </summary>
		private IEnumerator ChangeCoolTime(){
			isChangeButtonTap = false;
			yield return new WaitForSeconds(0.3f);
			isChangeButtonTap = true;
		}
		
		/// <summary>
		/// Debounced by the 0.3 s cooldown. Entering animation mode hides the viewer and rewinds;
		/// leaving it is refused while play or moveOnly is running.
		/// </summary>
		public void ViewModeChange(){
			
			if(!isChangeButtonTap){
				return;
			}
			
			if(!isInitEnd){
				return;
			}
			StartCoroutine(ChangeCoolTime());
			
			if(mode == Mode.view){
				mode = Mode.animation;
				popUPManager.moveHandleObject.SetActive(true);
				popUPManager.ViewChangeButtonSprite(false);
				SetViewerModel(false);
				
				AnimationReset();
			} else {
				//アニメーション終了してきちんと戻したらゲームモードに戻せるようにする
				if(animState == AnimState.play || animState == AnimState.moveOnly ){
					return;
				}
				
				mode = Mode.view;
				popUPManager.moveHandleObject.SetActive(false);
			
				StopMoveAction(()=>{
					StartCoroutine(EndAnimationMode());
				});
				popUPManager.ViewChangeButtonSprite(true);
			}
			
		}

		/// <summary>
		/// Acts as a pause toggle while playing; otherwise it stops everything and starts a fresh
		/// StartAnimation.
		/// </summary>
		public void PlayBack(){
			if(!isInitEnd){
				return;
			}
			
			if(mode == Mode.animation){
				if(battleModelTransform == null){
					return;
				}
				if(animState == AnimState.play || animState == AnimState.moveOnly){
					Pause();
					return;
				}

					// True as soon as any collected Animation has at least one state.
					bool canPlayAnimation = false; 
					foreach(Animation anim in animationList){
						foreach (AnimationState curanim in anim)
						{
							canPlayAnimation = true;
							break;
						}
					}

					StopMoveAction();
					Time.timeScale = 1f;
				
					// isFindAnimateObject still holds the result of the previous FindTolso call,
					// since StartAnimation runs FindTolso only afterwards.
					if (battleModelTransform.transform.GetChild(0).childCount == 0 || isFindAnimateObject==false ) {
						
						_ms.StaticObjDictClear();
					}
					isAnimEnd = false;
	
					if(!isOffEffect){
						StartCoroutine(StartAnimation(false));
	
					} else if(isOffEffect){
						// With effects off, playback starts only if some Animation has a clip to
						// play.
						if (canPlayAnimation) {
							StartCoroutine(StartAnimation(true));
						}
					}

			}
			
		}
		
		/// <summary>
		/// Only acts during play or moveOnly; since UnitPause toggles, a second call resumes.
		/// </summary>
		public void Pause(){
			
			if(!isInitEnd){
				return;
			}
			
			if(mode == Mode.animation){
				if(battleModelTransform == null){
					return;
				}
				
				if(animState != AnimState.play && animState != AnimState.moveOnly){
					return;
				}

				UnitPause ();
			}
			
		}
		
		

		#endregion assign prefab functions

		//list
		private List<Animation> animationList = new List<Animation>();
		
		private bool _isPause = false;
		/// <summary>
		/// Outside play and moveOnly the play/pause icon always receives true, whatever value is
		/// stored.
		/// </summary>
		private bool isPause
		{
			get { return _isPause; } 
			set 
			{
				
				if(animState == AnimState.play || animState == AnimState.moveOnly){
					popUPManager.ViewChangePlayPause(value);
				} else {
					popUPManager.ViewChangePlayPause(true);
				}
				_isPause = value;
				
			}
			
		}
		
		public bool isUnitMoveSliderOn = false;
		
		
		
		
		/// <summary>
		/// Stops the model's animations, both camera animations, the unit's action and every
		/// particle system, then runs the action synchronously. With no loaded object it returns
		/// early and the action does not run.
		/// </summary>
		private void StopMoveAction(System.Action action = null){
			
			if(loadingController.getMSObj == null){
				return;
			}

			//全てのAnimationを止める
			Animation[] anims = loadingController.getMSObj.goModel.GetComponentsInChildren<Animation>(true);
			foreach( Animation anim in anims ){
				anim.Stop();
			}
			
			//念の為に止める
			_playerAnimation.Stop();
			_enemyAnimation.Stop();
			
			//歩行
			_ms.StopAction();
			
			//攻撃時のエフェクトも念のために止める
			ParticleSystem[] particleComponents = loadingController.getMSObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem child in particleComponents) {
         		child.Clear();
				child.Stop();
			}
	
			if(action != null){
				action();
			}
		}
		
		/// <summary>
		/// Restores the quality level cached by Init, so destroying the viewer mid-session does not
		/// leave "GAW High" in force.
		/// </summary>
		private void OnDestroy(){
			StopAllCoroutines();

			SetViewerModel(false);
			if(_ms != null){
				_ms.ModelDisable();
			}

			gameObject.SetActive( false );
			QualitySettings.SetQualityLevel(_lastQualityLevel);
		}

		/// <summary>
		/// Draws in the editor the box and its half-diagonal sphere, which are the radius CoInit
		/// frames.
		/// </summary>
		private void OnDrawGizmos(){
			if( _ms == null ){ return; }

			Gizmos.color = _gizmoClr;
			Gizmos.DrawWireCube( _msBound.center, _msBound.size );
			Gizmos.DrawSphere( _msBound.center, _msBound.extents.magnitude );
		}

		private int _lastQualityLevel;

		private Camera[] _lastCameraList;
		private bool[] _lastCameraEnabledList;
		
		
		private Transform	battleModelTransform;
		private Transform	viewerModelTransform;

		/// <summary>
		/// Loads the full unit, parents it under this object with the same layer, and disables
		/// animators, animations and particle objects so that nothing plays until requested.
		/// </summary>
		private IEnumerator LoadMS()
		{
			yield return StartCoroutine( _ms.Init( null, MSObject.LOAD_TYPE.ALL, true ) );
			_ms.ModelEnable( transform );
			ChangeLayersRecursively( _ms.goModel.transform, gameObject.layer );

			Animator[] animatorComponents = _ms.goModel.GetComponentsInChildren<Animator>(true);
			foreach (Animator child in animatorComponents) {
				child.enabled = false;
			}
			Animation[] animationComponents = _ms.goModel.GetComponentsInChildren<Animation>(true);
			foreach (Animation child in animationComponents) {
				child.enabled = false;
			}
			
			ParticleSystem[] particles = _ms.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach( var child in particles ){
				child.gameObject.SetActive( false );
			}
		}

		protected virtual void OnDesiredPositionChanged( Vector3 desiredPosition_ )
		{
			_cam.transform.localPosition = desiredPosition_;
		}

		/// <summary>
		/// 再帰的にレイヤーを変更する.
		/// </summary>
		/// <returns>The layers recursively.</returns>
		/// <param name="trans">Trans.</param>
		/// <param name="layer">Layer.</param>
		private void ChangeLayersRecursively( Transform trans, int layer )
		{
			// Only descendants change layer; the transform passed in keeps its own layer.
			foreach( Transform child in trans ){
				child.gameObject.layer	= layer;
				ChangeLayersRecursively(child, layer);
			}
		}
		
		#region caluclated fov 
		
		/// <summary>
		/// Height of the view at a given distance: with a 60° FOV at distance 10, 2·10·tan30° ≈
		/// 11.55.
		/// </summary>
		float FrustumHeightAtDistance(float fieldOfView, float distance) {
		    return 2.0f * distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}
		
		
		/// <summary>
		/// Inverse of FrustumHeightAtDistance: a height of 11.55 at 60° gives back a distance of
		/// 10.
		/// </summary>
		float DistanceFrom(float fieldOfView, float frustumHeight) {
		    return  frustumHeight *0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		float GetFieldOfViewHorizontal(Camera cam) {
		    float vRad = cam.fieldOfView * Mathf.Deg2Rad;
		    // Horizontal FOV from vertical FOV and aspect: 60° at 16:9 gives 2·atan(0.577·1.778) ≈
		    // 91.5°.
		    float hRad = 2f*Mathf.Atan(Mathf.Tan(vRad/2f) * cam.aspect);
		    return hRad * Mathf.Rad2Deg;
		}
		
		#endregion caluclated fov 

		#region OnClosed

		/// <summary>
		/// Ignored during the view-mode cooldown, so closing cannot overlap a mode switch.
		/// </summary>
		public void OnClose(){
			if(!isChangeButtonTap){
				return;
			}
			StartCoroutine(CloseCoroutine());
		}

		private IEnumerator CloseCoroutine(){

			// Normal time is restored first, in case a pause left the time scale at 0 before the
			// teardown.
			Time.timeScale = 1f;
			
			StopMoveAction(()=>{
				StartCoroutine(EndAnimation(true));
			});

			yield return null;

			// Particle objects are reset and cleared but not played, leaving them idle for the
			// next session.
			ParticleSystem[] particleComponents = loadingController.getMSObj.goModel.GetComponentsInChildren<ParticleSystem>(true);
			foreach (ParticleSystem child in particleComponents) {
				child.gameObject.SetActive(false);
				child.gameObject.SetActive(true);
				child.playbackSpeed = animationSpeed ;
				child.Clear();
			}
			
			
			SetViewerModel(false);
			if(_ms != null){
				_ms.ModelDisable();
			}
			
			_ms = null;
			
			int numOfCamera2 = 0;
			// Restores each camera from the flag saved at the same index in CoInit.
			foreach(Camera cam in _lastCameraList){
				cam.enabled = _lastCameraEnabledList[numOfCamera2];
				numOfCamera2++;
			}
			
			if(popUPManager.isCreatedSNSController){
	        	SNSController.instance.ClearSNSController();
        		popUPManager.isCreatedSNSController = false;
			}
			
			// Deactivating the object also stops its coroutines; the quality level and the loader
			// are restored after that.
			gameObject.SetActive( false );

			QualitySettings.SetQualityLevel(_lastQualityLevel);
			loadingController.Close3dViewer();

			StopAllCoroutines();
		}
		#endregion OnClosed

		#region 3d function detail

		
		/// <summary>
		/// Returns an empty string when no unit data is set; otherwise it expects the key to be
		/// present, because ToString is called on the value.
		/// </summary>
		public string GetMSData( string keyName ){
			string strData = System.String.Empty;
			if( _unit != null ){
				strData = _unit[keyName].ToString();
			}
			return strData;
		}

		#endregion 

		[SerializeField]
		private CameraAnimationEventController cameraAttackAnimationEvent;

		[SerializeField]
		private UnityEngine.Animation _playerAnimation = null;
		[SerializeField]
		private UnityEngine.Animation _enemyAnimation = null;
		public GameObject _playerModelObject;
		public GameObject _enemyModelObject;

		private AnimationState _animStateModel;
		//攻撃エフェクト用アニメーション
		private AnimationState _animStateCamera;
		//後半フレーム
		private float SecondAnimFlame = 0f;
		
		private bool isInitEnd = false;

		#region UnitMoveSlider
		[SerializeField]
		private UISlider unitMoveSlider;
		#endregion UnitMoveSlider

		[SerializeField]
		private PopUPManager popUPManager;

		/// <summary>
		/// Passed as the space argument, as pixels on a 1136 baseline, to offset the camera
		/// viewports on tall screens.
		/// </summary>
		private const float	SPACE_3D	= 88f;

		//ビジュアルオブジェクトの検索結果
		private GameObject movePart;

		//アニメーションオブジェクトの検索結果
		private bool isFindAnimateObject = false;

		/// <summary>
		/// Looks for a child named "tolso", with underscores trimmed so that "_tolso_" matches. It
		/// checks the first grandchild of act, then act's other children, then the children and
		/// grandchildren of act's first child. Nothing changes when act's first child has no
		/// children.
		/// </summary>
		private void FindTolso(){
			//とりあえず、最初の子供
			if(battleModelTransform.transform.GetChild(0).childCount != 0)
			{
				Transform childTransform0 = battleModelTransform.transform.GetChild(0).gameObject.transform;
				
				movePart = childTransform0.GetChild(0).gameObject;
				
				//tolso
				if(movePart.name.Trim(new char[]{'_'}) != "tolso" && battleModelTransform.transform.childCount > 0 ){
					for(int i=1;i<battleModelTransform.childCount;i++){
						if(battleModelTransform.transform.GetChild(i).gameObject.name.Trim(new char[]{'_'}) == "tolso"){
							movePart = battleModelTransform.transform.GetChild(i).gameObject;
							break;
						}
					}
				}
				
				//tolso
				if(movePart.name.Trim(new char[]{'_'}) != "tolso" && childTransform0.childCount > 0){
					for(int i=0;i<childTransform0.transform.childCount;i++){
						if(childTransform0.GetChild(i).gameObject.name.Trim(new char[]{'_'}) == "tolso"){
							movePart = childTransform0.GetChild(i).gameObject;
							break;
						} else {
							bool breakflag = false;
							if(childTransform0.GetChild(i).transform.childCount > 0){
								for(int j=0;j<childTransform0.GetChild(i).childCount;j++){
									if(childTransform0.GetChild(i).GetChild(j).gameObject.name.Trim(new char[]{'_'}) == "tolso"){
										movePart = childTransform0.GetChild(i).GetChild(j).gameObject;
										breakflag = true;
										break;
									}
								}
							}
							if(breakflag){
								break;
							}
						}
					}
				}
				if(movePart.name.Trim(new char[]{'_'}) != "tolso"){
					isFindAnimateObject = false;
				} else {
					isFindAnimateObject = true;
				}
			}
		}

		/// <summary>
		/// In play, the slider follows the first player camera state, and a normalized time of
		/// exactly 0 is taken as the end. In moveOnly, it follows the first state of each model
		/// Animation.
		/// </summary>
		private void LateUpdate(){

			if(animState == AnimState.play){

				if(battleModelTransform.transform.GetChild(0).childCount != 0 && isFindAnimateObject){
					foreach( AnimationState state in _playerAnimation ){

						if(weaponEndTime != 0f){
							unitMoveSlider.value = (_playerAnimation[state.name].time / weaponEndTime);
						} else {
							unitMoveSlider.value = (_playerAnimation[state.name].normalizedTime);
						}
	
	
						if(state.normalizedTime == 0){
							animState = AnimState.none;
							StopMoveAction();
							unitMoveSlider.value = 1;
							isPause = false;
							isAnimEnd = true;
						}
						break;
					}
				} else {
					foreach( AnimationState state in _playerAnimation ){

						if(weaponEndTime != 0f){
							unitMoveSlider.value = (_playerAnimation[state.name].time / weaponEndTime);
						}	else {
							unitMoveSlider.value = (state.normalizedTime);
						}

						// In this branch the end is accepted only once isAnimEnd is set, so the
						// rewound state at the start is not taken as finished.
						if(state.normalizedTime == 0 && isAnimEnd){
							animState = AnimState.none;
							StopMoveAction();
							_ms.StaticObjDictClear();
							unitMoveSlider.value = 1f;
							isPause = false;
						}
					}
				}
				
			} else if(animState == AnimState.moveOnly){
				
				//アニメーションスピードがここに影響。
				foreach (Animation anim in animationList) {
					foreach( AnimationState state in anim ){
						if( anim[state.name].normalizedTime  == 0){
							animState = AnimState.none;
							anim.Stop();
							unitMoveSlider.value = 1;
							isPause = false;
							break;
						}
						if( anim[state.name].normalizedTime != 0){
							if(weaponEndTime != 0f){
								unitMoveSlider.value = (anim[state.name].time / weaponEndTime);
							} else {
								unitMoveSlider.value = (anim[state.name].normalizedTime);
							}
							break;
						}
					}
				}

			}
			
			
			if(movePart == null){
				return;
			} 
			
			if(_ms.goModel != null && movePart!= null){
				// Runs after animations are applied, so it cancels the torso's forward motion in
				// the same frame: a torso at local z 3 puts the model at z −3.
				_ms.goModel.transform.localPosition = new Vector3(0,0,-movePart.transform.localPosition.z);
			}
			
		}
		
		/// <summary>
		/// The last event named "attack_weapon_end" wins; without one, weaponEndTime keeps its
		/// previous value.
		/// </summary>
		private void CheckAnimationEventTime(AnimationClip _clip){
			foreach( AnimationEvent ae in _clip.events ){
				if (ae.functionName == "attack_weapon_end") {
					weaponEndTime = ae.time;
				}
			}
		}
		
		/// <summary>
		/// Zero means there is no weapon end mark, and the slider uses normalizedTime instead.
		/// </summary>
		private float weaponEndTime = 0f;

		private bool isAnimEnd = false;

		#region ViewSkinCode
		public bool isCommonSpeed
		{
			get { return _isCommonSpeed; }
			set 
			{
				_isCommonSpeed = value;
				AnimationSpeedSetting();
			}
		}
		
		private bool _isCommonSpeed = false;
		
		public bool isOffEffect
		{
			get { return _isOffEffect; }
			set {
				_isOffEffect = value;
				SetPlayBackButtonViewActive(animationList);
			}
		}
	
		/// <summary>
		/// The playback button shows when there is more than one Animation or effects are on; with
		/// effects off and 0 or 1 Animation it is hidden.
		/// </summary>
		private void SetPlayBackButtonViewActive(List<Animation> _animationList){
			int animCount = 0;
			foreach (Animation anim in _animationList) {
				animCount++;
			}
			
			if(animCount > 1 || !isOffEffect){
				popUPManager.SetPlayBackButtonViewActive(true);
			} else {
				popUPManager.SetPlayBackButtonViewActive(false);
			}

		}


		private bool _isOffEffect = false;
		#endregion ViewSkinCode

	}
}
