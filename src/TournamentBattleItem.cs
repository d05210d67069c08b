/*
 * Shows one tournament match row with two user cards. Setup fills the cards and remembers the
 * battle log id only when the battle can be opened; otherwise it hides the row. SetUserAliveInfo
 * marks each player as alive by checking that player's result in the latest openable round.
 * Tapping play opens a TournamentPopup that carries the stored log id.
 */
using UnityEngine;
using System.Collections.Generic;

using Evmelio.Api.Tournament;

public class TournamentBattleItem : MonoBehaviour {
	[SerializeField]
	private TournamentUserItem _user;

	[SerializeField]
	private TournamentUserItem _vsUser;

	private long log_battle_id;

	public void Setup(TournamentBattle battle)
	{
		// The winner flag goes to _user and its negation to _vsUser, so exactly one card shows the
		// win.
		if (battle != null && battle.IsCanOpen ()) {
			_user.Setup (battle.user, battle.IsWin());
			_vsUser.Setup (battle.vs_user, !battle.IsWin());
			log_battle_id = battle.log_battle_id;
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}

	public void SetUserAliveInfo(TournamentBattle battle, List<TournamentBattle> battles)
	{
		if (battle != null) {
			_user.SetAlive (IsUserAlive (battle.user.user_id, battles));
			_vsUser.SetAlive (IsUserAlive (battle.vs_user.user_id, battles));
		}
	}

	private bool IsUserAlive(long user_id, List<TournamentBattle> battles)
	{
		// Starts from the last battle's round and then moves back to the newest battle that can be
		// opened. The list must be non-empty because its last element is read first.
		var round_num = battles [battles.Count - 1].round_num;
		for (var i = battles.Count - 1; i >= 0; i--) {
			if (battles [i].IsCanOpen ()) {
				round_num = battles [i].round_num;
				break;
			}
		}

		// Example: rounds 1,1,2 where only the round-2 battle is openable: only round 2 is
		// checked, and a user who does not appear there is treated as not alive.
		foreach (var battle in battles) {
			if (battle.round_num == round_num){
				if (battle.user.user_id == user_id) {
					return battle.IsWin ();
				} else if (battle.vs_user.user_id == user_id) {
					return !battle.IsWin ();
				}
			}
		}
		return false;
	}

    public void OnClickPlayBattle()
    {
		SoundManager.Instance.LoadAndPlayUISE(SoundDiv.SE_PUSH_BACK_BUTTON.GetSoundName(), AudioClipLoader.Instance);
        var popup = Instantiate(TournamentSceneManager.Instance.popupPrefab) as TournamentPopup;
        var tournamentPopup = popup.GetComponent<TournamentPopup>();
        tournamentPopup.Setup(log_battle_id);
    }
}
