/*
 * Drives the battle scene from loading to the first on-screen moment. Start gets the battle log
 * from BattleTransitionManager and runs coroutines for render settings, maps, skybox and face
 * images, and it builds the mobile suits. It then waits on a shared countdown and on
 * AssetManager's loading count before it starts BGM, opens the shutter and plays the achievement
 * pop-ups. Static fields keep the last field's map, skybox and render settings, so a later battle
 * on the same field reuses them, and static pools keep face textures and materials across battles.
 * OnDestroy restores the frame rate and time scale and decides how much static state to drop.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using HtmlAgilityPack;

using FenvaTo;
using FenvaTo.ServerRequest;
using CielaSpike;
using System.Diagnostics;
using Evmelio.Controller.Battle;
using Evmelio.Common;
using Evmelio.Controller.Common;
using Evmelio.DataModel.Battle;
using Evmelio.Api.Mission.Main;
using Evmelio.Manager.Battle;
using Evmelio.Extensions;
using Holoville.HOTween;
using Evmelio.Api.User;
using Evmelio.Api.Common;
using Evmelio.Api.Mission.Common;
using Evmelio.Api.Item;
using Evmelio.Manager;

namespace Evmelio.Controller.Battle
{
    public class BattleController : ControllerBase
    {
		/// <summary>
		/// Set in Awake and again in Start. Static helpers such as GetCharacterFileName and
		/// AllModelDisable read it, so they need a live battle scene. It is cleared only in
		/// OnDestroy's shutter-proxy branch.
		/// </summary>
		public static BattleController Instance;

		public GameObject gotTopRoot;
		public GameObject gameObjectsWillBeActiveAfterLoading;

		public GameObject MotionRoot;
		public GameObject UIRoot;
		public UITexture MapTexture;
		public NowLoadingAction _nowLoadingActionScript;

		public GameObject playerModelObject;
		public GameObject enemyModelObject;
		public Camera camera2D;
		public Camera playerCamera;
		public Camera enemyCamera;
		public GameObject shutterGameObject;
		public GameObject battleStartGameObject;
		public TurnContainer turnContainer;
		public GameObject transparentCameraTexture;
		public CameraAnimationEventController playerCameraAnimationEvent;
		public CameraAnimationEventController enemyCameraAnimationEvent;
		public GameObject skipAll;
		public Animation bgShakeSkill;
		public TweenPosition skipGradiation;
		public GameObject achievementViewPrefab;

		bool _inited = false;

		/// <summary>
		/// AssetManager.LoadingCount as it was when loading began. Start waits until the count
		/// falls back to this baseline, so every load started by this scene is finished.
		/// </summary>
		int initLoadingCount = 0;

		/// <summary>
		/// Cached field assets. They are static so they outlive the scene, and they are reused when
		/// the next battle's field name matches _lastNameField.
		/// </summary>
		public static GameObject _BackgroundGameObject;
		public static Texture _MainTexture;
		public static Material _SkyBoxMat;
		public static string _RenderSetting;
		public static bool IsTutorial = false;
		/// <summary>
		/// Seconds of unscaled time a pooled texture may go unrequested before
		/// ClearTexturesByLifeSpan destroys it.
		/// </summary>
		static readonly int MAX_TEXTURE_POOL_LIFE_SPAN = 60;

		public static List<int> _PreloadList = new List<int>();

		/// <summary>
		/// Battle speed carried from one battle to the next: OnDestroy saves Time.timeScale here
		/// and Start applies it.
		/// </summary>
		public static float TimeScale = 1;

		/// <summary>
		/// Face textures keyed by the string hash of their asset file name.
		/// </summary>
		static Dictionary<int, Texture> _TexturePool = new Dictionary<int, Texture>();
		static Dictionary<int, Material> _MaterialPool = new Dictionary<int, Material>();
		/// <summary>
		/// Last access time (Time.unscaledTime) for each texture hash, refreshed by GetTexture and
		/// PoolTexture.
		/// </summary>
		static Dictionary<int, float> _LifeSpanDic = new Dictionary<int, float>();

		bool _isFromWebView = false;

		/// <summary>
		/// Reset to 0 in Start and used only in the check that guards LoadMS.
		/// </summary>
		int _msIndex = 0;

		int _lastFPS = 0;

		BattleLog _battleLogResponse;
		/// <summary>
		/// Field name of the previous battle, set once loading finishes. The Load* methods compare
		/// it with nameField to decide whether the cached assets apply.
		/// </summary>
		static string _lastNameField;

		/// <summary>
		/// Unit ids from the user index response; LoadMS marks matching mobile suits as
		/// RangeType.MA. It stays empty in tutorials, because the request is skipped there, and
		/// when the request fails.
		/// </summary>
		int[] _maUnitIds = new int[0];

		// ----------------------------------------------

		public string nameField { get { return this._battleLogResponse.field_name; } }
		/// <summary>
		/// These accessors read the battle log fetched in Start, so calling them earlier throws on
		/// a null log. The int accessors use int.Parse and throw on non-numeric strings.
		/// </summary>
		public int fieldType { get { return int.Parse(this._battleLogResponse.field_type); } }
		public string nameBgm { get { return _battleLogResponse.bgm_name; } }
		public string[] listUnits { get { return this._battleLogResponse.unit_list; } }
		public Dictionary<string, string> listPilots { get { return this._battleLogResponse.pilot_list; } }
		public string[] listObjects { get { return this._battleLogResponse.object_list; } }
		public string[] listSequence { get { return this._battleLogResponse.sequence_list; } }
		public ArgmentList listArgments { get { return this._battleLogResponse.argment_list; } }
		public int turn { get { return int.Parse(this._battleLogResponse.argment_list.turn); } }
		public string url { get { return this._battleLogResponse.argment_list.url; } }
		public int skip { get { return int.Parse(this._battleLogResponse.argment_list.skip); } }
		public Achievement achievementList { get { return this._battleLogResponse.achieve_list; } }
		public Unit[] units { get { return this._battleLogResponse.units; } }


		System.Diagnostics.Stopwatch _sw;


		/// <summary>
		/// Returns the pooled texture or null. A hit refreshes the access time, so faces in use
		/// survive ClearTexturesByLifeSpan.
		/// </summary>
		public static Texture GetTexture(int hash)
		{
			if (_TexturePool.ContainsKey(hash))
			{
				_LifeSpanDic[hash] = Time.unscaledTime;
				return _TexturePool[hash];
			}
			return null;
		}
		/// <summary>
		/// A duplicate hash is logged and ignored, so the first texture stays pooled and the new
		/// one is not added.
		/// </summary>
		public static void PoolTexture(int hash, Texture texture)
		{
			if (_TexturePool.ContainsKey(hash))
			{
				UnityEngine.Debug.LogWarning(string.Format("_TexturePool already contains key: {0}, texture: {1}", hash, texture.name));
				return;
			}

			_LifeSpanDic[hash] = Time.unscaledTime;
			_TexturePool.Add(hash, texture);
		}

		/// <summary>
		/// Destroys textures whose last access is older than MAX_TEXTURE_POOL_LIFE_SPAN seconds.
		/// Keys and times are copied to arrays first because the dictionaries change inside the
		/// loop. Example: a face last fetched at 50 s is destroyed by a call at 115 s (65 &gt; 60)
		/// but kept by a call at 100 s (50 ≤ 60).
		/// </summary>
		public static void ClearTexturesByLifeSpan()
		{
			int count = _LifeSpanDic.Count;
			float now = Time.unscaledTime;

			int[] keys = new int[count];
			float[] values = new float[count];

			_LifeSpanDic.Keys.CopyTo(keys, 0);
			_LifeSpanDic.Values.CopyTo(values, 0);

			for (int i = 0; i < count; ++i)
			{
				if (now - values[i] > MAX_TEXTURE_POOL_LIFE_SPAN)
				{
					int hash = keys[i];
					if (!_TexturePool.ContainsKey(hash)) continue;

					Texture tex = _TexturePool[hash];
					_TexturePool.Remove(hash);
					// Passing true lets Unity destroy the texture asset itself and not only a
					// scene instance.
					DestroyImmediate(tex, true);
					_LifeSpanDic.Remove(hash);
					i--;
				}
			}
		}

		/// <summary>
		/// Does the same eviction as ClearTexturesByLifeSpan but ignores access times, destroying
		/// each pooled texture that has a time entry.
		/// </summary>
		public static void ClearTexturesImmediate()
		{
			int count = _LifeSpanDic.Count;
			float now = Time.unscaledTime;

			int[] keys = new int[count];
			float[] values = new float[count];

			_LifeSpanDic.Keys.CopyTo(keys, 0);
			_LifeSpanDic.Values.CopyTo(values, 0);

			for (int i = 0; i < count; ++i)
			{
				int hash = keys[i];
				if (!_TexturePool.ContainsKey(hash)) continue;

				Texture tex = _TexturePool[hash];
				_TexturePool.Remove(hash);
				DestroyImmediate(tex, true);
				_LifeSpanDic.Remove(hash);
				i--;
			}
		}

		/// <summary>
		/// Materials have no access times, so nothing here expires them; only UnInit empties this
		/// pool.
		/// </summary>
		public static Material GetMaterial(int hash)
		{
			if (_MaterialPool.ContainsKey(hash))
			{
				return _MaterialPool[hash];
			}
			return null;
		}
		/// <summary>
		/// Unlike the texture pool, a duplicate key here logs an error. The first material is kept.
		/// </summary>
		public static void PoolMaterial(int hash, Material material)
		{
			if (_MaterialPool.ContainsKey(hash))
			{
				UnityEngine.Debug.LogError(string.Format("_MaterialPool already contains key: {0}, texture: {1}", hash, material));
				return;
			}
			_MaterialPool.Add(hash, material);
		}

		/// <summary>
		/// Drops the references to cached field assets and empties both pools without destroying
		/// their contents. Because every cache check then sees null, the next battle reloads its
		/// field assets and faces.
		/// </summary>
		public static void UnInit()
		{
			_BackgroundGameObject = null;
			_MainTexture = null;
			_SkyBoxMat = null;
			_RenderSetting = null;
			_PreloadList.Clear();

			_TexturePool.Clear();
			_MaterialPool.Clear();

			IsTutorial = false;
		}

		/// <summary>
		/// Looks up the pilot image file for a unit position key. It returns an empty string when
		/// that position has no pilot.
		/// </summary>
		public static string GetCharacterFileName (string strPosition)
		{
			if ( BattleController.Instance.listPilots.ContainsKey( strPosition ) ) {
				return BattleController.Instance.listPilots[ strPosition ];
			}

			return string.Empty ;
		}

		/// <summary>
		/// Index into the 1x/2x/3x table that ToggleTimeScale cycles through.
		/// </summary>
		private int _timeScaleIndex;

		void Awake ()
		{
			Instance = this;
		}
			
		/// <summary>
		/// Order matters here. The MA unit ids must be known before LoadMS parses the units, and
		/// the battle log must exist before any log accessor is read.
		/// </summary>
		IEnumerator Start ()
		{
			MobileSuitManager.Init();

			// Outside tutorials, fetches the user index so that owned MA unit ids are known. On
			// failure the error dialog is shown and loading continues with no MA ids.
			if (!IsTutorial) {
				ServerRequestJson req = ServerRequest.NewJsonRequest (GameConfig.ServerDomain + "/api/user/index", 
					                        ResponseType.Text);
				req.SuccessRequestEvent += (req_, jsonResponse_) => {
					UnityEngine.Debug.Log(req_.RawResponse);
					Evmelio.Api.User.Index indexResponse = Evmelio.Api.Utils.DecodeJson<Evmelio.Api.User.Index>(req_.RawResponse);
					var list = new List<int>();
					foreach (var unit in indexResponse.ma_units)
					{
						list.Add(unit.unit_id);
					}
					_maUnitIds = list.ToArray();
				};
				req.FailRequestEvent += ( loginRequest , reason ) => {
					SingletonMonoBehaviour<ErrorManager>.Instance.ShowError( ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
				};
				yield return StartCoroutine (req.Request ());
			}

			initLoadingCount = AssetManager.LoadingCount;
			// Loading runs at 30 fps. The previous target is saved for OnDestroy, and 60 is set
			// once loading ends.
			_lastFPS = Application.targetFrameRate;
			Application.targetFrameRate = 30;
            Time.timeScale = TimeScale;

			Instance = this;

			SoundManager.Instance.FadeOutBGM(1.0f, null);

			_battleLogResponse = BattleTransitionManager.FetchBattleData();

			if (_battleLogResponse == null) {
				UnityEngine.Debug.LogError("_battleLogResponse is null.");
				yield break;
			}

			BattleSequenceManager.LogFormatVersion = _battleLogResponse.log_ver;

			// display_3dでUnity3Dの描画表示をするかを判定する
			// 0   Unity2Dによる描画で表示する
			// 1   Unity3Dによる描画で表示する
			BattleSequenceManager.Display3d = _battleLogResponse.display_3d > 0;


			// ロード終了判定のため、個別にメソッドを分離してロード数を追跡する
			int count = BattleSequenceManager.Display3d ? 6 : 4;

			// Each loader's continuation decrements count. With 3D display two more loaders run,
			// which is why count starts at 6 and not 4; Start later waits until count reaches 0.
			StartCoroutine(LoadRenderSetting().ContinueWith(()=>{ count--; }));
			StartCoroutine(Load2dMap().ContinueWith(()=>{ count--; }));
			if (BattleSequenceManager.Display3d)
			{
				StartCoroutine(LoadSkyBox().ContinueWith(()=>{ count--; }));
				StartCoroutine(Load3dMap().ContinueWith(()=>{ count--; }));
			}
			StartCoroutine(LoadMSImages().ContinueWith(()=>{ count--; }));
			StartCoroutine(LoadPilotImages().ContinueWith(()=>{ count--; }));


			// LoadMS runs only when the log lists objects, and Start waits for it, unlike the
			// image loaders.
			_msIndex = 0;
			if (listObjects != null && _msIndex < listObjects.Length)
			{
				yield return StartCoroutine(LoadMS ());
			}

			if (listSequence != null) {
				SingletonMonoBehaviour<BattleSequenceManager>.Instance.init(listSequence, _battleLogResponse.shorten_max_sequences);
			}

			// Waits for the unit containers to report that they are initialized before the 2D
			// formation is built from the created mobile suits.
			while (!UnitContainerController.isInitAllComplete)
			{
				yield return null;
			}

			yield return StartCoroutine(Camera2dController.Formation2DInit( MobileSuitManager.GetCharacter3dControllerList() ));

			while (count > 0)
			{
				yield return null;
			}

			// The countdown covers only the loader coroutines. This second wait also catches any
			// other AssetManager loads begun since Start recorded initLoadingCount.
			while (AssetManager.LoadingCount > initLoadingCount)
			{
				yield return null;
			}

			SoundManager.Instance.LoadAndPlayBGM(nameBgm, SingletonMonoBehaviour<AudioClipLoader>.Instance, 1f);

			// Unused assets are released before the loading screen is removed.
			yield return Resources.UnloadUnusedAssets();
			_nowLoadingActionScript.StopLoading();

			gameObjectsWillBeActiveAfterLoading.SetActive( true );

			// Remembering the field here lets the next battle on the same field reuse the static
			// caches.
			_lastNameField = nameField;

			Application.targetFrameRate = 60;
			DisplayManager.Instance.PlayBattleStartAnimation();

			// If the scene was entered through BattleTransitionManager's shutter proxy, that proxy
			// opens; otherwise the scene's own shutter animator gets its trigger. In both cases
			// the battle-start banner shows for 3 seconds and is then destroyed.
			if (BattleTransitionManager.ShutterProxy != null)
			{
				BattleTransitionManager.ShutterProxy.ShutterOpen(null, true, true);
				battleStartGameObject.SetActive( true );
			}
			else
			{
				var shutter = shutterGameObject.GetComponent<Animator>();
				shutter.SetTrigger("isItOpen");
				battleStartGameObject.SetActive( true );
			}
			yield return new WaitForSeconds(3.00f);

			Destroy( battleStartGameObject );

			// The achievement pop-ups run last, and PlayAchievementEffect tells DisplayManager
			// when they are done.
			yield return PlayAchievementEffect ();
		}

		/// <summary>
		/// Both branches restore the pre-battle frame rate, save the current speed into TimeScale
		/// for the next battle and reset Time.timeScale to 1. The shutter-proxy branch also clears
		/// the pools, the instance and the mobile suit manager and kills all HOTween tweens. The
		/// other branch keeps the pools and saves the mobile suit manager.
		/// </summary>
		void OnDestroy()
		{
			if (BattleTransitionManager.ShutterProxy != null)
			{
				UnInit();
				Instance = null;
				MobileSuitManager.DestroyInstance();
				BattleTransitionManager.SetShutterProxy(null);

				// タップして終了="戻るボタンから戻ったとき"で固まるので、アニメーションを全てキャンセル
				HOTween.Kill();
				Application.targetFrameRate = _lastFPS;
                TimeScale = Time.timeScale;
                Time.timeScale = 1;
			}
			else
			{
				// CACHE_BATTLE_GAMEOBJECTフラグがfalseのとき
				// 戦闘マップのプレファブがキャッシュされないので
				// 辞書を念のためクリアしておく
				if (!GameConfig.CACHE_BATTLE_GAMEOBJECT)
				{
					_BackgroundGameObject = null;
					_MainTexture = null;
					_SkyBoxMat = null;
					_RenderSetting = null;
					_PreloadList.Clear();
				}

				Application.targetFrameRate = _lastFPS;
				TimeScale = Time.timeScale;
                Time.timeScale = 1;

				MobileSuitManager.Save();
            }
		}

		/// <summary>
		/// Hides every mobile suit model and then, through a coroutine on Instance, moves the
		/// background map under the object pool's transform. HideAllMSModels does only the first
		/// part.
		/// </summary>
		public static void AllModelDisable()
		{
			MSObject[] characterList = MobileSuitManager.GetCharacter3dControllerList();
			foreach(MSObject character in characterList){
				character.ModelDisable();
			}
			Instance.StartCoroutine(Instance.CoAllModelDisable());
		}

		public static void HideAllMSModels()
		{
			MSObject[] characterList = MobileSuitManager.GetCharacter3dControllerList();
			foreach (var character in characterList)
			{
				character.ModelDisable();
			}
		}

		/// <summary>
		/// Works only when DisplayManager allows skipping. The coroutine runs on DisplayManager, so
		/// its lifetime follows that object and not this one.
		/// </summary>
		public void SkipAll() {
			if ( SingletonMonoBehaviour<DisplayManager>.Instance.isAllSkippingEnable ) {
				SingletonMonoBehaviour<DisplayManager>.Instance.StartCoroutine( DisplayManager.Instance.SkipAllSeachAndCalcSequence() );
			}
		}

		/// <summary>
		/// Cycles 1x → 2x → 3x → 1x. Example: index 2 becomes 3, which wraps to 0 and gives 1x.
		/// </summary>
		public void ToggleTimeScale()
		{
			++_timeScaleIndex;
			_timeScaleIndex %= 3;

			var timeScales = new float[3] {
				1.0f,
				2.0f,
				3.0f
			};

			Time.timeScale = timeScales[_timeScaleIndex];
		}

		public void SkipSequence()
		{
			if ( SingletonMonoBehaviour<DisplayManager>.Instance.isSkippingEnable ) {
				SingletonMonoBehaviour<DisplayManager>.Instance.StartCoroutine( DisplayManager.Instance.NextAttackSkillSeachAndCalcSequence() );
			}
		}

		/// <summary>
		/// Shows up to two pop-ups, one for the atk side and one for the def side. Both open with
		/// their first entry, then each shows its next entry once per second, and a side that runs
		/// out closes early. Example: 3 atk and 1 def entries give maxLength 3; at i=1 the enemy
		/// view closes, at i=2 the player shows its third entry, and after the loop the player
		/// closes. AchievementEffectDone is called even when there is no achievement list.
		/// </summary>
		IEnumerator PlayAchievementEffect ()
		{
			if (Instance.achievementList != null)
			{
				var achievement = Instance.achievementList;
				var playerAchievements = achievement.atk;
				var enemyAchievements = achievement.def;
				GameObject playerAchievementView = null;
				GameObject enemyAchievementView = null;
				ArvSkillView playerView = null;
				ArvSkillView enemyView = null;
				ArvSkillData playerArvSkillData = new ArvSkillData();
				ArvSkillData enemyArvSkillData = new ArvSkillData();
				var maxLength = Mathf.Max(playerAchievements.Length, enemyAchievements.Length);
				ArvSkillDataModel.SetData(playerArvSkillData, "arv_skill_self");
				ArvSkillDataModel.SetData(enemyArvSkillData, "arv_skill_enemy");
				if (playerAchievements.Length > 0)
				{
					playerAchievementView = NGUITools.AddChild(UIRoot, achievementViewPrefab);
					playerView = playerAchievementView.GetComponent<ArvSkillView>();
					playerView.init(playerArvSkillData);
					NGUITools.SetChildLayer(playerAchievementView.transform, UIRoot.layer);
				}
				if (enemyAchievements.Length > 0)
				{
					enemyAchievementView = NGUITools.AddChild(UIRoot, achievementViewPrefab);
					enemyView = enemyAchievementView.GetComponent<ArvSkillView>();
					enemyView.init(enemyArvSkillData);
					NGUITools.SetChildLayer(enemyAchievementView.transform, UIRoot.layer);
				}

				yield return new WaitForEndOfFrame();

				if (playerAchievements.Length > 0)
				{
					playerView.Open(playerAchievements[0]);
				}
				if (enemyAchievements.Length > 0)
				{
					enemyView.Open(enemyAchievements[0]);
				}
				// The first entries stay on screen for one second before the loop starts; with no
				// entries on either side there is no wait.
				if (maxLength > 0)
				{
					yield return new WaitForSeconds(1f);
				}

				for (int i = 1; i < maxLength; ++i)
				{
					if (playerAchievements.Length > i)
					{
						playerView.UpdateText(playerAchievements[i]);
					}
					else if (playerView != null && playerView.IsPlaying())
					{
						playerView.Close();
						playerView.enabled = false;
					}
					if (enemyAchievements.Length > i)
					{
						enemyView.UpdateText(enemyAchievements[i]);
					}
					else if (enemyView != null && enemyView.IsPlaying())
					{
						enemyView.Close();
						enemyView.enabled = false;
					}

					yield return new WaitForSeconds(1f);
				}
				if (playerView != null && playerView.IsPlaying())
					playerView.Close();
				if (enemyView != null && enemyView.IsPlaying())
					enemyView.Close();
			}

			DisplayManager.Instance.AchievementEffectDone();
			yield return null;
		}

		/// <summary>
		/// Moving the map under ObjectPoolManager.PoolT takes it out of MotionRoot. Load3dMap moves
		/// it back when the same field is loaded again.
		/// </summary>
		IEnumerator CoAllModelDisable () {
			if ( _BackgroundGameObject != null ) _BackgroundGameObject.transform.parent = Evmelio.Manager.Battle.ObjectPoolManager.PoolT;
			yield return null;
		}

		IEnumerator LoadEffects ()
		{
			yield return null;
		}
			
		/// <summary>
		/// For the same field with cached text, the render setting is reused. Otherwise the
		/// "rendersetting_" plus field name asset is downloaded, its text is cached in
		/// _RenderSetting and RenderSettingManager is initialized from it. A failed download is
		/// only logged and leaves _RenderSetting unchanged.
		/// </summary>
		IEnumerator LoadRenderSetting ()
		{
			if (nameField == _lastNameField && !string.IsNullOrEmpty(_RenderSetting))
			{
				yield return this.StartCoroutineAsync(RenderSettingManager.InitAsync(_RenderSetting, false, null));
			}
			else
			{
				UnityEngine.Debug.Log("LoadRenderSetting");
				UnityAction<object, ConnectResponceInfo> renderSettingsDownload_CallBack = (object obj, ConnectResponceInfo info) =>
				{
					if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
					{
						UnityEngine.Debug.LogError("---------- renderSettingsDownload_CallBack error ---------- ");
						UnityEngine.Debug.LogError("    statusCode:" + info.statusCode);
						UnityEngine.Debug.LogError("    infoText:" + info.infoText);
					}
					else
					{
						var textAsset = obj as TextAsset;
						_RenderSetting = textAsset.text;
						// This InitAsync is started inside the callback and is not awaited by
						// LoadRenderSetting.
						this.StartCoroutineAsync(RenderSettingManager.InitAsync(_RenderSetting, true, null));
					}
				};
				
				string fileName = "rendersetting_" + nameField;
				yield return AssetManager.LoadCacheOrDownLoadObject(fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof(Material),
				                    renderSettingsDownload_CallBack, null, "Meta", null);
			}
		}

		/// <summary>
		/// Reuses the cached map for the same field. Otherwise it instantiates the downloaded
		/// "3d_map_" prefab under MotionRoot and turns off shadow casting on every mesh renderer in
		/// it. A failed download is ignored.
		/// </summary>
		IEnumerator Load3dMap () {
			// すでにマップデータが_BackgroundGameObjectにセットされていたら、ローディングを省略し即座に表示
			if ( nameField == _lastNameField && _BackgroundGameObject != null) {
				_BackgroundGameObject.transform.parent = MotionRoot.transform;
			} else {
				UnityAction<object, ConnectResponceInfo> mapDownload_CallBack = ( object obj, ConnectResponceInfo info ) =>
				{
					if ( info.statusCode == ConnectResponceInfo.STATUS_CODE.OK ) {
						_BackgroundGameObject = Instantiate( obj as GameObject, Vector3.zero, Quaternion.identity ) as GameObject;
						_BackgroundGameObject.transform.parent = MotionRoot.transform;

						var renderers = _BackgroundGameObject.GetComponentsInChildren<MeshRenderer>();
						foreach(var r in renderers)
						{
							r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
						}
					}
				};

				string fileName = "3d_map_" + nameField;
				yield return AssetManager.LoadCacheOrDownLoadObject( fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof( GameObject ), mapDownload_CallBack, null, "Model", "Dummy/Battle/ms_dummy");
			}
			
		}
		
		/// <summary>
		/// Follows the Load3dMap pattern for the "skybox_" material and assigns it to
		/// RenderSettings.skybox. A failed download is logged and the skybox is left unchanged.
		/// </summary>
		IEnumerator LoadSkyBox ()
		{
			// すでに同じ背景では、_SkyBoxMatにセットされていたら、ローディングを省略し即座に表示
			if (nameField == _lastNameField && _SkyBoxMat != null)
			{
				RenderSettings.skybox = _SkyBoxMat;
			}
			else
			{
				UnityAction<object, ConnectResponceInfo> skyboxMaterialDownload_CallBack = (object obj, ConnectResponceInfo info) =>
				{
					if (info.statusCode != ConnectResponceInfo.STATUS_CODE.OK)
					{
						UnityEngine.Debug.LogError("---------- skyboxMaterialDownload_CallBack error ---------- ");
						UnityEngine.Debug.LogError("    statusCode:" + info.statusCode);
						UnityEngine.Debug.LogError("    infoText:" + info.infoText);
					}
					else
					{
						_SkyBoxMat = obj as Material;
						RenderSettings.skybox = _SkyBoxMat;
					}
				};

				string skyboxMaterialName = "skybox_" + nameField;
				yield return AssetManager.LoadCacheOrDownLoadObject(skyboxMaterialName, AssetManager.AssetBundleNameToVersion(skyboxMaterialName), typeof(Material),
				                                                    skyboxMaterialDownload_CallBack, null, "Texture", null);
			}
		}
		
		/// <summary>
		/// Follows the same pattern for the "2d_map_" texture on MapTexture. A failed download is
		/// ignored without logging.
		/// </summary>
		IEnumerator Load2dMap ()
		{
			if (nameField == _lastNameField && _MainTexture != null) {
				MapTexture.mainTexture = _MainTexture;
			} else {
				UnityAction<object, ConnectResponceInfo> mapTextureDownload_CallBack = (object obj, ConnectResponceInfo info) => {
					if (info.statusCode == ConnectResponceInfo.STATUS_CODE.OK) {
						_MainTexture = obj as Texture;
						MapTexture.mainTexture = _MainTexture;
					}
				};

				string textureFileName = "2d_map_" + nameField;
				yield return AssetManager.LoadCacheOrDownLoadObject( textureFileName, AssetManager.AssetBundleNameToVersion(textureFileName), typeof( Texture ), mapTextureDownload_CallBack, null, null, "Dummy/Battle/texture_dummy");
			}
		}

		/// <summary>
		/// Loads each unit's "&lt;id&gt;_face" texture into the pool one at a time and skips faces
		/// already pooled. Readers must hash the same file name with GetHashCode to find them
		/// through GetTexture.
		/// </summary>
		IEnumerator LoadMSImages ()
		{
			foreach ( string mobileSuitIDString in listUnits ) {
				string fileName = mobileSuitIDString + "_face";
				int hash = fileName.GetHashCode();
				if (_TexturePool.ContainsKey(hash))
				{
					continue;
				}

				yield return AssetManager.LoadCacheOrDownLoadObject( fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof( Texture ), ( object downloadObject, ConnectResponceInfo info ) => {
					if ( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
						UnityEngine.Debug.LogError( "---------- LoadMetaData_CallBack error ----------" );
						UnityEngine.Debug.LogError( "    statusCode:" + info.statusCode );
						UnityEngine.Debug.LogError( "    infoText:" + info.infoText );
					} else {
						var tex = downloadObject as Texture;
						PoolTexture(hash, tex);
					}
				}, null, "Mspilot", "Dummy/Battle/texture_dummy");
			}
			
			yield break;
		}

		/// <summary>
		/// Same as LoadMSImages, but for the pilot image names in the pilot list. A name listed
		/// twice does no harm, because PoolTexture keeps the first texture.
		/// </summary>
		IEnumerator LoadPilotImages ()
		{
			foreach ( string fileName in listPilots.Values ) {
				int hash = fileName.GetHashCode();
				if ( _TexturePool.ContainsKey(hash) ) {
					continue;
				}

				yield return AssetManager.LoadCacheOrDownLoadObject( fileName, AssetManager.AssetBundleNameToVersion(fileName), typeof( Texture ), ( object downloadObject, ConnectResponceInfo info ) => {
					if ( info.statusCode != ConnectResponceInfo.STATUS_CODE.OK ) {
						UnityEngine.Debug.LogError( "---------- LoadMetaData_CallBack error ----------" );
						UnityEngine.Debug.LogError( "    statusCode:" + info.statusCode );
						UnityEngine.Debug.LogError( "    infoText:" + info.infoText );
					} else {
						var tex = downloadObject as Texture;
						PoolTexture(hash, tex);
					}
				}, null, "Mspilot", "Dummy/Battle/texture_dummy");
			}

			yield break;
		}

		/// <summary>
		/// Parses each object CSV into MobileSuitData, tags units whose id is among _maUnitIds as
		/// MA, and creates the suits one after another. The 2D textures for all suits are then
		/// loaded in a coroutine that this method does not await. Everything runs between
		/// AssetManager.SessionStart and SessionClose.
		/// </summary>
		IEnumerator LoadMS ()
		{
            UnityEngine.Debug.Log("LoadMS...");

            // ローダーのセッション開始
            AssetManager.SessionStart ();
			
			int count = listObjects.Length;
			var msDataList = new MobileSuitData[count];
			for ( int i = 0; i < listObjects.Length; i++ ) {
				var dataStr = listObjects[i];
				var msData = new MobileSuitData();
				msData.ParseCSV(dataStr);

				// Array.IndexOf returns -1 when the id is not an owned MA unit; with an empty
				// _maUnitIds no unit is tagged.
				if (Array.IndexOf(_maUnitIds, msData.idInt) != -1)
				{
					msData.warriorType = RangeType.MA;
				}
				msDataList[i] = msData;
				--count;
				yield return StartCoroutine(MobileSuitManager.CreateMobileSuite( msData ).ContinueWith(()=>{ count--; }));
            }

            yield return null;

            UnityEngine.Debug.Log("load ms 2d");

            // 2DMSのロード
            StartCoroutine(UnitContainerController.LoadMobileSuitTexture(msDataList));
			
			while (count > 0)
			{
				yield return null;
			}

			// ローダーのセッション終了
			AssetManager.SessionClose ();
		}

	}
}
