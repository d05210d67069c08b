/*
 * Plays one map-weapon attack scene: it loads the map's render settings, skybox and 3D background,
 * builds the attacking unit from an object list, shows a cut-in before the skill, then runs the
 * attack camera animation and tears the scene down. Start drives a fixed chain: LoadAll runs the
 * loaders in order, then MSManagerAddCallback, which starts AttackSkillStart and RunAttack side by
 * side. The two coroutines meet through isDispSkill. RunAttack also waits until
 * AssetManager.loadingCount falls back to the value captured in Awake. Camera animation events
 * feed attackFinishedDelay, which AttackFinished waits out before destroying the parent object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using FenvaTo;
using Evmelio.Controller.Battle;
using Evmelio.Manager.Battle;
using Evmelio.Common;

public class MapWeaponRoot : MonoBehaviour
{
	/// <summary>
	/// Parent that the loaded or reused background map is attached to.
	/// </summary>
	public GameObject MotionRoot = null;
	/// <summary>
	/// Loading indicator; RunAttack hides it once pending loads settle or its wait runs out.
	/// </summary>
	public GameObject NowLoading = null;

	/// <summary>
	/// Cut-in shown before the attack; AttackSkillStart fills and pauses it, and RunAttack resumes
	/// and destroys it.
	/// </summary>
	public BeforeSkillCutin beforeSkillSequenceCutin;

	//マップ
	public GameObject _BackgroundGameObject = null;
	public Texture _MainTexture = null;
	public Material _SkyBoxMat = null;
	/// <summary>
	/// Reused without download when the map name equals _lastNameField and this is non-empty;
	/// otherwise it is replaced by the downloaded asset's text.
	/// </summary>
	public string _RenderSetting = null;
	/// <summary>
	/// Map name appended to the "rendersetting_", "skybox_" and "3d_map_" asset names, e.g. "abc"
	/// gives "skybox_abc".
	/// </summary>
	public string _nameField = null;
	/// <summary>
	/// Compared with _nameField; when the two are equal, each loader tries its field kept in memory
	/// first.
	/// </summary>
	public string _lastNameField = null;
	public string _skillName = null;
	public string _explain = null;

	/// <summary>
	/// Passed to MobileSuitManager.CreateMobileSuiteByCSV; the part after its first ':' is also
	/// parsed as comma-separated values for the gasha image preload.
	/// </summary>
	public string _objectList = null;

	//カメラアニメーション
	public CameraAnimationEventController playerCameraAnimationEvent;
	public CameraAnimationEventController enemyCameraAnimationEvent;
	/// <summary>
	/// Child 0 is activated for the friendly side and child 1 for the enemy side; its Animator
	/// drives the transparent camera transition.
	/// </summary>
	public GameObject transparentCameraTexture;
	public Camera playerCamera;
	public Camera enemyCamera;
	
	/// <summary>
	/// Face texture set by LoadUnitIcon and handed to the cut-in.
	/// </summary>
	public Texture mapWeaponUserMSTexture;
	public Texture mapWeaponUserPilotTexture;
	
	/// <summary>
	/// RunAttack picks one of the two masks below into weaponMask by side.
	/// </summary>
	public GameObject mapWeaponMaskPlayer;
	public GameObject mapWeaponMaskEnemy;
	
	/// <summary>
	/// Active mask for the current attack; RunAttack shows it and AttackFinished hides it.
	/// </summary>
	public GameObject weaponMask;
	
	/// <summary>
	/// Attacking unit; IsFriend reads its team, so this must be set before anything reads IsFriend.
	/// </summary>
	public GameUnit useUnit = null;
	
	public bool IsFriend
	{
		get
		{
			// Any team other than ENEMY counts as friendly and selects player-side cameras, masks
			// and positions.
			return (this.useUnit.team != OCC_TYPE.ENEMY);
		}
	}
	
	/// <summary>
	/// Set by AttackSkillStart once the cut-in is shown and paused; RunAttack waits on it frame by
	/// frame.
	/// </summary>
	private bool isDispSkill = false;
	/// <summary>
	/// Animators under the cut-in, gathered after it is shown; SkillAnimationPause iterates this
	/// array.
	/// </summary>
	private Animator[] animatorArray = null;
	
	/// <summary>
	/// Baseline of AssetManager.loadingCount; loads counted above it are treated as still pending.
	/// </summary>
	private int InitLoadingCount = 0;
	
	/// <summary>
	/// Seconds added by camera ExtendTime events; they delay both the UI fade and the teardown.
	/// </summary>
	private float attackFinishedDelay = 0f;

	// Use this for initialization
	void Awake()
	{
		// Taken in Awake, before Start begins any preload, so the loads this scene starts push
		// loadingCount above it.
		InitLoadingCount = AssetManager.loadingCount;
	}

	void Start ()
	{
		// Starts the image preload before LoadAll so that AttackSkillStart can find the image
		// sooner.
		LoadMSAndPilotImagesForCutScene(_objectList);

		StartCoroutine(LoadAll());
	}
	
	/// <summary>
	/// Each step waits for the previous one: render settings, unit creation, skybox, then map.
	/// MSManagerAddCallback then reads the unit list that creation filled.
	/// </summary>
	IEnumerator LoadAll() {
		MSObject objectMS = null;
		yield return StartCoroutine(LoadRenderSetting());
		yield return StartCoroutine(MobileSuitManager.CreateMobileSuiteByCSV(_objectList, null));
		yield return StartCoroutine(LoadSkyBox());
		yield return StartCoroutine(Load3dMap());
		MSManagerAddCallback();
	}

	///RenderSettingのダウンロード処理のコルーチン
	///
	private IEnumerator LoadRenderSetting()
	{
		//
		// 同名マップ読み込みの場合はRenderSettingファイルロードをスキップする
		//
		if (_nameField == _lastNameField && !string.IsNullOrEmpty(_RenderSetting))
		{
			// Same map as last time: the render settings text already in memory is applied without
			// a download.
			yield return this.StartCoroutineAsync(RenderSettingManager.InitAsync(_RenderSetting, false, null));
		}
		else
		{
			Debug.Log("LoadRenderSetting");
			// On failure the callback only logs and leaves _RenderSetting unchanged. On success it
			// stores the text and starts applying it without waiting.
			UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo> renderSettingsDownloadCallBack = (object obj, ConnectResponceInfo info) =>
			{
				if(info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
				{
					Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
					Debug.LogError("    statusCode:" + info.statusCode);
					Debug.LogError("    infoText:" + info.infoText);
				}
				else
				{
					_RenderSetting = ((TextAsset)obj).text;
					this.StartCoroutineAsync(RenderSettingManager.InitAsync(_RenderSetting, false, null));
				}
			};

			string renderSettingName = "rendersetting_" + _nameField;
			yield return AssetManager.LoadCacheOrDownLoadObject(
				renderSettingName,
				AssetManager.AssetBundleNameToVersion(renderSettingName),
				typeof(Material),
				renderSettingsDownloadCallBack,
				null,
				"Meta",
				null
			);
		}
	}

	///マップのダウンロード処理コルーチン
	///
	private IEnumerator Load3dMap()
	{
		//
		// 同名マップ読み込みの場合はbackgroundアセットロードをスキップする
		//
		if (_nameField == _lastNameField && _BackgroundGameObject != null)
		{
			// Same map as last time: the existing background is reparented instead of being
			// downloaded again.
			_BackgroundGameObject.transform.parent = this.MotionRoot.transform;
		}
		else
		{
			UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo> mapDownloadCallBack = (object obj, ConnectResponceInfo info) =>
			{
				if(info.statusCode == ConnectResponceInfo.STATUS_CODE.OK)
				{
					// New map: the instance is placed at the origin under MotionRoot, and every
					// child MeshRenderer has shadow casting switched off.
					_BackgroundGameObject = Instantiate((GameObject)obj, Vector3.zero, Quaternion.identity) as GameObject;

					_BackgroundGameObject.transform.parent = this.MotionRoot.transform;

					foreach (MeshRenderer renderer in _BackgroundGameObject.GetComponentsInChildren<MeshRenderer>()) {
						renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					}
				}
			};

			string fileName = "3d_map_" + _nameField;
			yield return AssetManager.LoadCacheOrDownLoadObject(
				fileName, 
				AssetManager.AssetBundleNameToVersion(fileName), 
				typeof(GameObject),
				mapDownloadCallBack,
				null,
				"Model",
				"Dummy/Battle/ms_dummy"
			);
		}
	}

	///SkyBoxのロード処理
	///
	private IEnumerator LoadSkyBox()
	{
		// A reused skybox is applied at once. Otherwise the downloaded object is applied only if
		// it casts to a Material.
		if (_nameField == _lastNameField && _SkyBoxMat!=null)
		{
			RenderSettings.skybox = _SkyBoxMat;
		}
		else
		{
			UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo> skyboxMaterialDownloadCallBack = (object obj, ConnectResponceInfo info) =>
			{
				if(info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
				{
					Debug.LogError("---------- skyboxMaterialDownload_CallBack error ---------- ");
					Debug.LogError("    statusCode:" + info.statusCode);
					Debug.LogError("    infoText:" + info.infoText);
				}
				else
				{
					_SkyBoxMat = obj as Material;
					if(_SkyBoxMat != null)
					{
						RenderSettings.skybox = _SkyBoxMat;
					}
				}
			};

			string skyboxMaterialName = "skybox_" + _nameField;
			yield return AssetManager.LoadCacheOrDownLoadObject(
				skyboxMaterialName,
				AssetManager.AssetBundleNameToVersion(skyboxMaterialName),
				typeof(Material),
				skyboxMaterialDownloadCallBack,
				null,
				"Texture",
				null
			);
		}
	}
	
	//ダウンロード処理が終わった後に走る関数
	public void MSManagerAddCallback()
	{
		// The first controller from MobileSuitManager is the attacker here and in every later
		// coroutine.
		MSObject attackMSObject = MobileSuitManager.GetCharacter3dControllerList()[0];

		// Started by name, so it runs alongside the preloads below instead of being awaited.
		StartCoroutine("AttackSkillStart");
		StartCoroutine(attackMSObject.LoadModelAsset());
		attackMSObject.LoadAction("attack_weapon");
		// The unit's dynamic asset dictionary must hold an "attack_hit" entry; its string value is
		// the effect bundle preloaded next.
		System.Collections.IDictionary dict = attackMSObject.GetDynamicAssetDictionary();
		string effect1 = (string)dict["attack_hit"];
		AssetManager.AssetBundlePreLoadObject(
			effect1,
			AssetManager.AssetBundleNameToVersion(effect1),
			"Effect",
			"Dummy/Battle/effect_dummy"
		);

		// ActionAnimation units preload both the model attack animation and the side's camera
		// animation; CameraAnimation units preload only the camera animation.
		if (attackMSObject.getAnimationType() == (long)AnimationType.ActionAnimation)
		{
			AssetManager.AssetBundlePreLoadObject(
				attackMSObject.GetModelAnimationList((int)ActionType.Attack_Weapon),
				AssetManager.AssetBundleNameToVersion(attackMSObject.GetModelAnimationList((int)ActionType.Attack_Weapon)),
				"Animation",
				"Dummy/Battle/animation_dummy"
			);
			AssetManager.AssetBundlePreLoadObject(
				attackMSObject.GetCameraAnimationList(IsFriend ? Camera3dController.PlayerTag : Camera3dController.EnemyTag),
				AssetManager.AssetBundleNameToVersion(attackMSObject.GetModelAnimationList((int)ActionType.Attack_Weapon)),
				"Animation",
				"Dummy/Battle/animation_dummy"
			);
		}
		else if(attackMSObject.getAnimationType() == (long)AnimationType.CameraAnimation)
		{
			AssetManager.AssetBundlePreLoadObject(
				attackMSObject.GetCameraAnimationList(IsFriend ? Camera3dController.PlayerTag : Camera3dController.EnemyTag),
				AssetManager.AssetBundleNameToVersion(attackMSObject.GetModelAnimationList((int)ActionType.Attack_Weapon)),
				"Animation",
				"Dummy/Battle/animation_dummy"
			);
		}

		// RunAttack starts at once and does its own waiting on loadingCount and isDispSkill.
		StartCoroutine("RunAttack");
	}

	IEnumerator AttackSkillStart()
	{
		// Each loop pass yields one frame, so the wait for the gasha image ends after 300 frames
		// even if the image never loads.
		int timeOut = 300;
		MSObject attackObjMS = MobileSuitManager.GetCharacter3dControllerList()[0];
		// Same name pattern as the preload in LoadMSAndPilotImagesForCutScene, but built from the
		// unit's id rather than the parsed list.
		string mobileSuitFileName = "gasha_" + attackObjMS.id + ".png";
		while(AssetManager.AssetBundleLoad(mobileSuitFileName) == null)
		{
			yield return null;
			if(--timeOut <= 0)
			{
				break;
			}
		}

		yield return StartCoroutine(LoadUnitIcon(attackObjMS.idInt));

		// Shows the cut-in with the face texture, then after one second gathers its animators and
		// freezes them at speed 0 until RunAttack releases them.
		DisplayAttackSkillCharactor(0, _skillName, attackObjMS, _explain);
		yield return new WaitForSeconds(1);

		animatorArray = beforeSkillSequenceCutin.GetComponentsInChildren<Animator>();
		SkillAnimationPause(true);
		isDispSkill = true;
	}

	private IEnumerator LoadUnitIcon(int unitID)
	{
		// Waits frame by frame until Unity's cache reports ready before requesting the face
		// texture.
		while (!Caching.ready)
		{
			yield return new WaitForEndOfFrame();
		}

		// Face asset name from the unit id, e.g. 1203 gives "1203_face".
		string assetName =  string.Format("{0}_face", unitID);

		bool HasMSIconFinishedLoading = false;
		bool HasPilotIconFinishedLoading = false;


		AssetManager.LoadCacheOrDownLoadObject(
			assetName ,
			AssetManager.AssetBundleNameToVersion(assetName),
			typeof(Texture),
			new UnityEngine.Events.UnityAction<System.Object, ConnectResponceInfo>((obj, info) =>
		    {
				Texture2D tex = obj as Texture2D;
				if (tex != null)
				{
					mapWeaponUserMSTexture = tex;
				}
				// Set whether or not a texture arrived, so the wait below also ends on failure; a
				// failed load keeps the previous mapWeaponUserMSTexture.
				HasMSIconFinishedLoading = true;
		    }),
			null,
			"Mspilot",
			"Texture/Mission/face/lvup_img"
		);

		while (!HasMSIconFinishedLoading)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// アニメーションをポーズする
	/// </summary>
	/// <param name="isPause">停止するかどうか.true:停止します</param>
	private void SkillAnimationPause(bool isPause)
	{
		// true sets every gathered animator to speed 0, and false sets it back to 1.
		float animationSpeed = isPause ? 0f : 1f;
		foreach(Animator animator in this.animatorArray)
		{
			animator.speed = animationSpeed;
		}
	}

	//TurnDataよりMSとパイロットのアセットバンドルとHPを表示するのに必要なパラメータを先に取得
	private void LoadMSAndPilotImagesForCutScene(string param)
	{
		// Splits with a limit of 2, so only the first ':' separates. For example "x:a,b,c,42"
		// gives ary[3] = "42" and the name "gasha_42.png". The input needs a ':' and at least four
		// comma-separated values after it.
		string[] splitParam = param.Split(new string[] { ":" }, 2, StringSplitOptions.None);
		string[] ary = splitParam[1].Split(new string[] { "," }, StringSplitOptions.None);
		string mobileSuitFileName = "gasha_" + ary[3] + ".png";

		AssetManager.AssetBundlePreLoadObject(
			mobileSuitFileName,
			AssetManager.AssetBundleNameToVersion(mobileSuitFileName),
			"Image/card/gasha",
			"Dummy/Battle/texture_dummy"
		);
	}

	public IEnumerator RunAttack()
	{
		// Allows up to 600 frames for pending loads to drop back to the Awake baseline; on timeout
		// the scene proceeds anyway.
		int timeOut = 600;
		while(AssetManager.loadingCount > InitLoadingCount)
		{
			yield return null;
			if(--timeOut <= 0)
			{
				break;
			}
		}

		NowLoading.SetActive(false);

		while (!isDispSkill)
		{
			yield return null;
		}

		// Resumes the frozen cut-in, then destroys it after 0.2 seconds and waits the same time,
		// so it is gone before the attack plays.
		SkillAnimationPause(false);

		Destroy(beforeSkillSequenceCutin.gameObject, 0.2f);
		yield return new WaitForSeconds(0.2f);

		// Reset here because ExtendTime events add to it during this attack.
		attackFinishedDelay = 0f;

		// The attack plays only when no loads remain pending; otherwise control goes straight to
		// AttackFinished.
		if (AssetManager.loadingCount <= InitLoadingCount)
		{
			MSObject attackObjMS = MobileSuitManager.GetCharacter3dControllerList()[0];

			if(IsFriend)
			{
				Camera3dController.ObjectDeploy(attackObjMS, 0);
			}
			else
			{
				Camera3dController.ObjectDeploy(attackObjMS, 0);
			}

			// Camera clip is chosen by the side tag; the loaded object is cast with as, so
			// anything other than an AnimationClip becomes null.
			string cameraAnimationFileName = attackObjMS.GetCameraAnimationList(
				IsFriend
				? Camera3dController.PlayerTag
				: Camera3dController.EnemyTag
				);

			string modelAnimationFileName = string.Empty;

			if (attackObjMS.getAnimationType() == (long)AnimationType.ActionAnimation)
			{
				modelAnimationFileName = attackObjMS.GetModelAnimationList((int)ActionType.Attack_Weapon);
			}
			else if (attackObjMS.getAnimationType() == (long)AnimationType.CameraAnimation)
			{
			}

			object cameraAnimObject = AssetManager.AssetBundleLoad(cameraAnimationFileName);
			AnimationClip cameraAnimClip = cameraAnimObject as AnimationClip;

			//モビルスーツの３Ｄモデルオブジェクトを含むＴ
			Transform attachT = IsFriend ?
				Camera3dController.instance._playerModelObject.transform :
					Camera3dController.instance._enemyModelObject.transform;

			if(attackObjMS != null)
			{
				attackObjMS.ModelDisable();
			}
			// The model is attached under Camera3dController's player or enemy model object,
			// chosen by IsFriend.
			attackObjMS.ModelEnable(attachT);

			// The child index, the mask and the transparent camera animation all follow IsFriend.
			transparentCameraTexture.transform.GetChild(IsFriend ? 0 : 1).gameObject.SetActive(true);
			weaponMask = IsFriend ? mapWeaponMaskPlayer : mapWeaponMaskEnemy;
			DisplayManager.Instance.PlayTransparentCameraAnimation(IsFriend, transparentCameraTexture.GetComponent<Animator>());

			weaponMask.gameObject.SetActive (true);

			Camera3dController.instance.AnimationPlay_Attack(attackObjMS, cameraAnimClip, null, 0.0f, playerCamera, enemyCamera);



			CameraAnimationEventController cameraAttackAnimationEvent;

			if (IsFriend)
			{
				cameraAttackAnimationEvent = playerCameraAnimationEvent;
			}
			else
			{
				cameraAttackAnimationEvent = enemyCameraAnimationEvent;
			}

			// Each handler below swaps its own event for an empty delegate on the first call, so a
			// second firing of the same event does nothing. This one plays the attack sound effect
			// and starts the weapon action.
			cameraAttackAnimationEvent.onAttack_weapon_start += new CameraAnimationEventController.attack_weapon_startDelegate(delegate() {
				// このアニメーションが２回呼ばれてしまうので、一回呼ばれたら、
				// データ削除するようにした。
				cameraAttackAnimationEvent.onAttack_weapon_start = delegate() { };

				UnityEngine.Debug.Log("========== AttackWeaponStart - Start ==========");
				SoundManager.Instance.LoadAndPlayBattleSE(
					DisplayManager.Instance.GetStatusToSefileName(DisplayManager.SEType.BATTLE, attackObjMS.attackSe),
					AudioClipLoader.Instance);
				StartCoroutine(WeaponEffect(attackObjMS));
				UnityEngine.Debug.Log("AttackWeaponStart - End");
				
			});

			// On weapon end the unit's action is stopped.
			cameraAttackAnimationEvent.onAttack_weapon_end += new CameraAnimationEventController.attack_weapon_endDelegate(delegate() {
				// このアニメーションが２回呼ばれてしまうので、一回呼ばれたら、
				// データ削除するようにした。
				cameraAttackAnimationEvent.onAttack_weapon_end = delegate() { };

				UnityEngine.Debug.Log("========== AttackWeaponEnd - Start ==========");
				
				attackObjMS.StopAction();
				UnityEngine.Debug.Log("AttackWeaponEnd - End");
            });

			// extendTime is added to attackFinishedDelay. For example, one event with 1.5 makes
			// the fade below start 1.7 seconds after it is scheduled, and AttackFinished waits 1.5
			// seconds.
			cameraAttackAnimationEvent.onExtendTime += new CameraAnimationEventController.ExtendTimeDelegate(delegate(float extendTime) {
				// このアニメーションが２回呼ばれてしまうので、一回呼ばれたら、
				// データ削除するようにした。
				cameraAttackAnimationEvent.onExtendTime = delegate(float a) { };
				
				UnityEngine.Debug.Log("========== ExtendTime - Start ==========");
				
				attackFinishedDelay += extendTime;
				
				UnityEngine.Debug.Log("ExtendTime - End" + attackFinishedDelay);
				
			});

			// Expects a sibling named "UI Root2" with a "Line" child under this object's parent;
			// the line gets a different position for each side.
			GameObject root = this.transform.parent.Find("UI Root2").gameObject;
			root.SetActive(true);
			root.transform.Find("Line").transform.localPosition = IsFriend ? new Vector3(100, -108, 0) : new Vector3(-100, 168f, 0);
			
			yield return new WaitForEndOfFrame();

			// After 1.33 seconds the UI fades to alpha 0 over 0.2 seconds, starting after 0.2
			// seconds plus any extension collected so far.
			yield return new WaitForSeconds(1.33f);
			TweenAlpha tweener = TweenAlpha.Begin(root, 0.2f, 0f);
			tweener.delay = 0.2f + attackFinishedDelay;		//ここで終了トゥイーン

			yield return new WaitForSeconds(0.2f);
		}

		StartCoroutine("AttackFinished");
	}

	/// <summary>
	/// 攻撃終了処理
	/// </summary>
	/// <returns>The finished.</returns>
	IEnumerator AttackFinished()
	{
		MSObject attackObjMS = MobileSuitManager.GetCharacter3dControllerList()[0];

		UnityEngine.Debug.Log("=== wait - st - ===, delay:" + attackFinishedDelay);
		// Waits out the collected extension, which is 0 when no ExtendTime event fired.
		yield return new WaitForSeconds(attackFinishedDelay);
		UnityEngine.Debug.Log("=== wait - end - ===");
		weaponMask.gameObject.SetActive (false);
		attackObjMS.StopAction();

		// Resetting both controllers clears the handlers hooked in RunAttack.
		playerCameraAnimationEvent.AllEventReset();
		enemyCameraAnimationEvent.AllEventReset();

		UnityEngine.Debug.Log("End attackFinish");

		// Destroying the parent after 0.2 seconds removes the whole scene, this component
		// included. Before that, the model is disabled, pooled objects are cleared by life span
		// and MobileSuitManager state is saved.
		Destroy(this.transform.parent.gameObject, 0.2f);
		if(attackObjMS != null)
		{
			attackObjMS.ModelDisable();
		}

		Evmelio.Manager.Battle.ObjectPoolManager.ClearObjectsByLifeSpan();
		MobileSuitManager.Save();
		
	}

	IEnumerator WeaponEffect(MSObject attackMSObject)
	{
		UnityEngine.Debug.Log("武器エフェクト");
		// Queues the single action "attack_weapon" and plays it under "act".
		Queue<string> actionNameQueue = new Queue<string>();
		
		actionNameQueue.Enqueue("attack_weapon");
		attackMSObject.PlayAction("act", actionNameQueue);

		yield return null;
	}

	public void DisplayAttackSkillCharactor(int hasPilot ,string skillName, MSObject objMS, string explain)
	{	
			// Reparents the cut-in under the side's anchor, then initialises it with the face
			// texture, skill name, unit and explanation.
			beforeSkillSequenceCutin.SelfObject.transform.parent = IsFriend ? beforeSkillSequenceCutin.attackSkillPlayer.transform : beforeSkillSequenceCutin.attackSkillEnemy.transform;
				beforeSkillSequenceCutin.Init(mapWeaponUserMSTexture,  skillName, objMS, false, explain, true);
	}

	public void CancelDisplayBeforeSkill()
	{
		
		beforeSkillSequenceCutin.Reset();
	}

}
