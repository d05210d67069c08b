/*
 * Displays one tournament participant: name, level and leader unit texture. The win flag sets the
 * frame sprite, the shadow and the win or lose lines. SetAlive can later only mark the participant
 * as out, by switching to the lose frame and showing the shadow.
 */
using Evmelio.Api.Tournament;
using UnityEngine;

public class TournamentUserItem : MonoBehaviour
{
	[SerializeField]
	private UILabel _name;

	[SerializeField]
	private UILabel _level;

	[SerializeField]
	private UITexture _unit;

	[SerializeField]
	private GameObject _shadow;

	[SerializeField]
	private UISprite _frmSprite;

	[SerializeField]
	private GameObject _winLine;

	[SerializeField]
	private GameObject _loseLine;

	public void Setup(UserMinimum user, bool isWin)
	{
		if (_name != null)
		{
			_name.text = user.name;
		}
		if (_level != null)
		{
			_level.text = "LV" + user.level;
		}
		// Textures load through the scene manager's shared provider, so
		// TournamentSceneManager.Instance must be set when this runs.
		TournamentSceneManager.Instance.textureProvider.LoadUnitTexture(user.leader_unit_id, _unit);
		if (_frmSprite != null)
		{
			if (isWin)
			{
				_frmSprite.spriteName = "frm_win";
			}
			else
			{
				_frmSprite.spriteName = "frm_lose";
			}
		}
		_shadow.SetActive(!isWin);
		_winLine.SetActive(isWin);
		_loseLine.SetActive(!isWin);
	}

	public void SetAlive(bool alive)
	{
		// A true value changes nothing, so it cannot undo an earlier loss.
		if (!alive)
		{
			if (_frmSprite != null)
			{
				_frmSprite.spriteName = "frm_lose";
			}
			_shadow.SetActive(value: true);
		}
	}
}
