/*
 * Persistent dock controller built from a Resources prefab, kept across scene loads through
 * DontDestroyOnLoad. It inherits DockV2StateHandler to swap state prefabs and drive the state
 * animator. Init activates the state root, sets the dock camera depth and prepares the icon pool.
 * Show adds scenes named after DockScenes values. The frame rate is raised to 60 while the manager
 * exists and dropped to 30 when it is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evmelio.Common;

namespace Evmelio.DockV2
{
    public class DockV2Manager : DockV2StateHandler
    {
		/// <summary>
		/// Show passes each name through ToString to SceneManager.LoadScene, so each entry must
		/// match a scene name in the build.
		/// </summary>
		public enum DockScenes
		{
			MSList,
			MSAwakeList,
			DockTournamentPilotSelect,
			DockTournamentPartySetting,
			DockSale,
			DockPvpPartySetting,
			DockPRMix,
			DockPilotSelect,
			DockPilotSale,
			DockPartySetting,
			DockMSSelect,
			DockMSMixList,
			DockMSMix,
			DockMixResult,
			DockMissionPartySetting,
		};

		//================================================
		// パラメータ
		//================================================
		[SerializeField]
		private GameObject		RootStates;
		[SerializeField]
		private Camera			dockV2Camera;
		//================================================
		// Statics
		//================================================
		// singleton
		public static DockV2Manager Instance { 
			// Instantiates "Prefabs/Common/DockV2Manager" on first access. The prefab must carry a
			// DockV2Manager component, or the instance stays null.
			get {
				if (instance == null) {
					string name	= typeof(DockV2Manager).Name;
					GameObject	_obj = Resources.Load<GameObject>("Prefabs/Common/" + name);
					GameObject	_go = Instantiate(_obj) as GameObject;
					GameObject.DontDestroyOnLoad(_go);
					_go.name	= "_" + name;
					instance = _go.GetComponent<DockV2Manager>();
				}
				return instance as DockV2Manager; 
			}
		}
    
		public static void GetUnitData() {

		}

		//================================================
		// パブリック関数
		//================================================
		public static void PushState(GameObject go_) {
		}
	
		public static void PopState() 
		{
		}

		/// <summary>
		/// The UICamera is toggled off and on around the depth change so its enable logic runs
		/// again with the new depth. With the default of 0, the dock camera gets depth 0.
		/// </summary>
		public void Init(int cameraDepth = 0)
		{
			RootStates.gameObject.SetActive(true);
			UICamera uiCamera = dockV2Camera.GetComponent<UICamera>();
			uiCamera.enabled = false;
			dockV2Camera.depth = cameraDepth;
			uiCamera.enabled = true;

			DockV2PoolManager.InitWithPrefab();

		}


		/// <summary>
		/// オーバーライド（スーパークラス）
		/// </summary>
		protected override void Awake()
		{
			// The state fields are set before base.Awake so the base class starts from OPEN with
			// CLOSE as the last state.
			_lastState		= (int)STATE.CLOSE;
			_newState		= (int)STATE.OPEN;
			_currentState	= (int)STATE.OPEN;
			EnumStates = Enum.GetValues(typeof(STATE));
			base.Awake ();
			Application.targetFrameRate = 60;
		}

		/// <summary>
		/// オーバーライド（スーパークラス）
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy ();
			Application.targetFrameRate = 30;
		}

		/// <summary>
		/// Loading is additive, so scenes already open stay loaded.
		/// </summary>
		public void Show(DockScenes scene)
		{
			SceneManager.LoadScene (scene.ToString (), LoadSceneMode.Additive);
		}

		public void Test1() {
			ChangeState ((int)STATE.TEST, false, null);
		}

        /// <summary>
        /// Forwards with the base defaults: not reversed and no state data.
        /// </summary>
        public void ChangeState(STATE _state)
        {
            ChangeState((int)_state);
        }
    }
}
