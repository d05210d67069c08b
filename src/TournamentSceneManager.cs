/*
 * Shows a tournament bracket in three views (BEST32 split into four blocks, BEST8 and FINAL),
 * filled from battle records fetched by an Info request started in Awake. OnInfoResponse stores
 * the data, takes the first record's round number as the starting round and calls Setup. Setup
 * finds battles by round and position offset from that start, then toggles views and tab buttons.
 * Button handlers change the state or the block number and call Setup again. PlayBattle fetches a
 * battle log and loads the Battle scene.
 */
using Evmelio.Api.Tournament;
using Evmelio.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FenvaTo.ServerRequest;

public class TournamentSceneManager : AbstractSceneController
{
	public enum State
	{
		BEST32,
		BEST8,
		FINAL
	}

	[SerializeField]
	private List<TournamentBattleItem> _battleItems;

	[SerializeField]
	private GameObject _normalView;

	[SerializeField]
	private GameObject _finalView;

	[SerializeField]
	private GameObject _blockInfo;

	[SerializeField]
	private TournamentBattleItem _finalBattle;

	[SerializeField]
	private TournamentUserItem _winner;

	[SerializeField]
	private UILabel _nextRound;

	[SerializeField]
	private UILabel _prevBlockLabel;

	[SerializeField]
	private UILabel _nextBlockLabel;

	[SerializeField]
	private UILabel _nowBlockLabel;

	[SerializeField]
	private UILabel _roundOneLabel;

	[SerializeField]
	private UILabel _roundTwoLabel;

	[SerializeField]
	private TournamentButton _best32Button;

	[SerializeField]
	private TournamentButton _best8Button;

	[SerializeField]
	private TournamentButton _best2Button;

	[SerializeField]
	private UITexture _eventTopTex;

	/// <summary>
	/// Every round Setup reads is offset from this: +0, +1 and +2 in BEST32, +2, +3 and +4 in
	/// BEST8, and +4 in FINAL.
	/// </summary>
	private int _startRoundNum = 1;

	/// <summary>
	/// Current BEST32 block, kept in 1–4 by the next and previous handlers, which wrap at both
	/// ends.
	/// </summary>
	private int _block = 1;

	public ItemTextureProvider textureProvider;

	public TournamentPopup popupPrefab;

	/// <summary>
	/// Null until OnInfoResponse runs; Setup, HaveRound, GetBattleData and OnPressedEventTop all
	/// dereference it.
	/// </summary>
	private Info _data;

	private State _state;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; TournamentUserItem reads it to reach textureProvider.
	/// </summary>
	public static TournamentSceneManager Instance
	{
		get;
		set;
	}

	/// <summary>
	/// Hides this scene for the dock, gacha and menu types. For any type, if no UpperBarRoot
	/// exists, it creates one from Resources and turns on its NoticeMessage child.
	/// </summary>
	protected override void OnClickMenu(CommonMenuManager.MenuType type)
	{
		if (type == CommonMenuManager.MenuType.DOCK || type == CommonMenuManager.MenuType.GACHA || type == CommonMenuManager.MenuType.MENU)
		{
			base.gameObject.SetActive(false);
		}
		GameObject gameObject = GameObject.Find("UpperBarRoot");
		if (gameObject == null)
		{
			GameObject gameObject2 = Object.Instantiate(Resources.Load("Prefabs/Common/UpperBarRoot")) as GameObject;
			gameObject2.transform.Find("NoticeMessage").gameObject.SetActive(value: true);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// += adds this handler alongside any already registered rather than replacing them.
		base.commonMenuManager.onClick += OnClickMenu;
		base.commonMenuManager.SetBackgroundPosition(CommonMenuManager.MenuType.MENU);
		// The listener is added before StartRequest, and OnInfoResponse removes it again, so only
		// one response is handled.
		Evmelio.Manager.ApiManager.AddResponseListener<Info>(OnInfoResponse);
		Evmelio.Manager.ApiManager.StartRequest<Info>();
		Instance = this;
		AssetManager.LoadCacheOrDownLoadObject("textures/common/tournament_icon_event", 1, typeof(Texture), delegate(object obj, ConnectResponceInfo info)
		{
			// The event banner texture is applied only when the load reports status code 0;
			// otherwise the texture stays as it was.
			if (info.statusCode == 0)
			{
				Texture texture = obj as Texture;
				_eventTopTex.mainTexture = texture;
			}
		});
	}

	/// <summary>
	/// Fills seven normal-view slots: four first-column battles, two second-column battles, and one
	/// in slot 6. For block 3 with start round 1, it reads round 1 positions 9–12, round 2
	/// positions 5–6, and round 3 position 3.
	/// </summary>
	private void Setup()
	{
		if (_state == State.BEST32)
		{
			int num = 1 + 4 * (_block - 1);
			int num2 = _startRoundNum;
			// The label starts as a round-number text; it is then replaced by the round_name of
			// the last battle found in that round.
			_roundOneLabel.text = $"{num2}回戦";
			for (int i = 0; i < 4; i++)
			{
				TournamentBattle battleData = GetBattleData(num2, num + i);
				_battleItems[i].Setup(battleData);
				// Only first-column slots get SetUserAliveInfo, which receives the whole battle
				// list.
				_battleItems[i].SetUserAliveInfo(battleData, _data.tournament_battles);
				if (battleData != null)
				{
					_roundOneLabel.text = battleData.round_name;
				}
			}
			num = 1 + 2 * (_block - 1);
			num2 = _startRoundNum + 1;
			_roundTwoLabel.text = $"{num2}回戦";
			for (int j = 0; j < 2; j++)
			{
				TournamentBattle battleData2 = GetBattleData(num2, num + j);
				_battleItems[4 + j].Setup(battleData2);
				if (battleData2 != null)
				{
					_roundTwoLabel.text = battleData2.round_name;
				}
			}
			// The block's single later battle sits at a position equal to the block number.
			_battleItems[6].Setup(GetBattleData(num2 + 1, _block));
		}
		else if (_state == State.BEST8)
		{
			// BEST8 ignores _block and reads positions 1–4, then 1–2, then 1 of rounds start+2,
			// start+3 and start+4.
			int num3 = 1;
			int num4 = _startRoundNum + 2;
			_roundOneLabel.text = $"{num4}回戦";
			for (int k = 0; k < 4; k++)
			{
				TournamentBattle battleData3 = GetBattleData(num4, num3 + k);
				_battleItems[k].Setup(battleData3);
				_battleItems[k].SetUserAliveInfo(battleData3, _data.tournament_battles);
				if (battleData3 != null)
				{
					_roundOneLabel.text = battleData3.round_name;
				}
			}
			num3 = 1;
			num4 = _startRoundNum + 3;
			_roundTwoLabel.text = "準決勝";
			for (int l = 0; l < 2; l++)
			{
				TournamentBattle battleData4 = GetBattleData(num4, num3 + l);
				_battleItems[4 + l].Setup(battleData4);
				if (battleData4 != null)
				{
					_roundTwoLabel.text = battleData4.round_name;
				}
			}
			_battleItems[6].Setup(GetBattleData(num4 + 1, 1));
		}
		else
		{
			TournamentBattle battleData5 = GetBattleData(_startRoundNum + 4, 1);
			_finalBattle.Setup(battleData5);
			if (battleData5 != null)
			{
				// The winner slot shows user when is_win is 1, otherwise vs_user; both use the
				// winning frame.
				if (battleData5.is_win == 1)
				{
					_winner.Setup(battleData5.user, isWin: true);
				}
				else
				{
					_winner.Setup(battleData5.vs_user, isWin: true);
				}
			}
		}
		// All three tabs are unchecked before the current one is checked.
		_best32Button.Checked(false);
		_best8Button.Checked(false);
		_best2Button.Checked(false);
		if (_state == State.BEST32)
		{
			_blockInfo.SetActive(value: true);
			_normalView.SetActive(value: true);
			_finalView.SetActive(value: false);
			_nextRound.text = "ベスト8";
			_best32Button.Checked(true);
		}
		else if (_state == State.BEST8)
		{
			_blockInfo.SetActive(value: false);
			_normalView.SetActive(value: true);
			_finalView.SetActive(value: false);
			_nextRound.text = "決勝戦";
			_best8Button.Checked(true);
		}
		else
		{
			_blockInfo.SetActive(value: false);
			_normalView.SetActive(value: false);
			_finalView.SetActive(value: true);
			_best2Button.Checked(true);
		}
		// Later-stage tabs are hidden when no record in that round passes IsCanOpen; this method
		// never shows them again.
		if (!HaveRound(_startRoundNum + 2))
		{
			_best8Button.gameObject.SetActive(value: false);
		}
		if (!HaveRound(_startRoundNum + 4))
		{
			_best2Button.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Linear search that returns the first record matching both round and position, or null when
	/// none does. Callers pass that null on to the slot.
	/// </summary>
	private TournamentBattle GetBattleData(int roundNum, int position)
	{
		foreach (TournamentBattle tournament_battle in _data.tournament_battles)
		{
			if (tournament_battle.round_num == roundNum && tournament_battle.position == position)
			{
				return tournament_battle;
			}
		}
		return null;
	}

	private bool HaveRound(int round)
	{
		foreach (TournamentBattle tournament_battle in _data.tournament_battles)
		{
			if (tournament_battle.round_num == round && tournament_battle.IsCanOpen())
			{
				return true;
			}
		}
		return false;
	}

	private void OnInfoResponse(Evmelio.Api.Common.ResponseBase responseBase_)
	{
		Evmelio.Manager.ApiManager.RemoveResponseListener<Info>(OnInfoResponse);
		_data = (responseBase_ as Info);
		// With an empty list, _startRoundNum keeps its default of 1.
		if (_data.tournament_battles.Count > 0)
		{
			_startRoundNum = _data.tournament_battles[0].round_num;
		}
		Setup();
	}

	public void OnPressedBackButton()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		SingletonMonoBehaviour<BackButtonController>.Instance.Pop();
	}

	/// <summary>
	/// In FINAL this button does nothing.
	/// </summary>
	public void OnPressedNextRound()
	{
		if (_state == State.BEST32)
		{
			OnPressedBest8();
		}
		else if (_state == State.BEST8)
		{
			OnPressedBestFinal();
		}
	}

	public void OnPressedBest32()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_state = State.BEST32;
		// Entering BEST32 from its tab always resets to block 1.
		_block = 1;
		SetBlockInfo();
		Setup();
	}

	public void OnPressedBest8()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_state = State.BEST8;
		Setup();
	}

	public void OnPressedBestFinal()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_state = State.FINAL;
		Setup();
	}

	public void OnPressedNextBlock()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_block++;
		// Wraps from 4 back to 1.
		if (_block > 4)
		{
			_block = 1;
		}
		SetBlockInfo();
		Setup();
	}

	public void OnPressedPrevBlock()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		_block--;
		// Wraps from 1 up to 4.
		if (_block < 1)
		{
			_block = 4;
		}
		SetBlockInfo();
		Setup();
	}

	public void OnPressedEventTop()
	{
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), SingletonMonoBehaviour<AudioClipLoader>.Instance);
		// Opens the info data's URL as a target prefixed with "webview:".
		LoadTargetControl.LoadTarget("webview:" + _data.url);
	}

	private void SetBlockInfo()
	{
		_nowBlockLabel.text = $"{_block}/4ブロック";
		// Neighbour labels use the same wrap as the handlers: at block 1 the previous label shows
		// 4, and at block 4 the next label shows 1.
		_prevBlockLabel.text = $"{((_block - 1 >= 1) ? (_block - 1) : 4)}/4ブロック";
		_nextBlockLabel.text = $"{((_block + 1 <= 4) ? (_block + 1) : 1)}/4ブロック";
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Requests the battle log for the given id from the server domain. A loading overlay stays up
	/// until the success, failure or timeout handler dismisses it.
	/// </summary>
	public void PlayBattle(long log_battle_id)
	{
		string url = "/api/tournament/battle_log/" + log_battle_id;
		ServerRequestJson serverRequestJson = ServerRequest.NewJsonRequest(FenvaTo.GameConfig.ServerDomain + url, ResponseType.Text, 0, 30f);
		serverRequestJson.SuccessRequestEvent += delegate(ServerRequestJson req, IDictionary jsonResponse)
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			IDictionary dictionary = jsonResponse["error"] as IDictionary;
			// The parsed JSON holds the code as a boxed long, so it is unboxed as long before
			// being narrowed to int.
			int code = (int)(long)dictionary["error_code"];
			string errorMessage = (string)dictionary["error_message"];
			// Code 0 hands the raw response to BattleTransitionManager, records Tournament as the
			// scene to return to, and loads Battle asynchronously. Any other code shows the
			// server's message.
			if (code == 0)
			{
				BattleTransitionManager.SetBattleData(req.RawResponse);
				BattleTransitionManager.SetFromScene("Tournament");
				Application.LoadLevelAsync("Battle");
			}
			else
			{
				SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(code, errorMessage, null, string.Empty);
			}
		};
		serverRequestJson.FailRequestEvent += delegate(IServerRequest loginRequest, string reason)
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(ErrorManager.ERROR_CODE_REQUEST_FAILED, reason, null, string.Empty);
		};
		serverRequestJson.TimeoutEvent += delegate(IServerRequest loginRequest)
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.Dismiss();
			// A timeout is reported as HTTP 408 with a fixed message.
			SingletonMonoBehaviour<ErrorManager>.Instance.ShowError(408, "Time out", null, string.Empty);
		};
		// The overlay is shown before the coroutine starts the request, so every handler has an
		// overlay to dismiss.
		SingletonMonoBehaviour<LoadingManager>.Instance.Show(null, null, "Prefabs/Common/HaroNowLoadingPrefab", false, true, 60);
		StartCoroutine(serverRequestJson.Request());
	}
}
