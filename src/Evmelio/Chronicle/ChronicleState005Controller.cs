/*
 * Walks the player through three steps inside one scroll view: a list of areas, the stages of a
 * chosen area, and a briefing for a chosen stage. Entering the state requests the Top data, whose
 * areas become buttons. Clicking a listed button pins a copy at the top and replaces the list
 * below; clicking the pinned button steps back. _sceneState records the step and ChangeScrollArea
 * resizes the scroll region to match. The mission start request moves to state 100 on success, and
 * leaving the state destroys every button and returns to the area step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Evmelio.Api.Events.Chronicle;
using Evmelio.Api.Common;
using Evmelio.Manager;
using Evmelio.Chronicle.State005;

namespace Evmelio.Chronicle
{
	public class ChronicleState005Controller : BaseAnimatedStateViewController
	{
		public enum SceneState005 {
			AREA,
			STAGE,
			BRIEFING,
		}

		[UnityEngine.SerializeField]
		private UIScrollView _scrollView;

		[UnityEngine.SerializeField]
		private UIPanel _scrollPanel;

		[UnityEngine.SerializeField]
		private UISprite _scrollSprite;

		/// <summary>
		/// Starts as AREA, the enum's first value.
		/// </summary>
		private SceneState005 _sceneState;

		public SceneState005 sceneState { get { return _sceneState; } }
	
		/// <summary>
		/// Set to the last button passed to AreaClick.
		/// </summary>
		private Evmelio.Chronicle.State005.AreaButton _selectedAreaButton;
		/// <summary>
		/// Copy of the chosen area pinned at local y 300 while its stages are listed.
		/// </summary>
		private Evmelio.Chronicle.State005.AreaButton _topAreaButton;
		/// <summary>
		/// Copy of the chosen stage pinned at local y 300 during the briefing step.
		/// </summary>
		private Evmelio.Chronicle.State005.StageButton _topStageButton;
		private Evmelio.Chronicle.State005.MissionStartButton _missionStartButton;

		/// <summary>
		/// Buttons currently listed inside the scroll view; ClearArea and ClearStage destroy them
		/// and empty the lists.
		/// </summary>
		private List<Evmelio.Chronicle.State005.AreaButton> _areaButtonList = new List<State005.AreaButton>();
		private List<Evmelio.Chronicle.State005.StageButton> _stageButtonList = new List<State005.StageButton>();

		void OnEnable()
		{
		}

		private Top _topData;

		protected void OnReponse (ResponseBase response_)
		{
			// One-shot: the listener is removed on the first response, before any checks.
			ApiManager.RemoveResponseListener<Top> (OnReponse);
			Top response = response_ as Top;

			// A null response or an empty area list leaves the view without buttons.
			if (response == null)
			{
				return;
			}
			if (response.areas.Length == 0)
			{
				return;
			}

			_topData = response;

			CreateArea();

			response = null;
		}
		
		protected override void OnStateEnter(ChronicleManager.STATE state_)
		{
			base.OnStateEnter(state_);
			UpperBarJSON.SetVisible (true);
			// Registered before the request starts; OnReponse removes it.
			ApiManager.AddResponseListener<Top> (OnReponse);
			ApiManager.StartRequest<Top>();
			UpperBarJSON.SetVisible(true);
			CommonMenuManagerForAll.SetVisible(true);
		}

		protected override void OnStateExit(ChronicleManager.STATE state_)
		{
			base.OnStateExit(state_);
			// Destroys the lists and every pinned button and restores the area layout, so the next
			// entry starts from the area list.
			ClearArea();
			ClearStage();
			if (_topAreaButton) {
				GameObject.Destroy (_topAreaButton.gameObject);
				_topAreaButton = null;
			}
			if (_topStageButton) { 
				GameObject.Destroy (_topStageButton.gameObject);
				_topStageButton = null;
			}
			if (_missionStartButton) { 
				GameObject.Destroy (_missionStartButton.gameObject);
				_missionStartButton = null;
			}
			_sceneState = SceneState005.AREA;
			ChangeScrollArea(_sceneState);
		}

		public void AreaClick(Evmelio.Chronicle.State005.AreaButton areaButton) {

			// Areas without data or without stages are ignored, so clicking one changes nothing.
			if (areaButton.areaData == null) {
				return;
			}
			if (areaButton.areaData.stages.Length == 0) {
				return;
			}

			ClearStage();

			// ボタンクリック時処理
			if (_sceneState == SceneState005.AREA) {
				// The pinned copy appears where the clicked button was, then slides to local y
				// 300.
				UnityEngine.Vector3 position = areaButton.transform.position;

				Evmelio.Chronicle.State005.AreaButton loadAreaButton = LoadAreaButton();

				_topAreaButton = CrateAreaButton(loadAreaButton, this.transform, UnityEngine.Vector3.zero, areaButton.areaData);
				_topAreaButton.transform.position = position;
				loadAreaButton = null;

				// ClearArea also destroys the clicked button, since it is in _areaButtonList;
				// Unity delays Destroy until after the current update loop, so CreateStage can
				// still read its areaData.
				ClearArea();

				_topAreaButton.transform.DOLocalMove(new UnityEngine.Vector3(0f, 300, 0f), 0.5f).SetEase(Ease.OutExpo);

				CreateStage(areaButton);

				_sceneState = SceneState005.STAGE;
			} else {
				// In any other step the clicked button is removed and the full area list is
				// rebuilt.
				UnityEngine.GameObject.Destroy(areaButton.gameObject);

				ClearArea();
				CreateArea();

				_topAreaButton = null;

				_sceneState = SceneState005.AREA;
			}
			_selectedAreaButton = areaButton;
			ChangeScrollArea(_sceneState);
		}

		public void StageClick(Evmelio.Chronicle.State005.StageButton stageButton) {

			if (_sceneState == SceneState005.STAGE) {
				// Expects a pinned area, which exists in the STAGE step.
				GameObject.Destroy (_topAreaButton.gameObject);
				_topAreaButton = null;

				UnityEngine.Vector3 position = stageButton.transform.position;

				Evmelio.Chronicle.State005.StageButton loadStageButton = LoadStageButton();

				_topStageButton = CreateStageButton(loadStageButton, this.transform, UnityEngine.Vector3.zero, stageButton.areaData, stageButton.stageData);

				_topStageButton.transform.position = position;
				loadStageButton = null;

				ClearStage();

				_topStageButton.transform.DOLocalMove(new UnityEngine.Vector3(0f, 300f, 0f), 0.5f).SetEase(Ease.OutExpo);

				Evmelio.Chronicle.State005.MissionStartButton missionStartButtonResource = LoadMissionStartButton();

				// The start button sits at the origin and carries the pinned stage's area and
				// stage for OnStartMission.
				var missionStartButton = UnityEngine.Object.Instantiate(missionStartButtonResource) as Evmelio.Chronicle.State005.MissionStartButton;

				missionStartButton.transform.SetParent(this.transform);
				missionStartButton.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
				missionStartButton.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);

				missionStartButton.areaData = _topStageButton.areaData;
				missionStartButton.stageData = _topStageButton.stageData;

				_missionStartButton = missionStartButton;

				_sceneState = SceneState005.BRIEFING;
			} else {
				// Stepping back: the pinned stage and start button go, the area is pinned again
				// from the stage's areaData, and its stages are listed again.
				UnityEngine.GameObject.Destroy(stageButton.gameObject);

				_topStageButton = null;

				GameObject.Destroy (_missionStartButton.gameObject);
				_missionStartButton = null;

				Evmelio.Chronicle.State005.AreaButton loadAreaButton = LoadAreaButton();
				_topAreaButton = CrateAreaButton(loadAreaButton, this.transform, UnityEngine.Vector3.zero, stageButton.areaData);
				loadAreaButton = null;

				_topAreaButton.transform.DOLocalMove(new UnityEngine.Vector3(0f, 300, 0f), 0.5f).SetEase(Ease.OutExpo);

				CreateStage(_topAreaButton);

				_topStageButton = null;

				_sceneState = SceneState005.STAGE;
			}
			ChangeScrollArea(_sceneState);
		}

		private void ChangeScrollArea(SceneState005 state) {
			// Scroll position and clip offset are reset before each layout so the previous step's
			// scrolling does not carry over.
			_scrollView.ResetPosition();
			_scrollPanel.clipOffset = new UnityEngine.Vector2(0, 0);

			switch (state) {
				case SceneState005.AREA:
					_scrollView.gameObject.SetActive(true);
					_scrollSprite.gameObject.SetActive(true);
					// Area step: a 590×700 region placed 50 above the origin.
					_scrollPanel.SetRect(0, 0, 590, 700);
					_scrollSprite.SetRect(0, 0, 590, 700);
					_scrollView.transform.localPosition = new UnityEngine.Vector3(0f, 50f, 0f);
					_scrollSprite.transform.localPosition = new UnityEngine.Vector3(0f, 50f, 0f);
				break;
				case SceneState005.STAGE:
					_scrollView.gameObject.SetActive(true);
					_scrollSprite.gameObject.SetActive(true);
					// Stage step: 500 tall, leaving room for the pinned area; the view ends at y
					// -175 with clip offset 126 while the sprite stays at -50.
					_scrollPanel.SetRect(0, 0, 590, 500);
					_scrollSprite.SetRect(0, 0, 590, 500);
					_scrollView.transform.localPosition = new UnityEngine.Vector3(0f, -50f, 0f);
					_scrollSprite.transform.localPosition = new UnityEngine.Vector3(0f, -50f, 0f);

					_scrollView.transform.localPosition = new UnityEngine.Vector3(0f, -175f, 0f);
					_scrollPanel.clipOffset = new UnityEngine.Vector2(0, 126);
				break;
				case SceneState005.BRIEFING:
					// Briefing hides the scroll region; the pinned stage and start button are
					// children of this controller, not of the scroll view.
					_scrollView.gameObject.SetActive(false);
					_scrollSprite.gameObject.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// Loads the prefab from Resources on each call; the as cast yields null if the path or
		/// type does not match.
		/// </summary>
		private Evmelio.Chronicle.State005.AreaButton LoadAreaButton() {
			return  UnityEngine.Resources.Load("Prefabs/state_005/AreaButton", typeof(Evmelio.Chronicle.State005.AreaButton)) as Evmelio.Chronicle.State005.AreaButton;
		}

		private Evmelio.Chronicle.State005.StageButton LoadStageButton() {
			return UnityEngine.Resources.Load("Prefabs/state_005/StageButton", typeof(Evmelio.Chronicle.State005.StageButton)) as Evmelio.Chronicle.State005.StageButton;
		}

		private Evmelio.Chronicle.State005.MissionStartButton LoadMissionStartButton() {
			return UnityEngine.Resources.Load("Prefabs/state_005/MissionStartButton", typeof(Evmelio.Chronicle.State005.MissionStartButton)) as Evmelio.Chronicle.State005.MissionStartButton;
		}

		/// <summary>
		/// The new button spawns at local y 300 and slides to position over 0.5 s with OutExpo
		/// easing; defaultPosition keeps the target y, and the sprite name comes from the area's
		/// title_bg, also stored as normalSprite.
		/// </summary>
		private Evmelio.Chronicle.State005.AreaButton CrateAreaButton(Evmelio.Chronicle.State005.AreaButton areaButtonResource, UnityEngine.Transform parent, UnityEngine.Vector3 position, Evmelio.Api.Events.Chronicle.Area data) {
			var tmpAreaButton = UnityEngine.Object.Instantiate(areaButtonResource) as Evmelio.Chronicle.State005.AreaButton;
			
			tmpAreaButton.transform.SetParent(parent);
			tmpAreaButton.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
			tmpAreaButton.defaultPosition = position.y;

			tmpAreaButton.transform.localPosition = new UnityEngine.Vector3(0, 300, 0);
			tmpAreaButton.controller = this;

			tmpAreaButton.areaData = data;

			tmpAreaButton.sprite.spriteName = tmpAreaButton.areaData.title_bg;
			tmpAreaButton.normalSprite = tmpAreaButton.sprite.spriteName;

			tmpAreaButton.transform.DOLocalMove(position, 0.5f).SetEase(Ease.OutExpo);

			return tmpAreaButton;
		}

		/// <summary>
		/// Same entry slide as area buttons, without a stored default position or sprite change.
		/// </summary>
		private Evmelio.Chronicle.State005.StageButton CreateStageButton(Evmelio.Chronicle.State005.StageButton stageButtonResource, UnityEngine.Transform parent,  UnityEngine.Vector3 position, Evmelio.Api.Events.Chronicle.Area areaData, Evmelio.Api.Events.Chronicle.Stage stageData) {
			var tmpStageButton = UnityEngine.Object.Instantiate(stageButtonResource) as Evmelio.Chronicle.State005.StageButton;

			tmpStageButton.transform.SetParent(parent);
			tmpStageButton.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
			tmpStageButton.transform.localPosition = new UnityEngine.Vector3(0, 300, 0);

			tmpStageButton.areaData = areaData;
			tmpStageButton.stageData = stageData;

			tmpStageButton.controller = this;
			
			tmpStageButton.transform.DOLocalMove(position, 0.5f).SetEase(Ease.OutExpo);

			return tmpStageButton;
		}

		private void CreateArea() {
			if (_topData == null) {
				return;
			}

			Evmelio.Chronicle.State005.AreaButton loadAreaButton = LoadAreaButton();

			for (int i = 0; i < _topData.areas.Length; i++)
			{
				// Rows are 200 apart starting at 250: area 0 at 250, area 1 at 50, area 2 at -150.
				_areaButtonList.Add(CrateAreaButton(loadAreaButton, _scrollView.transform, new UnityEngine.Vector3(0f, 250-(i*200), 0f), _topData.areas[i]));
			}
			loadAreaButton = null;
		}

		private void CreateStage(Evmelio.Chronicle.State005.AreaButton areaButton) {
			State005.StageButton loadStageButton = LoadStageButton();

			for (int i = 0; i < areaButton.areaData.stages.Length; i++)
			{
				// One button per stage, with the same spacing as the area rows.
				_stageButtonList.Add(CreateStageButton(loadStageButton, _scrollView.transform, new UnityEngine.Vector3(0f, 250-(i*200), 0f), areaButton.areaData, areaButton.areaData.stages[i]));
			}
			loadStageButton = null;
		}

		private void ClearArea() {
			for(int i = 0; i < _areaButtonList.Count; i++) {
				UnityEngine.GameObject.Destroy(_areaButtonList[i].gameObject);
			}
			_areaButtonList.Clear();
		}

		private void ClearStage() {
			for (int i = 0; i < _stageButtonList.Count; i++) {
				UnityEngine.GameObject.Destroy(_stageButtonList[i].gameObject);
			}
			_stageButtonList.Clear();
		}

		public void OnStartMission()
		{
			// The request asks for the area and stage of the pinned stage that was chosen.
			object[] args = {_topStageButton.areaData.area_id, _topStageButton.stageData.stage_id};
			// Removing before adding keeps repeated starts from registering the listener twice;
			// the response removes it.
			ApiManager.RemoveResponseListener<Create>(OnCreateResponse);
			ApiManager.AddResponseListener<Create>(OnCreateResponse);
			ApiManager.StartRequest<Create> (null, args);
		}

		private void OnCreateResponse(ResponseBase response)
		{
			ApiManager.RemoveResponseListener<Create>(OnCreateResponse);
			// Only error_code 0 moves on to state 100; otherwise the view stays in the briefing
			// step with the listener already removed.
			if (response.error.error_code == 0)
			{
				ChronicleManager.ChangeState(ChronicleManager.STATE.STATE_100);
			}
		}
	}
}
